/*
 * Base screen of the UI system. A core initialises it with itself and an id, and it then forwards
 * Init, Show, Hide and UpdateUI to its serialized list of logic extensions, logging empty slots
 * instead of calling them. Show activates the object before notifying extensions, then raises
 * OnShow, refreshes and plays the show animation. Hide raises OnHide first and then either plays
 * the hide animation or deactivates the object directly. ShowSelf goes through the core's
 * ShowScreen with the stored id rather than calling Show.
 */
using UnityEngine;
using UnityEngine.Events;

namespace UIC
{
    public class UIScreen : MonoBehaviour
    {
        [SerializeField] private UIScreenAnimSupport _animSupport;

        [SerializeField] private UnityEvent _onShow = new UnityEvent();
        [SerializeField] private UnityEvent _onHide = new UnityEvent();

        private UICore _core;
        private bool _active;
        private int _id;

        [SerializeField] private ScreenLogicExtension[] _extensions;

        public UICore Core => _core;

        public int Id => _id;

        public bool Active => _active;

        public int ExtensionsCount => _extensions?.Length ?? 0;

        public UnityEvent OnShow
        {
            get { return _onShow; }
            set { _onShow = value; }
        }

        public UnityEvent OnHide
        {
            get { return _onHide; }
            set { _onHide = value; }
        }

        public virtual void Init(UICore core)
        {
            _core = core;
            if (_extensions != null && _extensions.Length != 0)
                foreach (var extension in _extensions)
                {
                    if (extension == null)
                        NullExtension();
                    else
                        extension.Init(this);
                }
        }

        public virtual void Init(UICore core, int id)
        {
            // The id is stored before the one-argument Init runs, so extensions initialised there
            // can already read the screen's Id.
            _id = id;
            Init(core);
        }

        public virtual void Show()
        {
            _active = true;
            gameObject.SetActive(true);
            foreach (var extension in _extensions)
            {
                if (extension == null)
                    NullExtension();
                else
                    extension.Show();
            }

            OnShow.Invoke();
            // The refresh comes after the extensions' Show and OnShow, so anything they set up
            // there shows in the first update.
            UpdateUI();
            if (_animSupport != null)
                _animSupport.Play("Show");
        }

        public virtual void Hide()
        {
            OnHide.Invoke();
            foreach (var extension in _extensions)
            {
                if (extension == null)
                    NullExtension();
                else
                    extension.Hide();
            }

            _active = false;
            // With animation support and a still-active object, the object is not switched off
            // here: the hide clip is played and the animation support disabled. Otherwise the
            // object is deactivated at once, which also covers an object that is already inactive.
            if (_animSupport != null && gameObject.activeSelf)
            {
                _animSupport.Play("Hide");
                _animSupport.Disable();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        public virtual void UpdateUI()
        {
            foreach (var extension in _extensions)
            {
                if (extension == null)
                    NullExtension();
                else
                    extension.UpdateUI();
            }
        }

        public void ShowSelf()
        {
            if (Core != null)
            {
                Core.ShowScreen(Id);
            }
            else
            {
                Debug.Log("<color=red> Attempt to show non initialized scree</color>", gameObject);
            }
        }
        
        public TScreenExtension GetExtension<TScreenExtension>() where TScreenExtension :  ScreenLogicExtension
        {
            for (int i = 0; i < _extensions.Length; i++)
            {
                // Matching is by exact runtime type, so a subclass of TScreenExtension is not
                // returned; the first match wins, and null is returned when none matches.
                if (_extensions[i] != null && _extensions[i].GetType() == typeof(TScreenExtension))
                {
                    return (TScreenExtension)_extensions[i];
                }
            }

            return default(TScreenExtension);
        }

        public ScreenLogicExtension GetExtension(int id)
        {
            // id is a position in the serialized array, valid from 0 to ExtensionsCount - 1; an
            // index outside that range throws.
            return _extensions[id];
        }

        private void NullExtension()
        {
            Debug.Log("<color=red>NULL extension</color> , check extensions at <color=darkblue>" + gameObject.name + "</color>", gameObject);
        }
    }
}
