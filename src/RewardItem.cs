/*
 * Shows one day's reward slot. SetValues fills in the localized day label and the value text, and
 * turns on the chosen icon. DisableButton marks the slot as collected: it locks the button, shows
 * the localized "Collect" text and shows a dimmed copy of the icon.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class RewardItem : MonoBehaviour
{
    [SerializeField]
    private Text dayText;

    [SerializeField]
    private Text valueText;

    public GameObject[] icons;

    [SerializeField]
    private Button button;

    [SerializeField]
    private Color collectedColor;


    public void SetValues(int day, string value, int iconIndex)
    {
        // A "0" is always put before day + 1, so day 0 shows "01" but day 9 shows "010".
        this.dayText.text = ScriptLocalization.Get("day") + " 0" + (day + 1).ToString();
        this.valueText.text = value;

        for (int i = 0; i < icons.Length; i++)
        {
            // Only the chosen icon is turned on here; other icons keep whatever state they already
            // had.
            if (i == iconIndex)
                icons[i].SetActive(true);
        }
    }

    public void DisableButton(int iconIndex)
    {
        this.button.interactable = false;
        this.valueText.text = ScriptLocalization.Get("Collect");
        // ColorBlock is a struct, so the edited copy must be assigned back.
        var colors = button.colors;
        colors.disabledColor = collectedColor;
        this.button.colors = colors;

        for (int i = 0; i < icons.Length; i++)
        {
            if (icons[i] != null)
                icons[i].SetActive(false);

            if (i == iconIndex)
            {
                icons[i].SetActive(true);
                // Half alpha makes the collected icon look faded.
                icons[i].GetComponent<Image>().color = new Color(1, 1, 1, .5f);
            }
        }
    }

    public void EnableButton()
    {
        this.button.interactable = true;
    }

}
