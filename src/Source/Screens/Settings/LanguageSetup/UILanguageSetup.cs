/*
 * Lets the player pick the interface language on the settings screen and stores the choice in the
 * shared settings manager. Init wires the Russian and English buttons so each sets the language
 * and calls ActiveSwitch with its own indicator first. It then sets both indicators to match the
 * language already stored.
 */
using Synovik.Meta.Data;
using PG.LanguageSystem;
using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace UILogic
{
    public class UILanguageSetup : ScreenLogicExtension
    {
        [SerializeField] private Button _russian;
        [SerializeField] private Button _english;
        [SerializeField] private Button _china;
        [SerializeField] private GameObject _russianIndicator;
        [SerializeField] private GameObject _englishIndicator;
        public override void Init(UIScreen screen)
        {
            base.Init(screen);

            _russian.onClick.AddListener(() => 
            {
                ManagerSingleton<SettingsManager>.Instance.CurrentLanguage = LanguageEnum.Russian;
                this.ActiveSwitch(_russianIndicator, _englishIndicator);
            });

            _english.onClick.AddListener(() =>
            {
                ManagerSingleton<SettingsManager>.Instance.CurrentLanguage = LanguageEnum.English;
                this.ActiveSwitch(_englishIndicator, _russianIndicator);
            });

            // Runs once in Init, so the indicators reflect the stored language before any click; a
            // stored language other than these two leaves both indicators off.
            _russianIndicator.gameObject.SetActive(ManagerSingleton<SettingsManager>.Instance.CurrentLanguage == LanguageEnum.Russian);
            _englishIndicator.gameObject.SetActive(ManagerSingleton<SettingsManager>.Instance.CurrentLanguage == LanguageEnum.English);
        }
    }
}
