/*
 * Plays out a reward delivery: AddAward starts three parallel coroutines for gold, gems and gas.
 * Each one spawns one prefab per unit under its reference point, waits timeDelayRewards between
 * spawns, and updates a label counting down the units left. Update raises endDelivery once all
 * three counters reach zero. Index 0 of each array is gold, 1 is gems and 2 is gas.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerRewards : MonoBehaviour {

    public float timeDelayRewards;

    public int goldAward;
    public int gemAward;
    public int gasAward;

    [HideInInspector]
    public int totalGold;

    [HideInInspector]
    public int totalGem;

    [HideInInspector]
    public int totalGas;

    /// <summary>
    /// Units still to deliver, copied from the award amounts in Start, decremented with each spawn
    /// and shown in rewardsText.
    /// </summary>
    private int infoHudGold;
    private int infoHudGem;
    private int infoHudGas;

    public Text[] rewardsText;

    public Transform[] rewardsRef;
    public GameObject[] rewardsPrefabs;
    public Animator[] rewardsAnimation;

    [HideInInspector]
    public bool endDelivery;

	void Start () {
        infoHudGold = goldAward;
        infoHudGem = gemAward;
        infoHudGas = gasAward;
    }
	
	void Update () {
        // With all awards set to zero, this is true on the first frame, before AddAward is called.
        if (infoHudGold == 0 && infoHudGem == 0 && infoHudGas == 0)
            endDelivery = true;
	}

    IEnumerator IEAddAwardGold()
    {
        rewardsText[0].text = infoHudGold.ToString();
        // For example, goldAward 3 with a 0.2-second delay spawns three coins over about 0.6
        // seconds, and the label goes 3, 2, 1, 0.
        for (int i = 0; i < goldAward; i++)
        {
            totalGold++;
            GameObject newObj = Instantiate(rewardsPrefabs[0]);
            newObj.transform.parent = rewardsRef[0];
            newObj.transform.position = rewardsRef[0].position;
            --infoHudGold;
            rewardsText[0].text = infoHudGold.ToString();
            rewardsAnimation[0].Play("RewardTake");
            yield return new WaitForSeconds(timeDelayRewards);
        }
    }

    IEnumerator IEAddAwardGem()
    {
        rewardsText[1].text = infoHudGem.ToString();
        for (int i = 0; i < gemAward; i++)
        {
            totalGem++;
            GameObject newObj = Instantiate(rewardsPrefabs[1]);
            newObj.transform.parent = rewardsRef[1];
            newObj.transform.position = rewardsRef[1].position;
            --infoHudGem;
            rewardsText[1].text = infoHudGem.ToString();
            rewardsAnimation[1].Play("RewardTake");
            yield return new WaitForSeconds(timeDelayRewards);
        }
    }

    IEnumerator IEAddAwardGas()
    {
        rewardsText[2].text = infoHudGas.ToString();
        for (int i = 0; i < gasAward; i++)
        {
            totalGas++;
            GameObject newObj = Instantiate(rewardsPrefabs[2]);
            newObj.transform.parent = rewardsRef[2];
            newObj.transform.position = rewardsRef[2].position;
            --infoHudGas;
            rewardsText[2].text = infoHudGas.ToString();
            rewardsAnimation[2].Play("RewardTake");
            yield return new WaitForSeconds(timeDelayRewards);
        }
    }

    public void AddAward()
    {
        StartCoroutine(IEAddAwardGold());
        StartCoroutine(IEAddAwardGem());
        StartCoroutine(IEAddAwardGas());
    }
}
