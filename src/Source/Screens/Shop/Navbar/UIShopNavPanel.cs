/*
 * Switches the shop between sub-screens, each paired with a nav button, so only one sub-screen is
 * active at a time and its button is disabled. Init hooks every entry's button to SetScreen. Show
 * always resets to the entry at _defaultScreen. _prev holds the active entry so the next switch
 * can hide it and enable its button again.
 */
using System;
using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace UILogic
{
    public class UIShopNavPanel : ScreenLogicExtension
    {
        /// <summary>
        /// Index into _shopScreens; a value outside the array makes Show throw.
        /// </summary>
        [SerializeField] private int _defaultScreen;
        [SerializeField] private NavEntry[] _shopScreens;
        private NavEntry _prev;
        
        [Serializable]
        private class NavEntry
        {
            [SerializeField] private Button _btn;
            [SerializeField] private GameObject _screen;
            public Button Button => _btn;
            public GameObject Screen => _screen;

            public void Setup(UIShopNavPanel panel)
            {
                // The lambda captures this entry, so the click passes it back to the panel.
                _btn.onClick.AddListener(()=>panel.SetScreen(this));
            }
        }

        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            foreach (NavEntry entry in _shopScreens)
            {
                entry.Setup(this);
            }
        }
        
        private void SetScreen(NavEntry entry)
        {
            if (_prev!=null)
            {
                _prev.Screen.SetActive(false);
                _prev.Button.interactable = true;
            }

            _prev = entry;
            _prev.Screen.SetActive(true);
            _prev.Button.interactable = false;
        }

        public override void Show()
        {
            base.Show();

            // Forgets the remembered entry before SetScreen, so reopening always lands on the
            // default sub-screen.
            if (_prev !=null)
            {
                _prev.Screen.SetActive(false);
                _prev.Button.interactable = true;
                _prev = null;
            }
            SetScreen(_shopScreens[_defaultScreen]);
        }
    }
}
