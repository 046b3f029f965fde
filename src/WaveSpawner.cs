/*
 * Runs survival-mode waves. Start gathers every DetectSpawn transform as a spawn point, finds the
 * wave UI, HUD and timer, resets enemy stats, and waits for HudManager's countStart to begin the
 * first wave. Each wave updates the UI, waits four seconds, then spawns each enemy of waves[tick]
 * from Pooly by name at a random spawn point, pausing delayNextEnemy between spawns. Public
 * StartWave either opens a survival event or advances to the next wave. After the last wave it
 * wraps back to the first, enables the trap and scales enemy stats, so later cycles are harder.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WaveSpawner : MonoBehaviour
{
	WaveUI waveUI;
	HudManager hudManager;
	SurvivalTimer survivorTimer;

	[HideInInspector]
	public List<Transform> spawnsPoints;

	[HideInInspector]
	public List<DetectSpawn> detectSpawns;

	[HideInInspector]
	public List<Transform> spawnsFree;

	[HideInInspector]
	public Transform currentSpawn;

	[HideInInspector]
	public int numberWave;

	[HideInInspector]
	public int tick;

	[HideInInspector]
	public int waveCycle;

	public int multiplyStatus;
	public GameObject trapPrefab;

	[Header("WAVES")]
	public Wave[] waves;
	[Header("ENEMY STATS")]
	public EnemyStats[] enemyStats;

	// Start is called before the first frame update
	void Start()
	{
		SetupSpawn();

		waveUI = (WaveUI)FindObjectOfType(typeof(WaveUI));
		hudManager = (HudManager)FindObjectOfType(typeof(HudManager));
		survivorTimer = (SurvivalTimer)FindObjectOfType(typeof(SurvivalTimer));

		hudManager.countStart += StartSurvival;

		RestZombieStats();
	}

	void SetupSpawn()
	{
		// The order of found spawn points is not fixed. With no DetectSpawn in the scene, indexing
		// element 0 below throws.
		DetectSpawn[] spawn = FindObjectsOfType(typeof(DetectSpawn)) as DetectSpawn[];

		foreach (DetectSpawn getSpawn in spawn)
		{
			spawnsPoints.Add(getSpawn.transform);
		}
		currentSpawn = spawnsPoints[0];
	}

	void StartSurvival()
	{
		StartCoroutine(StartSpawnCycle());

		// On the first wave tick is 0, and the kill counter starts equal to the wave's enemy
		// count.
		waveUI.xxStar = waves[tick].xxStars;
		waveUI.xxxStar = waves[tick].xxxStars;
		waveUI.totalZombie = waves[tick].enemies.Length;
		waveUI.currentZombieKilled = waves[tick].enemies.Length;
		waveUI.UpdateZombieWaveText();
	}

	public void StartWave()
	{
		// The event branch neither advances tick nor spawns anything; after currentEvent is reset,
		// the next StartWave call takes the wave branch.
		if (waveUI.currentEvent >= waveUI.survivalShop.survivalMode.tickNextEvent)
		{
			waveUI.survivalShop.survivalMode.cycleEvent += 1;

			waveUI.currentEvent = 0;
			waveUI.panelNextWave.SetActive(false);
			waveUI.survivalEvent.OpenPanel(true);
			waveUI.panelNextWave.SetActive(false);
			waveUI.panelNextWaveShop.SetActive(false);
		}
		else
		{
			waveUI.survivalEvent.OpenPanel(false);
			waveUI.panelNextWave.SetActive(false);
			waveUI.panelNextWaveShop.SetActive(false);
			waveUI.panelTime.SetActive(true);
			waveUI.panelCountZombies.SetActive(true);
			waveUI.panelRewardEvent.SetActive(false);
			waveUI.buttonDash.SetActive(true);

			waveUI.currentTick = 0;
			survivorTimer.currentTime = 0;
			survivorTimer.startTimer = true;
			numberWave++;
			tick++;
			// Wrap example: with 3 waves, tick goes from 2 to 3 and resets to 0, waveCycle rises
			// by one and stats are scaled, while numberWave keeps counting (4).
			if (tick >= waves.Length)
			{
				trapPrefab.SetActive(true);
				MultiplyZombieStatus();
				waveCycle++;
				tick = 0;
			}

			StartCoroutine(StartSpawnCycle());
			waveUI.xxStar = waves[tick].xxStars;
			waveUI.xxxStar = waves[tick].xxxStars;
			waveUI.totalZombie = waves[tick].enemies.Length;
			waveUI.currentZombieKilled = waves[tick].enemies.Length;
			waveUI.UpdateZombieWaveText();
		}		
	}

	IEnumerator StartSpawnCycle()
	{
		
		waveUI.UpdateWaveText(numberWave);
		waveUI.tickNextWave = waves[tick].enemies.Length;

		yield return new WaitForSeconds(4f);
		// waves[tick] is read again on each pass, so changing tick mid-spawn changes the remaining
		// enemies and delays.
		for (int i = 0; i < waves[tick].enemies.Length; i++)
		{
			// Unity's integer Random.Range excludes its upper bound, so any spawn point can be
			// chosen.
			currentSpawn = spawnsPoints[Random.Range(0, spawnsPoints.Count)];
			// The enemy entry's ToString() result is the pool item name passed to Pooly.
			Ez.Pooly.Pooly.Spawn(waves[tick].enemies[i].ToString(), currentSpawn.position, Quaternion.identity);
			yield return new WaitForSeconds(waves[tick].delayNextEnemy);
		}
	}

	/// <summary>
	/// This relies on detectSpawns being index-aligned with spawnsPoints. If no point qualifies,
	/// indexing the empty list throws.
	/// </summary>
	void CheckFreeSpawn()
	{
		spawnsFree.Clear();

		for (int i = 0; i < spawnsPoints.Count; i++)
		{
			if (!detectSpawns[i].freeSpawn)
				spawnsFree.Add(spawnsPoints[i]);
		}

		int rand = Random.Range(0, spawnsFree.Count);
		currentSpawn = spawnsFree[rand];
	}

	/// <summary>
	/// Scaling always starts from the base values, so it does not compound. With startHP 100 and
	/// multiplyStatus 2, hp is 200 after every cycle, not 400 after the second.
	/// </summary>
	void MultiplyZombieStatus()
	{
		for (int i = 0; i < enemyStats.Length; i++)
		{
			enemyStats[i].hp = enemyStats[i].startHP * multiplyStatus;
			enemyStats[i].damage = enemyStats[i].startDamage * multiplyStatus;
		}
	}

	/// <summary>
	/// Restores every enemy's hp and damage to their start values. Start calls this so each run
	/// begins at base strength.
	/// </summary>
	public void RestZombieStats()
	{
		for (int i = 0; i < enemyStats.Length; i++)
		{
			enemyStats[i].hp = enemyStats[i].startHP;
			enemyStats[i].damage = enemyStats[i].startDamage;
		}
	}
}
