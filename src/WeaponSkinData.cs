/*
 * Holds one weapon skin's store data: name, prices, skill resource and weapon id come
 * synchronously from MetaData, and ownership comes from a GameSparks REQUEST_INVENTORY_ITEM event.
 * LoadItem waits for player data and skin metadata, then loads according to loadType; Refresh
 * reloads the current id. onDataLoaded is raised when the ownership reply arrives.
 */
using System.Collections;
using System.Collections.Generic;
using GameSparks.Api;
using GameSparks.Api.Requests;
using GameSparks.Core;
using I2.Loc;
using UnityEngine;

public class WeaponSkinData : MonoBehaviour
{
    public WeaponLoadType loadType;
    public System.Action<WeaponSkinData> onDataLoaded;

    public string id;
    /// <summary>
    /// Last id loaded, so LoadData can skip repeated loads of the same id.
    /// </summary>
    string loadedID;
    public string weaponID;
    public string skinName;
    public int hardPrice;
    public int softPrice;
    public string skillResource;
    public bool hasSkin = false;
    public bool isUnlocked = false;
    public bool first = false;
    public bool dataLoaded = false;


    public void LoadData(string _id, bool overrideProtection = false)
    {
        // Loading the same id again does nothing unless overrideProtection is true.
        if (loadedID == _id && overrideProtection == false)
            return;

        Debug.Log("REQUEST_INVENTORY");

        GSData metaWeaponSkin = MetaData.Instance.weaponSkin[_id];

        id = _id;
        loadedID = _id;
        skinName = metaWeaponSkin.GetString("skin_name");
        hardPrice = (int)metaWeaponSkin.GetInt("hard_price");
        softPrice = (int)metaWeaponSkin.GetInt("soft_price");
        skillResource = metaWeaponSkin.GetString("skill_resource");
        weaponID = metaWeaponSkin.GetString("weapon_id");

        new LogEventRequest()
            .SetEventKey("REQUEST_INVENTORY_ITEM")
            .SetEventAttribute("ITEM_ID", id)
            .SetEventAttribute("TYPE", "WEAPONSKIN")
            .Send((response) =>
            {
                // Any error response counts as not owning the skin.
                if (response.HasErrors)
                {
                    hasSkin = false;
                }
                else
                {
                    hasSkin = true;
                }

                Debug.Log("REQUEST_INVENTORY_ITEM");

                if (onDataLoaded != null)
                    onDataLoaded(this);

            });
                
        // Set right after sending, before the reply, so a true dataLoaded does not mean hasSkin is
        // current; onDataLoaded signals that.
        dataLoaded = true;
    }

    public IEnumerator LoadItem()
    {
        // Polls every 0.1s until both are ready.
        while (PlayerData.Instance.dataLoaded == false || MetaData.Instance.weaponSkin == null)
        {
            yield return new WaitForSeconds(0.1f);
        }

        // When not authenticated, nothing is loaded.
        if (GS.Authenticated)
        {
            switch (loadType)
            {
                case WeaponLoadType.EQUIPPED:
                    LoadData(PlayerData.Instance.equippedWeaponSkin);
                    break;
                // SCRIPT loads nothing here; the caller has to call LoadData itself.
                case WeaponLoadType.SCRIPT:
                    break;
                case WeaponLoadType.METADATA:
                    LoadData(id);
                    break;
            }
        }

    }

    public void Refresh(bool overrideProtection = false)
    {
        // Keeps the current id; with overrideProtection true it sends a new ownership request.
        LoadData(id, overrideProtection);
    }
}
