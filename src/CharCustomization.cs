/*
 * Holds a character's scene references and swaps its visible parts at runtime. ChangeWeapon loads
 * a weapon prefab from Resources and mounts it on a hand pivot in place of that slot's current
 * weapon. ChangeBody copies the mesh and materials of another skinned renderer onto this
 * character's own.
 */
using UnityEngine;

public class CharCustomization : MonoBehaviour
{

    public Buff ultimate;
    public Buff special;

    private int m_genderID;
    private int m_skinColorID;
    private int m_hairColorID;
    private int m_hatID;
    private int m_facialHairID;
    private int m_hairID;
    private Color hairColor;
    private Color bodyColor;

    [Header("Ref")]
    public AimIK aimIk;
    public Transform character;
    public Transform leftHandPivot;
    public Transform rightHandPivot;
    public Transform backMeleePivot;

    public Material normalMaterial;
    public Material hitMaterial;

    public SkinnedMeshRenderer skinnedMesh;
    public MeshRenderer meshBat;

    public FootSmoke footSmoke;
    public GameObject weaponMelee;

    private GameObject hairInstance;
    private GameObject facialHairInstance;
    private GameObject hatInstance;

    private GameObject weapon1Instance;
    private GameObject weapon2Instance;

    //Other
    private ColorData colorData;
    //Character skin custom path
    private string URL = "Characters/Main";
    public Transform[] wormPoints;

    public GameObject[] conditionFXs;

    /// <summary>
    /// Slot 1 maps to the left hand and weapon1Instance, and every other slot value maps to the
    /// right hand and weapon2Instance, so slots 0 and 2 both replace the same weapon.
    /// </summary>
    private void ChangeWeapon(int id, int slot)
    {
        if (weapon2Instance != null && slot != 1)
        {
            GameObject.Destroy(weapon2Instance);
        }
        if (weapon1Instance != null && slot == 1)
        {
            GameObject.Destroy(weapon1Instance);
        }

        // The path is built from URL and id, so id 3 loads Characters/Main/Weapons/WEAPON_3, and
        // by this point the slot's previous weapon has already been destroyed.
        GameObject g = Instantiate(Resources.Load(URL + "/Weapons/WEAPON_" + id, typeof(GameObject))) as GameObject;

        if (g != null)
        {
            if (slot == 1)
            {
                // Setting parent keeps the world transform, so position, scale and rotation are
                // reset to local defaults after parenting.
                g.transform.parent = leftHandPivot;
                weapon1Instance = g;
            }
            else
            {
                g.transform.parent = rightHandPivot;
                weapon2Instance = g;
            }

            g.transform.localPosition = Vector3.zero;
            g.transform.localScale = Vector3.one;
            g.transform.localRotation = Quaternion.identity;
        }
    }

    public void ChangeBody(SkinnedMeshRenderer _skinnedMeshRenderer)
    {
        // Only the mesh and materials change, while skinnedMesh keeps its own bones, so the
        // incoming mesh is skinned against this renderer's existing skeleton.
        skinnedMesh.sharedMesh = _skinnedMeshRenderer.sharedMesh;
        skinnedMesh.materials = _skinnedMeshRenderer.materials;
    }
}
