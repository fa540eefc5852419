/*
 * A serializable inspector pair of a TextMeshPro label and a GameObject.
 */
using System;
using TMPro;
using UnityEngine;

namespace UILogic.Rewards
{
    [Serializable]
    public class RewardIndicatorEntry
    {
        public TextMeshProUGUI Text;
        public GameObject Go;
    }
}
