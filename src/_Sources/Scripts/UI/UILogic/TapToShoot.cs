/*
 * Shows a timed hint animation each time the player's weapon aimer reports an active-state change.
 * ShowMessage plays the show state and schedules HideMessage after _animTime. HideMessage plays
 * the hide state and schedules HideAnim, which disables the Animator after _hideAnimTime. Show and
 * Hide cancel pending steps and deactivate the message object.
 */
using UnityEngine;
using UIC;
using Synovik.Core;
using Synovik.Meta.Data;

namespace Synovik.UI.UILogic
{
	public class TapToShoot : ScreenLogicExtension {

        [SerializeField] private string _showKey = "Show";
        [SerializeField] private string _hideKey = "Hide";

        [SerializeField] private float _animTime = 3f;
        [SerializeField] private float _hideAnimTime = 0.7f;

        [SerializeField] private GameObject _message;

        [Header("Anim")]
        [SerializeField] private Animator _anim;

		public override void Init(UIC.UIScreen screen) {
            base.Init(screen);
            GameManager.PlayerCharacter.WeaponAimer.OnSetActiveState += ShowMessage;
		}

        public override void Show()
        {
            base.Show();
            _message.gameObject.SetActive(false);
            CancelInvoke("HideMessage");
        }

		private void ShowMessage()
        {
            _anim.enabled = true;
            _anim.Play(_showKey);
            Invoke("HideMessage", _animTime);
        }

        private void HideMessage()
        {
            _anim.Play(_hideKey);
            Invoke("HideAnim", _hideAnimTime);
        }
        
        private void HideAnim()
        {
            _anim.enabled = false;
        }

        public override void Hide()
        {
            // Both pending steps are cancelled so no animator change runs after the screen is
            // hidden.
            CancelInvoke("HideMessage");
            CancelInvoke("HideAnim");
            _message.gameObject.SetActive(false);
            base.Hide();
        }
	}
	
}
