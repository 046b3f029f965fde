/*
 * Breakable object that spawns a pooled hit particle while it has hit points and, on death,
 * disables its collider, obstacle and Health, then explodes with a random sound. With takeDamage
 * it first flashes its damage material numberOfHits times and waits waitTimeDestroy seconds before
 * removal; without it, it explodes and is destroyed at once. Awake subscribes to Health's events,
 * and trigger contact with an explosion, a ZombieMaromba or an area attack raises death directly.
 */
using UnityEngine;
using System.Collections;
using Ez.Pooly;
using System.Collections.Generic;

public class InteractiveItems : MonoBehaviour 
{  
    PlayerSelect playerSelect;
    public float waitTimeDestroy;
    public float numberOfHits;
    public bool stayInScene;
    [Header("Object Elements")]
	public Animator animaItem;
	public MeshRenderer meshRender;
	[Header("Particules Name ")]
	public string hitPart;
	public string explosionPart;
	[Header("Material Damage")]
	public bool takeDamage;
	public Material matSkin;
	public Material matDamage, matBroken;
	GameObject obj;
	BoxCollider boxCollider;
	UnityEngine.AI.NavMeshObstacle navObstacle;
	[Header("Audio")]
	public AudioClip[] audiosClip;
	AudioSource audioSource;
    int randomSound;
    public Health health;
    CamShakeSimple camShakeSimple;


	IEnumerator DamageInteractive()
	{
		// numberOfHits is a float, so a value such as 2.5 runs three passes of 0.1 s each.
		for(int i=0; i< numberOfHits; i++)
		{
			meshRender.material = matDamage;
			yield return new WaitForSeconds(0.1f);
			meshRender.material = matSkin;
		}
        
		Pooly.Spawn(explosionPart, this.transform.position, Quaternion.Euler(0, 0, 0));
        RandomSound();
        StartCoroutine(CamShake());

		yield return new WaitForSeconds(waitTimeDestroy);

		// With stayInScene the object stays visible, with its collider, obstacle and Health
		// already disabled.
		if(!stayInScene)
		{
			Destroy(obj);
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
        audioSource = GetComponent<AudioSource>();

        health.onDamageTaken +=HitObj;
        health.onDeath +=DestroyObj;
        obj= this.gameObject;
    }

	void DestroyObj()
	{
		boxCollider.enabled = false;
        navObstacle.enabled = false;
        health.enabled = false;

        if(playerSelect !=null)
        {
            this.playerSelect.selectObj.SetActive(false);
        }

		if(takeDamage)
		{
        StartCoroutine(DamageInteractive());
		}
		else
		{
         Pooly.Spawn(explosionPart, this.transform.position, Quaternion.Euler(0, 0, 0));
         RandomSound();
		 // Destroy takes effect at the end of the frame, so the renderer can still be reached and
		 // hidden on the next line.
		 Destroy(this.obj);
         meshRender.enabled = false;
		}

	}

	void HitObj(int damage, bool critical)
	{
        if(health.hp > 0)
        {
            Pooly.Spawn(hitPart, this.transform.position, Quaternion.Euler(0, 0, 0));
        }
	}

	void RandomSound()
	{
		// An empty clip array skips playback instead of indexing out of range.
		if(audiosClip.Length > 0)
		{
			randomSound = Random.Range(0, audiosClip.Length);

			audioSource.clip = audiosClip[randomSound];
			audioSource.Play();
		}
	}

    void OnTriggerEnter(Collider target)
    {
        if(target.gameObject.tag == "Explosion" || target.gameObject.tag == "ZombieMaromba" || target.gameObject.tag == "AreaAttack")
        {
            if(health !=null)
            {
                health.onDeath();
            }
        }
    }
}
