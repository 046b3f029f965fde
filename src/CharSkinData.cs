/*
 * Mirrors CharData for a single hero skin. LoadData reads the skin's name, prices, melee resource
 * and owning hero id from the skin metadata, then asks the server for ownership, setting hasSkin
 * and firing onDataLoaded in the reply. CharMenu drives it through LoadData and Refresh(true).
 */
using System.Collections;
using System.Collections.Generic;
using GameSparks.Core;
using UnityEngine;


public class CharSkinData : MonoBehaviour
{
    public WeaponLoadType loadType;
    public System.Action<CharSkinData> onDataLoaded;

    public string id;
    string loadedID;
    public string heroID;
    public string skinName;

    public int hardPrice;
    public int softPrice;

    public string skillResource;

    public bool hasSkin;

    public bool dataLoaded;

    public void LoadData(string _id, bool overrideProtection = false)
    {
        // Same guard as in CharData: an id that is already loaded is ignored unless
        // overrideProtection forces a reload.
        if (loadedID == _id && !overrideProtection) return;

        GSData data = Singleton<MetaData>.Instance.heroesSkin[_id];

        id = _id;
        loadedID = _id;
        skinName = data.GetString("skin_name");
        hardPrice = (int) data.GetInt("hard_price");
        softPrice = (int) data.GetInt("soft_price");
        skillResource = data.GetString("melee_resource");
        heroID = data.GetString("hero_id");

        // Any error in the reply counts as not owned; dataLoaded is set before this reply arrives.
        new GameSparks.Api.Requests.LogEventRequest().SetEventKey("REQUEST_INVENTORY_ITEM").SetEventAttribute("ITEM_ID", id).SetEventAttribute("TYPE", "HEROSKIN").Send((response) => {
            if (response.HasErrors)
            {
                hasSkin = false;
            }
            else
            {
                hasSkin = true;
            }

            Debug.Log("REQUEST_INVENTORY_ITEM");

            if (onDataLoaded != null) onDataLoaded(this);
        });

        dataLoaded = true;
    }

    public IEnumerator LoadItem()
    {
        while (!Singleton<PlayerData>.Instance.dataLoaded || Singleton<MetaData>.Instance.weaponSkin == null) yield return new WaitForSeconds(0.1f);

        // Loads only in an authenticated session. EQUIPPED picks the player's equipped skin,
        // METADATA reloads the inspector id, and SCRIPT leaves loading to a caller.
        if (GameSparks.Core.GS.Authenticated)
        {
            switch (loadType)
            {
                case WeaponLoadType.EQUIPPED:
                    LoadData(Singleton<PlayerData>.Instance.equippedHeroSkin);
                    break;

                case WeaponLoadType.SCRIPT:
                    break;

                case WeaponLoadType.METADATA:
                    LoadData(id);
                    break;

                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Unlike CharData.Refresh, this leaves dataLoaded untouched; CharMenu clears it itself before
    /// reloading the skin buttons.
    /// </summary>
    public void Refresh(bool overrideProtection = false)
    {
        LoadData(id, overrideProtection);
    }
}
