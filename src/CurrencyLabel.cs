/*
 * Shows one currency balance from CurrencyManager in a UI Text. The text is written when the label
 * is enabled and again each time onCurrencyUpdated fires while it stays enabled.
 */
using UnityEngine.UI;
using UnityEngine;

public class CurrencyLabel : MonoBehaviour
{
    public Text text;

    public CurrencyType currency;

    public Transform icon;

    void OnEnable(){
        // Subscribed here and removed in OnDisable, so an inactive label is not updated and
        // re-enabling adds no duplicate handler.
        CurrencyManager.Instance.onCurrencyUpdated += Refresh;
        // Falls back to a Text on the same object when none is assigned.
        if (text == null){

            text = GetComponent<Text>();
        }

        // Same switch as Refresh; a currency value without a case leaves the text unchanged.
        switch (currency){
            case CurrencyType.SODA:
                text.text = CurrencyManager.Instance.Soda.ToString();
                break;
            case CurrencyType.CARTRIDGE:
                text.text = CurrencyManager.Instance.Cartridge.ToString();
                break;
            case CurrencyType.COIN:
                text.text = CurrencyManager.Instance.Coin.ToString();
                break;
            case CurrencyType.FAME:
                text.text = CurrencyManager.Instance.Fame.ToString();
                break;
        }
    }

    void OnDisable()
    {
        CurrencyManager.Instance.onCurrencyUpdated -= Refresh;
    }

    public void Refresh()
    {
        if (text == null)
        {
            text = gameObject.GetComponent<Text>();
        }

        switch (currency)
        {
            case CurrencyType.SODA:
                text.text = CurrencyManager.Instance.Soda.ToString();
                break;
            case CurrencyType.CARTRIDGE:
                text.text = CurrencyManager.Instance.Cartridge.ToString();
                break;
            case CurrencyType.COIN:
                text.text = CurrencyManager.Instance.Coin.ToString();
                break;
            case CurrencyType.FAME:
                text.text = CurrencyManager.Instance.Fame.ToString();
                break;
        }
    }

}
