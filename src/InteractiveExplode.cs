/*
 * Breakable object that briefly shows its damage material when hit and, on death, flashes a set
 * number of times before spawning one of several pooled explosions and shaking the camera. Awake
 * wires HitObj and DestroyObj to the Health events, and trigger contact with an explosion, a
 * ZombieMaromba or an area attack raises the death event directly. Depending on stayInScene, the
 * object either stays with a broken material or is destroyed after waitTimeDestroy seconds.
 */
using UnityEngine;
using System.Collections;
using Ez.Pooly;
using System.Collections.Generic;

public class InteractiveExplode : MonoBehaviour 
{  
    PlayerSelect playerSelect;
    public int numberExplode;
    public float waitTimeDestroy;
    public bool stayInScene;
    [Header("Object Elements")]
	public Animator animaItem;
	public MeshRenderer meshRender;
	[Header("Material Damage")]
	public Material matSkin, matDamage, matBroken;
	[Header("Particules Name ")]
	public string hitPart;
	public string[] explosionPart;



	BoxCollider boxCollider;
	UnityEngine.AI.NavMeshObstacle navObstacle;
	 GameObject obj;
    Health health;
    CamShakeSimple camShakeSimple;

	IEnumerator DestroyInteractive()
	{
		// Each pass shows the damage material for 0.1 s and the skin for 0.1 s, so a numberExplode
		// of 3 flashes for 0.6 s before the blast.
		for(int i=0; i< numberExplode; i++)
		{
			meshRender.material = matDamage;
			yield return new WaitForSeconds(0.1f);
			meshRender.material = matSkin;
			yield return new WaitForSeconds(0.1f);
		}

        int randomExplosion = Random.Range(0, explosionPart.Length);

	  Transform explosion = Pooly.Spawn(explosionPart[randomExplosion], this.transform.position, Quaternion.identity);
      ExplosionManager explosionManager = explosion.GetComponentInChildren<ExplosionManager>();
        
        // Sets isNeutral on the ExplosionManager found on the spawned explosion or its children.
        explosionManager.isNeutral = true;
        StartCoroutine(CamShake());

        if(stayInScene)
        {
            meshRender.material = matBroken;
        }
        else
        {
		    // The navigation obstacle is turned off only when the object is going away; a broken
		    // object left in the scene keeps blocking navigation agents.
		    navObstacle.enabled = false;
        }

        yield return new WaitForSeconds(waitTimeDestroy);

		if(!stayInScene)
		{
			Destroy(obj);
		}
	}



	IEnumerator DamageInteractive()
	{  
			meshRender.material = matDamage;
			// A zero wait still resumes on a later frame, so the damage material shows briefly; if
			// hp has reached zero it stays, and the death sequence changes it.
			yield return new WaitForSeconds(0.0f);

        if(health.hp > 0)
        {
			meshRender.material = matSkin;
        }
	}

    IEnumerator CamShake()
    {
        camShakeSimple.startShaking =true;
        yield return new WaitForSeconds(0.2f);
        camShakeSimple.startShaking =false;
    }

    void Awake()
    {
        camShakeSimple = FindObjectOfType<CamShakeSimple>();
        health = GetComponent<Health>();
        boxCollider = GetComponent<BoxCollider>();
        navObstacle = GetComponent<UnityEngine.AI.NavMeshObstacle>();
        health.onDamageTaken +=HitObj;
        health.onDeath +=DestroyObj;
        obj= this.gameObject;
    }

	void DestroyObj()
	{
        StartCoroutine(DestroyInteractive());
		boxCollider.enabled = false;
        health.enabled = false;
        if(playerSelect !=null)
        {
            this.playerSelect.selectObj.SetActive(false);
        }
	}

	void HitObj(int damage, bool critical)
	{
        StartCoroutine(DamageInteractive());

        if(health.hp > 0)
        {
            Pooly.Spawn(hitPart, this.transform.position, Quaternion.Euler(0, 0, 0));
        }
	}

	public void RandomAnimationHit(int whichAnimation)
	{
		if(whichAnimation == 1)
		{
			animaItem.Play("HIT1");
		}
		if(whichAnimation == 2)
		{
			animaItem.Play("HIT2");
		}
		if(whichAnimation == 3)
		{
			animaItem.Play("HIT3");
		}
	}

    void OnTriggerEnter(Collider target)
    {
        if(target.gameObject.tag == "Explosion" || target.gameObject.tag == "ZombieMaromba" || target.gameObject.tag == "AreaAttack")
        {
            if(health !=null)
            {
                if(health.onDeath !=null)
                {
                 health.onDeath();
                }

            }
        }
    }
}
