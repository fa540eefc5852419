/*
 * Queues a message for each completed achievement and shows the messages one at a time in a
 * single, lazily created notification container. _lock marks the container as busy:
 * CheckNotifications takes a queued entry only while the container is unlocked. The container
 * calls FreeContainer when it is done, which releases the lock and shows the next entry.
 */
using System.Collections.Generic;
using System.Linq;
using Synovik.Meta.Tasks.Achievements;
using UIC;
using UnityEngine;

namespace Synovik.UI.UILogic
{
	public class UIPLNotificationsController : ScreenLogicExtension {

		[Header("Containers")]
		[SerializeField] private Transform _containersParent;
		[SerializeField] private UIPLNotificationContainer _container;

		[Header("Message Data")]
		[SerializeField] private PG.LanguageSystem.LanguageData _head;
		[SerializeField] private Sprite _icon;

		[SerializeField] private PG.LanguageSystem.LanguageData _achievementCongrats;

		private List<NotificationEntry> _notifications = new List<NotificationEntry>();

		private UIPLNotificationContainer _containerGO;

		private bool _lock;

		struct NotificationEntry
		{
			public string Header;
			public string Description;
		}

		public override void Init(UIC.UIScreen screen) {
			base.Init(screen);
			Achievement.AchievementCompleted += ShowNotification;
		}

		public override void Show()
		{
			base.Show();
			_containerGO?.ForceHide();
			CheckNotifications();
		}

		public void ShowNotification(Achievement achievement) {
			// The $n placeholder in the description is replaced by the achievement's last target,
			// highlighted in colour. The header comes from the current language text.
			_notifications.Add(new NotificationEntry() {
				Description = achievement.AchievementData.Description.Replace("$n", $"<color=#fff663>{achievement.LastTarget}</color>"),
				Header = _head.CurrentText
			});

			// While this object is inactive, entries wait in the list until Show drains them.
			if (gameObject.activeSelf)
			{
				if (_containerGO == null)
				{
					_containerGO = Instantiate(_container, _containersParent);
					_containerGO.Init(this);
				}
				CheckNotifications();
			}
		}

		public void FreeContainer() {
            _lock = false;
            CheckNotifications();
        }
		
		public void CheckNotifications() {
			if (_notifications.Count > 0 && !_lock) {
				if (_containerGO == null)
				{
					_containerGO = Instantiate(_container, _containersParent);
					_containerGO.Init(this);
				}
				_lock = true;
				// Taking entries from the end makes the queue last-in first-out, so the newest
				// achievement is shown first.
				var data = _notifications.Last();
                _notifications.RemoveAt(_notifications.Count - 1);
                _containerGO.Show(data.Description, data.Header, _icon);
			}
		}

        public override void Hide()
        {
            _lock = false;
        }
    }

}
