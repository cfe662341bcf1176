/*
 * Plays named sound effects through one scene instance, which the static Play methods reach
 * through a field set in Awake. Awake gives each configured Sound its own AudioSource on this
 * object and indexes it by clip name. Each play then sets the pitch and a volume scaled by the UI
 * slider.
 */
using System.Collections.Generic;
using script;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class AudioManager : MonoBehaviour
{
    [SerializeField] private Slider volumeSlider;

    public Sound[] sounds;

    private static AudioManager audioManager;

    private Dictionary<string, Sound> soundDictionary = new Dictionary<string, Sound>();

    private void Awake()
    {
        audioManager = this;

        foreach (Sound sound in sounds)
        {
            AudioSource audioSource = gameObject.AddComponent<AudioSource>();
            sound.Init(audioSource);
            // Sounds are keyed by clip name, so Play must be given that name, and two clips
            // sharing a name make Add throw.
            soundDictionary.Add(sound.clip.name, sound);
        }
    }

    public static void Play(string soundName, float pitch)
    {
        PlaySound(soundName, pitch);
    }

    public static void Play(string soundName)
    {
        // Without a pitch, each play picks a random one from 0.8 to 1.2, so repeats sound less
        // alike.
        PlaySound(soundName, Random.Range(0.8f, 1.2f));
    }

    private static void PlaySound(string soundName, float pitch)
    {
        if (audioManager.soundDictionary.ContainsKey(soundName))
        {
            Sound sound = audioManager.soundDictionary[soundName];

            // Slider value times the per-sound factor, e.g. slider 0.5 and volume 2 give 1.0.
            var calculatedVolume = audioManager.volumeSlider.value * sound.volume;
            sound.audioSource.pitch = pitch;
            sound.audioSource.volume = calculatedVolume;
            sound.audioSource.Play();
            Debug.Log($"Now playing  \"{soundName}\" with pitch: {sound.audioSource.pitch} and volume: {calculatedVolume}");
        }
        else
        {
            Debug.Log($"The sound {soundName} was not found!");
        }
    }
}
