using UnityEngine;

/// <summary>
/// Applies the invisibility ultimate: swaps the hero to the invisible material and disables its
/// collider for delayInvisible seconds, then restores both.
/// </summary>
public class UltimateInvisible : MonoBehaviour
{
    [Header("Invisible Buff")] 
    public bool invisibleOn = false;
    public float delayInvisible;
    private float currentTimeInvisible;
    private Collider colliderChar;
    private TextureChange charTexture;
    private SpecialUI specialUI;
    private HudManager hudManager;
    PhotonView photonView;

    void Start()
    {
        // Without a HudManager in the scene nothing is subscribed, so the ultimate never triggers
        // on this object.
        if (FindObjectOfType<HudManager>() == null)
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
        charTexture = GetComponent<CharModel>().textureChange;
        colliderChar = GetComponent<CharControler>().charPhysics.colliderHero;
        if (FindObjectOfType<SpecialUI>() != null)
        {
            specialUI = FindObjectOfType<SpecialUI>();
            // Only the local player's own character answers its ultimate button.
            if (GetComponent<CharModel>() == hudManager.charModel)
                specialUI.ActiveUltimate += SpecialInvisible;
        }
                
    }


    void LateUpdate()
    {
        if (invisibleOn)
        {
            SpecialTimeInvisible();
        }
    }

    /// <summary>
    /// Runs on every client so each one hides the caster's hero locally; the timer restarts from
    /// zero on each call, so a repeat cast extends rather than stacks.
    /// </summary>
    [PunRPC]
    void RPCSpecialInvisible()
    {
        invisibleOn = true;
        charTexture.skinnedMesh.material = charTexture.matInvisible;
        currentTimeInvisible = 0;
        colliderChar.enabled = false;

        if (specialUI != null && specialUI.OnInvisible != null)
        {
            specialUI.OnInvisible();
        }

    }

    void SpecialInvisible()
    {
        // Offline mode calls the RPC body directly.
        if (PhotonNetwork.offlineMode)
        {
            RPCSpecialInvisible();
        }
        else
        {	
            // AllViaServer routes the call through the server, so the caster also receives it in
            // the same order as everyone else.
            photonView.RPC("RPCSpecialInvisible", PhotonTargets.AllViaServer);          
        }   
       
    }

    void SpecialTimeInvisible()
    {
        currentTimeInvisible += Time.deltaTime;
        // Strictly greater than, so with delayInvisible at zero the hero still stays hidden for
        // one frame.
        if (currentTimeInvisible > delayInvisible)
        {
            charTexture.skinnedMesh.material = charTexture.matSkin;
            colliderChar.enabled = true;
            invisibleOn = false;
        }
    }

    /// <summary>
    /// Clears every ActiveUltimate subscriber on the SpecialUI, not just this one.
    /// </summary>
    void OnDisable()
    {
        if (FindObjectOfType<SpecialUI>() != null)
            FindObjectOfType<SpecialUI>().ActiveUltimate = null;
    }

}
