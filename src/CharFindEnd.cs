/*
 * Drives an indicator that points toward the level's completion point. The indicator is shown only
 * when a MissionsManager exists and its main mission is WALK_METERS. Tracking begins once the
 * manager's startMission flag turns true.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharFindEnd : MonoBehaviour
{
    public MissionsManager missionsManager;
    public GameObject findEndObj;

    public bool findEnd;

    private void Start()
    {
        if (FindObjectOfType<MissionsManager>())
        {
            missionsManager = FindObjectOfType<MissionsManager>();        
        }
        else
        {
            findEndObj.SetActive(false);
        }

        if (missionsManager != null)
        {
            if (missionsManager.mainMission == ObjectiveType.WALK_METERS)
            {
                findEndObj.SetActive(true);
                findEnd = true;
            }
            else
            {
                findEndObj.SetActive(false);
            }
        }
    }

    private void Update()
    {
        // completePoint is assigned by MissionsManager.SetupFindPoint, so that call must happen
        // before startMission is set.
        if (findEnd && missionsManager.startMission == true)
        {
            LocalizeEndLevel();
        }
    }

    private void LocalizeEndLevel()
    {
        Vector3 point = missionsManager.completePoint.position;
        // LookRotation uses the offset from the indicator to the point as the direction. The extra
        // 90 degrees on X then tilts the pointer.
        findEndObj.transform.rotation = Quaternion.LookRotation(point - findEndObj.transform.position);
        findEndObj.transform.Rotate(90, 0, 0);
    }
}
