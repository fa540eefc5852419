/*
 * Shows the active booster's icon with a slider that drains from 1 to 0 over the booster's
 * duration. The first Show subscribes once to the player's BoosterActivated event. Each activation
 * restarts the countdown coroutine, and when time runs out EndShow plays the hide animation.
 */
using Synovik.Core;
using System.Collections;
using Synovik.Core.Character.Boosters;
using UIC;
using UnityEngine;
using UnityEngine.UI;
using Synovik.Meta.Data;

namespace Synovik.UI.UILogic 
{
	public class UIPLBonusPanel : ScreenLogicExtension {

		[SerializeField] private Image _bonusIcon;

		[SerializeField] private Slider _bonusSlider;

		private float _duration;
		private float _start;

		[SerializeField] private Animator _anim;

		private bool _isConnected;

		public override void Show()
		{
			base.Show();

			if (!_isConnected) {
				GameManager.PlayerCharacter.BoosterActivated += ShowBonus;
				_isConnected = true;
			}
		}

		public void ShowBonus(Booster booster, float duration) {
			gameObject.SetActive(true);

			_bonusIcon.sprite = booster.Avatar;

			// Stopping by name before restarting keeps a single countdown running when a new
			// booster fires mid-countdown.
			StopCoroutine("SliderDecreaser");
			
			_duration = duration;
			_start = Time.time;
			StartCoroutine("SliderDecreaser", duration);
			_anim.Play("Show");
		}

		public void EndShow() {
            _anim.Play("Hide");
            StopCoroutine("SliderDecreaser");
        }

		private IEnumerator SliderDecreaser(float duration)
        {
            _duration = duration;
            _start = Time.time;
            while ((Time.time - _start) <= _duration)
            {
                // For a 10 s booster, 4 s in gives 1 - 4/10 = 0.6.
                _bonusSlider.value = 1 - (Time.time - _start) / _duration;
                yield return null;
            }
            EndShow();
            yield return null;
        }
	}
}
