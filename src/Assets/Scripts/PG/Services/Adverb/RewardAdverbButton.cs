/*
 * Base for a button that, once clicked, asks Advertisements to show a rewarded video and passes
 * the callback's bool to GetReward. Subclasses override GetReward to grant something, or ShowAd to
 * change the request.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.PG.Services.Adverb
{
    public abstract class RewardAdverbButton : MonoBehaviour
    {
        [SerializeField] private Button _adButton;

        protected Button Btn => _adButton;

        private void Start()
        {
            // The listener is added in Start, so _adButton must be assigned in the inspector
            // before Start runs.
            Btn.onClick.AddListener(ShowAd);
        }

        public virtual void ShowAd()
        {
            Advertisements.Instance.ShowRewardedVideo(GetReward);
        }

        protected virtual void GetReward(bool isShowned)
        {
        }
    }
}
