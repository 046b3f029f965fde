/*
 * Plays randomized enemy sounds through one AudioSource. BasicSound picks a clip, volume, pitch
 * and delay, then starts iPlaySound. That coroutine plays the clip, waits, and calls BasicSound
 * again, which forms an ambient loop. The attack, death and damage sounds stop all coroutines,
 * which cancels the pending loop wait, and then play their own clip through iPlaySound. Afterwards
 * they fall back into BasicSound, so the ambient loop resumes. currentDelay is set only in
 * BasicSound, so those one-off sounds wait the last ambient delay. The loop stops when the agent
 * or the AudioSource is disabled, and it stays stopped until BasicSound is called again.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class EnemySoundControl : MonoBehaviour
{
    public AudioSource aSource;

    public AudioClip[] soundsBasic;

    public AudioClip[] soundsAttack;

    public AudioClip[] soundsDeath;

    public AudioClip[] soundsDamage;

    [HideInInspector]
    public AudioClip currentSoundBasic;

    [HideInInspector]
    public AudioClip currentSoundAttack;

    [HideInInspector]
    public AudioClip currentSoundDeath;

    [HideInInspector]
    public AudioClip currentSoundHit;

    public float minVolume;

    public float maxVolume;

    public float minPitch;

    public float maxPitch;

    public float playSoundDelay;

    float currentDelay;

    StateControlEnemy controlEnemy;

    void Start()
    {

        controlEnemy = GetComponent<StateControlEnemy>();
    }

    IEnumerator iPlaySound(AudioClip currentSound)
    {
        // Leaving here without calling BasicSound ends the ambient loop entirely.
        if (controlEnemy.agent.enabled == false || aSource.enabled == false)
        {
            yield break;
        }

        //Tocar o som aleatório

        AudioManager.PlaySFXSource(aSource, currentSound, 1);
        // The wait uses currentDelay, so one-off sounds reuse the delay chosen by the last
        // BasicSound call.
        yield return new WaitForSeconds(currentDelay);

        //Iniciar a rotina de som de novo

        BasicSound();
    }

    //Zumbie Sounds

    public void BasicSound()
    {
        // With no basic clips the loop never starts.
        if (soundsBasic == null || soundsBasic.Length == 0)
        {
            return;
        }

        // The delay falls between one and two times playSoundDelay, for example 3 to 6 seconds
        // when it is 3.
        currentDelay = Random.Range(playSoundDelay, playSoundDelay * 2);

        aSource.volume = Random.Range(minVolume, maxVolume);
        aSource.pitch = Random.Range(minPitch, maxPitch);

        // The integer Random.Range excludes its upper bound, so the index always stays inside the
        // array.
        currentSoundBasic = soundsBasic[Random.Range(0, soundsBasic.Length)];

        StartCoroutine(iPlaySound(currentSoundBasic));
    }

    public void AttackSound()
    {
        if (soundsAttack == null || soundsAttack.Length == 0)
        {
            return;
        }

        aSource.volume = Random.Range(minVolume, maxVolume);
        aSource.pitch = Random.Range(minPitch, maxPitch);

        currentSoundAttack = soundsAttack[Random.Range(0, soundsAttack.Length)];

        // Stopping the pending loop first prevents two iPlaySound chains from running at once.
        StopAllCoroutines();
        StartCoroutine(iPlaySound(currentSoundAttack));
    }

    public void DeathSound()
    {
        if (soundsDeath == null || soundsDeath.Length == 0)
        {
            return;
        }

        aSource.volume = Random.Range(minVolume, maxVolume);
        aSource.pitch = Random.Range(minPitch, maxPitch);

        currentSoundDeath = soundsDeath[Random.Range(0, soundsDeath.Length)];


        StopAllCoroutines();
        StartCoroutine(iPlaySound(currentSoundDeath));
    }

    public void DamageSound(int damage, bool isCritical)
    {
        if (soundsDamage == null || soundsDamage.Length == 0)
        {
            return;
        }

        aSource.volume = Random.Range(minVolume, maxVolume);
        aSource.pitch = Random.Range(minPitch, maxPitch);

        currentSoundHit = soundsDamage[Random.Range(0, soundsDamage.Length)];


        StopAllCoroutines();
        StartCoroutine(iPlaySound(currentSoundHit));
    }

}
