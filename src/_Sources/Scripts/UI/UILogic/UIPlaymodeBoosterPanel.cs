/*
 * Lists the shop's available boosters during play, reusing or instantiating one UIBoosterCotainer
 * per booster. After NewGame is called, the next Show plays the show animation, hides the ammo
 * panel and schedules HidePanel after _pickDuration seconds. HidePanel then plays the hide
 * animation and brings the ammo panel back.
 */
using Synovik.Meta.Economics;
using Synovik.Core;
using UIC;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Synovik.Core.Character.Boosters;

namespace Synovik.UI.UILogic
{
	public class UIPlaymodeBoosterPanel : ScreenLogicExtension
	{
		[SerializeField] private Shop _shop;
		[SerializeField] private Transform _containersParent;
		[SerializeField] private UIBoosterCotainer _container;
        [SerializeField] private List<UIBoosterCotainer> _containers = new List<UIBoosterCotainer>();

		[SerializeField] int _pickDuration;
		[SerializeField] Animator _animator;

		[SerializeField] UIAmmoPanel _ammoPanel;

		public override void Init(UIScreen screen)
		{
			base.Init(screen);
			// A missing shop or ammo panel is only logged; the lookups fall back to a scene search
			// and the parent screen's extensions.
			if(_shop == null)_shop = FindObjectOfType<Shop>();
			if(_shop == null)DebugMsg("Can't find shop");

			if(_ammoPanel == null)_ammoPanel = Parent.GetExtension<UIAmmoPanel>();
			if(_ammoPanel == null)DebugMsg("Can't find ammo panel");
		}

		bool _hidden = false;

		bool _newGame = false;

		public void NewGame()
		{
			_newGame = true;
		}

		public override void Show()
		{
			UpdateUI();
			if (_newGame)
			{
				CancelInvoke("HidePanel");
				_hidden = false;
				_newGame = false;
				if (_animator != null) _animator.Play("Show");
				Invoke("HidePanel", _pickDuration);

				if (_ammoPanel != null) _ammoPanel.HidePanel();
			}
		}
		
		public override void UpdateUI()
		{
			base.UpdateUI();
			int i = 0;
			// Containers match boosters by index: with 3 boosters and 5 containers, 0 to 2 get new
			// data and 3 to 4 are hidden; with 4 boosters and 2 containers, two new ones are
			// instantiated.
			foreach (var booster in _shop.AvailableBoosters) {
				if (_containers.Count > i) {
					_containers[i].SetData(booster);
					_containers[i].Show();
				}
				else {
					var newCont = Instantiate(_container, _containersParent);
                    newCont.Init(booster);
					newCont.transform.SetAsLastSibling();
					_containers.Add(newCont);
                    newCont.Show();
				}
				i++;
			}

			for(; i < _containers.Count; i++) {
				_containers[i].Hide();
			}
		}


		public void HidePanel() {
			// _hidden stops a second HidePanel call from replaying the animation or re-showing the
			// ammo panel.
			if(_animator != null && !_hidden)
			{
				_hidden = true;
				_animator.Play("Hide");
				if(_ammoPanel != null) _ammoPanel.ShowPanel();
			}

		}

		public override void Hide()
		{
		}
	}
}
