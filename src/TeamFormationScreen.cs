/*
 * Fills the pre-match team screen. SetFormationScreen writes names and hero icons for both teams
 * and hides rows beyond half of maxPlayers. It tints each slot background in its team colour, at
 * 0.3 alpha for free slots, then sets the mode and feedback texts and plays the join sound.
 * SetSoloFormationScreen does the same for team 1 only, without hiding rows.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeamFormationScreen : MonoBehaviour {
    public Text[] playersNameT1;
    public Text[] playersNameT2;
    public IconChanger[] heroesT1;
    public IconChanger[] heroesT2;
    public Text modeName;
    public Text feedbackText;
	public AudioClip playerEnter;
    public Color T1Color;
    public Color T2Color;
    public GameObject leaveButton;

    void Awake () {
        // Hidden until other code turns it back on.
        leaveButton.SetActive(false);
    }
	public void SetFormationScreen (string[] playersT1, string[] playersT2, string _modeName, string _feedbackText, int maxPlayers, string[] playersT1Hero, string[] playersT2Hero, bool[] t1FreeSlots, bool[] t2FreeSlots) {

		// The arrays are read in parallel, so playersT1Hero, t1FreeSlots, playersNameT1 and
		// heroesT1 must be at least as long as playersT1.
		for (int i = 0; i < playersT1.Length; i++) {
			playersNameT1 [i].text = playersT1 [i];

			// This tint is applied again by the free-slot loop below, which runs later and so sets
			// the final colour.
			if(t1FreeSlots[i]){
				playersNameT1[i].gameObject.GetComponentInParent<Image>().color = new Color(T1Color.r,T1Color.g,T1Color.b,0.3f);
			}else{
                    if(playersNameT1[i].gameObject.GetComponentInParent<Image>() != null)
                        playersNameT1[i].gameObject.GetComponentInParent<Image>().color = T1Color;
			}
            heroesT1[i].SetIcon(playersT1Hero[i]);
		}

		for (int i = 0; i < playersT2.Length; i++) {
			playersNameT2 [i].text = playersT2 [i];

			heroesT2[i].SetIcon(playersT2Hero[i]);
		}

		// Integer division gives the rows per team. For example, maxPlayers 6 with 4 rows hides
		// row 3, and maxPlayers 5 hides rows 2 and 3. It disables each row's grandparent in both
		// teams, so playersNameT2 needs as many rows as playersNameT1.
		if (playersNameT1.Length > maxPlayers/2) {
			for (int i = maxPlayers/2; i < playersNameT1.Length; i++) {
				playersNameT1 [i].transform.parent.transform.parent.gameObject.SetActive (false);
				playersNameT2 [i].transform.parent.transform.parent.gameObject.SetActive (false);			
			}
		}



        // Occupied slots get the full team colour and free slots get 0.3 alpha. The free branch
        // assumes a parent Image exists.
        for (int i = 0; i < t1FreeSlots.Length; i++)
        {
            if (t1FreeSlots[i])
            {
                playersNameT1[i].gameObject.GetComponentInParent<Image>().color = new Color(T1Color.r, T1Color.g, T1Color.b, 0.3f);
            }
            else
            {
                Debug.Log("FREE SLOT: " + i);
                    if (playersNameT1[i].gameObject.GetComponentInParent<Image>() != null)
                    playersNameT1[i].gameObject.GetComponentInParent<Image>().color = T1Color;
            }
        }

        // Same tint for team 2, with no null check on either branch.
        for (int i = 0; i < t2FreeSlots.Length; i++)
        {
            if (t2FreeSlots[i])
            {
                playersNameT2[i].gameObject.GetComponentInParent<Image>().color = new Color(T2Color.r, T2Color.g, T2Color.b, 0.3f);
            }
            else
            {
                    playersNameT2[i].gameObject.GetComponentInParent<Image>().color = T2Color;
            }
        }

        modeName.text = _modeName;
		feedbackText.text = _feedbackText;
		// The sound plays at volume 1, and only if a clip is assigned.
		if(playerEnter != null)
		AudioManager.PlaySFX(playerEnter, 1);

    }

	/// <summary>
	/// Team 1 only; no rows are hidden, so every row stays as it was.
	/// </summary>
	public void SetSoloFormationScreen (string[] playersT1, string _modeName, string _feedbackText, string[] playersT1Hero, bool[] t1FreeSlots) {

		for (int i = 0; i < playersT1.Length; i++) {
			playersNameT1 [i].text = playersT1 [i];

			heroesT1[i].SetIcon(playersT1Hero[i]);
		}


		for (int i = 0; i < t1FreeSlots.Length; i++)
		{
			if (t1FreeSlots[i])
			{
				playersNameT1[i].gameObject.GetComponentInParent<Image>().color = new Color(T1Color.r, T1Color.g, T1Color.b, 0.3f);
			}
			else
			{
				if(playersNameT1[i].gameObject.GetComponentInParent<Image>() != null)
					playersNameT1[i].gameObject.GetComponentInParent<Image>().color = T1Color;
			}
		}

		modeName.text = _modeName;
		feedbackText.text = _feedbackText;
		if(playerEnter != null)
			AudioManager.PlaySFX(playerEnter, 1);

	}

    public void CloseScreen(){
        gameObject.SetActive(false);
    }
}
