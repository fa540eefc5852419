/*
 * Shows a daily prize progress toast that hides itself. Show activates it, fills the slider and
 * text from the shop's daily reward counters and restarts a timer coroutine. The coroutine plays
 * Show, waits the controller's Duration, plays Hide, waits _animTime and then deactivates the
 * object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace UILogic.Notifications
{
	public class UITOPTNotificationContainer : MonoBehaviour
	{
		[SerializeField] private Animator _anim;
		[SerializeField] private float _animTime;
		[SerializeField] private Slider _slider;
		[SerializeField] private Text _amount;
		private UITOPTNotificationController _controller;
		private Coroutine _disabler;

		public void Init(UITOPTNotificationController controller)
		{
			_controller = controller;
		}

		public void Show()
		{
			gameObject.SetActive(true);
			// Stops a timer that is still running, so a repeated Show restarts the full duration.
			StopDisabler();
			UpdateUI();
			_disabler = StartCoroutine(NotificationDisabler());
		}

		private void UpdateUI()
		{
			// Counter over total as a float; for example, 3 of 5 gives 0.6.
			_slider.normalizedValue = _controller._Shop.DailyRewards.DailyPrizeCurrentCounter /
			                          (float) _controller._Shop.DailyRewards.DailyPrizeAmount;
			_amount.text = $"{_controller._Shop.DailyRewards.DailyPrizeCurrentCounter}/{_controller._Shop.DailyRewards.DailyPrizeAmount}";
		}

		public void Hide()
		{
			StopDisabler();
			gameObject.SetActive(false);
		}

		private void StopDisabler()
		{
			if (_disabler != null)
			{
				StopCoroutine(_disabler);
				_disabler = null;
			}
		}
		
		private IEnumerator NotificationDisabler()
		{
			_anim.Play("Show");
			yield return new WaitForSeconds(_controller.Duration);
			_anim.Play("Hide");
			yield return new WaitForSeconds(_animTime);
			gameObject.SetActive(false);
		}
	}
}
