/*
 * Tracks the selected weapon in a menu. StartMenu shows the first model and highlights its button.
 * Each later ButtomSelect hides the previous model, restores the previous button colour,
 * highlights the new one and saves the index. StartMenu must run first, because ButtomSelect reads
 * the old model and old button it stores.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectWeapons : MonoBehaviour {
	public I2.Loc.Localize localize;
	/// <summary>
	/// Hud1.
	/// </summary>
	[Header("Hud")]
	public Color32 buttomSelect;

	/// <summary>
	/// Hud2.
	/// </summary>
	[Header("Hud")]
	public Color32 buttomNormal;

	/// <summary>
	/// Infos Weapon1.
	/// </summary>
	[Header("Info Weapon")]
	public string[] weaponName;

	/// <summary>
	/// Selecionado.
	/// </summary>
	[HideInInspector]
	public int whichW;
	/// <summary>
	/// Mesh of the currently selected weapon, set by ButtomSelect.
	/// </summary>
	public MeshRenderer current_mesh;

	/// <summary>
	/// Weapon/Skin 3d Model.
	/// </summary>
	GameObject old3D_model;

	/// <summary>
	/// O estilo do botão.
	/// </summary>
	Image oldImage_Buttom;

	/// <summary>
	/// Infos Skins2.
	/// </summary>
	[Header("Info Skins")]
	public Image[]  skinsImage_Buttom;

    public Image skill_Icon;

	/// <summary>
	/// Sets the references that ButtomSelect later resets; without this call, old3D_model and
	/// oldImage_Buttom are null.
	/// </summary>
	public void StartMenu (GameObject set3D_model, Image setImage_Buttom, int whichWeapon)
	{
		whichW = whichWeapon;
		set3D_model.SetActive (true);
		old3D_model = set3D_model;
		setImage_Buttom.color = buttomSelect;
		oldImage_Buttom = setImage_Buttom;


		int id = PlayerPrefs.GetInt (weaponName [whichWeapon] + "Skin", 1);
    }

	public void ButtomSelect (GameObject set3D_model, Image setImage_Buttom, MeshRenderer mesh, int whichWeapon)
	{
		old3D_model.SetActive (false);
		set3D_model.SetActive (true);
		old3D_model = set3D_model;

		oldImage_Buttom.color = buttomNormal;
		setImage_Buttom.color = buttomSelect;
		oldImage_Buttom = setImage_Buttom;

		// Saving the index under WhichWeapon keeps the choice after the menu closes.
		PlayerPrefs.SetInt ("WhichWeapon", whichWeapon);
		whichW = whichWeapon;
		current_mesh = mesh;
	}

    /// <summary>
    /// Resets every skin button to the normal colour; none is highlighted here.
    /// </summary>
    public void ButtonSkinSelect(string id)
    {
        for (int i = 0; i < skinsImage_Buttom.Length; i++)
        {
			skinsImage_Buttom [i].color = buttomNormal;
        }
      }

	/// <summary>
	/// The skin's skin_name serves as both the sprite path under Resources/Weapon_Skills and the
	/// localization term, so the two must share that name.
	/// </summary>
	void ChangeIconSkill(string skinID){
		skill_Icon.sprite = Resources.Load<Sprite> ("Weapon_Skills/" + Singleton<MetaData>.Instance.weaponSkin[skinID].GetString("skin_name"));
		localize.SetTerm(Singleton<MetaData>.Instance.weaponSkin[skinID].GetString("skin_name"));
	}
}
