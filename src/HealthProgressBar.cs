/*
 * Every frame, sets the slider value to the current health fraction, hp divided by maxHP.
 */
using UnityEngine;
using UnityEngine.UI;
using Ez.Pooly;

public class HealthProgressBar : MonoBehaviour 
{
	public Health health;
	public Slider progressBar;

    void Update()
    {
     	progressBar.value = (float)health.hp/health.maxHP;
    }
}
