/*
 * Shows a loading modal and, in offline mode, first leaves Photon to turn offlineMode on. It then
 * loads sceneName in the background and lets it activate once loading reaches Unity's 0.9 ready
 * point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class OpenMatchButton : MonoBehaviour {

    public string sceneName;

    AsyncOperation asyncLevel;

    public bool isOfflineMode;

    public void OpenMatch () {
        StartCoroutine(CheckSceneLoaded());
	}

    IEnumerator CheckSceneLoaded() {
        Modals.ShowLoading("Carregando Jogo");
        // Offline mode is refused while connected, so Photon is left first.
        if (isOfflineMode)
        {
            PhotonNetwork.Disconnect();
            while (PhotonNetwork.connected)
                yield return new WaitForSeconds(0.1f);
            PhotonNetwork.offlineMode = true;
        }

        yield return new WaitForSeconds(0.1f);

        asyncLevel = SceneManager.LoadSceneAsync(sceneName);

        // While activation is held, progress stops at 0.9, which is why the loop below waits for
        // exactly that value.
        asyncLevel.allowSceneActivation = false;

        while (asyncLevel.progress < 0.9f) {
            yield return new WaitForSeconds(0.1f);
        }

        asyncLevel.allowSceneActivation = true;
    }
}
