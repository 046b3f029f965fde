/*
 * Fills the pre-level screen for a chosen level. SetLevel stores the level as the one PlayerData
 * will start. SetStars shows the level's stars, enables the night button only when all three are
 * earned, and shows the saved best trial time. SetNight stores the chosen mode under the Night
 * key.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreLevelMenu : MonoBehaviour
{
    public Image[] stars;

    public Sprite emptyStarSprite;
    public Sprite filledStarSprite;

    public Button buttonNight;
    public Text textRecord;

    public void SetLevel(LevelData level)
    {
        Singleton<PlayerData>.Instance.levelToStart = level;
    }

    /// <summary>
    /// Bound to the play (0) and night (1) buttons: any other value than 0 makes the level a time trial.
    /// </summary>
    public void SetNight(int night)
    {
        PlayerPrefs.SetInt("Night", night);
    }

    public void SetStars(LevelData level)
    {
        for (int i = 0; i < stars.Length; i++)
        {
            if (level.star[i])
            {
                stars[i].sprite = filledStarSprite;
            }
            else
            {
                stars[i].sprite = emptyStarSprite;
            }
        }

        if (level.star[0] && level.star[1] && level.star[2])
        {
            buttonNight.interactable = true;
        }
        else
        {
            buttonNight.interactable = false;
        }

        float record = PlayerPrefs.GetFloat("bestTimeTrial"+ level.id, 0);

        UpdateTextRecord(record);
    }
    void UpdateTextRecord(float record)
    {
        // Splits seconds into whole minutes and seconds: a record of 125.7 gives 2 and 5, shown as
        // 2:05, and no record shows 0:00.
        float minutes = Mathf.FloorToInt(record / 60);
        float seconds = Mathf.FloorToInt(record - minutes * 60);

        textRecord.text = string.Format("{0:0}:{1:00}", minutes, seconds);
    }
}
