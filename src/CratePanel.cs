/*
 * Opens a daily loot crate. LoadChest asks the GameSparks backend for a daily loot box and stores
 * the dropped gold, diamond, fuel and weapon ids. It then waits for PlayerData to signal that
 * weapons are loaded, and SetupLoot turns the drops into a shuffled list of Reward entries. Each
 * ShowLoot call displays the first remaining reward in the currency or weapon panel and removes
 * it, until the list is empty and the main menu scene loads. The rewards list is the shared state:
 * null means nothing has been requested yet, and empty means every reward has been shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using System;

public class CratePanel : MonoBehaviour
{
    public GameObject weaponRewardGO;
    public GameObject currencyRewardGO;

    public Sprite goldSprite;
    public Sprite diamondSprite;
    public Sprite fuelSprite;
    public Sprite weaponSprite;

    /// <summary>
    /// Amounts read from the droppedItems data of the loot box response; SetupLoot adds a reward
    /// only for values above zero.
    /// </summary>
    int goldReward;
    int diamondReward;
    int fuelReward;
    /// <summary>
    /// Weapon ids from weaponsDropped; each id becomes one WEAPON reward and one key in weapons.
    /// </summary>
    List<string> weaponReward;
    bool dataLoaded;

    public GameObject closedChest;
    public GameObject openedChest;

    public enum RewardType
    {
        GOLD,
        FUEL,
        DIAMOND,
        WEAPON
    }

    /// <summary>
    /// One revealed item: currency rewards use amount, and weapon rewards use stringValue as the
    /// key into weapons.
    /// </summary>
    public struct Reward
    {
        public int amount;
        public RewardType type;
        public string stringValue;
    }

    public List<Reward> rewards;
    /// <summary>
    /// Weapon data loaded for each dropped id so ShowLoot can pass it to the weapon panel; it is
    /// rebuilt on each LoadChest.
    /// </summary>
    public Dictionary<string, WeaponData> weapons;

    public void LoadChest()
    {
        // Without a GameSparks session the request is not sent, and the Loading scene is opened
        // instead.
        if (!GS.Authenticated)
        {
            Application.LoadLevel("Loading");
            return;
        }

        // Fresh collections keep a repeated LoadChest from carrying rewards or weapons over from
        // an earlier crate.
        rewards = new List<Reward>();
        weaponReward = new List<string>();
        weapons = new Dictionary<string, WeaponData>();

        Modals.ShowLoading("Loading");
        // The request carries TYPE DAILY and BONUS_CHANCE 0; the callback runs later, so nothing
        // after Send can rely on the dropped values being set.
        new LogEventRequest().SetEventKey("REQUEST_LOOT_BOX")
            .SetEventAttribute("TYPE", "DAILY")
            .SetEventAttribute("BONUS_CHANCE", 0)
            .Send((response) =>
            {
                if (!response.HasErrors)
                {
                    goldReward = response.ScriptData.GetGSData("droppedItems").GetInt("goldDropped").Value;
                    diamondReward = response.ScriptData.GetGSData("droppedItems").GetInt("diamondDropped").Value;
                    fuelReward = response.ScriptData.GetGSData("droppedItems").GetInt("fuelDropped").Value;
                    weaponReward = response.ScriptData.GetGSData("droppedItems").GetStringList("weaponsDropped");
                    // UpdateData is called first, then SetupLoot is subscribed so it runs on the
                    // next onWeaponsLoaded.
                    Singleton<PlayerData>.Instance.UpdateData();

                    // SetupLoot runs only after PlayerData reports weapons loaded, so weapon data
                    // is ready.
                    Singleton<PlayerData>.Instance.onWeaponsLoaded += SetupLoot;
                }
                else
                {
                    Debug.Log("Error Loading Crate Data...");
                    // On failure the loading modal is closed through onLoadEnded and rewards stays
                    // an empty list, so a later ShowLoot goes straight to CloseLoot.
                    if (Singleton<Modals>.Instance.onLoadEnded != null)
                        Singleton<Modals>.Instance.onLoadEnded();
                }
            });
    }

    public void SetupLoot()
    {
        // Unsubscribing first makes SetupLoot run once per LoadChest even if onWeaponsLoaded fires
        // again.
        Singleton<PlayerData>.Instance.onWeaponsLoaded -= SetupLoot;
        if (Singleton<Modals>.Instance.onLoadEnded != null)
        {
            Singleton<Modals>.Instance.onLoadEnded();
        }

        // Builds rewards in the fixed order gold, diamond, fuel, weapons, and the shuffle below
        // randomizes the shown order; for gold 50, diamond 0, fuel 10 and two weapons, four
        // rewards are added.
        for (int i = 0; i < 4; i++)
        {
            switch (i)
            {
                case 0:
                    if (goldReward > 0)
                    {
                        Reward r = new Reward();
                        r.amount = goldReward;
                        r.type = RewardType.GOLD;
                        rewards.Add(r);
                    }
                    break;
                case 1:
                    if (diamondReward > 0)
                    {
                        Reward r = new Reward();
                        r.amount = diamondReward;
                        r.type = RewardType.DIAMOND;
                        rewards.Add(r);
                    }
                    break;
                case 2:
                    if (fuelReward > 0)
                    {
                        Reward r= new Reward();
                        r.amount = fuelReward;
                        r.type = RewardType.FUEL;
                        rewards.Add(r);
                    }
                    break;
                case 3:
                    if (weaponReward.Count > 0)
                    {
                        // Dictionary.Add throws if weaponsDropped holds the same id twice, because
                        // each id is a key in weapons.
                        foreach (string s in weaponReward)
                        {
                            Reward r = new Reward();
                            r.type = RewardType.WEAPON;
                            r.stringValue = s;
                            rewards.Add(r);

                            WeaponData data = new WeaponData();
                            data.LoadData(s, false);
                            weapons.Add(s,data);
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        openedChest.SetActive(true);
        // The opened chest visuals receive only the gold and diamond totals.
        openedChest.GetComponent<GameChest>().SetupVisuals(goldReward, diamondReward);
        closedChest.SetActive(false);
        // Shuffle reorders the same list in place and returns it.
        rewards = Shuffle(rewards);
        LoadDone();
    }

    /// <summary>
    /// Closes the loading modal and immediately reveals the first reward.
    /// </summary>
    public void LoadDone()
    {
        if (Singleton<Modals>.Instance.onLoadEnded != null)
        {
            Singleton<Modals>.Instance.onLoadEnded();
        }
        ShowLoot();
    }

    public void ShowLoot()
    {
        // A null list means LoadChest has not run yet, so it is started instead of showing
        // anything.
        if (rewards == null)
        {
            LoadChest();
            return;
        }

        // Once every reward has been shown, the next call leaves for the main menu.
        if (rewards.Count<=0)
        {
            CloseLoot();
            return;
        }
        Debug.Log("REward Count "+rewards.Count);
        switch (rewards[0].type)
        {
            case RewardType.GOLD:
        
                if (weaponRewardGO.activeInHierarchy)
                {
                    weaponRewardGO.SetActive(false);   
                }
                // Switching the panel off and on again re-runs its enable step before the
                // OpenChest animation plays, so one panel can replay for consecutive currency
                // rewards.
                currencyRewardGO.SetActive(false);
                currencyRewardGO.SetActive(true);
                currencyRewardGO.GetComponent<Animator>().Play("OpenChest");
                currencyRewardGO.GetComponent<ChestItem>().ShowGold(rewards[0].amount,goldSprite);
                break;
            case RewardType.FUEL:
                if (weaponRewardGO.activeInHierarchy)
                {
                    weaponRewardGO.SetActive(false);   
                }
                currencyRewardGO.SetActive(false);
                currencyRewardGO.SetActive(true);
                currencyRewardGO.GetComponent<Animator>().Play("OpenChest");
                currencyRewardGO.GetComponent<ChestItem>().ShowFuel(rewards[0].amount,fuelSprite);
                break;
            case RewardType.DIAMOND:
                if (weaponRewardGO.activeInHierarchy)
                {
                    weaponRewardGO.SetActive(false);   
                }
                currencyRewardGO.SetActive(false);
                currencyRewardGO.GetComponent<Animator>().Play("OpenChest");
                currencyRewardGO.SetActive(true);
                currencyRewardGO.GetComponent<ChestItem>().ShowDiamond(rewards[0].amount,diamondSprite);
                break;
            case RewardType.WEAPON:
                weaponRewardGO.SetActive(true);
                if (currencyRewardGO.activeInHierarchy)
                {
                    currencyRewardGO.SetActive(false);   
                }
                weaponRewardGO.SetActive(false);
                weaponRewardGO.SetActive(true);
                weaponRewardGO.GetComponent<Animator>().Play("OpenChest");
                // The weapon is looked up by the reward's id, which SetupLoot added to weapons.
                weaponRewardGO.GetComponent<ChestItem>().ShowWeapon(weapons[rewards[0].stringValue],weaponSprite);
                break;
            default:
                break;
        }
        // Remove deletes the first struct equal to the shown entry, which is the one at index 0;
        // TrimExcess then shrinks the capacity to the new count.
        rewards.Remove(rewards[0]);
        rewards.TrimExcess();
        // The currency display is refreshed after each reveal.
        Singleton<CurrencyManager>.Instance.UpdateCurrency();
    }

    public void CloseLoot()
    {
        SceneManager.LoadScene("MainMenu");
    }

    /// <summary>
    /// Fisher–Yates shuffle: NextDouble is below 1, so r falls between i and n-1. With n = 4, i = 1
    /// and NextDouble 0.6, r = 1 + (int)1.8 = 2, so entries 1 and 2 swap. An empty list comes back
    /// unchanged.
    /// </summary>
    public static List<Reward> Shuffle(List<Reward> aList)
    {
        System.Random _random = new System.Random();
            
        Reward reward;

        int n = aList.Count;
        for (int i = 0; i < n; i++)
        {
            int r = i + (int)(_random.NextDouble() * (n - i));
            reward = aList[r];
            aList[r] = aList[i];
            aList[i] = reward;
        }

        return aList;
    }
}
