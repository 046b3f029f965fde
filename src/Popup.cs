/*
 * Base for modal popups holding up to two callbacks: Escape runs the second callback if one is set
 * and otherwise closes the popup. ClosePopup clears both callbacks, resets the Modals open flag
 * and hides the object.
 */
using UnityEngine;

public class Popup : MonoBehaviour {

    protected System.Action callback1;
    protected System.Action callback2;


    private void Start()
    {
    }

    public virtual void Update() {
        if(Input.GetKeyDown(KeyCode.Escape)) {
            if(callback2 != null) {
                ConfirmCallback2();
            } else {
                ClosePopup();
            }
        }
    }

    protected void ConfirmCallback1(){
        // Copied before ClosePopup nulls the fields, so the callback still runs and can set up new
        // callbacks without them being cleared.
        System.Action callback = callback1;
        ClosePopup();
        if (callback != null)
            callback();
    }

    protected void ConfirmCallback2(){
        System.Action callback = callback2;
        ClosePopup();
        if (callback != null)
            callback();
    }

    public virtual void ClosePopup()
    {
        callback1 = null;
        callback2 = null;
        Singleton<Modals>.Instance.isPopupOpen = false;
        gameObject.SetActive(false);
    }

    protected void Deactivate()
    {

    }
}
