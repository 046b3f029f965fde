/*
 * Heals the character by half its maximum hit points when the local player's ultimate fires.
 * RPCUltimateHealth runs the heal and a HealFX spawn on every client.
 */
using UnityEngine;
using Ez.Pooly;

public class UltimateHealth : MonoBehaviour {
    private PhotonView photonView;
    [SerializeField]
	private Transform charPosition;
    private int healValor;
    [SerializeField]
	private Health healthChar;
	private HudManager hudManager;

	void Start () 
	{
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
		// The caster's own character: the RPC runs on this object's copy on every client.
		healthChar = GetComponent<CharModel>().health;
		charPosition = transform;
        // Integer division, fixed when SetUp runs: maxHP 101 gives a 50-point heal.
        healValor = healthChar.maxHP / 2;

		// Only the local player's own character answers its ultimate button.
		if (FindObjectOfType<SpecialUI>() != null && GetComponent<CharModel>() == hudManager.charModel) {
			FindObjectOfType<SpecialUI> ().ActiveUltimate += HealUltimate;
		}
	}

	[PunRPC]
	void RPCUltimateHealth()
	{
		healthChar.Heal(healValor);
		if (healthChar.hp > healthChar.maxHP) 
		{
			healthChar.hp = healthChar.maxHP;
		}
		// Each client spawns the effect from its local pool at the character's position.
		Pooly.Spawn ("HealFX", charPosition.transform.position, Quaternion.identity);
	}

	void HealUltimate()
	{
        if (PhotonNetwork.offlineMode)
        {
            RPCUltimateHealth();
        }
        else
        {
            photonView.RPC("RPCUltimateHealth", PhotonTargets.AllViaServer);
        }
	}

	void OnDisable()
	{
		if (FindObjectOfType<SpecialUI>() != null) {
			// Setting null removes all subscribers, including those added by other components.
			FindObjectOfType<SpecialUI> ().ActiveUltimate = null;
		}
	}
}
