/*
 * Writes the current score to a text every frame, or "No GM" when GameManager has no statistics.
 */
using UnityEngine;
using UnityEngine.UI;
using UIC;
using Synovik.Core;

namespace Synovik.UI.UILogic
{
	public class UIPlaymodeScore : ScreenLogicExtension {
        [SerializeField] private Text _value;

        void Update() {
            _value.text = GameManager.GameStatistics != null ? GameManager.GameStatistics.Score.ToString() : "No GM";
        }
    }
}
