/*
 * Runs the between-wave shop of the survival mode. It rolls a weapon offer and a helper-bot offer,
 * prices the ultimate refill, health and rewarded-video slots, and enables each button only when
 * the player's coins cover it. SetupSHOP must run first to collect the sibling components and the
 * bot spawn point. SetupTextButtons then rebuilds every offer and is the only place the
 * one-per-shop locks (buyGun and the video button) are reset. Purchases go through the Button
 * methods, which check coinManager.currentCoin, apply the effect and call DebitCoin. The same bot
 * spawning also serves survival events and cheat methods.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using Ez.Pooly;
using System.Collections.Generic;
using System.Collections;

public class SurvivalShop : MonoBehaviour
{
    private SpecialUI specialUI;
    private WaveUI waveUI;
    private WaveSpawner waveSpawner;

    [HideInInspector]
    public HudManager hudManager;
    [HideInInspector]
    public SurvivalEvent survivalEvent;
    [HideInInspector]
    public SurvivalMode survivalMode;
    [HideInInspector]
    public CoinManager coinManager;

    [Header("INTERFACE")]
    public Text textCoinShop;
    /// <summary>
    /// priceText and buttomsShop share one slot order: 0 weapon, 1 bot, 2 ultimate, 3 health, 4
    /// rewarded video. imageReference uses 0 for the weapon and 1 for the hero.
    /// </summary>
    public Text[] priceText;
    public Button[] buttomsShop;
    public Image[] imageReference;
    public Sprite[] imageWeapons;
    public Sprite[] imageHeroes;

    [Header("SHOP VIDEO")]
    public int coinReward;

    [Header("SHOP WEAPONs")]
    public WeaponOrder[] weaponOrder;
    /// <summary>
    /// Indexed by weapon number, with imageWeapons and weaponsNames lined up to it. The bot weapon
    /// tiers read indices up to 20.
    /// </summary>
    public SurvivalWeapons[] weaponsStats;
    public string[] weaponsNames;
    public Text textNameWeapon;
    /// <summary>
    /// HardPrice of the weapon currently offered. SetupButtons and ButtonShopWeapon compare it with
    /// the balance.
    /// </summary>
    private int priceWeaponValor;   
    /// <summary>
    /// Last rolled weapon index, written by both the player-offer roll and RandomizeBotWeapon. The
    /// player offer reads it for its sprite and name before the bot roll overwrites it.
    /// </summary>
    private int randomWeapon;
    private SurvivalWeapons currentWeaponStats;
    private SurvivalWeapons currentWeaponBotStats;
    private List<int> whichWeapons;
    public Action onRemoveWeapon;
    /// <summary>
    /// Set after a weapon purchase so the weapon button stays disabled for the rest of this shop,
    /// even if the coins would allow another buy.
    /// </summary>
    private bool buyGun;

    [Header("SHOP HEROEs")]
    public GameObject heroBotSurvival;
    public Text textNameBot;
    /// <summary>
    /// Bot price used when UpdateButtomBot is passed 1, the only value passed to it here.
    /// xxValorHeroBot applies to any other number.
    /// </summary>
    public int xValorHeroBot;
    public int xxValorHeroBot;

    public string[] heroesNames;
    /// <summary>
    /// Hero name for the bot, chosen from randomBot in groups of three indices. It keeps the
    /// previous value when RandomizeBot does not roll.
    /// </summary>
    private string heroName;
    private string heroSkin;
    private int priceBotValor;
    private int randomBot;
    public Transform botStartPoint;
    private GameObject heroBot;

    [Header("BOT STATS")]
    public int hpBot;
    public float resistanceBot;
    /// <summary>
    /// True while a shop-bought bot is alive. It blocks the bot button and is cleared by RemoveBot
    /// when that bot dies.
    /// </summary>
    public bool haveBot;

    [Header("SHOP ULTIMATE")]
    public int valorBuyUltimate;
    public Image imageUltimate;
    public Sprite[] spritesUltimate;

    [Header("SHOP HEALTH")]
    public int valorBuyHealth;
    public int valorHealthHero;

    [Header("CHEAT MENU")]
    public Text textInfoWeapon;
    public Text textInvencibildiade;
    /// <summary>
    /// Weapon index of the cheat selector, kept between 0 and weaponsStats.Length - 1.
    /// </summary>
    public int weaponNumberCHEAT;
    private bool imortalOn;


    /// <summary>
    /// Collects the sibling components and the scene object named BOTStartPoint, which every other
    /// method depends on, so this must run before SetupTextButtons. The bot weapon starts as
    /// weaponsStats[0] for shops that match no rule in RandomizeBotWeapon.
    /// </summary>
    public void SetupSHOP()
    {
        coinManager = GetComponent<CoinManager>();
        specialUI = GetComponent<SpecialUI>();
        hudManager = GetComponent<HudManager>();
        waveUI = GetComponent<WaveUI>();
        survivalMode = GetComponent<SurvivalMode>();
        survivalEvent = GetComponent<SurvivalEvent>();
        waveSpawner = (WaveSpawner)FindObjectOfType(typeof(WaveSpawner));

        currentWeaponBotStats = weaponsStats[0];
        botStartPoint = GameObject.Find("BOTStartPoint").GetComponent<Transform>();
    }
    
    /// <summary>
    /// Rebuilds all offers for a new shop visit. The player weapon is rolled before the bot weapon
    /// because both write randomWeapon. Resetting buyGun and the video button here reopens those
    /// one-time purchases, and SetupButtons then sets every button from the current balance.
    /// </summary>
    public void SetupTextButtons()
    {
        //CHANGE WEAPON
        RandomizeWeapon();

        //ADD BOT
        RandomizeBot();

        //ADD WEAPON BOT
        RandomizeBotWeapon();

        //UPDATE TEXT AND COIN START
        UpdateTextShop();

        //ADD ULTIMATE
        priceText[2].text = valorBuyUltimate.ToString();

        //ADD HEALT
        priceText[3].text = valorBuyHealth.ToString();

        //ADD COINS
        priceText[4].text = ScriptLocalization.Get("coin") + " " + coinReward.ToString();
        buttomsShop[4].interactable = true;

        //WAPON BUY FALSE
        buyGun = false;

        //VERIFY PRICE POINT
        SetupButtons();
    }

    /// <summary>
    /// Recomputes button states from coinManager.currentCoin, keeping the weapon and bot buttons
    /// off after a purchase (buyGun, haveBot). The ultimate button is only switched on while the
    /// special button is not already usable; with enough coins and the special ready, it keeps its
    /// previous state. Example: with valorBuyHealth 100, a balance of 120 enables health and 90
    /// disables it.
    /// </summary>
    private void SetupButtons()
    {
        //SIGHT IS THE MINIMUM VALOR TO BUY
        if (coinManager.currentCoin < priceWeaponValor || buyGun)
        {
            buttomsShop[0].interactable = false;
        }
        else
        {
            buttomsShop[0].interactable = true;
        }
        //BOT SIGHT IS THE MINIMUM VALOR TO BUY
        if (coinManager.currentCoin < priceBotValor || haveBot)
        {
            buttomsShop[1].interactable = false;
        }
        else if (coinManager.currentCoin >= priceBotValor && !haveBot)
        {
            buttomsShop[1].interactable = true;
        }
        //ULTIMATE IS THE MINIMUM VALOR TO BUY
        if (coinManager.currentCoin < valorBuyUltimate)
        {
            buttomsShop[2].interactable = false; 
        }
        //IF ULTIMATE IS READY TO USE
        else if (coinManager.currentCoin >= valorBuyUltimate && !specialUI.buttonSpecial.interactable)
        {
            buttomsShop[2].interactable = true;
        }
        //MEGAHEALTH IS THE MINIMUM VALOR TO BUY
        if (coinManager.currentCoin < valorBuyHealth)
        {
            buttomsShop[3].interactable = false;
        }
        else
        {
            buttomsShop[3].interactable = true;
        }

        SetupImageUltimate();
    }

    /// <summary>
    /// Picks the ultimate icon by matching the player's hero name against four fixed names, one
    /// sprite each. Any other name leaves the current sprite in place.
    /// </summary>
    private void SetupImageUltimate()
    {
        if (hudManager.charView.heroName == "Mike")
        {
            imageUltimate.sprite = spritesUltimate[0];
        }
        if (hudManager.charView.heroName == "Jenny")
        {
            imageUltimate.sprite = spritesUltimate[1];
        }
        if (hudManager.charView.heroName == "Tessa")
        {
            imageUltimate.sprite = spritesUltimate[2];
        }
        if (hudManager.charView.heroName == "Claude")
        {
            imageUltimate.sprite = spritesUltimate[3];
        }
    }

    #region [WEAPON]

    /// <summary>
    /// Chooses how the weapon offer is rolled from this shop's weaponOrder entry. An entry is used
    /// only if its arrays hold enough weapons and thresholds for its declared mode. Otherwise the
    /// offer falls back to weapon 1 at 80 percent, else weapon 3.
    /// </summary>
    private void RandomizeWeapon()
    {
        //CYCLE TO 10
        if (survivalMode.cycleShop < 11)
        {
            if (weaponOrder[survivalMode.cycleShop].weaponChange == WEAPONCHANGE.ONEWEAPON && weaponOrder[survivalMode.cycleShop].whichWeapon.Length > 1 && weaponOrder[survivalMode.cycleShop].chanceWeapon.Length > 0)
            {
                RandomizeTwoWeapons(weaponOrder[survivalMode.cycleShop].whichWeapon[0], weaponOrder[survivalMode.cycleShop].whichWeapon[1], weaponOrder[survivalMode.cycleShop].chanceWeapon[0]);
            }
            else if (weaponOrder[survivalMode.cycleShop].weaponChange == WEAPONCHANGE.TREEWEAPONS && weaponOrder[survivalMode.cycleShop].whichWeapon.Length > 2 && weaponOrder[survivalMode.cycleShop].chanceWeapon.Length > 1)
            {
                RandomizeThreeWeapons(weaponOrder[survivalMode.cycleShop].whichWeapon[0], weaponOrder[survivalMode.cycleShop].whichWeapon[1], weaponOrder[survivalMode.cycleShop].whichWeapon[2], weaponOrder[survivalMode.cycleShop].chanceWeapon[0], weaponOrder[survivalMode.cycleShop].chanceWeapon[1]);
            }
            else if (weaponOrder[survivalMode.cycleShop].weaponChange == WEAPONCHANGE.FOURWEAPONS && weaponOrder[survivalMode.cycleShop].whichWeapon.Length > 3 && weaponOrder[survivalMode.cycleShop].chanceWeapon.Length > 2)
            {
                RandomizeFourWeapons(weaponOrder[survivalMode.cycleShop].whichWeapon[0], weaponOrder[survivalMode.cycleShop].whichWeapon[1], weaponOrder[survivalMode.cycleShop].whichWeapon[2], weaponOrder[survivalMode.cycleShop].whichWeapon[3], weaponOrder[survivalMode.cycleShop].chanceWeapon[0], weaponOrder[survivalMode.cycleShop].chanceWeapon[1], weaponOrder[survivalMode.cycleShop].chanceWeapon[2]);
            }
            else
            {
                RandomizeTwoWeapons(1, 3, 80);
            }
        }
        //FINAL SHOP
        else
        {
            //GOLD
            RandomizeFourWeapons(weaponOrder[10].whichWeapon[0], weaponOrder[10].whichWeapon[1], weaponOrder[10].whichWeapon[2], weaponOrder[10].whichWeapon[3], weaponOrder[10].chanceWeapon[0], weaponOrder[10].chanceWeapon[1], weaponOrder[10].chanceWeapon[2]);
        }        
    }
    
    /// <summary>
    /// Rolls 0 to 99, and a roll below chance gives weapon1, so chance is the percentage for the
    /// first weapon. Example: with chance 80, roll 79 gives weapon1 and roll 80 gives weapon2.
    /// </summary>
    private void RandomizeTwoWeapons(int weapon1, int weapon2, int chance)
    {       
        whichWeapons = new List<int> { weapon1, weapon2 };
        int checkChance = UnityEngine.Random.Range(0, 100);

        if (checkChance < chance)
        {
            randomWeapon = whichWeapons[0];
        }
        else
        {
            randomWeapon = whichWeapons[1];
        }

        UpdateButtomWeapon(weaponsStats[randomWeapon]);
        UpdateTextWeapon(randomWeapon);
    }          

    /// <summary>
    /// Thresholds are cumulative. Rolls below chance1 give weapon1, rolls from chance1 to chance2
    /// inclusive give weapon2, and higher rolls give weapon3. Example: with 50 and 80, roll 80
    /// gives weapon2 and roll 81 gives weapon3.
    /// </summary>
    private void RandomizeThreeWeapons(int weapon1, int weapon2, int weapon3, int chance1, int chance2)
    {
        whichWeapons = new List<int>() { weapon1, weapon2, weapon3 };
        int checkChance = UnityEngine.Random.Range(0, 100);

        if (checkChance < chance1)
        {
            randomWeapon = whichWeapons[0];
        }
        else if (checkChance >= chance1 && checkChance <= chance2)
        {
            randomWeapon = whichWeapons[1];
        }
        else if (checkChance > chance2)
        {
            randomWeapon = whichWeapons[2];
        }
        
        UpdateButtomWeapon(weaponsStats[randomWeapon]);
        UpdateTextWeapon(randomWeapon);
    }

    /// <summary>
    /// Uses the same cumulative scheme with three thresholds, and the first matching range wins, so
    /// a roll equal to chance2 goes to weapon2. Example: thresholds 40, 70 and 90 give 0-39, 40-70,
    /// 71-90 and 91-99 to the four weapons.
    /// </summary>
    private void RandomizeFourWeapons(int weapon1, int weapon2, int weapon3, int weapon4, int chance1, int chance2, int chance3)
    {
        whichWeapons = new List<int>() { weapon1, weapon2, weapon3, weapon4 };
        int checkChance = UnityEngine.Random.Range(0, 100);

        if (checkChance < chance1)
        {
            randomWeapon = whichWeapons[0];
        }
        else if (checkChance >= chance1 && checkChance <= chance2)
        {
            randomWeapon = whichWeapons[1];
        }
        else if (checkChance >= chance2 && checkChance <= chance3)
        {
            randomWeapon = whichWeapons[2];
        }
        else if (checkChance > chance3)
        {
            randomWeapon = whichWeapons[3];
        }

        UpdateButtomWeapon(weaponsStats[randomWeapon]);
        UpdateTextWeapon(randomWeapon);
    }

    /// <summary>
    /// Stores the offered weapon and its HardPrice, then sets the price text, the sprite and the
    /// button. The sprite comes from randomWeapon, which the caller has just set, and buyGun keeps
    /// the button off after a purchase.
    /// </summary>
    private void UpdateButtomWeapon(SurvivalWeapons _weapon)
    {
        priceWeaponValor = _weapon.HardPrice;
        priceText[0].text = priceWeaponValor.ToString();
        imageReference[0].sprite = imageWeapons[randomWeapon];

        currentWeaponStats = _weapon;

        if (coinManager.currentCoin < priceWeaponValor || buyGun)
        {
            buttomsShop[0].interactable = false;
        }
        else
        {
            buttomsShop[0].interactable = true;
        }
    }

    /// <summary>
    /// weaponsNames holds localization keys, resolved through ScriptLocalization.
    /// </summary>
    private void UpdateTextWeapon(int _whichWeapon)
    {
        textNameWeapon.text = ScriptLocalization.Get(weaponsNames[_whichWeapon]);
    }

    #endregion

    #region [BOT]

    /// <summary>
    /// A new bot is rolled only when waveSpawner.waveCycle is 0; at other waves randomBot, heroName
    /// and the bot price stay as they were and only the label is refreshed. randomBot indexes
    /// heroesNames directly, while each block of three indices maps to one hero name, and indices
    /// from 12 on keep the previous heroName.
    /// </summary>
    private void RandomizeBot()
    {
        //ONLY WHEN BOT START GAME
        if (waveSpawner.waveCycle == 0)
        {
            randomBot = UnityEngine.Random.Range(0, heroesNames.Length);

            if (randomBot == 0 || randomBot == 1 || randomBot == 2)
            {
                heroName = "Mike";
            }
            if (randomBot == 3 || randomBot == 4 || randomBot == 5)
            {
                heroName = "Jenny";
            }
            if (randomBot == 6 || randomBot == 7 || randomBot == 8)
            {
                heroName = "Tessa";
            }
            if (randomBot == 9 || randomBot == 10 || randomBot == 11)
            {
                heroName = "Claude";
            }

            UpdateButtomBot(heroesNames[randomBot], randomBot, 1);
        }

        UpdateTextBot();
    }

    /// <summary>
    /// Picks the bot's weapon from tiers of three consecutive indices, with tier odds set per shop
    /// and shops from 14 on sharing the last table. Random.Range with ints excludes the upper
    /// bound, so Range(3, 6) gives 3, 4 or 5. Shops with no rule keep the previous
    /// currentWeaponBotStats.
    /// </summary>
    private void RandomizeBotWeapon()
    {   
        //ROUND 1
        if (survivalMode.cycleShop == 1)
        {
            randomWeapon = UnityEngine.Random.Range(0, 3);
            currentWeaponBotStats = weaponsStats[randomWeapon];
        }
        //ROUND 2
        if (survivalMode.cycleShop == 2)
        {
            int checkChance = UnityEngine.Random.Range(0, 100);

            if (checkChance < 75)
            {
                randomWeapon = UnityEngine.Random.Range(0, 3);
            }
            else
            {
                randomWeapon = UnityEngine.Random.Range(3, 6);
            }
            
            currentWeaponBotStats = weaponsStats[randomWeapon];
        }
        //ROUND 3
        if (survivalMode.cycleShop == 3)
        {
            int checkChance = UnityEngine.Random.Range(0, 100);

            if (checkChance < 50)
            {
                randomWeapon = UnityEngine.Random.Range(0, 3);
            }
            else
            {
                randomWeapon = UnityEngine.Random.Range(3, 6);
            }
            currentWeaponBotStats = weaponsStats[randomWeapon];
        }
        //ROUND 4
        if (survivalMode.cycleShop == 4)
        {
            int checkChance = UnityEngine.Random.Range(0, 100);

            // Example for shop 4: roll 20 gives tier 0-2, a roll from 30 to 90 gives tier 3-5, and
            // roll 95 gives tier 6-8.
            if (checkChance < 30)
            {
                randomWeapon = UnityEngine.Random.Range(0, 3);
            }
            else if (checkChance >= 30 && checkChance <= 90)
            {
                randomWeapon = UnityEngine.Random.Range(3, 6);
            }
            else if (checkChance > 90)
            {
                randomWeapon = UnityEngine.Random.Range(6, 9);
            }

            currentWeaponBotStats = weaponsStats[randomWeapon];
        }
        //ROUND 5
        if (survivalMode.cycleShop == 5)
        {
            int checkChance = UnityEngine.Random.Range(0, 100);

            if (checkChance < 15)
            {
                randomWeapon = UnityEngine.Random.Range(0, 3);
            }
            else if (checkChance >= 15 && checkChance <= 65)
            {
                randomWeapon = UnityEngine.Random.Range(3, 6);
            }
            else if (checkChance > 65)
            {
                randomWeapon = UnityEngine.Random.Range(6, 9);
            }

            currentWeaponBotStats = weaponsStats[randomWeapon];
        }
        //ROUND 6
        if (survivalMode.cycleShop == 6)
        {
            int checkChance = UnityEngine.Random.Range(0, 100);

            if (checkChance < 40)
            {
                randomWeapon = UnityEngine.Random.Range(3, 6);
            }
            else if (checkChance >= 40 && checkChance <= 90)
            {
                randomWeapon = UnityEngine.Random.Range(6, 9);
            }
            else if (checkChance > 90)
            {
                randomWeapon = UnityEngine.Random.Range(0, 3);
            }

            currentWeaponBotStats = weaponsStats[randomWeapon];
        }
        //ROUND 7
        if (survivalMode.cycleShop == 7)
        {
            int checkChance = UnityEngine.Random.Range(0, 100);

            if (checkChance < 15)
            {
                randomWeapon = UnityEngine.Random.Range(3, 6);
            }
            else if (checkChance >= 15 && checkChance <= 75)
            {
                randomWeapon = UnityEngine.Random.Range(6, 9);
            }
            else if (checkChance > 75)
            {
                randomWeapon = UnityEngine.Random.Range(15, 18);
            }

            currentWeaponBotStats = weaponsStats[randomWeapon];
        }
        //ROUND 8
        if (survivalMode.cycleShop == 8)
        {
            int checkChance = UnityEngine.Random.Range(0, 100);

            if (checkChance < 40)
            {
                randomWeapon = UnityEngine.Random.Range(6, 9);
            }
            else if (checkChance >= 40 && checkChance <= 90)
            {
                randomWeapon = UnityEngine.Random.Range(0, 3);
            }
            else if (checkChance > 90)
            {
                randomWeapon = UnityEngine.Random.Range(15, 18);
            }

            currentWeaponBotStats = weaponsStats[randomWeapon];
        }
        //ROUND 9
        if (survivalMode.cycleShop == 9)
        {
            int checkChance = UnityEngine.Random.Range(0, 100);

            if (checkChance < 15)
            {
                randomWeapon = UnityEngine.Random.Range(6, 9);
            }
            else if (checkChance >= 15 && checkChance <= 75)
            {
                randomWeapon = UnityEngine.Random.Range(3, 6);
            }
            else if (checkChance > 75)
            {
                randomWeapon = UnityEngine.Random.Range(12, 15);
            }

            currentWeaponBotStats = weaponsStats[randomWeapon];
        }
        //ROUND 10
        if (survivalMode.cycleShop == 10)
        {
            int checkChance = UnityEngine.Random.Range(0, 100);

            if (checkChance < 40)
            {
                randomWeapon = UnityEngine.Random.Range(3, 6);
            }
            else if (checkChance >= 40 && checkChance <= 90)
            {
                randomWeapon = UnityEngine.Random.Range(12, 15);
            }
            else if (checkChance > 10)
            {
                randomWeapon = UnityEngine.Random.Range(15, 18);
            }

            currentWeaponBotStats = weaponsStats[randomWeapon];
        }
        //ROUND 11
        if (survivalMode.cycleShop == 11)
        {
            int checkChance = UnityEngine.Random.Range(0, 100);

            if (checkChance < 20)
            {
                randomWeapon = UnityEngine.Random.Range(3, 6);
            }
            else if (checkChance >= 20 && checkChance <= 80)
            {
                randomWeapon = UnityEngine.Random.Range(12, 15);
            }
            else if (checkChance > 80)
            {
                randomWeapon = UnityEngine.Random.Range(15, 18);
            }

            currentWeaponBotStats = weaponsStats[randomWeapon];
        }
        //ROUND 12
        if (survivalMode.cycleShop == 12)
        {
            int checkChance = UnityEngine.Random.Range(0, 100);

            // Shop 12 splits the roll four ways: 0-9, 10-50, 51-90 and 91-99.
            if (checkChance < 10)
            {
                randomWeapon = UnityEngine.Random.Range(3, 6);
            }
            else if (checkChance >= 10 && checkChance <= 50)
            {
                randomWeapon = UnityEngine.Random.Range(12, 15);
            }
            else if (checkChance >= 51 && checkChance <= 90)
            {
                randomWeapon = UnityEngine.Random.Range(15, 18);
            }
            else if (checkChance > 90)
            {
                randomWeapon = UnityEngine.Random.Range(18, 21);
            }

            currentWeaponBotStats = weaponsStats[randomWeapon];
        }
        //ROUND 13
        if (survivalMode.cycleShop == 13)
        {
            int checkChance = UnityEngine.Random.Range(0, 100);

            if (checkChance < 20)
            {
                randomWeapon = UnityEngine.Random.Range(12, 15);
            }
            else if (checkChance >= 20 && checkChance <= 80)
            {
                randomWeapon = UnityEngine.Random.Range(15, 18);
            }
            else if (checkChance > 80)
            {
                randomWeapon = UnityEngine.Random.Range(18, 21);
            }

            currentWeaponBotStats = weaponsStats[randomWeapon];
        }
        //ROUND 14
        if (survivalMode.cycleShop >= 14)
        {
            int checkChance = UnityEngine.Random.Range(0, 100);

            if (checkChance < 10)
            {
                randomWeapon = UnityEngine.Random.Range(12, 15);
            }
            else if (checkChance >= 10 && checkChance <= 60)
            {
                randomWeapon = UnityEngine.Random.Range(15, 18);
            }
            else if (checkChance > 60)
            {
                randomWeapon = UnityEngine.Random.Range(18, 21);
            }

            currentWeaponBotStats = weaponsStats[randomWeapon];
        }
    }    

    /// <summary>
    /// Sets the bot price from _numberOfBot, where 1 selects xValorHeroBot, and shows it. The
    /// portrait comes from the randomBot field, which matches _randombot at the only call here.
    /// haveBot is not checked here; SetupButtons applies it.
    /// </summary>
    private void UpdateButtomBot(string _botName, int _randombot, int _numberOfBot)
    {
        //SETUP PRICE
        if (_numberOfBot == 1)
        {
            priceBotValor = xValorHeroBot;
        }
        else
        {
            priceBotValor = xxValorHeroBot;
        }
        priceText[1].text = priceBotValor.ToString();
        imageReference[1].sprite = imageHeroes[randomBot];

        //IF YOU CANT BUY
        if (coinManager.currentCoin < priceBotValor)
        {
            buttomsShop[1].interactable = false;
        }
        else
        {
            buttomsShop[1].interactable = true;
        }
    }

    private void InstantiateBOT()
    {
        StartCoroutine(IEInstantiateBOT());
    }

    /// <summary>
    /// Sets haveBot before spawning so the bot button stays locked. The bot gets the rolled hero
    /// name, heroesNames entry and weapon, plus hpBot and resistanceBot. Through RemoveBot it
    /// clears haveBot when it dies.
    /// </summary>
    private IEnumerator IEInstantiateBOT()
    {
        haveBot = true;
        heroBot = null;
        heroBot = Instantiate(heroBotSurvival, botStartPoint.position, Quaternion.identity);
        heroBot.GetComponent<BotSurvival>().SetupWhichBot(heroName, heroesNames[randomBot], currentWeaponBotStats);
        Health healthBot = heroBot.GetComponent<Health>();
        healthBot.maxHP = hpBot;
        healthBot._hp = hpBot;
        healthBot.resistence = resistanceBot;
        healthBot.onDeath += RemoveBot;
        yield return new WaitForSeconds(0.1f);        
    }

    private void RemoveBot()
    {
        haveBot = false;
    }

    private void UpdateTextBot()
    {
        textNameBot.text = ScriptLocalization.Get(heroesNames[randomBot]);
    }

    #endregion
    
    /// <summary>
    /// Clears onVideoRewarded before subscribing, so only VideoReward is attached, and only once,
    /// however often the button is pressed.
    /// </summary>
    public void ButtonVideo()
    {
        Singleton<AdsManager>.Instance.onVideoRewarded = null;
        Singleton<AdsManager>.Instance.onVideoRewarded += VideoReward;
        AdsManager.WatchRewardedVideo();
    }

    /// <summary>
    /// Adds coinReward and locks the video button until the next SetupTextButtons. It then
    /// refreshes the other buttons for the higher balance.
    /// </summary>
    private void VideoReward()
    {
        GrandValor(coinReward);
        UpdateTextShop();
        buttomsShop[4].interactable = false;
        SetupButtons();
    }

    /// <summary>
    /// Hands the offered weapon to survivalMode, charges its price and sets buyGun so the offer
    /// cannot be bought twice in one shop. Nothing happens when coins fall short.
    /// </summary>
    public void ButtonShopWeapon()
    {
        if (coinManager.currentCoin >= priceWeaponValor)
        {
            survivalMode.ChangeWeapon(currentWeaponStats);
            DebitCoin(priceWeaponValor);
            buttomsShop[0].interactable = false;

            buyGun = true;
        }
    }

    /// <summary>
    /// Spawning runs in a coroutine that sets haveBot, which keeps the bot button off until that
    /// bot dies.
    /// </summary>
    public void ButtonShopBot()
    {
        if (coinManager.currentCoin >= priceBotValor)
        {          
            InstantiateBOT();
            DebitCoin(priceBotValor);
            buttomsShop[1].interactable = false;
        }
    }

    /// <summary>
    /// Fills the special button's reload image and makes it usable at once. SetupButtons will not
    /// re-enable this slot while the special stays usable.
    /// </summary>
    public void ButtonShopUltimate()
    {        
        if (coinManager.currentCoin >= valorBuyUltimate)
        {            
            specialUI.buttonSpecialReload.fillAmount = 1f;
            specialUI.buttonSpecial.interactable = true; 
            DebitCoin(valorBuyUltimate);
            buttomsShop[2].interactable = false;
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Heals the player's hero by valorHealthHero and spawns the heart effect from the pool at the
    /// hero's position. The button stays off until the next SetupButtons finds enough coins.
    /// </summary>
    public void ButtonShopHealth()
    {        
        if (coinManager.currentCoin >= valorBuyHealth)
        {            
            hudManager.charModel.health.Heal(valorHealthHero);
            Pooly.Spawn("FX_Health_heart", hudManager.charModel.transform.position, Quaternion.identity);
            DebitCoin(valorBuyHealth);
            buttomsShop[3].interactable = false;
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Subtracts the amount and refreshes the coin text in CoinManager and in the shop. Callers
    /// check the balance first, so currentCoin does not go below zero on these paths.
    /// </summary>
    private void DebitCoin(int _valor)
    {
        SetupButtons();
        coinManager.currentCoin -= _valor;
        coinManager.UpdateTextCoin();
        UpdateTextShop();
    }

    /// <summary>
    /// Adds coins and refreshes only CoinManager's text. Callers that show the shop call
    /// UpdateTextShop themselves, as VideoReward does.
    /// </summary>
    public void GrandValor(int _valor)
    {
        coinManager.currentCoin += _valor;    
        coinManager.UpdateTextCoin();
    }

    private void UpdateTextShop()
    {
        textCoinShop.text = coinManager.currentCoin.ToString();
    }

    /// <summary>
    /// Spawns a hostile bot for a survival event, reusing the shop's bot and weapon rolls. It does
    /// not touch haveBot, so the shop's bot slot is unaffected.
    /// </summary>
    public void AddBotEvent()
    {
        RandomizeBot();
        RandomizeBotWeapon();
        StartCoroutine(IEInstantiateBOTEvent());

    }

    /// <summary>
    /// Waits 0.1 s before spawning, sets enemybot, and ties the bot's death to
    /// SurvivalEvent.WinBadEvent. Its health and resistance come from SurvivalEvent.
    /// </summary>
    private IEnumerator IEInstantiateBOTEvent()
    {
        yield return new WaitForSeconds(0.1f);
        heroBot = null;
        heroBot = Instantiate(heroBotSurvival, botStartPoint.position, Quaternion.identity);
        heroBot.GetComponent<BotSurvival>().SetupWhichBot(heroName, heroesNames[randomBot], currentWeaponBotStats);
        heroBot.GetComponent<BotSurvival>().enemybot = true;
        heroBot.GetComponent<BotSurvival>().charControl.charModel.health.onDeath += survivalEvent.WinBadEvent;

        Health healthBot = heroBot.GetComponent<Health>();
        healthBot.maxHP = survivalEvent.hpEnemy;
        healthBot._hp = survivalEvent.hpEnemy;
        healthBot.resistence = survivalEvent.resistanceEnemy;
    }

    #region CHEAT

    /// <summary>
    /// Cheat that rolls and spawns a shop bot without charging coins. It sets haveBot like a
    /// purchase.
    /// </summary>
    public void ADDBOT()
    {
        RandomizeBot();
        RandomizeBotWeapon();
        InstantiateBOT();
    }

    /// <summary>
    /// Cheat that equips currentWeaponStats for free: either the current offer or the weapon picked
    /// with CHANGEWEAPONCHEAT.
    /// </summary>
    public void ADDWEAPON()
    {
        survivalMode.ChangeWeapon(currentWeaponStats);
    }

    /// <summary>
    /// Steps the cheat index left or right, stopping at 0 and at the last weaponsStats entry, and
    /// makes that weapon currentWeaponStats for ADDWEAPON. Example: with 21 entries at index 20, a
    /// right step stays at 20.
    /// </summary>
    public void CHANGEWEAPONCHEAT(bool _left)
    {
        if (_left)
        {
            if (weaponNumberCHEAT > 0)
            {
                weaponNumberCHEAT--;
            }                      
        }
        else
        {
            if (weaponNumberCHEAT < weaponsStats.Length-1)
            {
                weaponNumberCHEAT++;
            }
        }
        currentWeaponStats = weaponsStats[weaponNumberCHEAT];
        textInfoWeapon.text = weaponNumberCHEAT.ToString();
    }

    /// <summary>
    /// Toggles the hero's health resistance between 0 (shown ON) and 1 (shown OFF). Turning it off
    /// sets 1 rather than restoring an earlier value.
    /// </summary>
    public void CHANGEIMORTAL()
    {
        if (imortalOn)
        {
            hudManager.charModel.health.resistence = 1.0f;
            imortalOn = false;
            textInvencibildiade.text = "OFF";
        }
        else
        {
            hudManager.charModel.health.resistence = 0.0f;
            imortalOn = true;
            textInvencibildiade.text = "ON";
        }        
    }

    /// <summary>
    /// Cheat heal with the same amount and effect as the health purchase, at no cost.
    /// </summary>
    public void CURA()
    {
        hudManager.charModel.health.Heal(valorHealthHero);
        Pooly.Spawn("FX_Health_heart", hudManager.charModel.transform.position, Quaternion.identity);
    }

    /// <summary>
    /// Fires onKillZombies, then jumps the wave tick to tickNextWave so CheckEndWave sees the wave
    /// as finished.
    /// </summary>
    public void NEXTWAVECHEAT()
    {
        hudManager.onKillZombies.Invoke();

        waveUI.currentTick = waveUI.tickNextWave;
        waveUI.CheckEndWave();
    }

    #endregion
}
