/*
 * Turns on a timed double-damage state when the ultimate button fires. SetUp runs at HudManager's
 * gameStart and hooks SpecialUI.ActiveUltimate. The RPC sets doubleDamgeActive and shows the
 * effect on every client, and LateUpdate ends it after delayDoubleDamage seconds.
 */
using UnityEngine;

public class UltimateDoubleDamage : MonoBehaviour {
	[Header("Double Damage Buff")]
	public bool doubleDamgeActive;
	public float delayDoubleDamage;
	private float currentDoubleDamage;
	public GameObject fxDoubleDamage;
	private CharModel charModel;

	private HudManager hudManager;

    private PhotonView photonView;

	void Start () 
	{
		// Without a HudManager, SetUp is never hooked and the component does nothing.
		if (FindObjectOfType<HudManager> () == null) 
		{
			return;
		}

		hudManager = FindObjectOfType<HudManager>();
		hudManager.gameStart += SetUp;

        photonView = gameObject.GetPhotonView();
	}
	void SetUp()
	{
		charModel = hudManager.charModel;

		if (FindObjectOfType<SpecialUI>() != null) {
			FindObjectOfType<SpecialUI> ().ActiveUltimate += SpecialDoubleDamage;
		}
        

	}


	void LateUpdate () 
	{
		if (doubleDamgeActive) {
			SpecialTimeDoubleDamage ();
		}
	}
	public void SpecialDoubleDamage()
	{


        if (PhotonNetwork.offlineMode)
        {
            RPCSpecialDoubleDamage();
        }
        else
        {
            photonView.RPC("RPCSpecialDoubleDamage", PhotonTargets.AllViaServer);
        }

       
	}

    [PunRPC]
    void RPCSpecialDoubleDamage()
    {
        doubleDamgeActive = true;
        fxDoubleDamage.SetActive(true);
        // Triggering again while active restarts the timer from zero.
        currentDoubleDamage = 0f;
    }
	void SpecialTimeDoubleDamage()
	{
		currentDoubleDamage += Time.deltaTime;

		// Example: with delayDoubleDamage 8 the state ends on the first frame after more than 8 s
		// have accumulated.
		if (currentDoubleDamage > delayDoubleDamage) {
			doubleDamgeActive = false;
			fxDoubleDamage.SetActive (false);
		}

	}

	void OnDisable()
	{
		if (FindObjectOfType<SpecialUI>() != null) {
			// Assigning null drops every handler on ActiveUltimate, not only this component's.
			FindObjectOfType<SpecialUI> ().ActiveUltimate = null;
		}
	}
}
