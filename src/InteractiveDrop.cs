/*
 * Breakable scene object driven by its Health component: hits spawn a pooled hit particle, and
 * death hides the object, spawns pooled explosions, plays a sound and may drop a coin or a random
 * item. Awake subscribes HitObj and DestroyObj to the Health events, so Awake has to run before
 * any damage arrives. Trigger contact with an explosion, a ZombieMaromba or an area attack raises
 * the death event directly, without going through hit points.
 */
using UnityEngine;
using System.Collections;
using Ez.Pooly;
using System.Collections.Generic;

public class InteractiveDrop : MonoBehaviour 
{  
    PlayerSelect playerSelect;
    [Header("Object Elements")]
	public Animator animaItem;
	public MeshRenderer meshRender;
	[Header("Chance 0.0 / 1.0")]
	public int changeDrop;
    public float chanceCoinDrop, chanceItensDrop;
    float randomDrop;
    int randomItem;

	[Header("Particules Name ")]
	public string hitPart;
	public string explosionPart;
	public AudioClip audioExplode;
	[Header("Drop Items ")]
	public Transform spawnPoint;
	public GameObject coin;
	public GameObject[] itensDrop;
    GameObject obj;


	BoxCollider boxCollider;
	UnityEngine.AI.NavMeshObstacle navObstacle;
	Transform transformObj;
    Health health;
    CamShakeSimple camShakeSimple;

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
        // Turns the inspector maximum into a random count from 1 to that maximum inclusive,
        // because the int upper bound is exclusive; a maximum of 3 gives 1, 2 or 3 explosions.
        changeDrop = Random.Range(1, changeDrop+1);
        obj= this.gameObject;
    }

	void DestroyObj()
	{
		boxCollider.enabled = false;
        navObstacle.enabled = false;
        health.enabled = false;
        meshRender.enabled = false;

        ChanceDrop();

        // transformObj keeps the last explosion spawned here, and its AudioSource then plays the
        // explode clip.
        for ( int a = 0; a < changeDrop; a++)
        {
            transformObj = Pooly.Spawn(explosionPart, this.transform.position, Quaternion.Euler(0, 0, 0));
        }

        if(audioExplode != null)
        {
            AudioManager.PlaySFXSource(transformObj.GetComponent<AudioSource>(), audioExplode, 1);
        }
	}

	void HitObj(int damage, bool critical)
	{
        if(health.hp > 0)
        {
            Pooly.Spawn(hitPart, this.transform.position, Quaternion.Euler(0, 0, 0));
        }
	}

    void ChanceDrop ()
    {
        if(playerSelect != null)
        {
            this.playerSelect.selectObj.SetActive(false);
        }
        randomDrop = Random.Range(0.0f, 1f);

        // Both thresholds are tested against one roll, so the item chance is the gap between them:
        // coin 0.3 and items 0.5 give 30% coin, 20% item and 50% nothing.
        if(randomDrop < chanceCoinDrop)
        {
            Instantiate(coin, this.spawnPoint.position, this.spawnPoint.rotation);
        }
        else if(randomDrop < chanceItensDrop)
        {
             ChanceItemDrop();
        }
        else
        {
            Debug.Log("NADA");
        }
    }

    void ChanceItemDrop()
    {
        randomItem = Random.Range(0, itensDrop.Length);
        Instantiate(itensDrop[randomItem], this.spawnPoint.position, this.spawnPoint.rotation);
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
                health.onDeath();
            }
        }
    }
}
