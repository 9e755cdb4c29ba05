using UnityEngine;

/// <summary>
/// 音频管理：背景音乐与音效，音频放在Resources/Audio下，以id命名
/// </summary>
public class AudioManager : MonoSingleton<AudioManager>
{
    public AudioSource musicSource;
    public AudioSource soundSource;

    protected override void Init()
    {
        musicSource = gameObject.AddComponent<AudioSource>();
        soundSource = gameObject.AddComponent<AudioSource>();
    }

    public void PlayMusic(int id, bool loop)
    {
        musicSource.clip = Resources.Load<AudioClip>("Audio/" + id);
        musicSource.loop = loop;
        musicSource.Play();
    }

    public void PlaySound(int id, float pitch = 1)
    {
        soundSource.clip = Resources.Load<AudioClip>("Audio/" + id);
        soundSource.pitch = pitch;
        soundSource.Play();
    }

    protected override void UnInit()
    {
    }
}
