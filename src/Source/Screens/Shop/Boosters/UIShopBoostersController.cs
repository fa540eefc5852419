/*
 * Shows one container for each booster the shop offers and reuses container instances across
 * refreshes. Init looks for a Shop in the scene when none is assigned. UpdateUI walks the shop's
 * boosters and fills existing containers in order. It creates new containers only when the pool
 * runs short and hides any surplus.
 */
using System.Collections.Generic;
using Synovik.Meta.Economics;
using UIC;
using UnityEngine;

namespace UILogic
{
    public class UIShopBoostersController : ScreenLogicExtension
    {
        [SerializeField] private Transform _containersParent;
        [SerializeField] private UIShopBoostersContainer _container;
        [SerializeField] private Shop _shop;

        private List<UIShopBoostersContainer> _containers = new List<UIShopBoostersContainer>();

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
            }
        }

        public override void UpdateUI()
        {
            base.UpdateUI();
            // i counts the boosters handled; with 5 pooled containers and 3 boosters, slots 0 to 2
            // are refilled and the loop below hides 3 and 4.
            int i = 0;
            foreach (var booster in _shop.AvailableBoosters)
            {
                if (_containers.Count > i)
                {
                    _containers[i].SetData(booster);
                    _containers[i].Show();
                }
                else
                {
                    // New containers go through Init instead of SetData and are placed last, so
                    // the sibling order matches the list index.
                    var newCont = Instantiate(_container, _containersParent);
                    newCont.Init(booster);
                    newCont.transform.SetAsLastSibling();
                    _containers.Add(newCont);
                }

                i++;
            }

            for (; i < _containers.Count; i++)
            {
                _containers[i].Hide();
            }
        }
    }
}
