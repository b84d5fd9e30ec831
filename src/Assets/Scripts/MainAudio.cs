/*
 * Singleton whose methods pass volume, play and stop calls on to the AudioSource reached through
 * the audio shortcut.
 */
using UnityEngine;

public class MainAudio : Singleton<MainAudio> 
{

    public void Volume(float value)
    {
        audio.volume = value;
    }

    public void Play()
    {
        audio.Play();
    }

    public void Stop()
    {
        audio.Stop();
    }
}
