/*
 * Shows the notification container each time the shop's daily rewards raise their prize-received
 * event. Init binds the container to this controller, finds a shop in the scene if none is
 * assigned, and then subscribes.
 */
using Synovik.Meta.Economics;
using UIC;
using UnityEngine;

namespace UILogic.Notifications
{
	public class UITOPTNotificationController : ScreenLogicExtension
	{
		[SerializeField] private int _duration;
		[SerializeField] private UITOPTNotificationContainer _container;
		[SerializeField] private Shop _shop;
		public int Duration => _duration;
		public Shop _Shop => _shop;

		public override void Init(UIScreen screen)
		{
			base.Init(screen);
			_container.Init(this);

			if (_shop == null)
			{
				// This scene search runs only when no shop was set in the inspector.
				_shop = FindObjectOfType<Shop>();
			}

			if (_shop == null)
			{
				DebugMsg("CANT FIND SHOP");
			}
			_shop.DailyRewards.DailyPrizeRecieved += OnDailyPrizeReceived;
		}

		private void OnDailyPrizeReceived()
		{
			_container.Show();
		}
	}
}
