/*
 * Controls a pooled worm enemy. On each enable it starts a setup coroutine and schedules Death
 * after delayDeath. The setup turns the collider off and the agent and shadow on, picks a random
 * speed after 0.1 s, and re-enables the collider after another 0.1 s. Update does nothing until
 * playerPosition is assigned. Once it is, the worm turns toward the player and paths to them.
 * Within 1.5 units it runs IEMoveTo, which tweens onto the player, damages the player's Health
 * after 0.1 s and dies. A trigger hit from a Bullet-tagged object also kills it. Death cancels the
 * scheduled call, spawns an explosion and returns the worm to the pool.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;

public class WormControl : MonoBehaviour {
    [Header("Worm Stats")]
    [HideInInspector]
    public Transform playerPosition;

    public float currentSpeed;
    public float maxSpeed;
    public float minSpeed;


    public float delayDeath;

    public int damageValor;

    float dist; //Medir a distancia do player

    float timeDelay;

    bool grab; //Se player foi agarrado

    [Header("Worm Elements")]

    public Animator animaWorm;
    public NavMeshAgent agent;
    public BoxCollider boxCollider;

    public GameObject shadowmSprite;

    [HideInInspector]
    public HudManager hudManager;

    IEnumerator OnEnableObj()
    {
        grab = false;
        // With the collider off, bullets cannot kill the worm during its first 0.2 seconds.
        boxCollider.enabled = false;
        agent.enabled = true;
        shadowmSprite.SetActive(true);

        yield return new WaitForSeconds(0.1f);

        currentSpeed = Random.Range(minSpeed, maxSpeed);
        agent.speed = currentSpeed;

        yield return new WaitForSeconds(0.1f);

        boxCollider.enabled = true;
    }

    IEnumerator IEMoveTo()
    {
        grab = true;
        shadowmSprite.SetActive(false);
        animaWorm.SetBool("Attack", true);
        // The tween moves the worm onto the player in 0.2 s. The agent is disabled next so that it
        // does not fight the tween.
        iTween.MoveTo(gameObject, playerPosition.transform.position, 0.2f);
        boxCollider.enabled = false;
        agent.enabled = false;

        yield return new WaitForSeconds(0.1f);

        // Damage lands after 0.1 s, while the tween is still partway through.
        playerPosition.GetComponent<Health>().Damage(damageValor, false, null);
        Death();
    }

	void OnEnable ()
    {
        StartCoroutine(OnEnableObj());
        Invoke("Death", delayDeath);
	}

    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Bullet")
        {
            Death();
        }
    }

	// Use this for initialization
	void Start ()
    {
        hudManager = (HudManager)FindObjectOfType(typeof(HudManager));
    }
	
	// Update is called once per frame
	void Update ()
    {
        if(playerPosition != null)
        {
            Movement();
        }
	}

    void Movement()
    {
        Vector3 direction = playerPosition.transform.position;
        // The rotation faces from the worm toward the player and is smoothed at 5 times deltaTime
        // per frame.
        Quaternion lookRotation = Quaternion.LookRotation(direction - transform.position, Vector3.up);
        transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * 5);

        if (agent.enabled == true)
        {
            agent.destination = playerPosition.position;
        }

        dist = Vector3.Distance(playerPosition.position, transform.position);

        // The grab flag makes the grab coroutine start only once per life.
        if (dist < 1.5f && !grab)
        {
            StartCoroutine(IEMoveTo());
        }
    }

    public void Death()
    {
        // Cancelling the pending Invoke stops it from firing later on a reused pooled instance.
        CancelInvoke("Death");
        Ez.Pooly.Pooly.Spawn("FX_GenericExplosionSmall", transform.position, Quaternion.identity);
        Ez.Pooly.Pooly.Despawn(transform);
    }
}
