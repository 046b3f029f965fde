/*
 * Hooks game-over rewards to the HUD. StartSetup stores the HudManager, then SetUp fetches
 * CoinManager and PlayerRewards from this same GameObject and subscribes PlayerRewards.AddAward to
 * hudManager.gameFalied.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverUI : MonoBehaviour {
	private HudManager hudManager;
	private CoinManager coinManager;
	private PlayerRewards playerAward;
    [Header("Screen Death Time")]
    public Image deathBar;
    public Button moneyReviveButton;
    public GameObject moneyButtom;
    public float delayDeathHud;
    private float timeDeathHud;
    private float sizeBarDeath;
    [Header("Textos")]
	public Text textEndGold;
    public Text textTotalGold;
    public Text textTotalGem;
    public Text textTotalGas;
    public int totalGold;
    public int totalGem;
    public int totalGas;
    private int totalGoldServ;


    public void StartSetup(HudManager hud) {
        hudManager = hud;
        SetUp();
    }

    void SetUp() {
        coinManager = GetComponent<CoinManager>();
        // PlayerRewards must be on this GameObject, since GetComponent searches only here.
        playerAward = GetComponent<PlayerRewards>();
        hudManager.gameFalied += playerAward.AddAward;
    }
}
