/*
 * Pairs a button with a destination screen. GO logs an error and stops if no destination is set;
 * otherwise it asks the destination to show itself. Destination reads that screen's Id, so it
 * needs the screen set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UIC
{
    [Serializable]
    public class UITransitionEntry
    {
        [SerializeField]
        private Button _button;
        
        [SerializeField]
        private UIScreen _destination;
        
        public UITransitionEntry(Button button)
        {
            _button = button;
        }

        public Button Button => _button;

        public int Destination => _destination.Id;

        public UIScreen DestinationScreen => _destination;

        public void GO()
        {
            if (_destination == null)
            {
                Debug.LogError("Null destination");
                return;
            }

            _destination.ShowSelf();
        }
    }
}
