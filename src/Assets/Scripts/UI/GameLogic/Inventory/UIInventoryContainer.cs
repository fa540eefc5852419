/*
 * Draws one inventory item in the scroll list: its icon, a lock while it is unbought and an
 * outline while it is bought and equipped. Clicks go back to the controller's Select. The
 * controller's EquipmentChanged callback redraws the outline whenever any item gets equipped.
 */
using Synovik.Meta.Equipment;
using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace UILogic.Inventory
{
	public class UIInventoryContainer : UIContainer
	{
		[SerializeField] private Button _clickable;
		[SerializeField] private Image _background;
		[SerializeField] private Mask _outline;
		[SerializeField] private Image _outlineImg;
		[SerializeField] private GameObject _lock;
		private UIInventoryController _controller;
		private EquipmentInfo _data;
		private int _id;

		public EquipmentInfo Data => _data;

		public int ID => _id;

		public void Init(UIInventoryController controller, EquipmentInfo data)
		{
			_controller = controller;
			_data = data;
			_clickable.onClick.AddListener(Select);
			_controller.EquipmentChanged += UpdateOutline;
			_background.sprite = _data.Icon;
		}

		/// <summary>
		/// The id is the item's index in the shop list, which the controller also uses as the
		/// scroll page number.
		/// </summary>
		public void Init(UIInventoryController controller, EquipmentInfo data, int id)
		{
			_id = id;
			Init(controller, data);
		}

		private void Select()
		{
			_controller.Select(this);
		}

		public void Deselect()
		{
		}

		public override void UpdateUI()
		{
			_lock.gameObject.SetActive(!_data.HasBeenBought);
			UpdateOutline();
		}

		private void UpdateOutline()
		{
			if (_data.HasBeenBought && _data.Equipment.IsEquipped)
			{
				_outline.enabled = true;
				_outlineImg.gameObject.SetActive(true);
			}
			else
			{
				_outline.enabled = false;
				_outlineImg.gameObject.SetActive(false);
			}
		}

		private void OnEnable()
		{
			UpdateUI();
		}
	}
}
