/*
 * Shows a model and switches on as many of its parts as the shop's daily prize counter. Showing
 * and hiding are delayed with Invoke, and each call cancels the other's pending invoke, so a quick
 * toggle ends in the state that was requested last. All parts start hidden in Init.
 */
using Synovik.Meta.Data;
using UIC;
using UnityEngine;

namespace DefaultNamespace.DailyReward
{
    public class UITOPT : ScreenLogicExtension
    {
        [SerializeField] private GameObject _model;
        [SerializeField] private GameObject[] Parts;
        [SerializeField] private DailyRewardController _controller;

        [SerializeField] private float _showDelay = 0.1f;
        [SerializeField] private float _hideDelay = 0.1f;

        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            if (_controller == null)
                _controller = FindObjectOfType<DailyRewardController>();
            if (_controller == null)
                DebugMsg("NULL controller");
            for (var a = 0; a < Parts.Length; a++)
            {
                Parts[a].SetActive(false);
            }
        }

        public override void Show()
        {
            _model.gameObject.SetActive(false);
            // Cancelling the pending hide stops a late HideTORT from switching off a model that
            // has just been shown again.
            CancelInvoke(nameof(HideTORT));
            Invoke(nameof(ShowTOPT), _showDelay);
            base.Show();
        }

        public override void Hide()
        {
            CancelInvoke(nameof(ShowTOPT));
            Invoke(nameof(HideTORT), _hideDelay);
            base.Hide();
        }

        private void ShowTOPT()
        {
            _model.gameObject.SetActive(true);
            // A counter value of n turns on the first n parts, so 3 enables Parts[0] to Parts[2].
            // Later parts stay off, because Init and HideTORT switch every part off.
            for (var a = 0; a < ManagerSingleton<ShopDataManager>.Instance.CurrentDailyPrizeCounter; a++)
            {
                Parts[a].SetActive(true);
            }
        }

        private void HideTORT()
        {
            foreach (var c in Parts)
            {
                c.SetActive(false);
            }

            _model.SetActive(false);
        }
    }
}
