/*
 * Plays background music by picking random clips from the serialized array, one after another, on
 * a single AudioSource whose volume follows the music setting. Play starts the picker coroutine
 * only when nothing is playing, and HardStop ends it and silences the source.
 */
using System.Collections;
using Synovik.Meta.Data;
using UnityEngine;

namespace UILogic
{
    public class UIBackgroundAudioController : MonoBehaviour
    {
        [SerializeField] private AudioSource _source;
        [SerializeField] private AudioClip[] _clips;
        
        private IEnumerator _picker;
        private bool _isPlaying;

        private void Awake()
        {
            // The volume is read once at startup and then kept in step through the settings event,
            // which OnDestroy unsubscribes.
            _source.volume = ManagerSingleton<SettingsManager>.Instance.MusicVolume;
            ManagerSingleton<SettingsManager>.Instance.VolumeSettingsChanged += UpdateVolume;
        }

        private void UpdateVolume() => _source.volume = ManagerSingleton<SettingsManager>.Instance.MusicVolume;

        private void OnDestroy() => ManagerSingleton<SettingsManager>.Instance.VolumeSettingsChanged -= UpdateVolume;

        private IEnumerator AudioPicker()
        {
            // This is set inside the coroutine, but StartCoroutine runs it up to its first yield
            // at once, so the flag is already true when Play returns.
            _isPlaying = true;
            while (_isPlaying)
            {
                var rnd = Random.Range(0, _clips.Length);
                _source.Stop();
                _source.PlayOneShot(_clips[rnd]);
                yield return new WaitForSecondsRealtime(_clips[rnd].length);
            }
        }

        public void SoftStop()
        {
            
        }

        public void HardStop()
        {
            _isPlaying = false;
            if (_picker!=null)
            {
                StopCoroutine(_picker);
            }
            _source.Stop();
        }

        public void Play()
        {
            if (!_isPlaying)
            {
                _picker = AudioPicker();
                StartCoroutine(_picker);
            }
        }
         
    }
}
