/*
 * Binds a weapon's visual model to a character. Setup stores both and passes the shell muzzle and
 * special buff across. It registers the gun mesh and material for texture changes. In scenes with
 * a SurvivalShop and the gun04 material, it subscribes to weapon removal. A coroutine then
 * re-parents the weapon muzzle to this model and enables rifle mode for the local owner's gun04.
 * RemoveRifleAction reverses those rifle hooks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WeaponVisual : MonoBehaviour {

	public enum HandEquipped {RIGHT, LEFT};
	public HandEquipped handEquipped;
	public Transform muzzlePoint;
    public Transform muzzleSheelPoint;
    public GameObject shiny;
    public Material materialGun;
    public MeshRenderer meshGun;
    public Buff special;
	public RifleLine rifleLine;


	CharModel charModel;
    Weapon weapon;

    HudManager hudManager;
    SurvivalShop survivalShop;

	public void Setup (CharModel _model, Weapon _weapon) {
        charModel = _model;
		weapon = _weapon;
		weapon.shellMuzzle = muzzleSheelPoint;
		charModel.special = special;
        hudManager = FindObjectOfType<HudManager>();

        // The shop hook is added only when a SurvivalShop exists and the material is named exactly
        // gun04.
        if (FindObjectOfType<SurvivalShop>() != null)
        {
            Debug.Log(materialGun.name);
            if(materialGun.name == "gun04"){
                survivalShop = FindObjectOfType<SurvivalShop>();
                survivalShop.onRemoveWeapon += RemoveRifleAction;
				Debug.Log("Deu Certo");
			}

        }

        // Lets the character's texture changer swap this gun's material later.
        if (charModel.textureChange != null)
       {
            charModel.textureChange.meshGun = meshGun;
            charModel.textureChange.matGun = materialGun;
        }


        StartCoroutine (SetupMuzzlePosition());

	}

	/// <summary>
	/// Waits 0.1 s before re-parenting, then 0.5 s more before zeroing the local position, 0.6 s in
	/// all.
	/// </summary>
	IEnumerator SetupMuzzlePosition()
	{
		// Rifle mode stays off throughout setup, so nothing uses the rifle before the muzzle is
		// placed.
		weapon.onRifle = false;
		yield return new WaitForSeconds (0.1f);
		weapon.Muzzle.parent = muzzlePoint;
		weapon.muzzleReference = muzzlePoint;
		yield return new WaitForSeconds (0.5f);

		// Zeroing the local position makes the muzzle sit exactly on muzzlePoint.
		weapon.Muzzle.localPosition = Vector3.zero;

        // Only the copy whose photonView is owned locally sets up the rifle line.
        if (materialGun.name == "gun04" && charModel.photonView.isMine)
        {
            weapon.onRifle = true;
            rifleLine.weapon = weapon;
            rifleLine.shiny = shiny;
            rifleLine.Setup();
        }
	}

    /// <summary>
    /// Detaches weapon.Shoot and the rifle-line handlers from HUD, dash, death and countdown
    /// events, then destroys the line object.
    /// </summary>
    private void RemoveRifleAction()
	{
        hudManager.EndRifle -= weapon.Shoot;
		hudManager.EndRifle -= rifleLine.ResetLinePosition;
		hudManager.OnRifle -= rifleLine.OnAIMRifle;

		hudManager.charModel.onDash -= rifleLine.ResetLinePosition;
        hudManager.charControler.charModel.health.onDeath -= rifleLine.ResetLinePosition;
        hudManager.countStart -= rifleLine.ResetLinePosition;

		Destroy(rifleLine.gameObject);

		// Assigning null clears every subscriber to onRemoveWeapon, not only this one.
		survivalShop.onRemoveWeapon = null;

    }
}
