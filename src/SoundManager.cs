/*
 * Keeps music and sound effects on two separate audio sources, reached through the Instance that
 * Awake sets; either one can be muted without touching the other.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;
    public AudioSource musicSource, soundSource;
    public AudioClip clickClip;

    private void Awake()
    {
        Instance = this;
    }

    public void PlayClick()
    {
        soundSource.PlayOneShot(clickClip);
    }

    public void ChangeIsMusic(bool isOn)
    {
        musicSource.mute = !isOn;
    }

    public void ChangeIsSound(bool isOn)
    {
        soundSource.mute = !isOn;
    }
}
