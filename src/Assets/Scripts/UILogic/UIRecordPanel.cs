/*
 * Displays the player's current rating as text, read again from the player data manager on every
 * UpdateUI call.
 */
using Synovik.Meta.Data;
using TMPro;
using UIC;
using UnityEngine;

namespace UILogic
{
    public class UIRecordPanel : ScreenLogicExtension
    {
        [SerializeField] private TextMeshProUGUI _record;

        public override void UpdateUI()
        {
            _record.text = ManagerSingleton<PlayerDataManager>.Instance.Rating.ToString();
        }
    }
}
