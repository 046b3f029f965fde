/*
 * Fills the profile header with the player's name, level and fame progress toward the next level,
 * waiting until player data has loaded. It refreshes whenever currency changes or account data
 * reloads, and it unhooks those events on destroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PlayerProfile : MonoBehaviour {
    public Text levelText;
    public Text fameText;
    public Image progressBar;
    public Text playerNameText;
    void Start()
    {
        StartCoroutine(StartProfile());
        Singleton<CurrencyManager>.Instance.onCurrencyUpdated += Refresh;
        Singleton<AccountData>.Instance.onDataLoaded += Refresh;
    }

    private void OnDestroy()
    {
        Singleton<CurrencyManager>.Instance.onCurrencyUpdated -= Refresh;
        Singleton<AccountData>.Instance.onDataLoaded -= Refresh;
    }

    void Refresh()
    {
        StartCoroutine(StartProfile());
    }


    IEnumerator StartProfile()
    {
        // Polls once a second until PlayerData has loaded.
        while (Singleton<PlayerData>.Instance.loadedData == null)
            yield return new WaitForSeconds(1f);
        int level = Singleton<AccountData>.Instance.level;

        int requirementEXP = 0;

        // The requirement is looked up by level; a level past the end of the list leaves it at 0,
        // which fills the bar. For example, 150 fame against 300 needed gives a fill of 0.5.
        if (level < Singleton<PropertiesData>.Instance.fameRequirements.Count)
        {
            requirementEXP = Singleton<PropertiesData>.Instance.fameRequirements[level];
        }

        progressBar.fillAmount = requirementEXP > 0 ? (float)Singleton<CurrencyManager>.Instance.Fame / requirementEXP : 1f;
        fameText.text   =    requirementEXP.ToString();
        playerNameText.text =   Singleton<AccountData>.Instance.displayName;
        levelText.text  =    level.ToString();
        fameText.text   =     Singleton<CurrencyManager>.Instance.Fame + "/" + requirementEXP.ToString();

    }
}
