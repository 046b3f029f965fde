/*
 * Gives hit feedback. Awake subscribes to the onDamageTaken event of the Health on this object.
 * Each hit then swaps whichever renderers are set to matDamage for 0.1 seconds before restoring
 * matSkin.
 */
using System.Collections;
using UnityEngine;

public class DamageMaterial : MonoBehaviour
{
    [Header("Material Damage")]
    public MeshRenderer meshRender;

    public SkinnedMeshRenderer skinnedMesh;
    public Material matSkin;
    public Material matDamage;
    public Material matBroken;
    private Health health;

    private void Awake()
    {
        health = GetComponent<Health>();
        // Requires a Health component on the same object; without one this line throws.
        health.onDamageTaken += HitObj;
    }

    private IEnumerator DamageInteractive()
    {
        if (meshRender != null)
            meshRender.material = matDamage;
        if (skinnedMesh != null)
            skinnedMesh.material = matDamage;
        yield return new WaitForSeconds(0.1f);
        if (meshRender != null)
            meshRender.material = matSkin;
        if (skinnedMesh != null)
            skinnedMesh.material = matSkin;
    }

    private void HitObj(int damage, bool critical)
    {
        // Overlapping hits start overlapping coroutines, and the first to finish restores the skin
        // while later ones are still waiting.
        StartCoroutine(DamageInteractive());
    }
}
