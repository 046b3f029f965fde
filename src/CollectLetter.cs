/*
 * Counts a letter pickup: when the Player enters, it raises the event's tally, checks for
 * completion, reports whichLetter to the survival event and hides itself.
 */
using UnityEngine;
using TMPro;

public class CollectLetter : MonoBehaviour {

    public int whichLetter;
    public LetterEvent letterEvent;
    public TextMeshPro textPro;

    void OnTriggerEnter(Collider collision)
    {
        if(collision.tag == "Player")
        {
            letterEvent.collectLetter += 1;
            letterEvent.CheckLetterCollect();
            letterEvent.survivalEvent.UpdateLetterEvent(whichLetter);
            gameObject.SetActive(false);
        }
    }
}
