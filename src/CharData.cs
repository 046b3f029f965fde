/*
 * Holds one hero's store data. LoadData copies the name, health, skins, prices and speed from the
 * hero metadata dictionary, then asks the GameSparks server whether the player owns the hero, and
 * fires onDataLoaded when the answer arrives. Start and Refresh reload the current id, while
 * LoadItem waits for player data before choosing an id by loadType.
 */
using System.Collections;
using System.Collections.Generic;
using GameSparks.Core;
using UnityEngine;

public class CharData : MonoBehaviour
{
    public WeaponLoadType loadType;
    public System.Action<CharData> onDataLoaded;

    public string id;
    string loadedID;
    public string heroName;
    public int maxHP;
    public List<string> skins;
    public float speed;

    public int hardPrice;
    public int softPrice;

    public bool hasChar;

    public bool dataLoaded;

    void Start()
    {
        Refresh();
    }

    public void LoadData(string _id, bool overrideProtection = false)
    {
        // An id that is already loaded is skipped unless overrideProtection is true, which is how
        // callers force a fresh ownership query after a purchase.
        if (loadedID == _id && !overrideProtection) return;

        Debug.Log("REQUEST_INVENTORY");

        GSData data = Singleton<MetaData>.Instance.heroes[_id];

        id = _id;
        loadedID = _id;
        heroName = data.GetString("hero_name");
        maxHP = (int)data.GetInt("max_hp");
        skins = data.GetStringList("skins");
        hardPrice = (int)data.GetInt("hard_price");
        softPrice = (int)data.GetInt("soft_price");
        speed = (float)data.GetFloat("speed");

        // An error response is read as "not owned", so hasChar is only true after a successful
        // reply. This callback runs later, after dataLoaded has already been set to true.
        new GameSparks.Api.Requests.LogEventRequest().SetEventKey("REQUEST_INVENTORY_ITEM").SetEventAttribute("ITEM_ID", id).SetEventAttribute("TYPE", "HERO").Send((response) => {
            if (response.HasErrors)
            {
                hasChar = false;
            }
            else
            {
                hasChar = true;
            }

            Debug.Log("REQUEST_INVENTORY_ITEM");

            if (onDataLoaded != null) onDataLoaded(this);
        });

        dataLoaded = true;
    }

    public IEnumerator LoadItem()
    {
        while (!Singleton<PlayerData>.Instance.dataLoaded || Singleton<MetaData>.Instance.weaponSkin == null) yield return new WaitForSeconds(0.1f);

        // Loading happens only in an authenticated session. EQUIPPED uses the player's equipped
        // hero skin id, METADATA reloads the inspector id, and SCRIPT leaves loading to a caller.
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
    /// Clears dataLoaded before reloading, so readers see it as false until LoadData fills the
    /// fields again.
    /// </summary>
    public void Refresh(bool overrideProtection = false)
    {
        dataLoaded = false;
        LoadData(id, overrideProtection);
    }
}
