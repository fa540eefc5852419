/*
 * Binds the music and effects sliders to the volumes held by the shared settings manager. Init
 * subscribes the sliders so every drag writes straight to the manager, and UpdateUI copies the
 * stored volumes back into the sliders.
 */
using Synovik.Meta.Data;
using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace UILogic
{
    public class UIVolumeControl : ScreenLogicExtension
    {
        [SerializeField] private Slider _musicSlider;
        [SerializeField] private Slider _fxSoundSlider;

        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            _musicSlider.onValueChanged.AddListener(SetMusic);
            _fxSoundSlider.onValueChanged.AddListener(SetFXSounds);
        }

        public override void UpdateUI()
        {
            base.UpdateUI();
            // Setting value fires onValueChanged when it differs, so the manager gets its own
            // stored value back through SetMusic and SetFXSounds.
            _musicSlider.value = ManagerSingleton<SettingsManager>.Instance.MusicVolume;
            _fxSoundSlider.value = ManagerSingleton<SettingsManager>.Instance.SoundVolume;
        }

        private void SetMusic(float volume)
        {
            ManagerSingleton<SettingsManager>.Instance.MusicVolume = volume;
        }

        private void SetFXSounds(float volume)
        {
            ManagerSingleton<SettingsManager>.Instance.SoundVolume = volume;
        }
    }
}
