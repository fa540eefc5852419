/*
 * Screen extension that shows the player's gold and diamonds in two optional text labels, either
 * in full or abbreviated. Init subscribes UpdateUI to the player data manager's currency-changed
 * event so the labels refresh on each change, and OnDestroy removes that subscription. The static
 * Shorten helpers format an int into the compact K/M form and can be used on their own.
 */
using Synovik.Meta.Data;
using TMPro;
using UIC;
using UnityEngine;

namespace UILogic
{
    public class UICurrencyPanel : ScreenLogicExtension
    {
        [SerializeField] private TextMeshProUGUI Coins;
        [SerializeField] private TextMeshProUGUI Diamonds;
        /// <summary>
        /// When true, both labels use the abbreviated K/M form.
        /// </summary>
        [SerializeField] private bool _shorten;

        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            ManagerSingleton<PlayerDataManager>.Instance.CurrencyChanged += UpdateUI;
        }

        private void OnDestroy() => ManagerSingleton<PlayerDataManager>.Instance.CurrencyChanged -= UpdateUI;

        public override void UpdateUI()
        {
            if (Coins != null)
            {
                Coins.text = Shorten(ManagerSingleton<PlayerDataManager>.Instance.Gold, _shorten);
            }

            if (Diamonds != null)
            {
                Diamonds.text = Shorten(ManagerSingleton<PlayerDataManager>.Instance.Diamonds, _shorten);
            }
        }

        /// <summary>
        /// Shorten number to 1.2K style
        /// </summary>
        public static string Shorten(int amount, bool shorten)
        {
            if (shorten)
            {
                return Shorten(amount);
            }

            return amount.ToString();
        }

        /// <summary>
        /// Shorten number to 1.2K style
        /// </summary>
        public static string Shorten(int amount)
        {
            // Example: 1250 gives "1" plus ".2" plus "K", so "1.2K"; 1050 has a zero hundreds
            // digit and gives "1K".
            if (amount >= 1000 && amount < 10000)
            {
                string result = (amount / 1000).ToString();
                if (amount % 1000 / 100 > 0)
                {
                    result += $".{amount % 1000 / 100}";
                }

                result += "K";
                return result;
            }
            // Lower digits are dropped, not rounded: 12,999 gives "12K".
            if (amount >= 10000 && amount < 1000000)
            {
                return $"{amount / 1000}K";
            }
            // Same truncation: 2,750,000 gives "2M".
            if (amount >= 1000000)
            {
                return $"{amount / 1000000}M";
            }

            // Values under 1000, negatives included, are printed unchanged.
            return amount.ToString();
        }
    }
}
