/*
 * Offers the player a randomly chosen gun for coins and, once it is bought, swaps the hero's
 * weapon and skin. OnEnable hides every gun model, shows one at a random index and prices the
 * debit trigger from gunsValue at that index. A Player touch with enough coins starts a coroutine
 * that freezes the hero, loads the new weapon data and skin, rebuilds pool and animation, then
 * hides the arcade. gunsObj, gunsValue and weaponID are read with the same index, so they must
 * line up.
 */
using UnityEngine;
using System.Collections;
using Ez.Pooly;

public class ArcadeBonus : MonoBehaviour
{
    public GameObject objArcade;
    public GameObject effectsObj;
    public TouchDebitCoin touchDebit;

    public GameObject[] gunsObj;
    public int[] gunsValue;
    [Header ("Weapons")]
    public string[] weaponID;
    public string[] skinShotgun;
    public string[] skinAssault;
    public string[] skinRifle;
    public string[] skinBazooka;
    public string[] skinGrenade;
    public string[] skinMinigun;
    public string[] skinPistol;

    private string weaponSkin;
    private int randomGun;

    HudManager hudManager;

    private System.Action onDebitPaid;

    void Start ()
    {
        hudManager = FindObjectOfType<HudManager>();
    }

    void OnEnable ()
    {
        for (int i = 0; i < gunsObj.Length; i++)
        {
            gunsObj[i].SetActive(false);
        }
        ShuffleGun ();
    }

    void ShuffleGun ()
    {
        // Unity's integer Random.Range excludes its upper bound, so with six weapon IDs this
        // yields 0 to 4.
        randomGun = Random.Range(0, weaponID.Length - 1);
        gunsObj[randomGun].SetActive(true);
        touchDebit.price = gunsValue[randomGun];
        touchDebit.SetupTouchDebit(0, onDebitPaid);
    }

    void ChangeHeroWeapon()
    {
        StartCoroutine(IEChangeWeapon());
    }

    void ShuffleSkin ()
    {
        // Yields 0, 1 or 2, so each skin array needs at least three entries.
        int _randomSkin = Random.Range(0,3);

        // Gun index to skin list: 0 shotgun, 1 assault, 2 rifle, 3 minigun, 4 grenade, 5 bazooka;
        // any other index leaves weaponSkin unchanged.
        if(randomGun == 0)
        {
            weaponSkin = skinShotgun[_randomSkin];
        }
        if(randomGun == 1)
        {
            weaponSkin = skinAssault[_randomSkin];
        }
        if(randomGun == 2)
        {
            weaponSkin = skinRifle[_randomSkin];
        }
        if(randomGun == 3)
        {
            weaponSkin = skinMinigun[_randomSkin];
        }
        if(randomGun == 4)
        {
            weaponSkin = skinGrenade[_randomSkin];
        }
        if(randomGun == 5)
        {
            weaponSkin = skinBazooka[_randomSkin];
        }
    }

    IEnumerator IEChangeWeapon ()
    {
        // Drops the HUD and weapon callbacks before the swap so handlers bound to the old weapon
        // are not invoked while it is replaced.
        hudManager.OnRifle = null;
        hudManager.EndRifle = null;
        hudManager.charControler.charModel.weapon.onShootFired = null;

        ShuffleSkin();

        yield return new WaitForSeconds(0.1f);

        Vector2 stopAnimation = new Vector2(0f, 0f);
        hudManager.charControler.charView.ControlAnimation(0, stopAnimation, 0f, 0f);
        hudManager.charControler.activeChar = false;

        yield return new WaitForSeconds(0.1f);
        
        effectsObj.SetActive(true);

        hudManager.charControler.charModel.weapon.onRifle = false;
        hudManager.charControler.charModel.weapon.onShotgun = false;
        
        hudManager.charControler.charModel.weapon.weaponData.LoadData(weaponID[randomGun], false);
        hudManager.charControler.charModel.weapon.weaponData.EquippedWeaponSkin = weaponSkin;
        hudManager.charControler.charView.SetUpWeaponAnimation();

        yield return new WaitForSeconds(0.1f);

        // Destroy takes effect at the end of the frame, so the next SetActive still acts on a live
        // object before the reference is cleared.
        Destroy(hudManager.charView.weaponAppearence);
        hudManager.charView.weaponAppearence.SetActive(false);
        hudManager.charView.weaponAppearence = null;

        yield return new WaitForSeconds(1f);
        
        // Refills the pool from the newly loaded weapon data, then reloads and re-runs animation
        // setup for the new weapon.
        hudManager.charControler.charModel.weapon.FillPool(hudManager.charControler.charModel.weapon.weaponData);
        yield return new WaitForSeconds(0.2f);
        hudManager.charControler.charModel.weapon.Reload();

        hudManager.charControler.charView.SetUpWeaponAnimation();
        
        yield return new WaitForSeconds(0.1f);

        effectsObj.SetActive(false);
        objArcade.SetActive(false);
        hudManager.charControler.activeChar = true;
    }

    public void OnTriggerEnter (Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // The swap starts only when the balance covers the price; DoDebit is called on every
            // Player touch either way.
            if (touchDebit.coinManager.currentCoin >= touchDebit.price)
            {
                ChangeHeroWeapon();
            }
            touchDebit.DoDebit();
        }
    }
}
