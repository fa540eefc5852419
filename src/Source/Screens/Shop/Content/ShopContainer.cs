/*
 * Displays one equipment item in the shop with its name, description, cost, icon and currency
 * sprite, and buys it when clicked. The filler creates the card through Init and later reuses it
 * through SetData. Both paths end in UpdateUI, which re-reads every field from the stored
 * equipment. After a purchase the owning filler rebuilds its list, so the buy buttons on all cards
 * are refreshed.
 */
using Synovik.Meta.Equipment;
using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace UILogic
{
    public class ShopContainer : UIContainer
    {
        [SerializeField] private Text _name;
        [SerializeField] private Text _description;
        [SerializeField] private Text _cost;
        [SerializeField] private Image _icon;
        [SerializeField] private Button _buy;
        [SerializeField] private Image _currency;

        private EquipmentInfo _equipment;
        private UIShopContentFiller _contentFiller;
        /// <summary>
        /// Finds the filler lazily and searches the scene only when Init was given none; UpdateUI
        /// reads the currency sprites through it.
        /// </summary>
        private UIShopContentFiller _controller
        {
            get
            {
                if (_contentFiller == null)
                {
                    _contentFiller = FindObjectOfType<UIShopContentFiller>();
                }
                return _contentFiller;
            }
        }

        public void Init(EquipmentInfo equipment, UIShopContentFiller contentFiller)
        {
            _contentFiller = contentFiller;
            Init();
            _buy.onClick.AddListener(Buy);
            
            SetData(equipment);
            
        }

        public void SetData(EquipmentInfo equipment)
        {
            _equipment = equipment;
            UpdateUI();
        }

        public override void UpdateUI()
        {
            base.UpdateUI();
            _name.text = _equipment.Name;
            _description.text = _equipment.Description;
            _cost.text = _equipment.Cost.ToString();
            _icon.sprite = _equipment.Icon;
            
            _buy.interactable = _equipment.CanBuy;

            // Coin shows the gold sprite; any other currency type falls back to the diamond
            // sprite.
            if (_equipment.Type == Synovik.Core.Props.Currency.CurrencyType.Coin)
            {
                _currency.sprite = _controller.Gold;
            }
            else
            {
                _currency.sprite = _controller.Diamond;
            }
        }

        private void Buy()
        {
            if (_equipment.CanBuy)
            {
                _equipment.Buy();
                // Rebuilds the current tab, which sets data again on every visible card and
                // refreshes their buy buttons.
                _contentFiller.UpdateUI();
            }
        }
    }
}
