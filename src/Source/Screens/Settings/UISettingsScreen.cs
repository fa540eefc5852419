/*
 * Shows the game version with a localized prefix and opens the privacy policy page from a button.
 * The label is rebuilt on Init and on each language change from the settings manager, until the
 * object is destroyed.
 */
using Synovik.Meta.Data;
using PG.LanguageSystem;
using TMPro;
using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace UILogic
{
    public class UISettingsScreen : ScreenLogicExtension
    {
        [SerializeField] private TextMeshProUGUI _gameVersion;
        [SerializeField] private LanguageData _gameVersionLang;
        [SerializeField] private Button _privacyPolicy;
        [SerializeField] private string _policyURL = "https://www.freeprivacypolicy.com/privacy/view/POLICY_ID";

        public override void Init(UIScreen screen)
        {
            base.Init(screen);

            ManagerSingleton<SettingsManager>.Instance.LanguageChanged += UpdateUI;
            _privacyPolicy.onClick.AddListener(OpenPolicy);
            UpdateUI();
        }

        public override void UpdateUI()
        {
            base.UpdateUI();
            // For example, a prefix of "Version " and version 1.2 gives "Version 1.2"; no space is
            // added, so the prefix must carry its own separator.
            _gameVersion.text = _gameVersionLang.CurrentText + Application.version;
        }

        private void OpenPolicy() => Application.OpenURL(_policyURL);

        private void OnDestroy() => ManagerSingleton<SettingsManager>.Instance.LanguageChanged -= UpdateUI;
    }
}
