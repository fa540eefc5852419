/*
 * Pairs a fixed array of currency containers with the shop's diamonds-for-gold deals by index and
 * refreshes them together. Init looks up a Shop when none is assigned and logs when the deal and
 * container counts differ. It initialises only the containers that have a matching deal.
 */
using Synovik.Meta.Economics;
using UIC;
using UnityEngine;

namespace UILogic
{
    public class UIShopCurrencyController : ScreenLogicExtension
    {
        [SerializeField] private UIShopCurrencyContainer[] _containers;
        [SerializeField] private Shop _shop;

        public override void Init(UIScreen screen)
        {
            base.Init(screen);

            if (_shop == null)
            {
                _shop = FindObjectOfType<Shop>();
            }

            if (_shop == null)
            {
                DebugMsg("Can't find shop");
                return;
            }

            if (_shop.DiamondsForGoldDeals.Count != _containers.Length)
            {
                DebugMsg("Not enough DiamondForGoldDeals");
            }

            // With 3 containers and 2 deals, containers 0 and 1 are initialised and container 2 is
            // left as it was.
            for (int i = 0; i < _containers.Length; i++)
            {
                if (_shop.DiamondsForGoldDeals.Count > i)
                {
                    _containers[i].Init(_shop.DiamondsForGoldDeals[i], this);
                }
            }
        }

        public override void UpdateUI()
        {
            base.UpdateUI();
            foreach (UIShopCurrencyContainer currencyContainer in _containers)
            {
                currencyContainer.UpdateUI();
            }
        }
    }
}
