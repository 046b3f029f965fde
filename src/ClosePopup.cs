/*
 * Hides popups. CloseHud hides any object given to it, and with backButtonClose set, the back
 * button hides this object while it is enabled.
 */
using UnityEngine;

public class ClosePopup : MonoBehaviour
{
    public bool backButtonClose;

    public void CloseHud(GameObject _obj)
    {
        _obj.SetActive(false);
    }

    void CloseThis()
    {
        gameObject.SetActive(false);
    }
    void OnEnable()
    {
        if (backButtonClose)
        {
            // Plain assignment replaces every handler already on the back button. OnDisable sets
            // it to null, which leaves no handler at all.
            Singleton<PhoneBackButton>.Instance.onBackPressed = CloseThis;
        }
    }

    void OnDisable()
    {
        if (backButtonClose)
        {
            Singleton<PhoneBackButton>.Instance.onBackPressed = null;
        }
    }
}
