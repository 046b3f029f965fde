using System.Collections;
using UnityEngine;

public class DestroyOnTime : MonoBehaviour
{
    // <summary>
    // This script was created face the necessity to follow the time that the object are instantiat
    // </summary>

    // Public Variables
    public float time;

    /// <summary>
    /// Start runs as a coroutine and destroys the object time seconds after its first frame, using
    /// scaled time.
    /// </summary>
    private IEnumerator Start()
    {
        yield return new WaitForSeconds(time);
        Destroy(this.gameObject);
    }
}
