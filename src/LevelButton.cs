/*
 * Displays one level entry on a campaign map. SetButton fills the label, the star sprites and the
 * lock state from a LevelData. The button events then either open the pre-level screen through the
 * MapScreen found in Start, or switch the parent scroll view off and on. ButtonEnter reads the
 * lock icon's active state, so SetButton must have run first.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class LevelButton : MonoBehaviour
{
    public int id;
    public Text number;
    public GameObject[] stars;
    public Sprite emptyStarSprite;
    public Sprite filledStarSprite;
    public GameObject lockIcon;
    public ScrollRect scrollRect;

    public MapScreen map;
    public LevelData levelData;

    private void Start()
    {
        map = FindObjectOfType<MapScreen>();
    }

    public void SetButton(LevelData data, CampaignData campaignData)
    {
        levelData = data;

        if (number == null)
        {
            // With no label assigned in the inspector, this falls back to a child named Text; the
            // lock icon below uses the same fallback with a child named Lock.
            number = transform.Find("Text").GetComponent<Text>();
        }

        // Level ids are zero-based, so id 0 is shown as 1.
        number.text = (data.id + 1).ToString();
        id = data.id;

        // The loop runs over the star objects, so data.star needs at least as many entries as
        // stars.
        for (int i = 0; i < stars.Length; i++)
        {
            if (data.star[i])
            {
                stars[i].GetComponent<Image>().sprite = filledStarSprite;
            }
            else
            {
                stars[i].GetComponent<Image>().sprite = emptyStarSprite;
            }
        }

        SetButtonLock(data.isLocked(campaignData));
    }

    public void SetButtonLock(bool isLocked)
    {
        if (lockIcon == null)
        {
            lockIcon = transform.Find("Lock").gameObject;
        }

        GetComponent<Button>().interactable = !isLocked;
        lockIcon.SetActive(isLocked);
    }

    public void ButtonEnter()
    {
        if (!lockIcon.activeInHierarchy)
        {
            map.OpenPreLevelScreen(levelData);
        }
    }

    public void ButtonPressed()
    {
        // Turning the scroll rect off while pressed keeps the press from dragging the map;
        // ButtonRelease turns it back on.
        scrollRect.enabled = false;
    }

    public void ButtonRelease()
    {
        scrollRect.enabled = true;
    }
}
