/*
 * Runs a gate in one of two modes chosen in Awake by inspector flags. In padlock mode the attached
 * Health drives it: hits play a randomized sound, and death breaks the lock, disables the blocking
 * collider and opens the gate. In countdown mode a counter seeded from a spawner shows on a label,
 * AddTick lowers it, and the gate opens at zero. AddTick does nothing until gateStart is set from
 * outside.
 */
using System.Collections;
using Ez.Pooly;
using TMPro;
using UnityEngine;

public class Gate : MonoBehaviour
{
    [Header("Pad Lock")] public bool gateLock;
    public Animator animaLock;
    public GameObject padLock;
    public GameObject indicator;
    public Collider colliderGate;
    private Animator anima;
    private Health health;

    [Header("Zombie")] public bool gateEvent;
    [HideInInspector] public bool gateStart;
    public int currentTick;
    public TextMeshPro _textInfo;
    public PoolySpawner ps;

    [Header("Sound")] public string soundName;
    public AudioSource aSource;
    public AudioClip soundOpenGate;
    private AudioClip soundHit;

    private void Awake()
    {
        if (gateLock)
        {
            GatePadLock();
        }

        if (gateEvent)
        {
            GateEvent();
        }
    }

    private void GatePadLock()
    {
        // Health and Animator are read from this same object, so padlock mode needs both here.
        health = GetComponent<Health>();
        anima = GetComponent<Animator>();

        health.onDamageTaken += SoundDamage;
        health.onDeath += DestroyPadLock;


        anima.Play("anim_PortaoFechando");

        // The hit clip is loaded only for this one sound name; with any other name soundHit stays
        // unset.
        if (soundName == "sound_atiraCadeado")
        {
            soundHit = Instantiate(Resources.Load("Sounds/" + soundName, typeof(AudioClip))) as AudioClip;
        }
    }

    void SoundDamage(int valor, bool Critical)
    {
        aSource.volume = Random.Range(0.8f, 1.2f);
        aSource.pitch = Random.Range(0.4f, 1.2f);
        AudioManager.PlaySFXSource(aSource, soundHit, 1);
    }

    private void DestroyPadLock()
    {
        StartCoroutine(IEDestroyLock());
    }

    private IEnumerator IEDestroyLock()
    {
        indicator.SetActive(false);
        // The indicator hides at once, the collider turns off a tenth of a second later, and the
        // padlock object hides two seconds after the Broke clip starts.
        yield return new WaitForSeconds(0.1f);
        colliderGate.enabled = false;
        animaLock.Play("Broke");
        anima.Play("anim_PortaoAbrindo");

        if (soundOpenGate != null)
        {
            AudioManager.PlaySFX(soundOpenGate, 1);
        }

        yield return new WaitForSeconds(2);
        padLock.SetActive(false);
    }

    public void GateEvent()
    {
        // For example, a spawnCount of 10 sets the counter to 8, so eight AddTick calls open the
        // gate.
        currentTick = ps.spawnCount - 2;

        anima = GetComponent<Animator>();
        anima.Play("anim_PortaoFechando");
        _textInfo.text = currentTick.ToString();
        gateEvent = false;
    }

    public void AddTick()
    {
        if (gateStart)
        {
            currentTick--;

            // Below zero the label keeps its last value, and the gate opens only on the step that
            // lands exactly on zero, so extra ticks change nothing.
            if (currentTick >= 0)
            {
                _textInfo.text = currentTick.ToString();
            }

            if (currentTick == 0)
            {
                anima.Play("anim_PortaoAbrindo");

                if (soundOpenGate != null)
                {
                    AudioManager.PlaySFX(soundOpenGate, 1);
                }
            }
        }
    }
}
