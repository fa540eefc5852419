/*
 * Works as a pooled notification popup that reports back to a UIPLNotificationsController. Show
 * fills the text, and in one overload the icon, plays the show animation and starts a timer that
 * calls Hide after _duration real seconds. Hide plays the hide animation, and one real second
 * later SetFree deactivates the object and returns it to the controller. ForceHide stops both
 * timers and frees the popup at once.
 */
using System.Collections;
using System.Collections.Generic;
using UIC;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Synovik.UI.UILogic
{
	public class UIPLNotificationContainer : UIContainer {
		[SerializeField] private TextMeshProUGUI _message;
		[SerializeField] private TextMeshProUGUI _head;
		[SerializeField] private Image _icon;
		[SerializeField] private Animator _anim;
        [SerializeField] private float _duration;

        private UIPLNotificationsController _controller;

        public void Init(UIPLNotificationsController controller) {
            _controller = controller;
            Init();
        }
        
        public void Show(string message, string head, Sprite icon) {
            gameObject.SetActive(true);
            _message.text = message;
            _head.text = head;
            if(_icon != null) _icon.sprite = icon;
            _anim.Play("Show");
            // Restarting HideHelper means a repeated Show extends the display time instead of
            // stacking timers.
            StopCoroutine(nameof(HideHelper));
            StartCoroutine(nameof(HideHelper));
        }
        public void Show(string message) {
            gameObject.SetActive(true);
            _message.text = message;
            _anim.Play("Show");
            StopCoroutine(nameof(HideHelper));
            StartCoroutine(nameof(HideHelper));
        }
        public override void Hide() {
            _anim.Play("Hide");
            StopCoroutine(nameof(FreeHelper));
            StartCoroutine(nameof(FreeHelper));
        }

        public void SetFree() {
            gameObject.SetActive(false);
            _controller.FreeContainer();
        }
        public void ForceHide() {
            StopCoroutine(nameof(HideHelper));
            StopCoroutine(nameof(FreeHelper));
            gameObject.SetActive(false);
            SetFree();
        }
        IEnumerator HideHelper() {
            // Realtime waits keep counting even when Time.timeScale is zero.
            yield return new WaitForSecondsRealtime(_duration);
            Hide();
        }

        IEnumerator FreeHelper() {
            // The one-second wait gives the hide animation time to play before the object is
            // deactivated.
            yield return new WaitForSecondsRealtime(1f);
            SetFree();
        }
	}
}
