using I2.Loc;
using UnityEngine;

/// <summary>
/// Picks the game's language: the phone's own when the game has it, else English.
/// </summary>
public class MultiLanguage : MonoBehaviour
{
    private const string defaultLanguage = "English";

    public void SetupInitialLanguage()
    {
        string language = Application.systemLanguage.ToString();
        ChangeLanguage(LocalizationManager.HasLanguage(language) ? language : defaultLanguage);
    }

    public void ChangeLanguage(string language)
    {
        LocalizationManager.CurrentLanguage = language;
    }
}
