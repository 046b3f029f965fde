/*
 * Fills one chest reward display. Each currency method writes the same label to every name text
 * and the same sprite to every image, then sets the amount and the currency type on the label.
 * Gold maps to COIN, Diamond to CARTRIDGE and Fuel to SODA. The weapon method fills three fixed
 * name slots and passes the weapon to the inventory icon found in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChestItem : MonoBehaviour
{
    public Text amountText;
    public Image[] images;
    public Text[] names;
    public CurrencyLabel currencyLabel;
    public Color[] rarityColors;
    public InventoryItem weaponInventoryIcon;

    private void Awake ()
    {
        // Replaces any icon set in the inspector with the first InventoryItem on this object or
        // its children.
        weaponInventoryIcon = GetComponentInChildren<InventoryItem>();
    }

    public void ShowGold (int amount, Sprite sprite)
    {
        foreach (Text name in names)
        {
            name.text = "Gold";
        }
        foreach (Image image in images)
        {
            image.sprite = sprite;
        }
        amountText.text = amount.ToString();
        currencyLabel.currency = CurrencyType.COIN;
    }

    public void ShowDiamond (int amount, Sprite sprite)
    {
        foreach (Text name in names)
        {
            name.text = "Diamond";
        }
        foreach (Image image in images)
        {
            image.sprite = sprite;
        }
        amountText.text = amount.ToString();
        currencyLabel.currency = CurrencyType.CARTRIDGE;
    }

    public void ShowFuel (int amount, Sprite sprite)
    {
        foreach (Text name in names)
        {
            name.text = "Fuel";
        }
        foreach (Image image in images)
        {
            image.sprite = sprite;
        }
        amountText.text = amount.ToString();
        currencyLabel.currency = CurrencyType.SODA;
    }

    public void ShowWeapon (WeaponData weapon, Sprite sprite)
    {
        // Needs at least six entries in names; slots 1 to 3, the images and amountText are left as
        // they were.
        names[0].text = weapon.WeaponName;
        names[4].text = "MAGAZINE SIZE: " + weapon.MagSize.ToString();
        names[5].text = "RATE OF FIRE: " + weapon.RateOfFire.ToString();
        weaponInventoryIcon.SetupWeapon(weapon);
    }
}
