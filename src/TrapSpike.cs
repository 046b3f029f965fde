/*
 * Raises and lowers a spike trap forever: up for delayTimeOn seconds, then down for delayTimeOff.
 * Offline, the loop applies each state directly. Online, only the master client sends the state to
 * everyone through the server, so animation and hit collider follow the master's timing. Start
 * copies damage into the linked TrapHit before the loop begins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrapSpike : MonoBehaviour
{
	public TrapHit trapHit;

	public GameObject collider;
	public float delayTimeOn;
	public float delayTimeOff;

	public int damage;

	private Animator animator;
	private PhotonView photonView;

	private IEnumerator IEStartspine()
	{
		while (true)
		{
			if (PhotonNetwork.offlineMode)
			{
				RPCStartSpine(true);
				yield return new WaitForSeconds(delayTimeOn);
				RPCStartSpine(false);
				yield return new WaitForSeconds(delayTimeOff);
			}
			else
			{
				if (PhotonNetwork.isMasterClient)
				{
					photonView.RPC("RPCStartSpine", PhotonTargets.AllViaServer, true);
				}
				// Non-master clients run the same waits but send nothing; their spikes move only
				// when the master's RPC arrives.
				yield return new WaitForSeconds(delayTimeOn);
				if (PhotonNetwork.isMasterClient)
				{
					photonView.RPC("RPCStartSpine", PhotonTargets.AllViaServer, false);
				}
				yield return new WaitForSeconds(delayTimeOff);
			}
		}
	}

	[PunRPC]
	void RPCStartSpine(bool isUp)
	{
		if (isUp)
		{
			animator.Play("TrapSpineOutInside");
			collider.SetActive(true);
		}
		else
		{
			animator.Play("TrapSpineInside");
		}

		// The damage collider is active exactly while the spikes are up, so TrapHit can hit only
		// in that state.
		collider.SetActive(isUp);
	}

	// Start is called before the first frame update
	void Start()
	{
		photonView = gameObject.GetPhotonView();
		animator = GetComponent<Animator>();
		trapHit.valorDamage = damage;
		StartCoroutine(IEStartspine());
	}
}
