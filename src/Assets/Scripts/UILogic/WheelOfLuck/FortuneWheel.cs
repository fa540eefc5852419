/*
 * Runs a lottery wheel screen where a roll is paid for either by watching a rewarded ad or with
 * diamonds. The shop's lottery picks the reward before any animation, and a coroutine then spins
 * the wheel through an accelerating phase and a decelerating phase computed so it stops on that
 * reward's slot, lights its highlighter and grants it. While spinning, _lock blocks further rolls;
 * Hide stops the spin and grants any pending reward at once. UpdateUI, Fade and UnFade set the
 * buttons' sprite, alpha and interactivity from the lottery's availability flags, and a
 * once-per-second timer shows the ad cooldown or a prompt.
 */
using System;
using System.Collections;
using Synovik.Meta.Chests;
using Synovik.Meta.Data;
using Synovik.Meta.Economics;
using PG.LanguageSystem;
using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace UILogic
{
    public class FortuneWheel : ScreenLogicExtension
    {
        [Header("Screen data")]
        [SerializeField] private Button _spinButton;
        [SerializeField] private Button _crystalsSpin;
        [SerializeField] private TMPro.TextMeshProUGUI _spinPrice;
        [SerializeField] private RectTransform _wheel;
        [SerializeField] private Shop _shop;
        /// <summary>
        /// Indexed by reward Id; each spin turns off the previous slot's highlighter and turns on
        /// the new one.
        /// </summary>
        [SerializeField] private GameObject[] _highlighters;

        [Header("Spin setup")]
        [SerializeField] private float _accelerationTime = 5;
        [SerializeField] private float _decelerationTime = 5;
        [SerializeField] private float _acceleration = 100;
        [Header("Fade/Unfade")]
        [SerializeField] private GameObject _wheelFade;
        [SerializeField] private GameObject _wheelParticles;
        [SerializeField] private TMPro.TextMeshProUGUI _header;
        [SerializeField] private LotteryButtonFadeoutData _adSpinButtonData;
        [SerializeField] private LotteryButtonFadeoutData _crystalsSpinButtonData;
        [SerializeField] private Sprite _activeBtn;
        [SerializeField] private Sprite _inactiveBtn;
        /// <summary>
        /// Alpha applied to buttons whose roll is unavailable.
        /// </summary>
        [SerializeField, Range(0.0f, 1.0f)] private float _buttonsFade = 0;

        [SerializeField] private LanguageData _tryUrLuck;
        
        /// <summary>
        /// True while WheelSpiner animates; every roll entry point returns early while it is set.
        /// </summary>
        private bool _lock;
        /// <summary>
        /// Reward already rolled but not yet granted; TryReceiveReward clears it so it is received
        /// at most once.
        /// </summary>
        private Reward _reward;

        [Serializable]
        private struct LotteryButtonFadeoutData {
            public UnityEngine.UI.Image BackgroundImage;
            public CanvasGroup Group;
            public void ApplyData(Sprite sprite, float fadeFactor)
            {
                BackgroundImage.sprite = sprite;
                Group.alpha = fadeFactor;
            }
        }
        
        private int _prevRewardId = 0;
        
        public override void Init(UIScreen screen)
        {
            // Falls back to a scene search when no shop was assigned in the inspector.
            if (_shop == null) 
                _shop = FindObjectOfType<Synovik.Meta.Economics.Shop>();
            
            base.Init(screen);
            _spinButton.onClick.AddListener(Spin);
            _crystalsSpin.onClick.AddListener(SpindDiamonds);
        }

        public override void Show()
        {
            // Runs AdTimer right away and then every second until Hide cancels it.
            InvokeRepeating(nameof(AdTimer), 0, 1);
            UpdateUI();
        }

        public override void UpdateUI()
        {
            base.UpdateUI();
            // The wheel is faded only when neither roll type is available.
            if (_shop.Lottery.CanRollForDiamonds || _shop.Lottery.CanRollForAd)
            {
                UnFade();
            }
            else
            {
                Fade();
            }

            _spinPrice.text = _shop.Lottery.DiamondRollPrice.ToString();
        }

        public void Spin()
        {
            if (_lock)
            {
                return;
            }

            // Nothing happens when the ad roll is unavailable, and the roll itself runs only if
            // the ad callback reports success.
            if (_shop.Lottery.CanRollForAd)
            {
                Advertisements.Instance.ShowRewardedVideo(b =>
                {
                    if (b)
                    {
                        AdRoll();
                    }
                });
            }
        }

        public void AdRoll()
        {
            if (_lock)
            {
                return;
            }

            // Rolling first means the button styling below reflects availability after this roll.
            _reward = _shop.Lottery.RollForAd();
            if (_shop.Lottery.CanRollForAd) {
                _adSpinButtonData.ApplyData(_activeBtn, 1);
            }
            else {
                _adSpinButtonData.ApplyData(_inactiveBtn, _buttonsFade);
            }
            StartCoroutine(nameof(WheelSpiner));
        }

        public void SpindDiamonds()
        {
            if (_lock || !_shop.Lottery.CanRollForDiamonds)
            {
                return;
            }
            _reward = _shop.Lottery.RollForDiamonds();
            // The button is disabled right away if this roll used up the diamond option.
            _crystalsSpin.interactable = _shop.Lottery.CanRollForDiamonds;
            StartCoroutine(nameof(WheelSpiner));
        }

        private IEnumerator WheelSpiner()
        {
            // A null reward ends the coroutine without animating or setting the lock.
            if (_reward == null)
            {
                yield break;
            }
            _highlighters[_prevRewardId].SetActive(false);
            // Slots are 36 degrees apart and one full turn is added; Id 3 gives 108 + 360 = 468.
            float _targetAngle = _reward.Id * 36 + 360;
            _prevRewardId = _reward.Id;
            _lock = true;
            // The acceleration phase starts from the wheel's current angle at 200 degrees per
            // second.
            float _time = 0f,
                x0 = _wheel.transform.rotation.eulerAngles.z % 360, 
                v0 = 200f;
            
            
            while (_time <= _accelerationTime)
            {
                _wheel.transform.rotation = Quaternion.Euler(0, 0, Xt(_time, x0, v0, _acceleration));
                _time += Time.deltaTime;
                yield return null;
            }
            _time = 0f;
            v0 = _accelerationTime * _acceleration;
            float _deceleration = -v0 / _decelerationTime;
            // Starting angle is chosen so the decelerating path ends on the target. Example: times
            // 5 and acceleration 100 give v0 500 and deceleration -100; distance Xt(5,0,500,-100)
            // = 1250, 1250 % 360 = 170, x0 = (468 - 170) % 360 = 298, and 298 + 1250 = 1548, which
            // is 108 modulo 360, slot 3. The extra 360 in the target keeps x0 from going negative.
            x0 = (_targetAngle - Xt(_decelerationTime, 0, v0, _deceleration) % 360) % 360;
            while (_time <= _decelerationTime)
            {
                _wheel.transform.rotation = Quaternion.Euler(0, 0, Xt(_time, x0, v0, _deceleration) % 360);
                _time += Time.deltaTime;
                yield return null;
            }
            // Lights the winning slot only after the wheel has stopped, then grants the reward and
            // restyles the buttons before unlocking.
            _highlighters[_prevRewardId].SetActive(true);
            TryReceiveReward();
            
            UpdateUI();
            _lock = false;
        }

        private float Xt(float t, float x0, float v0, float a)
        {
            // Angle under constant acceleration: x0 + v0·t + a·t²/2.
            return x0 + v0 * t + a * t * t / 2;
        }

        public override void Hide()
        {
            // Stopping by name matches the coroutines started by name; an interrupted spin still
            // grants its reward and releases the lock.
            StopCoroutine(nameof(WheelSpiner));
            TryReceiveReward();
            CancelInvoke(nameof(AdTimer));
            _lock = false;
            base.Hide();
        }

        private void TryReceiveReward()
        {
            if (_reward == null)
            {
                return;
            }

            _reward.Recieve();
            _reward = null;
        }

        private void AdTimer()
        {
            if (!_shop.Lottery.CanRollForAd)
            {
                // Wait time is treated as seconds and shown as hh:mm:ss; with this format the days
                // part of the TimeSpan is not shown.
                _header.text = TimeSpan.FromSeconds(_shop.Lottery.AdRollWaitTime).ToString("hh\\:mm\\:ss");
            }
            else {
                _header.text = _tryUrLuck.CurrentText;
            }
        }

        private void Fade()
        {
            _wheelFade.SetActive(true);
            _wheelParticles.SetActive(false);
            // Both buttons get the inactive sprite and fade and are disabled together.
            _adSpinButtonData.ApplyData(_inactiveBtn, _buttonsFade);
            _crystalsSpinButtonData.ApplyData(_inactiveBtn, _buttonsFade);
            _spinButton.interactable = false;
            _crystalsSpin.interactable = false;
        }

        private void UnFade()
        {
            _wheelFade.SetActive(false);
            _wheelParticles.SetActive(true);
            // Each button is styled and enabled on its own availability flag.
            if (_shop.Lottery.CanRollForAd) {
                _adSpinButtonData.ApplyData(_activeBtn, 1);
            }
            else {
                _adSpinButtonData.ApplyData(_inactiveBtn, _buttonsFade);
            }
            if (_shop.Lottery.CanRollForDiamonds) {
                _crystalsSpinButtonData.ApplyData(_activeBtn, 1);
            }
            else {
                _crystalsSpinButtonData.ApplyData(_inactiveBtn, _buttonsFade);
            }
            _spinButton.interactable = _shop.Lottery.CanRollForAd;
            _crystalsSpin.interactable = _shop.Lottery.CanRollForDiamonds;
            
        }
    }
}
