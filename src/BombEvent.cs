/*
 * Drops rockets on random spawn points in a loop until the survival event ends. Each cycle spawns
 * a warning effect at a chosen point, waits delaybombs seconds, spawns a rocket 40 units above
 * that point rotated 90 degrees about X, and starts the next cycle. EndGame, hooked to
 * survivalEvent.endEvent, sets endGame to stop the loop, awards coins and disables the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ez.Pooly;
using UnityEngine;

public class BombEvent : MonoBehaviour
{
    [HideInInspector]
    public SurvivalEvent survivalEvent;

    public Transform[] spawnBombs;
    public float delaybombs;

    private bool endGame;

    void Start()
    {
        survivalEvent = FindObjectOfType<SurvivalEvent>();
    }

    void OnEnable()
    {
        endGame = false;
        StartGame();
        // Delayed a second so Start has already found survivalEvent; on first activation OnEnable
        // runs before Start.
        Invoke("SetupEvent", 1f);
    }

    void SetupEvent()
    {
        survivalEvent.endEvent += EndGame;
    }

    void StartGame()
    {
        StartCoroutine(StartSpawnCycle());
    }
    
    IEnumerator StartSpawnCycle()
    {
		int RandomSpawn = UnityEngine.Random.Range(0, spawnBombs.Length);

        Pooly.Spawn("FX_arrowPath_smallBomb", spawnBombs[RandomSpawn].position, Quaternion.identity);

        if (endGame)
        {
            yield break;
        }

        yield return new WaitForSeconds(delaybombs);

        if (endGame)
        {
            yield break;
        }

        Vector3 position = new Vector3(spawnBombs[RandomSpawn].position.x, spawnBombs[RandomSpawn].position.y + 40f, spawnBombs[RandomSpawn].position.z);

        Pooly.Spawn("RocketSkillSurvival", position, Quaternion.Euler(90f, 0f, 0f));

        StartCoroutine(StartSpawnCycle());
    }

    void EndGame()
    {
        endGame = true;
        survivalEvent.WinEventCoins();
        gameObject.SetActive(false);
    }
}
