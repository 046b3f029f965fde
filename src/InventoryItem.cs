/*
 * Shows one weapon slot in the inventory UI: the weapon's name, damage and icon from a WeaponData.
 * While enabled, the slot listens to the data's onDataLoaded to redraw. SetupWeapon moves that
 * subscription to a new weapon. A click passes the current data to buttonPressed unless the slot
 * is empty.
 */
using System;
using GameSparks.Api.Responses;
using UnityEngine;
using UnityEngine.UI;

public class InventoryItem : MonoBehaviour
{
    public Text weaponName;
    public Text weaponPower;
    public GameObject[] plus;
    public Color[] rarityColors;

    public WeaponData data;

    public Image rarityImage;
    public Image weaponImage;
    public Action<WeaponData> buttonPressed;

    /// <summary>
    /// Starts true and stays so until SetupIcon fills the slot; EmptyIcon sets it again.
    /// </summary>
    bool disabled = true;

    void Awake()
    {
        weaponName.gameObject.SetActive(false);
        weaponPower.gameObject.SetActive(false);
        // Index 0 of rarityColors is the color an empty slot shows.
        rarityImage.color = rarityColors[0];
        for (int i = 0; i < plus.Length; i++)
        {
            plus[i].SetActive(false);
        }

        if (data.dataLoaded)
            SetupIcon(data);
    }

    void OnEnable()
    {
        SetupIcon(data);
        data.onDataLoaded += SetupIcon;
    }

    void OnDisable()
    {
        data.onDataLoaded -= SetupIcon;
    }

    public void EmptyIcon()
    {
        // Clears the shared data object itself, not only this slot's display.
        data.ClearData();
        weaponImage.sprite = Resources.Load<Sprite>("Weapon_Icons/weaponEmpty");
		rarityImage.color = rarityColors [0];
        weaponName.gameObject.SetActive(false);
        weaponPower.gameObject.SetActive(false);

        for (int i = 0; i < plus.Length; i++)
        {
            plus[i].SetActive(false);
        }

        disabled = true;
    }

    public void SetupIcon(WeaponData _data)
    {
        data = _data;

        weaponName.gameObject.SetActive(true);
        weaponPower.gameObject.SetActive(true);
        weaponName.text = data.WeaponName;
        weaponPower.text = data.Damage.ToString();
        // Icons load from Resources by weapon id, for example id 3 loads Weapon_Icons/weapon3.
        weaponImage.sprite = Resources.Load<Sprite>("Weapon_Icons/weapon" + data.id);

        disabled = false;
    }

    public void SetupWeapon(WeaponData weaponData)
    {
        // Detaches from the old weapon first, so that weapon's later loads do not overwrite this
        // slot.
        data.onDataLoaded -= SetupIcon;
        data = weaponData;
        // Subscribes only while active, because OnEnable subscribes again when the object is
        // activated and would add a second handler.
        if (isActiveAndEnabled)
            data.onDataLoaded += SetupIcon;

		SetupIcon (data);

    }

    public void ButtonPressed()
    {
        if (disabled)
            return;

        buttonPressed?.Invoke(data);
    }

}
