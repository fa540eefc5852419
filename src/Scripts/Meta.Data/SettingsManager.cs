/*
 * Holds the music volume, sound volume and language, raises events when they change, and
 * serializes them by name through ISerializable. The setters clamp volumes to 0..1 and push the
 * language to LanguageManager. The deserializing constructor reads each value with a default, so
 * missing entries become 1, 1 and English.
 */
using System;
using System.Runtime.Serialization;
using PG.LanguageSystem;
using UnityEngine;
using static PG.StandardExtensions.SerializationInfoExtensions;

namespace Synovik.Meta.Data
{
    [Serializable]
    public class SettingsManager : ManagerSingleton<SettingsManager>, ISerializable
    {
        private float _musicVolume;
        private float _soundVolume;
        private LanguageEnum _currentLanguage;

        public event Action VolumeSettingsChanged;
        public event Action LanguageChanged;

        /// <summary>
        /// E.g. 1.5 is stored as 1; the event fires even when the value did not change.
        /// </summary>
        public float MusicVolume { get => _musicVolume; set { _musicVolume = Mathf.Clamp01(value); VolumeSettingsChanged?.Invoke(); } }
        public float SoundVolume { get => _soundVolume; set { _soundVolume = Mathf.Clamp01(value); VolumeSettingsChanged?.Invoke(); } }

        public LanguageEnum CurrentLanguage
        {
            get => _currentLanguage;
            set
            {
                _currentLanguage = value;
                // LanguageManager is updated before the event, so listeners already see the new
                // language.
                LanguageManager.CurrentLanguage = value;
                LanguageChanged?.Invoke();
            }
        }

        public SettingsManager()
        {
            _musicVolume = 1f;
            _soundVolume = 1f;
            _currentLanguage = LanguageEnum.English;
        }

        #region ISerializable

        private SettingsManager(SerializationInfo info, StreamingContext context)
        {
            SettingsManager.Load(this);

            // Fields are set directly rather than through the setters, so no events fire during
            // load; that is why the language is pushed to LanguageManager by hand below.
            _musicVolume = info.GetValue("MusicVolume", 1f);
            _soundVolume = info.GetValue("SoundVolume", 1f);
            _currentLanguage = info.GetValue("Language", LanguageEnum.English);
            LanguageManager.CurrentLanguage = _currentLanguage;
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // These keys must match the ones the deserializing constructor reads.
            info.AddValue("MusicVolume", _musicVolume);
            info.AddValue("SoundVolume", _soundVolume);
            info.AddValue("Language", _currentLanguage);
        }

        #endregion
    }
}
