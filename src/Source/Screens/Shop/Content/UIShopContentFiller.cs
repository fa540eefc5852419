/*
 * Builds the shop's equipment list and switches between weapons and skins through two navigation
 * buttons. Both tabs share one pool of ShopContainer cards. Each build fills pooled cards in
 * order, creates new ones only when the tab has more items than the pool, and hides the rest.
 * _curr remembers the last tab built, so UpdateUI, which cards call after a purchase, rebuilds
 * that same tab. The filler also supplies the gold and diamond sprites that cards use for their
 * currency icon.
 */
using System.Collections.Generic;
using Synovik.Meta.Economics;
using Synovik.Meta.Equipment;
using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace UILogic
{
    public class UIShopContentFiller : ScreenLogicExtension
    {
        [SerializeField] private ShopContainer _container;
        [SerializeField] private Transform _containersParent;
        [SerializeField] private Button _weaponsNav;
        [SerializeField] private Button _skinsNav;
        [SerializeField] private Shop _shop;
        [SerializeField] private Sprite _diamond;
        [SerializeField] private Sprite _gold;
        public Sprite Diamond => _diamond;
        public Sprite Gold => _gold;
        /// <summary>
        /// 0 means weapons and 1 means skins; each build sets it and UpdateUI reads it.
        /// </summary>
        private int _curr;
        
        /// <summary>
        /// Shared by both tabs, so a card that showed a weapon is refilled with a skin when the tab
        /// changes; it is created in Init, so builds need Init to run first.
        /// </summary>
        private List<ShopContainer>_containers;
        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            _containers = new List<ShopContainer>();
            _weaponsNav.onClick.AddListener(BuildWeapons);
            _skinsNav.onClick.AddListener(BuildSkins);

            if (_shop == null)
            {
                _shop = FindObjectOfType<Shop>();
            }

            if (_shop == null)
            {
                DebugMsg("Can't find shop");
            }
        }

        public void BuildWeapons()
        {
            // Looks up the shop again and returns early if it is still missing, so a build never
            // iterates a null shop.
            if (_shop == null)
            {
                _shop = FindObjectOfType<Shop>();
            }
            
            if (_shop == null)
            {
                DebugMsg("Can't find Shop");
                return;
            }

            _curr = 0;
            int i = 0;
            foreach (var weapon in _shop.AvailableWeapons)
            {
                if (_containers.Count>i)
                {
                    _containers[i].SetData(weapon);
                    _containers[i].Show();
                }
                else
                {
                    var newCont = Instantiate(_container, _containersParent);
                    // New cards receive this filler so they can rebuild the list after a purchase.
                    newCont.Init(weapon, this);
                    newCont.transform.SetAsLastSibling();
                    _containers.Add(newCont);
                }

                i++;
            }

            // If 4 skins were shown and then 2 weapons are built, i ends at 2 and cards 2 and 3
            // are hidden.
            for (; i < _containers.Count; i++)
            {
                _containers[i].Hide();
            }
        }
        
        public void BuildSkins()
        {
            if (_shop == null)
            {
                _shop = FindObjectOfType<Shop>();
            }
            
            if (_shop == null)
            {
                DebugMsg("Can't find Shop");
                return;
            }
            
            _curr = 1;
            int i = 0;
            foreach (var skin in _shop.AvailableSkins)
            {
                if (_containers.Count>i)
                {
                    _containers[i].SetData(skin);
                    _containers[i].Show();
                }
                else
                {
                    var newCont = Instantiate(_container, _containersParent);
                    newCont.Init(skin, this);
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

        /// <summary>
        /// Skips base.UpdateUI and only rebuilds the tab chosen last, which is weapons until a tab
        /// is picked because _curr starts at 0.
        /// </summary>
        public override void UpdateUI()
        {
            if (_curr == 0)
            {
                BuildWeapons();
            }
            else
            {
                BuildSkins();
            }
        }

        /// <summary>
        /// The empty overrides bypass the base Show and Hide completely.
        /// </summary>
        public override void Show()
        {
            
        }

        public override void Hide()
        {
            
        }
    }
}
