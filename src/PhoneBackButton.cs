using UnityEngine;

/// <summary>
/// The phone's back key runs whatever the open screen set here.
/// </summary>
public class PhoneBackButton : Singleton<PhoneBackButton>
{
    public System.Action onBackPressed;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && onBackPressed != null)
        {
            onBackPressed();
        }
    }
}
