/*
 * On start, loads the Loading scene when no object named GameSparks Manager is present.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameSparksChecker : MonoBehaviour {

    GameObject gameSparksManager;

    void Start () {
        gameSparksManager = GameObject.Find("GameSparks Manager");
        if (gameSparksManager == null)
        {
            SceneManager.LoadScene("Loading");
        }
    }
}
