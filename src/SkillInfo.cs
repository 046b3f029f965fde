/*
 * Opens and closes the skill info HUD object by switching it on and off.
 */
using UnityEngine;

public class SkillInfo : MonoBehaviour
{
    public GameObject hudSkill_Info;
    public UnityEngine.UI.Text textSkill_Info;
    
    public void OpenInfoSkill()
    {
        hudSkill_Info.SetActive(true);
    }

    public void CloseInfoSkill()
    {
        hudSkill_Info.SetActive(false);
    }
}
