/*
 * Copies the current text from the assigned language data into a TextMeshPro label each time the
 * object is enabled.
 */
using PG.LanguageSystem;
using TMPro;
using UnityEngine;

namespace UILogic
{
    public class UIHeaderSetter : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _text;
        [SerializeField] private LanguageData _data;
        
        private void OnEnable()
        {
            _text.text = _data.CurrentText;
        }
    }
}
