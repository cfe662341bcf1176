/*
 * Holds serializable settings for one clip; Init hands it an AudioSource, but AudioManager
 * overwrites that source's pitch and volume on every play.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Serialization;

namespace script
{
    [System.Serializable]
    public class Sound
    {
        public AudioClip clip;

        [HideInInspector] public AudioSource audioSource;

        [Range(0, 3)] public float volume = 1;

        [Range(0, 2)] public float pitch = 1;

        public void Init(AudioSource audioSource)
        {
            audioSource.clip = clip;
            audioSource.volume = volume;
            audioSource.pitch = pitch;

            this.audioSource = audioSource;
        }
    }
}
