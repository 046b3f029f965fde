/*
 * Sets up a single-player match. Awake begins disconnecting from Photon, starts the countdown and
 * waits on the HUD's loadStart event. That event triggers SpawnHero, which instantiates the hero,
 * hands its CharModel to the HUD and places it; one second later the hero's isOnline flag is
 * cleared.
 */
using System.Collections;
using Ez.Pooly;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SpawnOffline : MonoBehaviour
{
    private HudManager hudManager;
    private PoolySpawner poolySpawner;
    public Transform hero;
    public Transform position;

    void Awake()
    {
        StartCoroutine(DisableMultiplayer());
        FindObjectOfType<StartUI>().StartCountdown();
        FindObjectOfType<HudManager>().loadStart += SpawnHero;
    }

    IEnumerator DisableMultiplayer()
    {
        PhotonNetwork.Disconnect();

        // This polls every tenth of a second and switches to offline mode only once no connection
        // remains.
        while (PhotonNetwork.connected)
        {
            yield return new WaitForSeconds(0.1f);
        }

        PhotonNetwork.offlineMode = true;
    }

    void SpawnHero()
    {
        Transform obj = Instantiate(hero);
        FindObjectOfType<HudManager>().SetupHud(obj.GetComponent<CharModel>());
        // The new hero has no parent, so its local position is its world position, taken from the
        // marker's local coordinates.
        obj.localPosition = position.localPosition;
        StartCoroutine(EnableToSurvivor(obj.GetComponent<CharModel>()));
    }

    IEnumerator EnableToSurvivor(CharModel _charModel)
    {
        yield return new WaitForSeconds(1);
        _charModel.isOnline = false;
    }
}
