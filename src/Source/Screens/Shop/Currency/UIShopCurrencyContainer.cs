/*
 * Shows one diamonds-for-gold deal with its diamond price and gold reward, and enables the buy
 * button only while the deal can be bought. Init fills the fixed texts once and checks
 * availability again whenever the controller raises OnShow.
 */
using Synovik.Meta.Economics;
using TMPro;
using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace UILogic
{
    public class UIShopCurrencyContainer : UIContainer
    {
        [SerializeField] private DiamondsForGold _data;
        [SerializeField] private TextMeshProUGUI _priceText;
        [SerializeField] private TextMeshProUGUI _rewardText;
        [SerializeField] private Button _button;
        
        

        public void Init(DiamondsForGold data, UIShopCurrencyController controller)
        {
            _button.onClick.AddListener(Buy);
            _data = data;
            _priceText.text = _data.Diamonds.ToString();
            _rewardText.text = $"{(_data.Gold)}";
            controller.OnShow.AddListener(UpdateUI);
        }

        public override void UpdateUI()
        {
            base.UpdateUI();
            _button.interactable = _data.CanBuy;
        }

        private void Buy()
        {
            if (_data.CanBuy)
            {
                _data.Buy();
            }
            // Runs even when the purchase was skipped, so the button state stays current.
            UpdateUI();
        }
    }
}
