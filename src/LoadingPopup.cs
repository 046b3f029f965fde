/*
 * Shows a localized loading message with a spinning indicator and closes itself when Modals raises
 * onLoadEnded, which it listens to while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingPopup : Popup
{
    public GameObject circle;
    public Text text1;

    public void ShowPopup(string loadingMessage)
    {
        gameObject.GetComponent<RectTransform>().localScale = new Vector3(1,1,1);
        GetComponent<RectTransform>().localPosition = new Vector3(0, 0, -50);
        text1.text = I2.Loc.ScriptLocalization.Get(loadingMessage);
    }

    private void OnEnable()
    {
        // Each enable adds one subscription, and ClosePopup removes it again.
        Modals.Instance.onLoadEnded += ClosePopup;
    }

    public override void Update()
    {
        if (circle != null)
            circle.transform.Rotate(Vector3.forward);
    }

    public override void ClosePopup()
    {
        Modals.Instance.onLoadEnded -= ClosePopup;
        base.ClosePopup();
    }

    void OnDestroy()
    {
        Debug.Log("Disabling Loading Popup");
        // Assigning null drops every onLoadEnded subscriber, not only this popup.
        Modals.Instance.onLoadEnded = null;
        base.ClosePopup();
    }
}
