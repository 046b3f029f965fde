/*
 * Spawns the tutorial's enemy bot. On Start it picks one of four hero names and skins at random
 * and, after 0.1 s, instantiates the bot prefab at startPoint with AI off and fixed health values.
 * A second coroutine hooks the bot's death to tutorialUI.CheckEndTutorial and hides the bot.
 * SpawnBotTutorial later removes the waypoint objects, sets up the AI, shows the bot again with a
 * respawn effect, and destroys this spawner.
 */
using System.Collections;
using System.Collections.Generic;
using Ez.Pooly;
using UnityEngine;

public class SpawnBot : MonoBehaviour
{
    public GameObject[] wayPoints;
    public GameObject botPrefab;
    public GameObject currentBot;
    public SurvivalWeapons weapon;
    public Transform startPoint;
    private HudManager hudManager;
    private TutorialUI tutorialUI;
    private BotControl botControl;
    private string heroName;
    private string heroSkinName;

    

    void Start()
    {
        hudManager = FindObjectOfType<HudManager>();
        tutorialUI = FindObjectOfType<TutorialUI>();

        AddBotEvent();
    }

    void RandomizeBot()
    {
        // The integer overload of Random.Range excludes its upper bound, so the result is 0 to 3
        // and each value matches one branch.
        int randomBot = Random.Range(0, 4);
        if (randomBot == 0)
        {
            heroName = "Mike";
            heroSkinName = "mike_default";
        }
        if (randomBot == 1)
        {
            heroName = "Jenny";
            heroSkinName = "jenny_default";
        }
        if (randomBot == 2)
        {
            heroName = "Tessa";
            heroSkinName = "tessa_default";
        }
        if (randomBot == 3)
        {
            heroSkinName = "claud_default";
            heroName = "Claude";
        }
    }

    void AddBotEvent()
    {
        RandomizeBot();
        StartCoroutine(IEInstantiateBOTEvent());
    }

    IEnumerator IEInstantiateBOTEvent()
    {
        yield return new WaitForSeconds(.1f);
        GameObject heroBot = Instantiate(botPrefab, startPoint.position, Quaternion.identity);
        // heroName and heroSkinName must already be set by RandomizeBot, which AddBotEvent calls
        // before starting this coroutine.
        heroBot.GetComponent<BotSurvival>().SetupWhichBot(heroName, heroSkinName, weapon);
        heroBot.GetComponent<BotSurvival>().enemybot = true;

        botControl = heroBot.GetComponent<BotControl>();
        Health healthBot = heroBot.GetComponent<Health>();
        currentBot = heroBot;
        // Health is set directly to 800 of 800, with resistence 1, after SetupWhichBot.
        healthBot.maxHP = 800;
        healthBot._hp = 800;
        healthBot.resistence = 1;
        botControl.onAI = false;
        StartCoroutine(IEDespawn());
    }

    IEnumerator IEDespawn()
    {
        botControl.onAI = false;
        yield return new WaitForSeconds(1f);
        // If the bot is gone within this second, the coroutine stops and nothing is hidden.
        if (currentBot != null)
        {
            currentBot.GetComponent<CharModel>().health.onDeath += tutorialUI.CheckEndTutorial;
        }
        else
        {
            yield break;
        }

        botControl.charModel.explosionParticle = "FX_ExplosionHeroesVermelho";
        yield return new WaitForSeconds(.1f);
        botControl.wayPointList.Clear();
        // The bot stays inactive until SpawnBotTutorial runs. That call needs botControl and
        // currentBot, which are only set about 0.1 s after Start.
        currentBot.SetActive(false);
    }

    public void SpawnBotTutorial()
    {
        StartCoroutine(IESpawnBot());
    }

    IEnumerator IESpawnBot()
    {
        
        for (int i = 0; i < wayPoints.Length; i++)
        {
            // The waypoint objects are destroyed and the list is cleared before RPCSetupAI.
            Destroy(wayPoints[i]);
        }

        botControl.wayPointList.Clear();
        yield return new WaitForSeconds(0.01f);
        botControl.RPCSetupAI();
        yield return new WaitForSecondsRealtime(.5f);
        currentBot.SetActive(true);
        // The effect is placed at the prefab's own transform position, not at startPoint or at the
        // bot.
        Pooly.Spawn("FX_revive_respawn", botPrefab.transform.position, Quaternion.identity);
        botControl.charControler.charView.SetAnimaGun();
        yield return new WaitForSecondsRealtime(.5f);
        botControl.charControler.charView.SetAnimaGun();
        botControl.charModel.weapon.ChangeHandStatsGun(10);
        // Destroying this spawner ends the coroutine, so nothing after this runs.
        Destroy(gameObject);
    }
}
