/*
 * Ties a slider to Unity's quality level; it shows the current level on Awake and applies
 * truncated whole levels as the slider moves.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UILogic
{
    public class UIQualitySettings : MonoBehaviour
    {
        [SerializeField] private Slider _slider;

        private void Awake()
        {
            _slider.onValueChanged.AddListener(SetQuality);
            _slider.value = QualitySettings.GetQualityLevel();
        }

        private void SetQuality(float value)
        {
            QualitySettings.SetQualityLevel((int)value);
        }
    }
}
