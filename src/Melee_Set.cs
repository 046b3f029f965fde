/*
 * Waits for the HUD's gameStart event to take the character view and model from HudManager.
 * SetMelee then swaps the weapon appearance for the melee one and plays the shooting animation.
 */
using UnityEngine;

public class Melee_Set : MonoBehaviour {

    public CharView charView;
    public CharModel charModel;
    public HudManager hudManager;

    void Start() {
        hudManager = FindObjectOfType<HudManager>();
        hudManager.gameStart += SetUp;
    }

    void SetUp() {
        charView = hudManager.charView;
        charModel = hudManager.charModel;
    }

    public void SetMelee() {
        charView.weaponAppearence.SetActive(false);
        charView.meleeAppearence.SetActive(true);
        charView.AnimaShoot();
    }
}
