/*
 * Fills one shop entry with a booster's icon, name, description and price, and lets the player buy
 * it. Init binds the buy button and a currency listener, so it must run only once; SetData then
 * swaps the booster and redraws without subscribing again.
 */
using Synovik.Core.Character.Boosters;
using Synovik.Meta.Data;
using TMPro;
using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace UILogic
{
    public class UIShopBoostersContainer : UIContainer
    {
        [SerializeField] private Button _buy;

        [SerializeField] private Image _icon;

        [SerializeField] private TextMeshProUGUI _name;

        [SerializeField] private TextMeshProUGUI _description;

        [SerializeField] private TextMeshProUGUI _cost;

        private Booster _data;

        public void Init(Booster data)
        {
            _data = data;
            _buy.onClick.AddListener(Buy);
            ManagerSingleton<PlayerDataManager>.Instance.CurrencyChanged += UpdateBuyBtn;
            UpdateUI();
        }

        public void SetData(Booster data)
        {
            _data = data;
            UpdateUI();
        }

        public override void UpdateUI()
        {
            _icon.sprite = _data.Avatar;
            _name.text = _data.Name.CurrentText;
            _description.text = _data.Description;
            _cost.text = _data.Price.ToString();
            UpdateBuyBtn();

            base.UpdateUI();
        }

        private void Buy()
        {
            // CanBuy is checked again here because the button can be stale, for example if
            // currency changed while the entry was inactive.
            if (_data.CanBuy)
            {
                _data.Buy();
            }
        }

        private void UpdateBuyBtn()
        {
            // Inactive entries skip this update, and their button is refreshed by the next
            // UpdateUI.
            if (gameObject.activeSelf) _buy.interactable = _data.CanBuy;
        }

        private void OnDestroy()
        {
            ManagerSingleton<PlayerDataManager>.Instance.CurrencyChanged -= UpdateBuyBtn;
        }
    }
}
