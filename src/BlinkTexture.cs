/*
 * Makes the mesh blink without end from Start, showing colorSkin and then originalSkin for
 * damageCooldown seconds each, and trimming 0.05 seconds off the wait per cycle while it is above
 * 0.1.
 */
using System.Collections;
using UnityEngine;

public class BlinkTexture : MonoBehaviour
{
    public MeshRenderer mesh;
    public Material originalSkin;
    public Material colorSkin;

    public float damageCooldown;

    private void Start()
    {
        StartCoroutine(IEChange());
    }

    private IEnumerator IEChange()
    {
        mesh.material = colorSkin;

        yield return new WaitForSeconds(damageCooldown);

        mesh.material = originalSkin;

        if (damageCooldown > 0.1f)
        {
            damageCooldown -= 0.05f;
        }

        yield return new WaitForSeconds(damageCooldown);

        // Starts a fresh coroutine instead of looping, so the blink continues as long as the
        // object is active.
        StartCoroutine(IEChange());
    }
}
