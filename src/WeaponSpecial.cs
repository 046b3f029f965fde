/*
 * When the HUD signals game start, reads the skill prefab name for the player's equipped weapon
 * skin. The prefab is spawned at the character's forward anchor, from Pooly offline or through
 * PhotonNetwork.Instantiate online.
 */
using UnityEngine;


public class WeaponSpecial : MonoBehaviour
{
    string weaponName;
    public string turret;
    Transform turretSpawnPosition;
    WeaponData weaponData;
    HudManager hudManager;

    void Start()
    {
        weaponData = GetComponent<WeaponData>();
        weaponName = weaponData.AnimationName;
        hudManager = FindObjectOfType<HudManager>();
        hudManager.gameStart += SetUp;
    }

    /// <summary>
    /// The anchor must be set here before SpawnTurrent runs, since that method uses its position
    /// and rotation.
    /// </summary>
    void SetUp()
    {
        turretSpawnPosition = hudManager.charControler.fowardAnchor;
        CheckWhichSpecial();
    }
    void CheckWhichSpecial()
    {
        turret = Singleton<MetaData>.Instance.weaponSkin[Singleton<PlayerData>.Instance.equippedWeaponSkin].GetString("skill_resource");

    }

    void SpawnTurrent()
    {
        if (PhotonNetwork.offlineMode)
        {
            Ez.Pooly.Pooly.Spawn(turret, turretSpawnPosition.position, turretSpawnPosition.rotation.eulerAngles);
        }
        else
        {
            PhotonNetwork.Instantiate(turret, turretSpawnPosition.position, turretSpawnPosition.rotation, 0);
        }
    }
}
