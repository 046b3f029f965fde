/*
 * Holds inspector references for a character selection screen: name text, button colours, the
 * skill icon, character names and skin buttons. It also holds hidden selection state and has no
 * methods.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class SelectCharacter : MonoBehaviour
{
    public SkillInfo skillInfo; // Info skill
    public Localize localize;

    [Header("Hud")]
    public Text charNameText;
    public Color32 buttomSelect;
    public Color32 buttomNormal;
    public Image skill_Icon;

    [Header("Info Character")]
    public string[] charName;

    [HideInInspector]
    public int whichChar;
    [HideInInspector]
    public SkinnedMeshRenderer current_mesh;
    GameObject old3D_model;
    Image oldImage_Buttom;

    [Header("Info Skins")]
    public Image[] skinsImage_Buttom;
}
