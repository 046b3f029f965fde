/*
 * Places a coin at each spawn point when enabled and counts pickups toward the survival event.
 * Each coin is parented here, told not to destroy itself, and wired so onEvent adds one to
 * survivalEvent.coinEvent while onCollect removes it from the coins list and destroys it. EndGame
 * destroys any coins left and disables the object.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoinEvent : MonoBehaviour
{
    public Transform[] spawnCoins; 
    public List<GameObject> coins;
    public GameObject coinPrefab;

    [HideInInspector]
    public SurvivalEvent survivalEvent;

    void Start()
    {
        survivalEvent = FindObjectOfType<SurvivalEvent>();
    }

    void OnEnable()
    {
        SetCoins();
        Invoke("SetupEvent", 1f);
    }

    void SetupEvent()
    {
        survivalEvent.endEvent += EndGame;
    }

    void SetCoins()
    {
        for (int i = 0; i < spawnCoins.Length; i++)
        {
            GameObject coin = Instantiate(coinPrefab, spawnCoins[i].position, Quaternion.identity);
            coin.transform.parent = this.transform;

            PickupCoin pickUp = coin.GetComponent<PickupCoin>();

            // Destruction is left to RemoveCoins so the coins list stays in step with the scene.
            pickUp.DestroyCoin = false;
            pickUp.onCollect += RemoveCoins;
            pickUp.onEvent += CollectCoin;

            coins.Add(coin);
        }
    }

    void CollectCoin()
    {
        survivalEvent.coinEvent += 1;
    }

    void RemoveCoins(GameObject _obj)
    {
        coins.Remove(_obj);
        Destroy(_obj);
    }

    void EndGame()
    {
        for (int i = 0; i < coins.Count; i++)
        {
            Destroy(coins[i]);
        }
        coins.Clear();
        gameObject.SetActive(false);
    }
}
