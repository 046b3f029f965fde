/*
 * When the HUD countdown starts, activates the assigned effect object and destroys this object ten
 * seconds later.
 */
using UnityEngine;

public class StartEffect : MonoBehaviour
{
    public GameObject obj;

    void Start()
    {
        FindObjectOfType<HudManager>().countStart += OnEffect;
    }

    void OnEffect()
    {
        obj.SetActive(true);
        Destroy(gameObject, 10);
    }
}
