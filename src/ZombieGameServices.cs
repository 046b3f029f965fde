/*
 * Counts kills toward achievements: Setup must run first to store the player's character model and
 * subscribe to this zombie's death event. On death, if BulletDetect's shooter is that model, each
 * flagged type counter and the total go up, and then achievements are checked.
 */
using UnityEngine;

public class ZombieGameServices : MonoBehaviour 
{
	public bool basic, glod, bodyBuilder;
    public CharModel charModelMaster, charModelComparate;

    BulletDetect bulletDetect;

	// Use this for initialization
	public void Setup() 
    {
        charModelMaster = FindObjectOfType<HudManager>().charControler.charModel;
        this.GetComponent<Health>().onDeath +=CheckZombieServices;
        this.bulletDetect = this.GetComponent<BulletDetect>();
    }

    void CheckZombieServices()
    {
        charModelComparate = this.bulletDetect.shooter;

        if(this.charModelMaster == this.charModelComparate)
        {
            // The flags are independent, so a zombie flagged both basic and bodyBuilder raises
            // both counters.
            if(basic)
            {
                GameServicesCheck.totalBasicZombieKilled ++;
            }


            if(glod)
            {
                GameServicesCheck.totalGlodZombieKilled ++;
            }


            if(bodyBuilder)
            {
                GameServicesCheck.totalBodyBuilderZombieKilled ++;
            }

            GameServicesCheck.totalZombieKilled ++;

            GameServicesCheck.CheckZombieAchievments();
        }
    }
}
