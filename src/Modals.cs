/*
 * Each Show method except ShowResourcesFeedback marks a popup open, activates its GameObject, then
 * hands the text and callbacks to that popup's own ShowPopup or Show. A warning is looked up as a
 * localization term first. The question popup falls back to the localized yes and no labels.
 * ShowResourcesFeedback skips Open, so it neither sets isPopupOpen nor activates anything.
 */
using I2.Loc;
using UnityEngine;

/// <summary>
/// Opens the shared popups of every screen; each Show call fills one popup and shows it.
/// </summary>
public class Modals : Singleton<Modals>
{
    public LoadingPopup loadingPopup;
    public PopupWarning warningPopup;
    public PopupQuestion questionPopup;
    public PopupQuestion questionPopupBuy;
    public PopupFriendRequest friendRequestPopup;
    public PopupLevelUp levelUpPopup;
    public ResourcesFeedback resourcesFeedback;

    public bool isPopupOpen;
    public System.Action onLoadEnded;

    void Open(Popup popup)
    {
        // Only set to true in this class; nothing here resets it.
        isPopupOpen = true;
        popup.gameObject.SetActive(true);
    }

    public static void ShowLoading(string loadingMessage)
    {
        Instance.Open(Instance.loadingPopup);
        Instance.loadingPopup.ShowPopup(loadingMessage);
    }

    /// <summary>
    /// The text may be a term or a ready message; a term shows its translation.
    /// </summary>
    public static void ShowWarningPopup(string bodyText, System.Action callback = null)
    {
        // A null or empty result is taken as "no such term", so a ready message passes through
        // unchanged.
        string translation = ScriptLocalization.Get(bodyText);
        Instance.Open(Instance.warningPopup);
        Instance.warningPopup.ShowPopup(string.IsNullOrEmpty(translation) ? bodyText : translation, callback);
    }

    public static void ShowQuestionPopup(System.Action posCallback, System.Action negCallback, string bodyText, string posBtnText = null, string negBtnText = null)
    {
        Instance.Open(Instance.questionPopup);
        // ?? replaces only null labels; an explicitly passed label, even an empty string, is kept
        // as given.
        Instance.questionPopup.ShowPopup(posCallback, negCallback, bodyText, posBtnText ?? ScriptLocalization.Get("yes"), negBtnText ?? ScriptLocalization.Get("no"));
    }

    /// <summary>
    /// Two ways to buy one item; each button shows its price.
    /// </summary>
    public static void ShowQuestionPopupBuy(System.Action firstBuy, System.Action secondBuy, string bodyText, string firstPrice, string secondPrice)
    {
        Instance.Open(Instance.questionPopupBuy);
        // Each price string is passed through as given, with no localization, unlike the question
        // popup's labels.
        Instance.questionPopupBuy.ShowPopup(firstBuy, secondBuy, bodyText, firstPrice, secondPrice);
    }

    public static void ShowFriendRequest(string bodyText, string posBtnText, string negBtnText, string userID)
    {
        Instance.Open(Instance.friendRequestPopup);
        Instance.friendRequestPopup.ShowPopup(bodyText, posBtnText, negBtnText, userID);
    }

    public static void ShowLevelUp(LevelRewardData data)
    {
        Instance.Open(Instance.levelUpPopup);
        // The reward data goes to the popup untouched; the popup decides what to show from it.
        Instance.levelUpPopup.Show(data);
    }

    public static void ShowResourcesFeedback(Vector3 initPos, CurrencyType currencyType)
    {
        Instance.resourcesFeedback.ShowFeedback(initPos, currencyType);
    }
}
