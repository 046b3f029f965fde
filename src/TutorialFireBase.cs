/*
 * When a "Player"-tagged collider enters, logs the analytics event named by fireBaseStep and
 * destroys this object; the destroy is deferred, so the log call still runs.
 */
using UnityEngine;

public class TutorialFireBase : MonoBehaviour
{
    public string fireBaseStep;

    void CheckFireBase()
    {
        Destroy(this.gameObject);

        Singleton<AnalyticsHandler>.Instance.RegisterEvent(fireBaseStep);
    }

    void OnTriggerEnter(Collider collision)
    {
        if (collision.tag == "Player")
        {
            CheckFireBase();
        }
    }
}
