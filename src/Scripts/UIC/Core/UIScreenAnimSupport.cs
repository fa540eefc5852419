/*
 * Plays screen animations and times their end with unscaled-time coroutines. Play enables the
 * Animator, starts the named state and disables the Animator again after _animTime seconds.
 * Disable deactivates _screen at once, or, when _hideAnim is set and the screen is active, waits
 * _animTime first.
 */
using System.Collections;
using UnityEngine;

namespace UIC
{
    [RequireComponent(typeof(Animator))]
    public class UIScreenAnimSupport : MonoBehaviour
    {
        [SerializeField] 
        private GameObject _screen;
        
        [SerializeField] 
        private Animator _anim;

        [SerializeField] 
        private float _animTime;

        [SerializeField] 
        private bool _hideAnim;

        private Coroutine AnimDisablerEnum;
        private Coroutine DisablerHelperEnum;

        public Animator Anim { get => _anim; }

        public void Disable()
        {
            if (_hideAnim && _screen.activeSelf)
            {
                DisableHelper();
                return;
            }
            _screen.SetActive(false);
        }

        public void Play(string name)
        {
            // Stopping both pending coroutines keeps an earlier timer from disabling the Animator
            // or hiding the screen during the new animation.
            if (AnimDisablerEnum != null)
                StopCoroutine(AnimDisablerEnum);
            if (DisablerHelperEnum != null)
                StopCoroutine(DisablerHelperEnum);
            _anim.enabled = true;
            AnimComponentDisabler();
            _anim.Play(name);
        }

        private void DisableHelper()
        {
            DisablerHelperEnum = StartCoroutine(DisablerHelper());
        }

        private void AnimComponentDisabler()
        {
            AnimDisablerEnum = StartCoroutine(AnimDisabler());
        }

        private IEnumerator AnimDisabler()
        {
            // A realtime wait, so the delay still elapses when Time.timeScale is 0.
            yield return new WaitForSecondsRealtime(_animTime);
            _anim.enabled = false;
        }
        
        private IEnumerator DisablerHelper()
        {
            yield return new WaitForSecondsRealtime(_animTime);
            _screen.SetActive(false);
        }
    }
}
