/*
 * Swaps a character's materials for damage flashes and invisibility, and can pulse the skin
 * material's grey level. Start finds the child Health and subscribes DamageSkins to its damage
 * event, which shows matDamage for 0.2 seconds, and OnDisable unsubscribes it. While vomoting is
 * set, Update drives a ramp that bounces the grey value between two randomly jittered limits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TextureChange : MonoBehaviour
{
    public bool isHero;
    private Health health;
    public Mesh currentSkinnedMesh;
    public MeshRenderer meshBat,meshGun;
    public SkinnedMeshRenderer skinnedMesh;
    public Material matSkin,matMelee,matGun,matDamage,matInvisible,matGrass;
    private int whichMat;

    [Header("CHANGE COLOR VOMITING")]
    public bool vomoting;
    public float valorEndLimit, valorStartLimit;
    float currentValor = 100,startValorLimit;
    float startEndLimit;
    bool goingChange;
    private void Start()
    {
        health = this.gameObject.GetComponentInChildren<Health>();
        if(health != null)
        {
            health.onDamageTaken += DamageSkins;
        }
        // The inspector limits are kept so that each random pick stays within ten of the originals
        // instead of drifting.
        startValorLimit = valorStartLimit;
        startEndLimit = valorEndLimit;
    }
    private void OnEnable()
    {
        if(health != null && PhotonNetwork.offlineMode)
        {
            health.onDamageTaken += DamageSkins;
        }
    }
    private void OnDisable()
    {
        if (health != null)
        {
            health.onDamageTaken -= DamageSkins;
        }
    }
    public void SetupSkins()
    {
        if(skinnedMesh != null)
        {
            skinnedMesh.material = matSkin;
        }
        if (isHero)
        {
            skinnedMesh.sharedMesh = currentSkinnedMesh;
        }

    }
    void Update()
    {
        if (vomoting)
        {
            VomitingChangeColor();
        }
    }
    void VomitingChangeColor()
    {
        if (goingChange)
        {
            // The value moves 400 units per second; on the way down, crossing valorEndLimit picks
            // a new upper limit 0 to 10 below the original and turns back.
            currentValor -= Time.deltaTime * 400;
            if (currentValor < valorEndLimit)
            {
                valorStartLimit = Random.Range(startValorLimit - 10, startValorLimit);
                goingChange = false;
            }
        }
        else
        {
            currentValor += Time.deltaTime * 400;
            if (currentValor > valorStartLimit)
            {
                // The new lower limit lands within ten either side of the original, so 40 gives 30
                // to 50.
                valorEndLimit = Random.Range(startEndLimit - 10, startEndLimit + 10);

                goingChange = true;
            }
        }
        // The same value feeds red, green and blue, so the skin changes only in grey, at nearly
        // full alpha.
        matSkin.color = new Color32((byte)currentValor, (byte)currentValor, (byte)currentValor, 250);
    }
    public void DamageSkins(int damage, bool critical)
    {
        StartCoroutine(Damage(0.2f));
    }
    IEnumerator Damage(float damageCooldown)
    {
        skinnedMesh.material = matDamage;
        yield return new WaitForSeconds(damageCooldown);
        skinnedMesh.material = matSkin;
    }
    public void InvisibleHero(bool enter)
    {
        if (enter)
        {
            skinnedMesh.material = matInvisible;
            meshBat.material = matInvisible;
            meshGun.material = matInvisible;
        }
        else
        {
            skinnedMesh.material = matSkin;
            meshBat.material = matMelee;
            meshGun.material = matGun;
        }
    }
}
