/*
 * Moves between screens using a history stack. Awake gives each screen its array index as its Id
 * and initialises the group elements, and Start shows the default screen. ShowScreen pushes, Back
 * pops and Hide clears the stack. Each push or pop runs CheckGroup, which shows group elements
 * whose dependent set holds the new screen and hides the others, then raises OnShowScreen with the
 * new Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace UIC
{
    [Serializable]
    public class IntEvent : UnityEngine.Events.UnityEvent<int>
    {
    }

    public class UICore : MonoBehaviour
    {
        [SerializeField] 
        [HideInInspector]
        private UIScreen[] _screens = new UIScreen[0];

        [SerializeField] 
        private UIScreen _defaultScreen;

        [SerializeField] 
        private IntEvent _onShowScreen = new IntEvent();

        [SerializeField] 
        private ScreenGroupElement[] _groupElements;
        
        [SerializeField] 
        private bool _controlLocked;

        private List<UIScreen> _screenStack;

        /// <summary>
        /// Without a default screen this falls back to Id 0, the first screen.
        /// </summary>
        private int _defaultScreenId => _defaultScreen != null ? _defaultScreen.Id : 0;

        public UIScreen CurrentScreen => _screenStack.Last();

        /// <summary>
        /// With fewer than two stacked screens, the default screen stands in as the previous one.
        /// </summary>
        public UIScreen PrevScreen =>
            _screenStack.Count < 2 ? _screens[_defaultScreenId] : _screenStack[_screenStack.Count - 2];

        public IntEvent OnShowScreen
        {
            get { return _onShowScreen; }
            set { _onShowScreen = value; }
        }

        private void Init()
        {
            _screenStack = new List<UIScreen>();
            
            for (int i = 0; i < _screens.Length; i++)
            {
                _screens[i].Init(this, i);
            }
            foreach (var element in _groupElements)
            {
                element.Init(this);
            }
        }

        private void Awake()
        {
            Init();
        }

        private void Start()
        {
            ShowScreen(_defaultScreenId);
        }

        public void ShowScreen(int screenID)
        {
            // -1 means no screen, and reshowing the top screen is ignored, so the same screen is
            // never pushed twice in a row.
            if (screenID == -1 || (_screenStack.Count != 0 && CurrentScreen.Id == screenID))
                return;
            if (_screenStack.Count != 0)
            {
                _screenStack.Last().Hide();
                CheckGroup(_screenStack[_screenStack.Count - 1].Id, screenID);
                // The stack grows on every navigation; a screen visited twice appears twice, and
                // Back retraces that path.
                _screenStack.Add(_screens[screenID]);
                _screenStack.Last().Show();
            }
            else
            {
                // With an empty stack there is no previous screen, and -1 matches no Id because
                // Ids are array indexes.
                CheckGroup(-1, screenID);
                _screenStack.Add(_screens[screenID]);
                _screenStack.Last().Show();
            }

            _onShowScreen.Invoke(screenID);
        }

        public void ShowScreen(UIScreen screen)
        {
            ShowScreen(screen.Id);
        }

        public void Back()
        {
            // The bottom screen is never popped.
            if (_screenStack.Count <= 1)
                return;
            CheckGroup(_screenStack[_screenStack.Count - 1].Id, _screenStack[_screenStack.Count - 2].Id);
            _screenStack.Last().Hide();
            _screenStack.RemoveAt(_screenStack.Count - 1);
            _screenStack.Last().Show();
            _onShowScreen.Invoke(_screenStack.Last().Id);
        }

        public void Hide()
        {
            foreach (var screen in _screenStack)
            {
                screen.Hide();
            }

            foreach (var element in _groupElements)
            {
                if (element.isActiveAndEnabled)
                    element.Hide();
            }

            // Leaves nothing shown; ResetStack follows this with the default screen.
            _screenStack.Clear();
        }

        public void ResetStack()
        {
            Hide();
            ShowScreen(_defaultScreen);
        }

        private void CheckGroup(int prevScreen, int newScreen)
        {
            foreach (var element in _groupElements)
            {
                if (element.DependentElements.Contains(newScreen))
                {
                    if (!element.isActiveAndEnabled)
                        element.Show();
                }
                else
                {
                    // Hides any active element the new screen does not need. The prevScreen check
                    // also calls Hide on elements tied to the old screen even when they are
                    // inactive.
                    if (element.isActiveAndEnabled || element.DependentElements.Contains(prevScreen))
                        element.Hide();
                }
            }
        }
    }
}
