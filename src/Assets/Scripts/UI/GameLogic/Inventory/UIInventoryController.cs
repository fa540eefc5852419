/*
 * Runs the weapon or skin inventory screen: it builds one container per shop item, keeps one item
 * selected, previews it and makes a single button buy or equip it. A selection comes either from a
 * container click through Select or from the scroll snap's page change through IDSelect, and both
 * paths end in UpdateUI. Init must find a Shop before FillContent can build anything. Equipping
 * notifies every container through EquipmentChanged.
 */
using Synovik.Meta.Economics;
using Synovik.Meta.Equipment;
using TMPro;
using UIC;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace UILogic.Inventory
{
	public class UIInventoryController : ScreenLogicExtension
	{
		[Header("General setup")]
		[SerializeField] private Transform _containersParent;
		[SerializeField] private HorizontalScrollSnap _scrollController;
		[SerializeField] private UIInventoryContainer _containerPrefab;
		[SerializeField] private Shop _shop;
		/// <summary>
		/// When set, lists the shop's skins; otherwise its weapons.
		/// </summary>
		[SerializeField] private bool _skins;
		[Header("buy/equip")]
		[SerializeField] private Button _button;
		[SerializeField] private GameObject _equip;
		[SerializeField] private GameObject _buy;
		[SerializeField] private TextMeshProUGUI _price;
		[SerializeField] private TextMeshProUGUI _header;
		[SerializeField] private GameObject _goldIcon;
		[SerializeField] private GameObject _diamondsIcon;

		private UIInventoryContainer[] _containers;
		private UIInventoryContainer _selected;
		/// <summary>
		/// Container of the bought and equipped item, which OnEnable reselects so the screen opens
		/// on it.
		/// </summary>
		private UIInventoryContainer _equiped;
		private System.Action _equipmentChanged;

		public System.Action EquipmentChanged
		{
			get => _equipmentChanged;
			set => _equipmentChanged = value;
		}

		public override void Init(UIScreen screen)
		{
			base.Init(screen);

			_scrollController.OnSelectionPageChangedEvent.AddListener(IDSelect);

			_button.onClick.AddListener(ButtonHandler);

			if (_shop == null)
			{
				_shop = FindObjectOfType<Shop>();
			}

			if (_shop == null)
			{
				DebugMsg("<color=red>oh shit, I CANT FIND SHOP!</color>");
			}

			if (_shop != null)
			{
				FillContent();
			}
		}

		private void FillContent()
		{
			var items = _skins ? _shop.AllInGameSkins : _shop.AllInGameWeapons;
			_containers = new UIInventoryContainer[items.Count];

			for (var i = 0; i < items.Count; i++)
			{
				// The container index equals the item's index and is passed as the ID, so it
				// matches the scroll page.
				_containers[i] = Instantiate(_containerPrefab, _containersParent);
				_containers[i].Init(this, items[i], i);

				if (_equiped == null && items[i].HasBeenBought && items[i].Equipment.IsEquipped)
				{
					_equiped = _containers[i];
				}
			}

			// Starts on the first item, which OnEnable falls back to when nothing is equipped.
			_selected = _containers[0];
		}

		public void Select(UIInventoryContainer container)
		{
			if (_selected != null)
			{
				_selected.Deselect();
			}

			_selected = container;
			_selected.Data.Preview();
			PreviewManager.HideAll();
			PreviewManager.Preview(_selected.Data.PreviewObject);
			_header.text = _selected.Data.Name;
			UpdateUI();

			// Moves the scroll snap to the clicked item; a failure there is only logged, after the
			// selection has already been applied.
			try
			{
				_scrollController.ChangePage(_selected.ID);
			}
			catch (System.Exception e)
			{
				DebugMsg(string.Format("Fuck, scroll controller error:\n<color=red>{0}</color> ", e));
			}
		}

		/// <summary>
		/// Called by the scroll snap with the new page index; it takes the same steps as Select but
		/// skips ChangePage, since the scroll already sits on that page.
		/// </summary>
		public void IDSelect(int id)
		{
			UIInventoryContainer container = _containers[id];

			if (_selected != null)
			{
				_selected.Deselect();
			}

			_selected = container;
			_selected.Data.Preview();
			PreviewManager.HideAll();
			PreviewManager.Preview(_selected.Data.PreviewObject);
			_header.text = _selected.Data.Name;
			UpdateUI();
		}

		private void OnEnable()
		{
			if (_equiped != null)
			{
				Select(_equiped);
			}
			else
			{
				Select(_selected);
			}
		}

		public override void UpdateUI()
		{
			base.UpdateUI();

			if (_selected == null)
			{
				DebugMsg("null selected");
				return;
			}

			// Bought items show the equip face with the button always usable; unbought ones show
			// their price and currency icon, and the button is usable only when CanBuy is true.
			if (_selected.Data.HasBeenBought)
			{
				_equip.SetActive(true);
				_buy.SetActive(false);
				_button.interactable = true;
			}
			else
			{
				_equip.SetActive(false);
				_buy.SetActive(true);
				_price.text = _selected.Data.Cost.ToString();
				_button.interactable = _selected.Data.CanBuy;
				if (_selected.Data.Type == Synovik.Core.Props.Currency.CurrencyType.Coin)
				{
					this.ActiveSwitch(_goldIcon, _diamondsIcon);
				}
				else
				{
					this.ActiveSwitch(_diamondsIcon, _goldIcon);
				}
			}
		}

		public override void Hide()
		{
			base.Hide();
			PreviewManager.HideAll();
		}

		private void ButtonHandler()
		{
			if (!gameObject.activeSelf)
			{
				return;
			}

			if (_selected.Data.HasBeenBought)
			{
				Equip();
			}
			else
			{
				Buy();
			}
		}

		private void Buy()
		{
			if (_selected.Data.CanBuy)
			{
				_selected.Data.Buy();
				_selected.UpdateUI();
			}

			// Runs even when the purchase was refused, so the button state matches the current
			// CanBuy.
			UpdateUI();
		}

		private void Equip()
		{
			if (_selected.Data.HasBeenBought)
			{
				_selected.Data.Equipment.Equip(false);
				_selected.UpdateUI();
				_equiped = _selected;
				// Every container subscribed in its Init, so each one redraws its outline to match
				// the new equipped item.
				_equipmentChanged.Invoke();
			}
		}
	}
}
