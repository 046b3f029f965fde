using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Camera helper: whatever stands between the camera and the followed hero is drawn with
/// transparentMaterial until it no longer blocks the view.
/// </summary>
public class ClearSight : MonoBehaviour
{
    public Material transparentMaterial;

    private SmoothFollow smoothFollow;
    private readonly Dictionary<Renderer, Material> faded = new Dictionary<Renderer, Material>();

    void Awake()
    {
        smoothFollow = GetComponent<SmoothFollow>();
    }

    void LateUpdate()
    {
        List<Renderer> blocking = new List<Renderer>();
        Transform target = smoothFollow.target;

        if (target != null)
        {
            Vector3 toTarget = target.position - transform.position;
            foreach (RaycastHit hit in Physics.RaycastAll(transform.position, toTarget, toTarget.magnitude))
            {
                Renderer rend = hit.collider.GetComponent<Renderer>();
                if (rend == null || hit.transform.IsChildOf(target))
                    continue;

                blocking.Add(rend);
                if (!faded.ContainsKey(rend))
                {
                    faded.Add(rend, rend.sharedMaterial);
                    rend.sharedMaterial = transparentMaterial;
                }
            }
        }

        foreach (Renderer rend in new List<Renderer>(faded.Keys))
        {
            if (!blocking.Contains(rend))
                Restore(rend);
        }
    }

    void OnDisable()
    {
        foreach (Renderer rend in new List<Renderer>(faded.Keys))
            Restore(rend);
    }

    void Restore(Renderer rend)
    {
        if (rend != null)
            rend.sharedMaterial = faded[rend];
        faded.Remove(rend);
    }
}
