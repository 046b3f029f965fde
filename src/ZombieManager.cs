/*
 * Drives a pooled zombie. Each enable rerolls one of three variants with its own HP range and
 * scale, and Update steers a NavMeshAgent toward the object tagged Player while playing idle or
 * walk animations. Trigger contacts drive the rest: Bullet and MeleeHit spawn blood and damage
 * text and show the health bar, Explosion kills outright, Player starts timed attacks, and
 * PlayerSound resumes the chase. On death the agent stops and a death animation plays; after ten
 * seconds the zombie returns to the Pooly pool. A kill also sets the object named Hero running
 * again at its charSpeed.
 */
using System.Collections;
using UnityEngine;
using Ez.Pooly;

public class ZombieManager : MonoBehaviour
{
    private CharControler charControler;
    private Weapon weapon;
    [HideInInspector]
    public ZombieHP zombieHP;
    private UnityEngine.AI.NavMeshAgent agent;

    public bool _findPlayer;
    public GameObject player;

    public BoxCollider boxCollider;
    [HideInInspector]
    public GameObject zombieObj;
    [HideInInspector]
    public GameObject particulaSangue;

    [HideInInspector]
    public GameObject hpObj;
    public GameObject zombieAttackObj;
    public GameObject zombieColliderSelect;

    public Animator _animaZombie;

    [Header("Status Textura")]
    private int randomTextures;
    public Texture[] basicZombieTextures;
    public Renderer body;

    [Header("Status Animação")]
    private int baseAnimation;
    private int randomAttackAnimation;
    private int randomDamageAnimation;
    private int randomDeathAnimation;

    public string[] idleAnimation;
    public string[] walkAnimation;
    public string[] attackAnimation;
    public string[] damageAnimation;
    public string[] deathAnimation;

    [Header("Status Zombie")]
    private float timeAttacking;
    public float delayAttacking;
    public float speedZombie;
    public int selectZombie;
    public float hpZombie;
    public float hpZombieInicial;

    public bool hpSelect;
    public bool zombieSelectOn;
    public bool zombieAttacking;
    public bool deathZombie;

    IEnumerator StopFollow()
    {
        yield return new WaitForSeconds(10);
        if (_findPlayer == false)
        {
            player = GameObject.FindGameObjectWithTag("Survival");
        }
        else
        {
            player = GameObject.FindGameObjectWithTag("Respawn");
            agent.speed = 0;
        }
    }

    IEnumerator CallHealthBar()
    {
        // Mostrar a vida após o hit
        hpSelect = true;
        // The bar is hidden only if no later hit has set hpSelect back to true when the 2-second
        // wait ends; each hit starts its own coroutine, so several can overlap.
        hpObj.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        zombieHP.HealthBar(); // Barra de vida
        yield return new WaitForSeconds(1);
        hpSelect = false;

        // Esconder a vida 2 segundos após ser atingido
        yield return new WaitForSeconds(2f);
        if (hpSelect == false)
        {
            hpObj.SetActive(false);
        }
    }

    IEnumerator ZombieAttacking()
    {
        // The attack hitbox object is active for only 0.1 seconds per attack.
        zombieAttackObj.SetActive(true);
        AnimationAttack();
        yield return new WaitForSeconds(0.1f);
        zombieAttackObj.SetActive(false);
    }

    IEnumerator DeathZombie()
    {
        // Zero speed halts the agent, and deathZombie stops WalkorIdle from replacing the death
        // animation.
        agent.speed = 0;
        boxCollider.enabled = false;
        deathZombie = true;
        yield return new WaitForSeconds(0.1f);
        AnimationDeath();

        yield return new WaitForSeconds(10);
        Pooly.Despawn(transform);
        deathZombie = false;
        boxCollider.enabled = true;
    }

    void Start()
    {
        // Start runs once per instance, so the hero lookup, walk animation and texture stay fixed
        // across pool reuse, while OnEnable rerolls the variant on every spawn.
        charControler = GameObject.Find("Hero").GetComponent<CharControler>();
        SetUp_BaseAnimation();
        SetUp_ZombieTexture();
    }

    void OnEnable()
    {
        agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        // This near-zero speed is replaced by speedZombie in every branch below, because an
        // integer Random.Range(0, 3) returns only 0, 1 or 2.
        agent.speed = 0.01f;
        hpObj.SetActive(false);

        selectZombie = Random.Range(0, 3);
        if (selectZombie == 0)
        {
            agent.speed = speedZombie;
            // Integer Random.Range excludes its upper bound, so HP is 5 to 9 here, 1 to 2 for the
            // ZombieRaste variant and 20 to 49 for the large one.
            hpZombie = Random.Range(5, 10);
            zombieObj.transform.localScale = new Vector3(1, 1, 1);
        }
        else if (selectZombie == 1)
        {
            agent.speed = speedZombie;
            hpZombie = Random.Range(1, 3);
            _animaZombie.Play("ZombieRaste");
            zombieObj.transform.localScale = new Vector3(1, 1, 1);
        }
        else if (selectZombie == 2)
        {
            agent.speed = speedZombie;
            hpZombie = Random.Range(20, 50);
            zombieObj.transform.localScale = new Vector3(2, 2, 2);
        }

        FindTarget();
        // hpZombieInicial is the full-health value that ZombieHP divides by.
        hpZombieInicial = hpZombie;
    }

