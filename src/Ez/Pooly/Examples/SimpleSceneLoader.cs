/*
 * Additively loads, or asynchronously unloads, the scene named "PoolExtensionTest" plus a number,
 * so 2 gives "PoolExtensionTest2".
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Ez.Pooly.Examples
{
	public class SimpleSceneLoader : MonoBehaviour
	{
		public void LoadScene(int sceneNumber)
		{
			SceneManager.LoadScene("PoolExtensionTest" + sceneNumber, LoadSceneMode.Additive);
		}

		public void UnloadScene(int sceneNumber)
		{
			SceneManager.UnloadSceneAsync("PoolExtensionTest" + sceneNumber);
		}
	}
}
