/*
 * Rolls a coin drop. Start picks the coin prefab from the active scene's name. ChanceDrop spawns
 * that coin at coinSpawn when a random roll falls below chanceCoinDrop. Offline the coin is
 * instantiated locally; online only the master client creates it, as a networked scene object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DropItem : MonoBehaviour
{
    [Header("Chance 0.0 / 1.0")]
    public float chanceCoinDrop;

    public float chanceItensDrop;
    public float randomDrop;
    private int randomItem;

    [Header("Drop Items ")]
    public bool itemDrop;

    public int coinValue;
    public Transform coinSpawn;
    public GameObject coin;
    public GameObject coinPurple;
    public GameObject realCoin;
    public GameObject[] itensDrop;

    private void Start()
    {
        Scene scene = SceneManager.GetActiveScene();
        string scenario = scene.name;

        // Scenes not listed here keep the coin assigned in the inspector.
        switch (scenario)
        {
            case "level_survivor_01":
                coin = coinPurple;
                break;

            case "level_survivor_02":
                coin = coinPurple;
                break;

            case "cid_mald_0":
                coin = realCoin;
                break;
        }
    }

    public void ChanceDrop()
    {
        // Float Random.Range includes both ends. With chanceCoinDrop at 0.3, a roll of 0.25 drops
        // a coin and a roll of 0.3 does not; a chance of 0 never drops.
        randomDrop = UnityEngine.Random.Range(0, 1f);
        if (randomDrop < chanceCoinDrop)
        {
            if (PhotonNetwork.offlineMode)
            {
                GameObject.Instantiate(coin, coinSpawn.transform.position, Quaternion.identity);
            }
            else
            {
                if (PhotonNetwork.isMasterClient)
                    PhotonNetwork.InstantiateSceneObject(coin.name, coinSpawn.transform.position, Quaternion.identity, 0, null);
            }
        }
    }
}
