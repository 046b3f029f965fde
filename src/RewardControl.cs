/*
 * Moves a reward pickup every frame toward the game-over HUD reference point for its currency,
 * shrinking it with distance. On arrival it adds one to the matching GameOverUI total and its
 * text, then destroys itself. Start finds the target by a fixed hierarchy path for each reward
 * type.
 */
using UnityEngine;

public class RewardControl : MonoBehaviour {

	public CurrencyReward reward;
	GameOverUI gameOverUI;

	Transform refPoint;
	public float speed;
	float distance;
	float currentDistance;
	float sizeObj = 1.0f;
	bool calculateSize = true;
	
	// Use this for initialization
	void Start () {
		gameOverUI = FindObjectOfType<GameOverUI>();

		if (reward == CurrencyReward.COIN) {
			refPoint = GameObject.Find ("Canvas/Touch Controller/InfoStatus/RefGold").GetComponent<Transform> ();
		}

		if (reward == CurrencyReward.GEM) {
			refPoint = GameObject.Find ("Canvas/Touch Controller/InfoStatus/RefGem").GetComponent<Transform> ();
		}

		if (reward == CurrencyReward.ENERGY) {
			refPoint = GameObject.Find ("Canvas/Touch Controller/InfoStatus/RefGas").GetComponent<Transform> ();
		}

		// The starting distance is measured once and is the baseline for the scale fraction.
		distance = Vector3.Distance (transform.position, refPoint.position);
	}
	
	// Update is called once per frame
	void Update () {
		float step = speed * Time.deltaTime;
		transform.position = Vector3.MoveTowards (transform.position, refPoint.position, step);

		currentDistance = Vector3.Distance (transform.position, refPoint.position);

		CalculateSize ();

		// Arrival means being within 1 unit of the target.
		if (currentDistance <= 1.0f) {
			UpdateText ();

			Destroy (this.gameObject);
		}
	}

	void CalculateSize() {
		if (calculateSize == true) {			
			sizeObj = currentDistance / distance;			
		}

		// The scale is the remaining distance divided by the starting distance until it drops
		// below 0.5, and then stays at 0.5. Example: 8 of 20 units left gives 0.4, which is
		// clamped to 0.5.
		if (sizeObj < 0.5f) {
			calculateSize = false;
			sizeObj = 0.5f;
		}

		transform.localScale = new Vector3 (sizeObj, sizeObj, sizeObj);
	}

	void UpdateText() {
		if (reward == CurrencyReward.COIN) {
			gameOverUI.totalGold++;
			gameOverUI.textTotalGold.text = gameOverUI.totalGold.ToString ();
		}

		if (reward == CurrencyReward.GEM) {
			gameOverUI.totalGem++;
			gameOverUI.textTotalGem.text = gameOverUI.totalGem.ToString ();
		}

		if (reward == CurrencyReward.ENERGY) {
			gameOverUI.totalGas++;
			gameOverUI.textTotalGas.text = gameOverUI.totalGas.ToString ();
		}
	}
}
