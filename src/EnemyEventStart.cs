/*
 * Spawns a pooled slash effect at this transform and toggles the crack object. The crack is hidden
 * again 0.5 seconds after DisableCrack is called.
 */
using UnityEngine;
using System.Collections;

public class EnemyEventStart : MonoBehaviour {

	public GameObject crack;



	public void Slash_FX()
	{

        Ez.Pooly.Pooly.Spawn("FX_zombieSlash", transform.position, transform.rotation);

    }

	public void EnabledCrack()
	{
		crack.SetActive (true);
	}

	public void DisableCrack()
	{
		StartCoroutine (IEDisableCrack());
	}

	IEnumerator IEDisableCrack ()
	{
		// The half-second wait keeps the crack visible briefly after the disable request.
		yield return new WaitForSeconds (0.5f);
		crack.SetActive (false);
	}
}
