using UnityEngine;

/// <summary>
/// Plays music and effects; muted music or effects stay silent until unmuted.
/// </summary>
public static class AudioManager
{
    public static System.Action onMuteSFX;
    public static bool sfxMuted;
    public static bool bgsMuted;

    private static AudioSource bgsSource;
    private static AudioSource sfxSource;

    private static AudioSource Source(ref AudioSource source, string name)
    {
        if (source == null)
        {
            GameObject go = new GameObject(name);
            Object.DontDestroyOnLoad(go);
            source = go.AddComponent<AudioSource>();
        }
        return source;
    }

    public static void PlayBGS(AudioClip clip)
    {
        AudioSource source = Source(ref bgsSource, "BGS");
        source.clip = clip;
        source.loop = true;
        source.mute = bgsMuted;
        source.Play();
    }

    public static void PlaySFX(AudioClip clip, float volume = 1f)
    {
        if (sfxMuted)
            return;
        Source(ref sfxSource, "SFX").PlayOneShot(clip, volume);
    }

    public static void PlaySFXSource(AudioSource source, AudioClip clip, float volume = 1f)
    {
        if (sfxMuted || source == null)
            return;
        source.PlayOneShot(clip, volume);
    }

    public static void MuteSFX()
    {
        sfxMuted = true;
        if (onMuteSFX != null)
            onMuteSFX();
    }

    public static void UnmuteSFX()
    {
        sfxMuted = false;
    }

    public static void MuteBGS()
    {
        bgsMuted = true;
        if (bgsSource != null)
            bgsSource.mute = true;
    }

    public static void UnmuteBGS()
    {
        bgsMuted = false;
        if (bgsSource != null)
            bgsSource.mute = false;
    }

    public static void Mute()
    {
        AudioListener.volume = 0;
    }

    public static void Unmute()
    {
        AudioListener.volume = 1;
    }
}
