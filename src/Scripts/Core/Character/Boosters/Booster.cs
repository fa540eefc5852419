/*
 * Base asset for purchasable boosters: it holds display data, a price and a duration mode, and
 * turns activation into subclass hooks. Buy checks CanBuy, then adds one booster to the player's
 * stored booster data and deducts the price from gold. Activate runs OnActivation. For Temporal
 * boosters only, it also passes itself and Duration to the runner's DeactivateBoosterByTime.
 * OneTime boosters are not scheduled for deactivation here.
 */
using Synovik.Meta;
using Synovik.Meta.Data;
using PG.LanguageSystem;
using UnityEngine;
using UnityEngine.Serialization;

namespace Synovik.Core.Character.Boosters
{
    public abstract class Booster : ScriptableObject, IHasMetaID
    {
        #region basic info

        [SerializeField] private int ID;
        [SerializeField] private LanguageData _name;
        [SerializeField] private LanguageData _description;
        
        [SerializeField] private Sprite avatar;

        #endregion

        #region duration type

        public enum DurationType { OneTime, Temporal }
        
        [SerializeField] private DurationType durationType;
        /// <summary>
        /// Read only when durationType is Temporal.
        /// </summary>
        [SerializeField] private float duration;
        
        #endregion

        #region metagame

        [SerializeField] private int price;

        #endregion
        
        #region properties

        public int InfoID => ID;
        
        public LanguageData Name => _name;
        
        public string Description => _description.CurrentText;

        public Sprite Avatar => avatar;

        public DurationType DurationLogic => durationType;
        public float Duration => duration;

        public int Price => price;
        
        #endregion
        
        #region metagame buying

        /// <summary>
        /// False whenever no PlayerDataManager instance exists, which makes Buy do nothing. Gold
        /// exactly equal to the price is enough.
        /// </summary>
        public bool CanBuy => PlayerDataManager.IsInstantiated && PlayerDataManager.Instance.Gold >= Price;

        public void Buy()
        {
            if (!CanBuy)
                return;

            if (PlayerDataManager.IsInstantiated)
            {
                PlayerDataManager.Instance.BoosterData.AddBooster(this,1); //add boost to unused info
                // Gold is deducted after the booster is added; for example, Gold 100 and Price 40
                // leave 60.
                PlayerDataManager.Instance.Gold -= Price;
            }
        }

        #endregion
        
        #region booster activity
        protected abstract void OnActivation();
        protected abstract void OnDeactivation();
        
        public void Activate(RunnerCharacter runner)
        {
            OnActivation();
            if (durationType == DurationType.Temporal)
            {
                runner.DeactivateBoosterByTime(this, duration);
            }
        }

        public void Deactivate(RunnerCharacter runner)
        {
            // The runner argument is not used; deactivation only runs the subclass hook.
            OnDeactivation();
        }

        #endregion
        
    }
}
