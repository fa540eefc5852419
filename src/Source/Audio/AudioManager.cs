/*
 * A static entry point for one-shot sounds through the AudioSource of the most recently awakened
 * AudioManager. The volume is set from SettingsManager.SoundVolume before each clip, and a missing
 * instance, source or clip is ignored.
 */
using Synovik.Meta.Data;
using UnityEngine;

namespace Synovik.Audio
{
    public class AudioManager : MonoBehaviour
    {
        [SerializeField] private AudioSource _source;

        private static AudioManager _instance;

        private void Awake()
        {
            _instance = this;
        }

        public static void PlayInBackground(AudioClip clip)
        {
            if (_instance == null || _instance._source == null || clip == null)
                return;
            _instance._source.volume = ManagerSingleton<SettingsManager>.Instance.SoundVolume;
            _instance._source.PlayOneShot(clip);
        }
    }
}
