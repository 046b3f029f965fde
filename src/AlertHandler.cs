/*
 * Singleton that copies three alert counters from PlayerPrefs, each 0 when its key is absent, and
 * writes any int back under a caller-chosen key.
 */
using UnityEngine;

public class AlertHandler : Singleton<AlertHandler> {

    public int heroAlert;
    public int weaponAlert;
    public int gunBuy;
    public bool mainMenuFirstTime;
	public void LoadAlertCheck()
	{
        heroAlert = PlayerPrefs.GetInt("HeroAlert", 0);
        weaponAlert = PlayerPrefs.GetInt("WeaponAlert", 0);
        gunBuy = PlayerPrefs.GetInt("GunBUY", 0);
	}

	public void SaveAlert(int _valor, string _name)
	{
		// The cached fields are not updated here; they change only on the next LoadAlertCheck.
		PlayerPrefs.SetInt(_name, _valor);

	}
    public void FinishTutorial()
    {
        mainMenuFirstTime = false;
    }
}
