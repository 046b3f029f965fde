/*
 * Plays a currency pickup effect. Ten icons burst out from a start point, fly one after another to
 * the matching currency label's icon while shrinking, with a sound for each, and are then hidden
 * for reuse. ShowFeedback resolves the coin or cartridge target and runs FeedbackAnim as a
 * coroutine. GetPooledObj reuses inactive icons from a list kept per currency and creates new
 * children of this object when none is free. Each effect that runs at the same time takes its own
 * ten icons, so the pools grow to cover overlapping effects.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class ResourcesFeedback : MonoBehaviour {

	[SerializeField]
	private GameObject coinIcon;
	[SerializeField]
	private GameObject tapeIcon;

	[SerializeField]
	private AudioClip coinAudio;
	[SerializeField]
	private AudioClip tapeAudio;

	private Transform coinTarget;
	private Transform tapeTarget;

	List<GameObject> coinsList = new List<GameObject>();
	List<GameObject> tapesList = new List<GameObject>();

	void FindTargets() {
		// Targets are taken from the CurrencyLabel objects of the scene that shows the effect; a
		// label destroyed with an earlier scene compares null and is looked up again.
		if(coinTarget == null || tapeTarget == null){
			CurrencyLabel[] currencyLabels = FindObjectsOfType<CurrencyLabel>();
			for (int i = 0; i < currencyLabels.Length; i++) {			
				if(currencyLabels[i].currency == CurrencyType.COIN) {
					coinTarget = currencyLabels[i].icon;
				} else if(currencyLabels[i].currency == CurrencyType.CARTRIDGE){
					tapeTarget = currencyLabels[i].icon;
				}
			}
		}
	}

	public void ShowFeedback(Vector3 initPos, CurrencyType currencyType) {
		FindTargets();
		switch (currencyType){
		case CurrencyType.COIN:
			StartCoroutine(FeedbackAnim(coinIcon, coinsList, initPos, coinTarget.position, coinAudio));
			break;
		case CurrencyType.CARTRIDGE:
			StartCoroutine(FeedbackAnim(tapeIcon, tapesList, initPos, tapeTarget.position, tapeAudio));
			break;
		// Any other currency falls back to the coin prefab, pool, target and sound.
		default:
			StartCoroutine(FeedbackAnim(coinIcon, coinsList, initPos, coinTarget.position, coinAudio));
			break;
		}
		
	}

	IEnumerator FeedbackAnim(GameObject icon, List<GameObject> goList, Vector3 initPos, Vector3 targetPos, AudioClip audio) {
		int maxLength = 10;
		GameObject[] currentIconsPool = new GameObject[maxLength];
		
		for (int i = 0; i < maxLength; i++) {
			currentIconsPool[i] = GetPooledObj(icon, goList, initPos);
			currentIconsPool[i].transform.position = initPos;
			
			// Each icon first drifts up to 10 units in x and in y from the start point, over 2
			// seconds.
			float randX = UnityEngine.Random.Range(-10.0f, 10.0f);
			float randY = UnityEngine.Random.Range(-10.0f, 10.0f);
			
			Vector3 iconTargetPos = currentIconsPool[i].transform.position + new Vector3(randX, randY, 0);
			iTween.MoveTo(currentIconsPool[i], iTween.Hash("position", iconTargetPos, "time", 2.0f, "easetype", "easeOutCirc"));
		}
		
		yield return new WaitForSeconds(0.5f);
		
		// Icons are sent to the target one every 0.1 s, each flight taking 0.75 s and scaling the
		// icon to 0.6.
		int index = 0;
		while (index < maxLength){
			if(audio != null) { AudioManager.PlaySFX(audio, 1.0f); }			

			iTween.MoveTo(currentIconsPool[index], iTween.Hash("position", targetPos, "time", 0.75f, "easetype", "easeInBack"));
			iTween.ScaleTo(currentIconsPool[index], new Vector3(0.6f, 0.6f, 0.6f), 0.75f);

			index++;
			yield return new WaitForSeconds(0.1f);
		}
		
		// All ten icons are hidden 0.5 + 10 × 0.1 + 0.25 = 1.75 s after the effect starts.
		yield return new WaitForSeconds(0.25f);

		for (int i = 0; i < currentIconsPool.Length; i++) {
			currentIconsPool[i].gameObject.SetActive(false);
		}
	}

	GameObject GetPooledObj(GameObject prefab, List<GameObject> goList, Vector3 newPos) {
		for (int i = 0; i < goList.Count; i++) {
			// Being active marks an icon as in use, because FeedbackAnim deactivates its icons
			// only when it finishes. An icon is reactivated at once, so the next request in the
			// same loop gets a different icon.
			if (!goList[i].activeInHierarchy) {
				goList[i].SetActive(true);
				goList[i].transform.position = newPos;
				return goList[i];
			}
		}

		GameObject go = Instantiate(prefab, newPos, prefab.transform.rotation, transform);
		goList.Add(go);

		return go;
	}
}
