/*
 * Holds three UI progress flags and persists them through ISerializable: GetObjectData writes them
 * under fixed keys and the streaming constructor reads them back under the same keys. Setting
 * WinterEventBought to true also raises WinterEventHasBought for listeners.
 */
using System.Runtime.Serialization;
using System;
using PG.StandardExtensions;

namespace Synovik.Meta.Data
{
    [Serializable]
    public class UIDataManager : ManagerSingleton<UIDataManager>, ISerializable
    {
        public event Action WinterEventHasBought;
        bool _eventShown;
        bool _tutorialEnded;
        bool _winterEventBought;

        public bool EventShown
        {
            get => _eventShown;
            set => _eventShown = value;
        }
        public bool TutorialEnded
        {
            get => _tutorialEnded;
            set => _tutorialEnded = value;
        }
        public bool WinterEventBought
        {
            get => _winterEventBought;
            set
            {
                _winterEventBought = value;
                // Fires on every true assignment, even when already true; assigning false raises
                // nothing.
                if (value)
                    WinterEventHasBought?.Invoke();
            }
        }

        public UIDataManager()
        {
            _eventShown = false;
            _tutorialEnded = false;
            _winterEventBought = false;
        }

        public UIDataManager(SerializationInfo info, StreamingContext context)
        {
            // The three fields are assigned after Load(this), so the values read from info win
            // over anything set before them.
            Load(this);
            // These key strings must match GetObjectData exactly or the stored flag is not read
            // back.
            _eventShown = info.GetValue("EventShown", false);
            _tutorialEnded = info.GetValue("TutorialEnded", false);
            _winterEventBought = info.GetValue("WinterEventBought", false);
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("EventShown", _eventShown);
            info.AddValue("TutorialEnded", _tutorialEnded);
            info.AddValue("WinterEventBought", _winterEventBought);
        }
    }
}
