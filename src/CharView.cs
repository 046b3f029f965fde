/*
 * Builds and drives the visible side of one character. Awake spawns a hero body, either from
 * Resources when offline or through Photon on the owning client. SetBodyPosition then parents that
 * body and runs SetupView, or SetupBotBodySurvival for survival bots. When the weapon data
 * finishes loading, SetupWeaponAppearance copies the body's CharCustomization parts into
 * TextureChange, the IK, the Animator and the pivots, creates the weapon prefab and subscribes to
 * shooting, buff and damage events. Later calls set Animator parameters, swap materials for
 * stealth and show UI. Online actions go out as PunRPCs from the owning client, while offline they
 * run as direct calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Api;
using GameSparks.Core;
using TMPro;

public class CharView : MonoBehaviour
{
    /// <summary>
    /// Set at the end of SetupWeaponAppearance to the equipped weapon skin id.
    /// </summary>
    public string nameSkinWeapon = "";

    [HideInInspector]
    public CharModel charModel;
    [HideInInspector]
    public CharControler charControler;
    /// <summary>
    /// Replaced by the spawned body's aimIk during setup, and switched off during a dash and on a
    /// win.
    /// </summary>
    public AimIK aimIK;
    [HideInInspector]
    public TextureChange textureChange;
    [HideInInspector]
    public KnockbackAction knockbackAction;
    /// <summary>
    /// Replaced by the spawned body's Animator during setup; the animation methods need it to be
    /// non-null.
    /// </summary>
    public Animator animaChar;

    /// <summary>
    /// Indexed by whichWeapon in RPCAnimaShooot. SetUpPrimaryGun assigns indexes 2 to 7, so this
    /// array needs an entry at each index that can be chosen.
    /// </summary>
    [SerializeField]
    private string[] weaponsNameAnimation;
    /// <summary>
    /// DamageTime picks an entry at random, so the array must hold at least one name.
    /// </summary>
    [SerializeField]
    private string[] damageNameAnimation;
    private Vector2 inputDir;

    [Header("Character Elements")]
    public Transform weaponPivotRight;
    public Transform weaponPivotLeft;
    public GameObject lineGun;
    private Quaternion initialRotation;

    /// <summary>
    /// Index into weaponsNameAnimation, copied from weapon1 by SetUpPrimaryGun.
    /// </summary>
    public int whichWeapon;
    [HideInInspector]
    public int weapon1, weapon2;

    public float velocityVertical, velocityHorizontal;
    int whichDamage;

    [Header("End Level Elements Detect")]
    public bool _endLevel = false;
    public GameObject _endLevelIndicator;
    public GameObject _targetEndLevel;

    /// <summary>
    /// Starts as a scene placeholder that Awake destroys, then points to the spawned hero body that
    /// InstantiateHero or SetBodyPosition assigns.
    /// </summary>
    public GameObject body;

    [Header("UI Reload")]
    public GameObject uiReload;
    public UnityEngine.UI.Image reloadFeedback;
    public CharCustomization charCustomization;

    /// <summary>
    /// Filled by appending the body's worm points during SetupWeaponAppearance; any earlier entries
    /// are kept.
    /// </summary>
    public List<Transform> wormPoints;

    /// <summary>
    /// A non-null value means a weapon prefab already exists, and SetupWeapon then skips building a
    /// new one.
    /// </summary>
    public GameObject weaponAppearence;
    public GameObject meleeAppearence;
    public GameObject shadow;

    [SerializeField]
    private string charName = "HeroGhost";

    /// <summary>
    /// Becomes true only after SetupWeaponAppearance has run to its end.
    /// </summary>
    bool bodySpawned = false;

    /// <summary>
    /// Alternates between 1 and 2 on each melee, so consecutive swings pick different Animator
    /// variants.
    /// </summary>
    int whichMelee;

    /// <summary>
    /// Holds the last weapon prefab instance. InstantiateHero declares its own local variable with
    /// the same name.
    /// </summary>
    GameObject Instance = null;
    string weaponURL;
    string soundWeapon;
    /// <summary>
    /// Found in the scene during setup. OnDisable uses it to remove the match-start handler.
    /// </summary>
    HudManager hudManager;

    [HideInInspector]
    public AudioClip soundTeleport;
    [HideInInspector]
    public string heroName;

    /// <summary>
    /// Chooses the aiming branch of ControlAnimation instead of the walking branch.
    /// </summary>
    public bool shooting;
    /// <summary>
    /// When true, the weapon prefab and the skin-name lookups are skipped, and the body is wired by
    /// SetupBotBodySurvival instead of SetupView.
    /// </summary>
    public bool botSurvival = false;

    public GameObject bonusDamageIcon;
    public TextMeshPro bonusDamageText;

    /// <summary>
    /// Handle to the running TemporaryDisableRoutine. Stealth changes and respawn use it to stop
    /// that routine.
    /// </summary>
    public IEnumerator temporaryStealth;

    /// <summary>
    /// Awake spawns the body and subscribes to model events. Weapon and skin wiring waits until the
    /// body and the weapon data exist.
    /// </summary>
    private void Awake()
    {
        charModel = GetComponent<CharModel>();
        charControler = GetComponent<CharControler>();

        charModel.onCoinChanged += UpdateBonusDamage;


        // Destroys the serialized placeholder body; InstantiateHero assigns the real one later.
        Destroy(body);

        // Players spawn their own hero. Bots only hook the reload UI here, and a bot body is
        // spawned elsewhere.
        if (!charModel.isBot)
        {
            heroName = Singleton<MetaData>.Instance.heroes[Singleton<PlayerData>.Instance.equippedHero].GetString("hero_name");
            if (PhotonNetwork.offlineMode)
            {
                ChangeBody(heroName);
            }
            else
            {
                // Remote copies of a player spawn nothing here; the owner's network instantiate
                // and the buffered SetBodyPosition RPC attach the body on other clients.
                if (charModel.photonView.isMine)
                {
                    ChangeBody(heroName);
                    Debug.Log("charModel.photonView.IsMine...");
                }
            }
        }
        else
        {
            charModel.weapon.OnReloadChanged += ChangeReloadState;
            charModel.weapon.onReloadStart += OnReloadUI;
            charModel.weapon.onReloadEnd += EndReloadUI;
        }

        charModel.characterHealthBar.Setup(charModel);
        // Loading the weapon data starts SetupWeapon, which waits for the body and then builds the
        // weapon appearance.
        charModel.weapon.weaponData.onDataLoaded += SetupWeapon;

        charModel.onRespawn += Respawn;
    }

    /// <summary>
    /// Shows the coin count as the bonus-damage badge. For example, 3 coins turns the icon on with
    /// the text "3", and 0 coins hides the icon and sets the text to "0". Returns at once while
    /// stealthed so the badge stays hidden; Unstealth calls this again afterwards.
    /// </summary>
    void UpdateBonusDamage()
    {
        if (charModel.IsStealth == true)
            return;

        if(charModel.Coins > 0)
        {
            bonusDamageIcon.SetActive(true);
        }
        else
        {
            bonusDamageIcon.SetActive(false);
        }

        bonusDamageText.text = charModel.Coins.ToString();
    }

    /// <summary>
    /// Removes the HeroStartMatch handler that SetupWeaponAppearance added. This only happens
    /// online, and only when the controller still exists.
    /// </summary>
    void OnDisable()
    {
        if (!PhotonNetwork.offlineMode && charControler != null)
        {
            hudManager.gameStart -= charControler.HeroStartMatch;
        }
    }

    /// <summary>
    /// Online, team colours are applied when the match starts. In both modes, changing weapons
    /// shows the weapon again.
    /// </summary>
    private void SetupAppearence()
    {
        if (!PhotonNetwork.offlineMode)
            MatchFSM.OnMatchStarted += UpdateTeamColors;

        charModel.onWeaponChanged += EnableWeaponAppearance;
    }

    /// <summary>
    /// Runs the appearance setup only while no weapon prefab has been created yet.
    /// </summary>
    public void SetupWeapon(WeaponData _data)
    {
        if (weaponAppearence != null)
            return;

        StartCoroutine(SetupWeaponAppearance(_data));
    }

    IEnumerator SetupWeaponAppearance(WeaponData _weaponData)
    {
        // Waits a single 0.1 s if the body has not been assigned yet or is still the object named
        // "DUMMY"; it does not wait a second time.
        if (body == null || body.name == "DUMMY")
        {
            yield return new WaitForSeconds(0.1f);
        }

        // Copies the spawned body's renderer, materials, pivots, IK and Animator into this
        // object's components, which later stealth, damage and animation calls rely on.
        hudManager = FindObjectOfType<HudManager>();
        charCustomization = body.GetComponent<CharCustomization>();
        meleeAppearence = charCustomization.weaponMelee;
        textureChange = GetComponent<TextureChange>();
        textureChange.skinnedMesh = charCustomization.skinnedMesh;
        textureChange.matDamage = charCustomization.hitMaterial;
        textureChange.matSkin = charCustomization.normalMaterial;
        textureChange.meshBat = charCustomization.meshBat;

        charModel.ultimate = charCustomization.ultimate;

        knockbackAction = GetComponent<KnockbackAction>();

        charModel.onStartMelee += knockbackAction.KnockFrontMelee;

        weaponPivotRight = charCustomization.rightHandPivot;
        weaponPivotLeft = charCustomization.leftHandPivot;
        aimIK = charCustomization.aimIk;
        animaChar = body.GetComponent<Animator>();

        charCustomization.footSmoke.Setup(charModel);

        // Instantiate makes a separate copy of each clip loaded from Resources.
        soundTeleport = Instantiate(Resources.Load("Sounds/Hero/sound_teleport", typeof(AudioClip))) as AudioClip;

        charModel.hiddenGrassAudio = Instantiate(Resources.Load("Sounds/sound_HiddenGrass", typeof(AudioClip))) as AudioClip;

        for (int i = 0; i < charCustomization.wormPoints.Length; i++)
        {
            wormPoints.Add(charCustomization.wormPoints[i]);
        }

        // Builds a prefab path from the meta data. A weapon named W with a skin named S gives
        // "Weapon_Skins/W/Gameplay/S".
        if (!botSurvival)
        {
            weaponURL = "Weapon_Skins/" + Singleton<MetaData>.Instance.weapons[_weaponData.id].GetString("weapon_name") + "/Gameplay/" + Singleton<MetaData>.Instance.weaponSkin[_weaponData.EquippedWeaponSkin].GetString("skin_name");
            Instance = Instantiate(Resources.Load(weaponURL, typeof(GameObject))) as GameObject;
            weaponAppearence = Instance;
            weaponAppearence.SetActive(true);
        }

        charModel.weapon.onShootFired += AnimaShoot;
        charModel.conditionsFX = charCustomization.conditionFXs;

        charModel.buffController.onBuffGained += ShowBuffSerialized;
        charModel.buffController.onBuffLost += HideBuffSerialized;

        EnableWeaponAppearance();

        SetupAudioTurrent(_weaponData);

        // Waits 0.1 s before parenting the weapon to the hand pivot.
        yield return new WaitForSeconds(0.1f);

        // Online, the call is sent as an AllBuffered RPC so that clients who join later also
        // position the weapon; offline it runs directly.
        if (!PhotonNetwork.offlineMode)
            gameObject.GetPhotonView().RPC("RPCPositionWeapons", PhotonTargets.AllBuffered);
        else
            RPCPositionWeapons();

        textureChange.InvisibleHero(true);

        charModel.cursor.SetActive(false);
        charModel.hpBar.SetActive(false);
        shadow.SetActive(false);
        // HeroStartMatch is subscribed here and removed again in OnDisable.
        hudManager.gameStart += charControler.HeroStartMatch;

        if (!charModel.isBot)
        {
            hudManager.iconTurret.SetIcon(_weaponData.EquippedWeaponSkin);
        }

        nameSkinWeapon = _weaponData.EquippedWeaponSkin;

        charModel.health.onDamageTaken += charModel.AudioHit;

        bodySpawned = true;

        // Cosmetics are applied last, once charCustomization is set, because RPCCheckCosmetics
        // writes into its foot smoke.
        SetupCosmetics();

        charModel.CalculatedDashTime();
    }

    /// <summary>
    /// Builds the weapon from the names stored in the WeaponData, then positions it at once. The
    /// animation flags are set after IESetGun's delay.
    /// </summary>
    public void SetupWeaponAppearence(WeaponData _weaponData)
    {
        weaponURL = "Weapon_Skins/" + _weaponData.WeaponName + "/Gameplay/" + _weaponData.EquippedWeaponSkin;
        Debug.Log(weaponURL);
        Instance = Instantiate(Resources.Load(weaponURL, typeof(GameObject))) as GameObject;
        weaponAppearence = Instance;
        weaponAppearence.SetActive(true);
        RPCPositionWeapons();
        SetUpWeaponAnimation();
    }

    /// <summary>
    /// Offline players apply their equipped portal and smoke effects locally. Online owners
    /// broadcast them with a buffered RPC, and bots get fixed effect names. Remote copies of
    /// players receive the values through the owner's RPC.
    /// </summary>
    private void SetupCosmetics()
    {
        if (PhotonNetwork.offlineMode && !charModel.isBot)
        {
            RPCCheckCosmetics(Singleton<AccountData>.Instance.portalEquipped, Singleton<AccountData>.Instance.smokeEquipped);
        }
        else if (charModel.photonView.isMine && !charModel.isBot)
        {
            charModel.photonView.RPC("RPCCheckCosmetics", PhotonTargets.AllBuffered, Singleton<AccountData>.Instance.portalEquipped, Singleton<AccountData>.Instance.smokeEquipped);
        }
        else if (charModel.isBot)
        {
            charCustomization.footSmoke.fxName = "WalkSmoke";
            charControler.portalFXName = "FX_revive_respawn";
        }
    }

    [PunRPC]
    void RPCCheckCosmetics(string _fxPortal, string _fxSmoke) {
        charCustomization.footSmoke.fxName = _fxSmoke;
        charControler.portalFXName = _fxPortal;
    }

    public void SetUpWeaponAnimation()
    {
        StartCoroutine(IESetGun());
    }

    /// <summary>
    /// Starts the appearance hooks and the delayed gun animation, then applies the hero skin
    /// locally or through a buffered RPC. A non-bot with no PhotonView, or owned by this client, is
    /// registered as MatchFSM.localPlayer.
    /// </summary>
    public void SetupView()
    {
        SetupAppearence();
        StartCoroutine(IESetGun());

        if (PhotonNetwork.offlineMode && !charModel.isBot)
        {
            RPCSetupSkins(Singleton<PlayerData>.Instance.equippedHero, Singleton<PlayerData>.Instance.equippedHeroSkin);
        }
        else
        {
            if (charModel.photonView.isMine && !charModel.isBot)
            {
                charModel.photonView.RPC("RPCSetupSkins", PhotonTargets.AllBuffered, Singleton<PlayerData>.Instance.equippedHero, Singleton<PlayerData>.Instance.equippedHeroSkin);
            }
        }

        if (!charModel.isBot)
        {
            if (charModel.photonView != null)
            {
                if (charModel.photonView.isMine)
                    MatchFSM.localPlayer = charModel;
            }
            else
            {
                MatchFSM.localPlayer = charModel;
            }
        }
    }

    /// <summary>
    /// Chooses the turret sound from the weapon skin name. The checks run in order, so when a name
    /// appears in more than one list the later match wins. A name that matches nothing leaves the
    /// sound unchanged. For survival bots the skin lookup is skipped, so soundWeapon keeps its
    /// previous value.
    /// </summary>
    void SetupAudioTurrent(WeaponData _weaponData)
    {
        string locate = "UI_Sounds/sound_";
        if (!botSurvival)
        {
            soundWeapon = Singleton<MetaData>.Instance.weaponSkin[_weaponData.EquippedWeaponSkin].GetString("skin_name");
        }
        if (soundWeapon == "gun01A" || soundWeapon == "gun04A" || soundWeapon == "gun05B" || soundWeapon == "gun07C")
        {
            hudManager.specialUI.turrentSound = Resources.Load(locate + "turrent4") as AudioClip;
        }
        if (soundWeapon == "gun01B" || soundWeapon == "gun03C" || soundWeapon == "gun06B" || soundWeapon == "gun04B")
        {
            hudManager.specialUI.turrentSound = Resources.Load(locate + "turrentHeal") as AudioClip;
        }
        if (soundWeapon == "gun01C" || soundWeapon == "gun03B" || soundWeapon == "gun07A")
        {
            hudManager.specialUI.turrentSound = Resources.Load(locate + "C4") as AudioClip;
        }
        if (soundWeapon == "gun02A" || soundWeapon == "gun06A" || soundWeapon == "gun07B")
        {
            hudManager.specialUI.turrentSound = Resources.Load(locate + "turrentDoubleDamage") as AudioClip;
        }
        if (soundWeapon == "gun02B" || soundWeapon == "gun05C" || soundWeapon == "gun06B")
        {
            hudManager.specialUI.turrentSound = Resources.Load(locate + "turrentAutoAim") as AudioClip;
        }
        if (soundWeapon == "gun02C" || soundWeapon == "gun04C" || soundWeapon == "gun05A" || soundWeapon == "gun06C")
        {
            hudManager.specialUI.turrentSound = Resources.Load(locate + "sound_turrentDefense") as AudioClip;
        }
    }

    /// <summary>
    /// Loads the hero's special sound by name; a hero named Hero maps to
    /// "UI_Sounds/sound_HeroSpecial".
    /// </summary>
    void SetupAudioSpecial(string heroName)
    {
        string locate = "UI_Sounds/sound_";
        hudManager.specialUI.specialSound = Resources.Load(locate + heroName + "Special") as AudioClip;
    }

    /// <summary>
    /// Returns quietly when no weapon prefab exists, for example for survival bots. Otherwise the
    /// weapon is snapped to the right-hand pivot with zero offset, unit scale and no rotation, and
    /// then linked to the model's weapon.
    /// </summary>
    [PunRPC]
    void RPCPositionWeapons()
    {
        if(weaponAppearence == null)
        {
            return;
        }

        weaponAppearence.transform.SetParent(weaponPivotRight);
        weaponAppearence.transform.localPosition = Vector3.zero;
        weaponAppearence.transform.localScale = Vector3.one;
        weaponAppearence.transform.localRotation = Quaternion.identity;
        weaponAppearence.GetComponent<WeaponVisual>().Setup(charModel, charModel.weapon);
    }

    IEnumerator IESetGun()
    {
        // The fixed 2 s delay gives the weapon data and Animator time to exist before animation
        // flags are set. The swing itself is started by WeaponUI (directly or by RPC).
        yield return new WaitForSeconds(2f);

        // The primary gun index must be set first, because SetAnimaGun ends with AnimaShoot, which
        // plays weaponsNameAnimation[whichWeapon].
        SetUpPrimaryGun();
        SetAnimaGun();
    }

    public void EnableWeaponAppearance()
    {
        if (weaponAppearence != null)
        {
            weaponAppearence.SetActive(true);
        }
    }

    private void Update()
    {
        if (_endLevel == true)
        {
            LookAtToFinishLevel();
        }
    }

    void OnDestroy()
    {
        MatchFSM.OnMatchStarted -= UpdateTeamColors;
        charModel.weapon.onShootFired -= TemporaryDisableStealth;
        if (temporaryStealth != null)
        {
            StopCoroutine(temporaryStealth);
        }
    }

    /// <summary>
    /// The target point uses the indicator's own height, so LookAt only turns it around the
    /// vertical axis. Until a FinishLevel-tagged object is found, the search repeats every frame.
    /// </summary>
    void LookAtToFinishLevel()
    {
        if (_targetEndLevel != null)
        {
            Vector3 _target = new Vector3(_targetEndLevel.transform.position.x, _endLevelIndicator.transform.position.y, _targetEndLevel.transform.position.z);
            _endLevelIndicator.transform.LookAt(_target);
        }
        else
        {
            _targetEndLevel = GameObject.FindWithTag("FinishLevel");
        }
    }

    /// <summary>
    /// Only runs for an active character, and only on its owner when online. When not shooting it
    /// drives WalkSpeed; for example, running at half stick gives 1 × 0.5 = 0.5, and walking gives
    /// 0.6 × 0.5 = 0.3. When shooting it feeds aim-relative blend values to the animator and sets
    /// AimLock.
    /// </summary>
    public void ControlAnimation(int joystick, Vector2 input, float velocityMagnitude, float agentSpeed)
    {
        if (charControler.activeChar)
        {
            if (charModel.isOnline)
            {
                if (!(charModel.photonView.isMine))
                    return;
            }

            if (animaChar == null)
            {
                return;
            }

            if (!shooting)
            {
                charModel.animationSpeedPercent = (charModel.running ? 1f : 0.6f) * input.magnitude;
                animaChar.SetFloat("WalkSpeed", charModel.animationSpeedPercent);
                animaChar.SetBool("AimLock", false);
            }
            else
            {
                // Wraps the yaw into (-180, 180], so 350° becomes -10°.
                float y = WrapAngle(transform.eulerAngles.y);
                
                if (charControler.valueX == 0f && charControler.valueY == 0f)
                {
                    animaChar.SetFloat("Horizontal", 0);
                    animaChar.SetFloat("Vertical", 0);
                }
                else
                {
                    // Yaw from -80° to 0° or from 100° to 180° uses the first mapping, and any
                    // other yaw swaps which input drives Vertical and Horizontal. For example, a
                    // yaw of -10° takes the first branch and 45° takes the second.
                    if ((y >= -80f && y <= 0f) || (y >= 100f && y <= 180f))
                    {
                        //Para a Direita / Esquerda
                        animaChar.SetFloat("Vertical", charControler.valueX * charControler.valueXAim);
                        animaChar.SetFloat("Horizontal", charControler.valueY + -charControler.valueYAim);
                    }
                    else
                    {
                        //Para cima / baixo
                        animaChar.SetFloat("Vertical", charControler.valueY * charControler.valueYAim);
                        animaChar.SetFloat("Horizontal", charControler.valueX + -charControler.valueXAim);
                    }

                    // animationSpeedPercent only changes while there is aim or move input; with
                    // both values at zero it keeps its previous value.
                    charModel.animationSpeedPercent = 1f * input.magnitude;
                }

                animaChar.SetBool("AimLock", true);
            }
        }
    }

    /// <summary>
    /// Online, only the owner sends the shoot animation, to all clients including itself; remote
    /// copies return. Offline it plays directly.
    /// </summary>
    public void AnimaShoot()
    {
        if (charModel.isOnline)
        {
            if (!(charModel.photonView.isMine))
                return;

            charModel.photonView.RPC("RPCAnimaShooot", PhotonTargets.All);
        }
        else
        {
            RPCAnimaShooot();
        }    
    }

    [PunRPC]
    void RPCAnimaShooot()
    {
        if (animaChar != null)
        {
            animaChar.Play(weaponsNameAnimation[whichWeapon]);
            animaChar.SetBool("Shooting", true);
        }
    }

    public void AnimaDamage()
    {
        StartCoroutine(DamageTime());
    }

    /// <summary>
    /// Sets the weight of animator layer 1 to 0 for the swing; EndMelee sets it back to 1.
    /// </summary>
    void AnimaMeleeStart()
    {
        animaChar.SetLayerWeight(1, 0);

        if (whichMelee == 1)
            whichMelee = 2;
        else
            whichMelee = 1;

        animaChar.SetInteger("WhichMelee", whichMelee);
        animaChar.SetBool("Melee", true);
    }

    /// <summary>
    /// Online, only the owner changes the death state of its animator.
    /// </summary>
    public void DeathAnima()
    {
        if(!PhotonNetwork.offlineMode)
        {
            if (!charModel.photonView.isMine)
                return;
        }

        animaChar.SetLayerWeight(1, 0);
        animaChar.SetBool("Death", true);
    }

    void Respawn(CharModel respawnModel)
    {
        StartCoroutine(IERespawn());
    }

    /// <summary>
    /// After 0.2 s, layer 1 gets its weight back, the Death flag is cleared and any running
    /// stealth-reveal routine is stopped.
    /// </summary>
    IEnumerator IERespawn()
    {
        yield return new WaitForSeconds(0.2f);

        animaChar.SetLayerWeight(1, 1);
        animaChar.SetBool("Death", false);

        if (temporaryStealth != null)
        {
            StopCoroutine(temporaryStealth);
        }
    }

    /// <summary>
    /// Plays the finish pose with the weapon hidden and IK off; nothing here turns them back on.
    /// </summary>
    public void AnimaWin()
    {
        animaChar.SetLayerWeight(1, 0);
        animaChar.SetBool("Finish", true);
        weaponAppearence.SetActive(false);
        aimIK.enabled = false;
    }

    /// <summary>
    /// After 0.2 s the owner plays a random damage clip. Random.Range with int bounds excludes the
    /// upper bound, so any index is valid. The clip is skipped while an enemy is in melee range,
    /// which StartMelee sets.
    /// </summary>
    IEnumerator DamageTime()
    {
        yield return new WaitForSeconds(0.2f);

        if(charModel.isOnline)
        {
            if (!charModel.photonView.isMine)
                yield break;
        }

        if (!charModel.enemyInMeleeRange)
        {
            whichDamage = Random.Range(0, damageNameAnimation.Length);
            animaChar.Play(damageNameAnimation[whichDamage]);
        }
    }

    /// <summary>
    /// The dash lasts 0.3 s with the weapon hidden, layer 1 at weight 0 and IK off. The weapon
    /// comes back at 0.3 s, and the layer and IK come back at 0.4 s. Any path on the navigation
    /// agent is cleared so the dash is not overridden.
    /// </summary>
    public IEnumerator IEDash()
    {
        knockbackAction.KnockFrontMelee();

        if(charControler.agent.enabled)
            charControler.agent.ResetPath();

        aimIK.enabled = false;
        animaChar.SetBool("Dash", true);
        animaChar.SetLayerWeight(1, 0);
        weaponAppearence.SetActive(false);

        yield return new WaitForSeconds(.3f);

        animaChar.SetBool("Dash", false);
        weaponAppearence.SetActive(true);

        yield return new WaitForSeconds(.1f);

        animaChar.SetLayerWeight(1, 1);
        aimIK.enabled = true;
    }

    #region ReloadUI

    public void OnReloadUI()
    {
        uiReload.SetActive(true);
    }

    public void EndReloadUI()
    {
        uiReload.SetActive(false);
    }


    /// <summary>
    /// The fill is the share of the reload done; 0.75 of 1.5 s gives 0.5.
    /// </summary>
    void ChangeReloadState(float progress, float duration, int magazine, int bullets)
    {
        reloadFeedback.fillAmount = progress / duration;
    }

    #endregion

    #region Melee
    /// <summary>
    /// Hides the gun, moves the melee weapon onto the right-hand pivot and marks the enemy as in
    /// melee range, which stops damage clips in DamageTime.
    /// </summary>
    [PunRPC]
    public void StartMelee()
    {
        AnimaMeleeStart();
        weaponAppearence.SetActive(false);
        charModel.enemyInMeleeRange = true;

        meleeAppearence.transform.parent = charCustomization.rightHandPivot.transform;
        meleeAppearence.transform.localPosition = new Vector3(0, 0, 0);
        meleeAppearence.transform.localRotation = Quaternion.Euler(0, 0, 0);
        meleeAppearence.transform.localScale = new Vector3(1, 1, 1);
    }

    /// <summary>
    /// Restores layer 1, raises the melee-ended event, moves the melee weapon back to the back
    /// pivot and replays the shoot animation so the gun pose returns.
    /// </summary>
    [PunRPC]
    public void EndMelee()
    {
        animaChar.SetLayerWeight(1, 1);
        charModel.melee.onMeleeEnded.Invoke();
        weaponAppearence.SetActive(true);
        meleeAppearence.transform.parent = charCustomization.backMeleePivot.transform;
        meleeAppearence.transform.localPosition = new Vector3(0, 0, 0);
        meleeAppearence.transform.localRotation = Quaternion.Euler(0, 0, 0);
        meleeAppearence.transform.localScale = new Vector3(1, 1, 1);
        AnimaShoot();
    }
    #endregion

    #region Selece Animation

    /// <summary>
    /// Maps the weapon's animation name to a clip index; "Rifle" gives 4, and so the Rifle entry of
    /// weaponsNameAnimation. An unlisted name keeps the previous weapon1, which is 0 before any
    /// assignment.
    /// </summary>
    void SetUpPrimaryGun()
    {
        if (charModel.weapon.weaponData.AnimationName == "LightGun")
            weapon1 = 2;
        if (charModel.weapon.weaponData.AnimationName == "Shotgun")
            weapon1 = 3;
        if (charModel.weapon.weaponData.AnimationName == "Rifle")
            weapon1 = 4;
        if (charModel.weapon.weaponData.AnimationName == "SubMachine")
            weapon1 = 5;
        if (charModel.weapon.weaponData.AnimationName == "MachineGun")
            weapon1 = 6;
        if (charModel.weapon.weaponData.AnimationName == "Bazooka")
            weapon1 = 7;

        whichWeapon = weapon1;
    }

    /// <summary>
    /// Clears every weapon flag and then sets only the one named by AnimationName, so that name
    /// must match one of the Animator's bool parameters.
    /// </summary>
    public void SetAnimaGun()
    {
        animaChar.SetBool("Pistol 1", false);
        animaChar.SetBool("Pistol02", false);
        animaChar.SetBool("Shotgun", false);
        animaChar.SetBool("Rifle", false);
        animaChar.SetBool("SubMachine", false);
        animaChar.SetBool("LightGun", false);
        animaChar.SetBool("MachineGun", false);
        animaChar.SetBool("Bazooka", false);

        animaChar.SetBool(charModel.weapon.weaponData.AnimationName, true);

        AnimaShoot();
    }
    #endregion

    /// <summary>
    /// Turning the effect at index 6 off and then on makes it enable again, so its OnEnable
    /// behaviour runs again even when it was already active.
    /// </summary>
    public void DeathAnimation()
    {
        charModel.conditionsFX[6].SetActive(false);
        charModel.conditionsFX[6].SetActive(true);
    }

    #region Colums

    /// <summary>
    /// Online, characters on the local player's team get teamColors[2] and the
    /// "FX_ExplosionHeroesAzul" effect, while others get teamColors[1] and
    /// "FX_ExplosionHeroesVermelho". Offline, every non-bot is forced to team 0, so only bots on
    /// another team get the second colour.
    /// </summary>
    public void UpdateTeamColors()
    {
        if (!PhotonNetwork.offlineMode)
        {
            if (PhotonNetwork.player.GetTeam() == charModel.team)
            {
                charModel.cursor.GetComponent<SpriteRenderer>().color = charModel.teamColors[2];
                charModel.explosionParticle = "FX_ExplosionHeroesAzul";
            }
            else
            {
                charModel.cursor.GetComponent<SpriteRenderer>().color = charModel.teamColors[1];
                charModel.explosionParticle = "FX_ExplosionHeroesVermelho";
            }
        }
        else
        {
            if (!charModel.isBot)
            {
                charModel.team = 0;
            }

            if (charModel.team == 0)
            {
                charModel.cursor.GetComponent<SpriteRenderer>().color = charModel.teamColors[2];
                charModel.explosionParticle = "FX_ExplosionHeroesAzul";
            }
            else
            {
                charModel.cursor.GetComponent<SpriteRenderer>().color = charModel.teamColors[1];
                charModel.explosionParticle = "FX_ExplosionHeroesVermelho";
            }
        }
    }
    #endregion

    [PunRPC]
    public void RPCSetupSkins(string heroID, string skinID)
    {
        StartCoroutine(SetupSkinsRoutine(heroID, skinID));
        
    }

    /// <summary>
    /// Polls every 0.1 s until textureChange has been set by the body setup. For players, the ids
    /// are looked up in the meta data and form paths such as
    /// "&lt;hero_name&gt;/&lt;skin_name&gt;_Mesh" and "_Skin". For bots, the ids are used directly
    /// as folder and file names. SetupSkins then applies the chosen mesh and material.
    /// </summary>
    IEnumerator SetupSkinsRoutine(string heroID, string skinID)
    {
        while (textureChange == null)
        {
            yield return new WaitForSeconds(0.1f);
        }

        if (!PhotonNetwork.offlineMode)
            charModel.cursor.SetActive(true);

        if (!charModel.isBot)
        {
            GSData hero_skin_data = Singleton<MetaData>.Instance.heroesSkin[skinID];
            GSData hero_data = Singleton<MetaData>.Instance.heroes[heroID];
            GameObject heroObj = Resources.Load<GameObject>(hero_data.GetString("hero_name") + "/" + hero_skin_data.GetString("skin_name") + "_Mesh");

            textureChange.matSkin = Resources.Load<Material>(hero_data.GetString("hero_name") + "/" + hero_skin_data.GetString("skin_name") + "_Skin");
            textureChange.currentSkinnedMesh = heroObj.GetComponent<MeshFilter>().sharedMesh;

            SetupAudioSpecial(hero_data.GetString("hero_name"));

            if (charModel.photonView.isMine)
            {
                hudManager.iconSpecial.SetIcon(heroID);
            }
        }
        else
        {
            GameObject heroObj = Resources.Load<GameObject>(heroID + "/" + skinID + "_Mesh");
            while(heroObj == null)
            {
                yield return new WaitForSeconds(0.1f);
            }

            textureChange.matSkin = Resources.Load<Material>(heroID + "/" + skinID + "_Skin");
            textureChange.currentSkinnedMesh = heroObj.GetComponent<MeshFilter>().sharedMesh;
        }

        textureChange.SetupSkins();
    }

    public void ChangeBody(string heroName)
    {
        StartCoroutine(InstantiateHero(heroName));
    }

    /// <summary>
    /// Offline, the prefab is instantiated locally. Online, only the owner spawns it: players get a
    /// network instance they own, and bots get a scene object.
    /// </summary>
    IEnumerator InstantiateHero(string heroName)
    {
        GameObject Instance = null;

        if (PhotonNetwork.offlineMode)
        {
            Instance = Instantiate(Resources.Load(heroName, typeof(GameObject))) as GameObject;
        }    
        else
        {
            if (charModel.photonView.isMine)
            {
                if (!charModel.isBot)
                    Instance = PhotonNetwork.Instantiate(heroName, Vector3.zero, Quaternion.identity, 0);
                else
                    Instance = PhotonNetwork.InstantiateSceneObject(heroName, Vector3.zero, Quaternion.identity, 0, null);
            }
        }
        Debug.Log("Instantiating...");
        // Waits in 0.1 s steps until an instance exists.
        while (Instance == null)
        {
            yield return new WaitForSeconds(0.1f);
        }

        // Online, the body is attached locally by view id, and the same call is buffered to other
        // clients so they can find the networked body by that id.
        if (!PhotonNetwork.offlineMode)
        {
            body = Instance;
            SetBodyPosition(Instance.GetComponent<PhotonView>().viewID);
            charModel.photonView.RPC("SetBodyPosition", PhotonTargets.OthersBuffered, Instance.GetComponent<PhotonView>().viewID);
        }
        else
        {
            body = Instance;
            SetBodyPosition();
        }
    }

    /// <summary>
    /// Online, it searches every CharCustomization for the PhotonView whose viewID matches.
    /// Offline, it keeps the body already assigned, and the default id of 0 is ignored. The body is
    /// placed at this object's origin, and charCustomization is cleared so that setup reads it
    /// again.
    /// </summary>
    [PunRPC]
    public void SetBodyPosition(int photonViewID = 0)
    {
        if (!PhotonNetwork.offlineMode)
        {
            CharCustomization[] charList = FindObjectsOfType<CharCustomization>();

            for (int i = 0; i < charList.Length; i++)
            {
                if (charList[i].GetComponent<PhotonView>() != null)
                {
                    if (charList[i].GetComponent<PhotonView>().viewID == photonViewID)
                    {
                        body = charList[i].gameObject;
                        break;
                    }
                }
                
            }
        }

        body.transform.parent = transform;
        body.transform.localPosition = Vector3.zero;
        body.transform.localRotation = Quaternion.identity;
        charCustomization = null;

        if (!botSurvival)
        {
            SetupView();
        }
        else
        {
            SetupBotBodySurvival();
        }
    }

    /// <summary>
    /// Wires a survival bot body the same way SetupWeaponAppearance does, but without a weapon
    /// prefab, sounds, RPC positioning or HUD hooks. The current mesh comes straight from the body
    /// because the skin RPC is not used on this path.
    /// </summary>
    void SetupBotBodySurvival()
    {
        hudManager = FindObjectOfType<HudManager>();

        charCustomization = body.GetComponent<CharCustomization>();
        meleeAppearence = charCustomization.weaponMelee;
        textureChange = GetComponent<TextureChange>();
        textureChange.currentSkinnedMesh = charCustomization.skinnedMesh.sharedMesh;
        textureChange.skinnedMesh = charCustomization.skinnedMesh;
        textureChange.matDamage = charCustomization.hitMaterial;
        textureChange.matSkin = charCustomization.normalMaterial;
        textureChange.meshBat = charCustomization.meshBat;

        charModel.ultimate = charCustomization.ultimate;

        knockbackAction = GetComponent<KnockbackAction>();

        charModel.onStartMelee += knockbackAction.KnockFrontMelee;

        weaponPivotRight = charCustomization.rightHandPivot;
        weaponPivotLeft = charCustomization.leftHandPivot;
        aimIK = charCustomization.aimIk;
        animaChar = body.GetComponent<Animator>();

        charCustomization.footSmoke.Setup(charModel);
        
        charModel.weapon.onShootFired += AnimaShoot;
        charModel.conditionsFX = charCustomization.conditionFXs;

        charModel.buffController.onBuffGained += ShowBuffSerialized;
        charModel.buffController.onBuffLost += HideBuffSerialized;


        EnableWeaponAppearance();
    }

    /// <summary>
    /// Shows or hides one serialized condition effect by its index in conditionsFX.
    /// </summary>
    [PunRPC]
    void ChangeSerializedBuffAppearence(int index, bool toEnable)
    {
        charModel.conditionsFX[index].SetActive(toEnable);
    }

    /// <summary>
    /// Only serialized visuals that animate in are shown here. Offline, or when the buff stays
    /// hidden from the opponent, the effect is shown locally only. Otherwise the owner broadcasts
    /// it to all clients.
    /// </summary>
    void ShowBuffSerialized(Buff buff) {
        if((int)buff.visualResourceType == (int)ConditionFXData.ResourceType.Serialized && buff.animateIn){
            if(PhotonNetwork.offlineMode || !buff.showVisualToOpponent){
                ChangeSerializedBuffAppearence(buff.visualSerializedIndexIn, true);
            } else {
                if(charModel.photonView.isMine){
                    charModel.photonView.RPC("ChangeSerializedBuffAppearence", PhotonTargets.All, buff.visualSerializedIndexIn, true);
                }
            }
        }
    }

    /// <summary>
    /// Online, the owner broadcasts the hide for serialized visuals that do not animate out.
    /// Offline, the effect at that index is hidden unconditionally. Both paths use
    /// visualSerializedIndexIn.
    /// </summary>
    void HideBuffSerialized(Buff buff) {
        if (!PhotonNetwork.offlineMode)
        {
            if ((int)buff.visualResourceType == (int)ConditionFXData.ResourceType.Serialized && !buff.animateOut)
            {
                if (charModel.photonView.isMine)
                {
                    charModel.photonView.RPC("ChangeSerializedBuffAppearence", PhotonTargets.All, buff.visualSerializedIndexIn, false);
                }
            }
        }
        else
        {
            ChangeSerializedBuffAppearence(buff.visualSerializedIndexIn, false);
        }
    }

    public void SetStealth(bool activated)
    {
        if (activated)
            Stealth();
        else
            Unstealth();
    }

    /// <summary>
    /// Subscribes the shot handler so that firing briefly reveals the character. The owning player
    /// sees itself with the grass material. Remote copies and bots hide the mesh, weapon, cursor,
    /// shadow, badge and health bar. In that second branch IsStealth is set only when the melee
    /// weapon and the shadow exist.
    /// </summary>
    void Stealth()
    {
        charModel.weapon.onShootFired += TemporaryDisableStealth;
        if (charModel.photonView.isMine && !charModel.isBot)
        {
            Debug.Log($"Stealthing: {charModel.name}");
            if (textureChange != null && textureChange.skinnedMesh != null)
            {
                textureChange.meshGun.material = textureChange.matGrass;
                textureChange.skinnedMesh.material = textureChange.matGrass;
            }

            shadow.SetActive(false);
            charModel.IsStealth = true;

        }
        else
        {
            if (textureChange != null && textureChange.skinnedMesh != null)
            {
                textureChange.skinnedMesh.enabled = false;
            }
            

            if (weaponAppearence != null)
            {
                weaponAppearence.SetActive(false);
            }

            if (meleeAppearence != null && shadow != null)
            {
                charModel.cursor.SetActive(false);
                meleeAppearence.SetActive(false);
                shadow.SetActive(false);
                charModel.IsStealth = true;
            }

            bonusDamageIcon.SetActive(false);
            charModel.characterHealthBar._liveBar.enabled = false;

        }
    }

    /// <summary>
    /// Does nothing unless the character is stealthed. Otherwise it stops any earlier reveal
    /// routine and starts a new one, so only one reveal runs at a time.
    /// </summary>
    void TemporaryDisableStealth() {
        if (!charModel.IsStealth)
            return;

        if (temporaryStealth != null) {
            StopCoroutine(temporaryStealth);
        }

        temporaryStealth = TemporaryDisableRoutine();
        StartCoroutine(temporaryStealth);
    }

    /// <summary>
    /// Removes the shot handler, stops any reveal routine and restores materials, the weapon and
    /// the health bar. The cursor and shadow come back only while hp is above 0. UpdateBonusDamage
    /// runs last so the badge matches the coins again.
    /// </summary>
    void Unstealth()
    {
        charModel.weapon.onShootFired -= TemporaryDisableStealth;

        if(temporaryStealth != null) {
            StopCoroutine(temporaryStealth);
        }

        if (textureChange != null && textureChange.skinnedMesh != null)
        {
            textureChange.skinnedMesh.enabled = true;
            textureChange.skinnedMesh.material = textureChange.matSkin;
            textureChange.meshGun.material = textureChange.matGun;
        }

        if (weaponAppearence != null)
        {
            weaponAppearence.SetActive(true);
        }

        if (shadow != null && charModel.health.hp > 0)
        {
            charModel.cursor.SetActive(true);
            shadow.SetActive(true);
        }

        charModel.characterHealthBar._liveBar.enabled = true;
        charModel.IsStealth = false;
        UpdateBonusDamage();
    }

    public IEnumerator TemporaryDisableRoutine()
    {
        // Unstealth unsubscribes the fire handler, and Stealth subscribes it again when the 3 s
        // end. Unstealth stops temporaryStealth, so it is cleared while this routine unstealths.
        IEnumerator routine = temporaryStealth;
        temporaryStealth = null;
        SetStealth(false);
        temporaryStealth = routine;
        charModel.IsStealth = false;
                
        yield return new WaitForSeconds(3);

        // Set before SetStealth because the remote branch of Stealth only sets IsStealth when the
        // melee weapon and the shadow exist.
        charModel.IsStealth = true;
        SetStealth(true);
    }

    /// <summary>
    /// For +180 degrees it returns a negative result, else, normal result
    /// </summary>
    static float WrapAngle(float angle) {
        // The C# % operator keeps the sign of the dividend, so 350 becomes -10, 180 stays 180 and
        // -370 becomes -10.
        angle %= 360;

        if (angle > 180)
            return angle - 360;

        return angle;
    }

    /// <summary>
    /// Unwraps a wrapped angle
    /// </summary>
    static float UnwrapAngle(float angle) {
        // Non-negative angles are returned unchanged, even above 360. Negative ones are mirrored,
        // so -10 gives 350 and -370 gives 360 - 10 = 350.
        if (angle >= 0)
            return angle;

        angle = -angle % 360;

        return 360 - angle;
    }
}
