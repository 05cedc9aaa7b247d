/*
 * Passes slider values straight into the AudioMixer parameters "Master", "BGM" and "SFX", one
 * setter per parameter, without any conversion.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioSettings : MonoBehaviour
{
    public AudioMixer audioMixer;
    public void SetVolume(float volume)
    {
        audioMixer.SetFloat("Master", volume); // 볼륨 조절
    }
    public void SetBGMVolume(float volume)
    {
        audioMixer.SetFloat("BGM", volume); // 볼륨 조절
    }
    public void SetSFXVolume(float volume)
    {
        audioMixer.SetFloat("SFX", volume); // 볼륨 조절
    }
}
