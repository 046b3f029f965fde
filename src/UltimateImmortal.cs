/*
 * Grants a timed immortal state when the local player's ultimate fires. The RPC runs on every
 * client to set charModel.immortalChar and show the effect. LateUpdate clears both once
 * curretImmortal passes delayImmortal.
 */
using UnityEngine;

public class UltimateImmortal : MonoBehaviour {
	[Header("Immortal Buff")]
	public bool immortalActive;
	public float delayImmortal;
	public float curretImmortal;
	public GameObject fxImmortal;
	private CharModel charModel;
	private HudManager hudManager;
    private PhotonView photonView;


	void Start () 
	{

        photonView = gameObject.GetPhotonView();
        if (FindObjectOfType<HudManager> () == null) 
		{
			return;
		}

		hudManager = FindObjectOfType<HudManager>();
		hudManager.gameStart += SetUp;
	}
	void SetUp()
	{
		// The caster's own character: the RPC runs on this object's copy on every client.
		charModel = GetComponent<CharModel>();

		// Only the local player's own character answers its ultimate button.
		if (FindObjectOfType<SpecialUI>() != null && charModel == hudManager.charModel) {
			FindObjectOfType<SpecialUI> ().ActiveUltimate += SpecialImmortal;
		}


	}


	void LateUpdate () 
	{
		if (immortalActive) {
			SpecialTimeImmortal ();
		}
	}

	[PunRPC]
	void RPCSpecialImmortal()
	{
        fxImmortal.SetActive(true);
        immortalActive = true;
        // Reactivating restarts the countdown instead of adding to it.
        curretImmortal = 0f;
        charModel.immortalChar = true;
    }

	public void SpecialImmortal()
	{
        if(PhotonNetwork.offlineMode)
        {
            RPCSpecialImmortal();
        }
        else
        {
            photonView.RPC("RPCSpecialImmortal", PhotonTargets.AllViaServer);
        }
       
	}


		
	void SpecialTimeImmortal()
	{
		curretImmortal += Time.deltaTime;
		// Example: with delayImmortal 5, immortality ends on the first frame after more than 5 s.
		if (curretImmortal > delayImmortal) {
			fxImmortal.SetActive (false);
			immortalActive = false;
			charModel.immortalChar = false;
		}
	}

	void OnDisable()
	{
		// Disabling hides the effect at once and detaches every ActiveUltimate handler, not just
		// this one.
		fxImmortal.SetActive(false);
		if (FindObjectOfType<SpecialUI>() != null) {
			FindObjectOfType<SpecialUI> ().ActiveUltimate = null;
		}
	}
}
