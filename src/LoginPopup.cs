/*
 * Asks for a display name when the account has none and confirms it with the player. It then sends
 * the name and the system language through a GameSparks request, waits for account data to reload,
 * and reloads the current scene. The loading popup opened here is closed through
 * Modals.onLoadEnded, which ChangeDone raises.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using System;
using GameSparks.Api.Requests;
using UnityEngine.SceneManagement;
using GameSparks.Api.Responses;

public class LoginPopup : MonoBehaviour
{
    public string nickName;
    public InputField inputField;
    public GameObject panel;

	IEnumerator Start ()
    {
        yield return new WaitForSeconds(0.1f);
        // A null name, or one of at most one character, counts as unset and opens the panel.
        if (AccountData.Instance.displayName == null)
        {
            panel.SetActive(true);
        }
        else
        {
            if(AccountData.Instance.displayName.Length <= 1)
            {
                panel.SetActive(true);
            } 
        }
    }

    public void ConfirmNick()
    {
        nickName = inputField.text;

        // Names under four characters are rejected: "Bob" shows the warning, while "Bobby" reaches
        // the confirmation.
        if(nickName.Length < 4)
        {
            Modals.ShowWarningPopup(ScriptLocalization.Get("nameToSmall"));
            return;
        }

        Modals.ShowQuestionPopup(YesResponse, NoResponse, ScriptLocalization.Get("confirmName") + " " + nickName);
    }

    void YesResponse()
    {
        AccountData.Instance.displayName = nickName;
        Modals.ShowLoading("loadingData");

        new ChangeUserDetailsRequest().SetDisplayName(nickName).SetLanguage(Application.systemLanguage.ToString()).Send((response) => {
            // ChangeDone is attached before Refresh so the data-loaded event it waits for is not
            // missed. An error response is only logged, and the refresh still runs.
            AccountData.Instance.onDataLoaded += ChangeDone;
            AccountData.Instance.Refresh();

            RefreshConfigurationBack();

            if(response.HasErrors)
            {
                Debug.LogError("LOGIN FAILED");
            }
        }); 
    }

    public void ChangeNickname()
    {
        panel.SetActive(true);
    }

    void ChangeDone()
    {   
        AccountData.Instance.onDataLoaded -= ChangeDone;
        if (Modals.Instance.onLoadEnded != null) Modals.Instance.onLoadEnded();
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        Debug.Log("Change Done");
    }

    void OnDisable()
    {
        AccountData.Instance.onDataLoaded -= ChangeDone;
    }

    void NoResponse()
    {
        RefreshConfigurationBack();
    }

    void RefreshConfigurationBack()
    {
        ConfigUI configUI = FindObjectOfType<ConfigUI>();
        GameObject topMenu = configUI != null ? configUI.gameObject : null;
        // RefreshBack runs only when a ConfigUI exists and is active in the hierarchy.
        if (topMenu != null && topMenu.activeInHierarchy)
        {
            topMenu.GetComponent<ConfigUI>().RefreshBack();
        }
    }

}
