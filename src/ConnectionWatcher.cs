/*
 * Sends the player to the Loading scene whenever Photon is disconnected, whether that is found at
 * start or reported later. At start, states other than Disconnecting or Disconnected are left
 * alone.
 */
using UnityEngine.SceneManagement;

public class ConnectionWatcher : Photon.MonoBehaviour 
{
	private void Start() 
    {
		// Check connection state at start and load the loading screen if required

		if(!PhotonNetwork.connected)
		{
			UnityEngine.Debug.Log("ConnectionWatcher.Start(): Photon not connected");

			switch (PhotonNetwork.connectionState)
			{
				case ConnectionState.Disconnecting:
				case ConnectionState.Disconnected:
					UnityEngine.Debug.Log("ConnectionWatcher.Start(): Disconnected from photon!");
					ChangeScene();
					break;
				default:
					UnityEngine.Debug.Log(string.Format("ConnectionWatcher.Start(): State is {0}, nothing to be done.", PhotonNetwork.connectionState));
					break;
			}
		}
	}

	void OnDisconnectedFromPhoton()
	{
		ChangeScene();
	}

	void ChangeScene ()
	{
		SceneManager.LoadScene("Loading");
	}
}
