/*
 * Runs a letter-collection round: on enable it activates each blade trap with audio and an
 * explosion effect, places the letters at successive spawn points from a random start, and resets
 * the tally. CollectLetter raises collectLetter and calls CheckLetterCollect, which, once every
 * letter is taken, queues the coin reward and ends the survival event. EndGame, hooked to
 * endEvent, removes blades and letters and closes the letter panel.
 */
using System;
using UnityEngine;
using Ez.Pooly;

public class LetterEvent : MonoBehaviour
{
    [HideInInspector]
    public SurvivalEvent survivalEvent;

    public Transform[] spawnLetters;
    public GameObject[] lettersObj;
	public GameObject[] bayBlades;
    int whichSpawn;
    public int collectLetter;

    void Start()
    {
        survivalEvent = FindObjectOfType<SurvivalEvent>();
    }

    void OnEnable()
    {
		whichSpawn = UnityEngine.Random.Range(0, spawnLetters.Length);
		StartGame ();
		collectLetter = 0;
        Invoke("SetupEvent", 1f);
    }

    void SetupEvent()
    {
        survivalEvent.endEvent += EndGame;
    }

    void StartGame()
    {
		for (int i = 0; i < bayBlades.Length; i++) {
			bayBlades [i].SetActive (true);
			bayBlades [i].GetComponent<TrapMove> ().PlayAudio();
			Pooly.Spawn ("FX_GenericExplosion", bayBlades [i].transform.position, Quaternion.identity);
        }
        for (int i = 0; i < lettersObj.Length; i++)
        {
            whichSpawn += 1;
            // Wraps before the last spawn, so index Length-1 is never used; with 5 spawns and a
            // start of 2, letters go to 3, 0, 1, 2.
            if(whichSpawn >= spawnLetters.Length - 1)
            {
                whichSpawn = 0;
            }
            lettersObj[i].SetActive(true);
            lettersObj[i].transform.position = spawnLetters[whichSpawn].position;
        }
    }

    void EndGame()
    {
        for(int i = 0; i < bayBlades.Length; i++)
        {
            bayBlades[i].SetActive(false);
			Pooly.Spawn("FX_GenericExplosion", bayBlades[i].transform.position, Quaternion.identity);
		}
        for (int i = 0; i < lettersObj.Length; i++)
        {
            lettersObj[i].SetActive(false);
        }
        survivalEvent.panelZombieLetters.SetActive(false);
        gameObject.SetActive(false);
    }

    public void CheckLetterCollect()
    {
        if(collectLetter >= lettersObj.Length)
        {
            survivalEvent.completeEvent += survivalEvent.WinEventCoins;
            survivalEvent.EndEvent();
        }
    }
}
