/*
 * Recolors or swaps the materials of an item. ChangeColor tints every material in itemMaterials.
 * ChangeMaterial replaces the materials array on this object's SkinnedMeshRenderer, or on its
 * MeshRenderer when there is no skinned one.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class CustomizableItem : MonoBehaviour
{
    public int customizationLayer;
    public Color itemColor;
    public Material[] itemMaterials;
    public SkinnedMeshRenderer skinnedMeshRenderer;
    public MeshRenderer meshRenderer;

    public void ChangeColor(Color newColor)
    {
        foreach (Material mat in itemMaterials)
        {
            mat.color = newColor;
        }
    }

    public void ChangeMaterial(Material[] newMaterial)
    {
        // Both renderer fields are reassigned from this object's own components on each call,
        // which overwrites whatever the inspector held.
        if (GetComponent<SkinnedMeshRenderer>() == null)
        {
            meshRenderer = GetComponent<MeshRenderer>();
            meshRenderer.materials = newMaterial;
        }
        else
        {
            skinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
            skinnedMeshRenderer.materials = newMaterial;
        }
    }
}
