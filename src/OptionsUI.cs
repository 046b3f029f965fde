/*
 * Keeps the graphics quality level, 0 to 2, under the PlayerPrefs key "Qualidade". StartSetup
 * loads it and applies it. BtnQualidade cycles it, applies it and saves it.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsUI : MonoBehaviour {

	public Text textoQualidade;
	public int qualQualidade;
	private bool hudOptionsOpen;
	private HudManager hudManager;

	public void StartSetup(HudManager hud) {
		hudManager = hud;
		qualQualidade = PlayerPrefs.GetInt ("Qualidade", 0);
		UpdateUI ();
	}

	public void OpenCloseOption() {
		
    }

	public void BtnQualidade() {
		// Cycles 0 → 1 → 2 → 0. A stored value outside 0–2 stays as it is, and UpdateUI then
		// changes nothing.
		if (qualQualidade == 2) {
			qualQualidade = 0;
		} else if (qualQualidade == 1) {
			qualQualidade = 2;
		} else if (qualQualidade == 0) {
			qualQualidade = 1;
		}
		UpdateUI ();
		// The value is saved after it is applied, so the next StartSetup restores the same level.
		PlayerPrefs.SetInt ("Qualidade", qualQualidade);
	}

	void UpdateUI() {
		if (qualQualidade == 0) {
			textoQualidade.text = "LOW";
			QualitySettings.SetQualityLevel (0);
		} else if (qualQualidade == 1) {
			textoQualidade.text = "MEDIUM";
			QualitySettings.SetQualityLevel (1);
		} else if (qualQualidade == 2) {
			textoQualidade.text = "HIGH";
			QualitySettings.SetQualityLevel (2);
		}
	}
}
