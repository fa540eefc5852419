/*
 * Represents one booster slot made of an avatar image and a use button. Init binds the booster and
 * adds the click listener, while SetData rebinds an existing slot. Show re-enables the button when
 * the player owns at least one of that booster. Use consumes one, records the activation and locks
 * the button until the next Show.
 */
using UnityEngine;
using UnityEngine.UI;
using Synovik.Core.Character.Boosters;
using Synovik.Meta.Data;
using UIC;
using Synovik.Core;

namespace Synovik.UI.UILogic
{
	public class UIBoosterCotainer : UIContainer {

        [SerializeField] private Image _avatar;
        [SerializeField] private UICButton _use;

        private Booster _data;

        private bool _used = false;

        public void Init(Booster data) {
            _data = data;
            if(_data.Avatar != null) _avatar.sprite = data.Avatar;
            _use.onClick.AddListener(Use);
            base.Init();
        }

        public void SetData(Booster data) {
            _data = data;
            if(_data.Avatar != null) _avatar.sprite = data.Avatar;
            UpdateUI();
        }
        public override void Show()
        {
            base.Show();
            SetUsable();
        }
        

        public void Use() {
            // The _used flag blocks a second use until Show resets it.
            if(_used)return;
            ManagerSingleton<PlayerDataManager>.Instance.BoosterData.UseBooster(_data);
            GameManager.GameStatistics.BoosterActivated();
            SetUsed();
            UpdateUI();
        }

		void SetUsable()
        {
            _used = false;
            _use.interactable = ManagerSingleton<PlayerDataManager>.Instance.BoosterData.BoosterCount(_data.InfoID) > 0;
        }

		void SetUsed()
        {
            _used = true;
            _use.interactable = false;
        }
    }
}
