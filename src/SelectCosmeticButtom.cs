/*
 * Represents one cosmetic entry in the portal or smoke list. Setup sets hasEquip when fxName
 * matches either equipped slot in AccountData, sets hasPurchase from the account's cosmetic list
 * or the IAP store, then repaints. RefreshButtom only repaints from the flags, which CosmeticsMenu
 * also changes directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectCosmeticButtom : MonoBehaviour
{
    public bool hasPurchase;
    public bool hasEquip;

    public int ID;
    public Image buttomBG;
    public Image imageIcon;
    public Color equipButtonBuy;
    public Color equipButtonEquip;
    public Color equipButtonAlreadyEquipped;
    public Color lockCosmetic;
    public string fxName;

    public void Setup()
    {
        SetupButtom();
    }

    void SetupButtom()
    {
        // Compares against both slots, so the same class serves the portal list and the smoke
        // list.
        if (fxName == Singleton<AccountData>.Instance.smokeEquipped || fxName == Singleton<AccountData>.Instance.portalEquipped)
        {
            hasEquip = true;
        }
        else
        {
            hasEquip = false;
        }

        VerifyBought();

        RefreshButtom();
    }

    void VerifyBought()
    {
        // The account's owned list is checked first. Otherwise, IDs below 10 ask IAPManager about
        // CosmeticsPacks[ID], and IDs of 10 or more count as owned. hasPurchase is only ever set
        // to true here.
        if (Singleton<AccountData>.Instance.cosmeticList != null)
        {
            for (int i = 0; i < Singleton<AccountData>.Instance.cosmeticList.Count; i++)
            {
                if (Singleton<AccountData>.Instance.cosmeticList[i] == fxName)
                {
                    hasPurchase = true;
                    return;
                }
            }
        }

        if (ID < 10)
        {
            if (Singleton<IAPManager>.Instance.GetNumberBought(Singleton<IAPManager>.Instance.CosmeticsPacks[ID].ProductId))
            {
                hasPurchase = true;
            }
        }
        else
        {
            hasPurchase = true;
        }
    }

    public void RefreshButtom()
    {
        // Equipped: unlocked icon with the equipped background. Owned: unlocked icon with the
        // equip background. Otherwise: lock tint with the buy background.
        if (hasEquip)
        {
            imageIcon.color = equipButtonEquip;
            buttomBG.color = equipButtonAlreadyEquipped;
        }
        else if (hasPurchase && !hasEquip)
        {
            imageIcon.color = equipButtonEquip;
            buttomBG.color = equipButtonEquip;
        }
        else
        {
            imageIcon.color = lockCosmetic;
            buttomBG.color = equipButtonBuy;
        }
    }

}
