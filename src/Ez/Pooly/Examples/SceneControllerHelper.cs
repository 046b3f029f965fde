/*
 * While enabled, hands this object's spawner to the scene's SceneController as Zone3Spawner, and
 * clears it on disable.
 */
using UnityEngine;

namespace Ez.Pooly.Examples
{
    public class SceneControllerHelper : MonoBehaviour
    {
        public PoolySpawner spawner;
        SceneController sc;

        void Awake()
        {
            sc = FindObjectOfType<SceneController>();
        }

        void OnEnable()
        {

            sc.Zone3Spawner = spawner;
        }
        void OnDisable()
        {

            sc.Zone3Spawner = null;
        }
    }
}
