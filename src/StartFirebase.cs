/*
 * Init flags the component initialized, then logs an APP_STARTED analytics event.
 */
using UnityEngine;

public class StartFirebase : MonoBehaviour
{
    public bool initialized;

    public void Init()
    {
        initialized = true;
        Singleton<AnalyticsHandler>.Instance.RegisterEvent("APP_STARTED");
    }
}
