/*
 * Fills a kill-feed entry with the killer and victim names, showing the localized stageKill text
 * when the killer is "Stage".
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class KillFeedback : MonoBehaviour 
{
    public Text killText, killedText;

    public void Setup (string killer, string killed)
    {
        if(killer =="Stage")
        {
            this.killText.text = ScriptLocalization.Get("stageKill");
        }
        else
        {
            this.killText.text = killer;
        }
        this.killedText.text = killed;
    }
}
