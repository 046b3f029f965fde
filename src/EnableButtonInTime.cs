/*
 * Keeps a Button disabled for timeToEnable seconds after Start and then enables it, using the
 * Button on its own object when none is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnableButtonInTime : MonoBehaviour
{
    public float timeToEnable = 0;
    public Button button;

    private void Start()
    {
        if(button==null)
        {
            button = GetComponent<Button>();
        }
        button.enabled = false;
        Invoke("EnableButton",timeToEnable);
    }

    void EnableButton()
    {
        button.enabled = true;
    }
}