    void Update()
    {
        // While no Player-tagged object exists, the search repeats every frame.
        if (player == null)
        {
            FindTarget();
        }
        else
        {
            agent.destination = player.transform.position;
        }

        if (zombieAttacking == true)
        {
            ZombieAttack();
        }

        WalkorIdle();
    }

    private void FindTarget()
    {
        player = GameObject.FindGameObjectWithTag("Player");
    }

    private void ZombieAttack()
    {
        // Attacks repeat every delayAttacking seconds during contact; with a delay of 1.5, the
        // first one comes 1.5 seconds after contact. Time left over from an earlier contact is
        // kept.
        timeAttacking += Time.deltaTime;
        if (timeAttacking >= delayAttacking)
        {
            StartCoroutine(ZombieAttacking());
            timeAttacking = 0;
        }
    }

    /// <summary>
    /// Releasing a mouse click or tap over this collider hides the selection marker object.
    /// </summary>
    void OnMouseUp()
    {
        zombieColliderSelect.SetActive(false);
    }

    private void SetUp_BaseAnimation()
    {
        // One walk animation is chosen per instance and reused for every walk.
        baseAnimation = Random.Range(0, walkAnimation.Length);
    }

    private void WalkorIdle()
    {
        // Neither branch runs while attacking or dead, which leaves the attack or death animation
        // playing; any nonzero velocity counts as walking.
        if (agent.velocity == Vector3.zero && zombieAttacking == false && deathZombie == false)
        {
            _animaZombie.Play(idleAnimation[0]);
        }
        else if (agent.velocity != Vector3.zero && zombieAttacking == false && deathZombie == false)
        {
            _animaZombie.Play(walkAnimation[baseAnimation]);
        }
    }

    private void AnimationAttack()
    {
        randomAttackAnimation = Random.Range(0, attackAnimation.Length);
        _animaZombie.Play(attackAnimation[randomAttackAnimation]);
    }

    private void AnimationDamage()
    {
        randomDamageAnimation = Random.Range(0, damageAnimation.Length);
        _animaZombie.Play(damageAnimation[randomDamageAnimation]);
    }

    private void AnimationDeath()
    {
        randomDeathAnimation = Random.Range(0, deathAnimation.Length);
        _animaZombie.Play(deathAnimation[randomDeathAnimation]);
    }

    private void SetUp_ZombieTexture()
    {
        randomTextures = Random.Range(0, basicZombieTextures.Length);
        body.material.mainTexture = basicZombieTextures[randomTextures];
    }


    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Bullet")
        {
            Pooly.Spawn("Blood_Green1", transform.position, transform.rotation);

            Pooly.Spawn("TextDamage", hpObj.transform.position, hpObj.transform.rotation);

            StartCoroutine(CallHealthBar()); // Mostrar a vida após o hit

            if (hpZombie <= 0) // Death
            {
                // A kill restores the hero's running state and charSpeed and despawns every
                // SpriteSelectZombie clone.
                charControler.charModel.running = true;
                charControler.agent.speed = charControler.charModel.charSpeed;
                Ez.Pooly.Pooly.DespawnAllClonesOfPrefab("SpriteSelectZombie");
                StartCoroutine(DeathZombie());
            }
            else
            {
                AnimationDamage();
            }
        }

        if (other.gameObject.tag == "Explosion")
        {
            // An explosion kills regardless of remaining HP.
            charControler.charModel.running = true;
            charControler.agent.speed = charControler.charModel.charSpeed;
            StartCoroutine(DeathZombie());
            Ez.Pooly.Pooly.DespawnAllClonesOfPrefab("SpriteSelectZombie");
        }

        if (other.gameObject.tag == "Player")
        {
            // Touching the player stops the agent and lets Update run the attack timer;
            // OnTriggerExit reverses both.
            zombieAttacking = true;
            agent.speed = 0;
        }

        if (other.gameObject.tag == "MeleeHit")
        {
            Pooly.Spawn("Blood_Green1", transform.position, transform.rotation);

            // Each melee hit removes exactly one HP, so a 20 HP large zombie needs 20 hits.
            hpZombie = hpZombie - 1;
            Pooly.Spawn("TextDamage", hpObj.transform.position, hpObj.transform.rotation);
            StartCoroutine(CallHealthBar()); // Mostrar a vida após o hit

            if (hpZombie <= 0) // Death
            {
                charControler.charModel.running = true;
                charControler.agent.speed = charControler.charModel.charSpeed;
                StartCoroutine(DeathZombie());
                Ez.Pooly.Pooly.DespawnAllClonesOfPrefab("SpriteSelectZombie");
            }
        }

        if (other.gameObject.tag == "PlayerSound")
        {
            // Hearing the player restores chase speed; OnTriggerStay repeats this on each physics
            // step while the zombie is inside.
            player = GameObject.FindGameObjectWithTag("Player");
            agent.speed = speedZombie;
            _findPlayer = true;
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag == "PlayerSound")
        {
            player = GameObject.FindGameObjectWithTag("Player");
            agent.speed = speedZombie;
            _findPlayer = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Leaving contact ends attacks and restores speedZombie.
        if (other.gameObject.tag == "Player")
        {
            zombieAttacking = false;
            agent.speed = speedZombie;
        }
    }
}
