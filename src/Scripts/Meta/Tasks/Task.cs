/*
 * Tracks a multi-level achievement whose progress is the source's current value minus a starting
 * baseline. Each level has a target and prize; ReceiveReward pays the current level's prize when
 * its target is met, marks it taken, advances the level and raises OnAchievementUpdate. Level,
 * baseline, taken flags and progressDiff are serialized by name.
 */
using System;
using System.Runtime.Serialization;
using Synovik.Meta.Equipment;
using Synovik.Meta.Data;
using PG.StandardExtensions;

namespace Synovik.Meta.Tasks
{
    [Serializable]
    public abstract class Task : ISerializable
    {
        protected TaskInfo _taskData;
        protected readonly int startingValue;
        protected int progressDiff;
        protected bool[] rewardTaken;
        public int CurrentLevel { get; protected set; }
        /// <summary>
        /// CurrentLevel equals MaxLevel once every level is claimed; Target then reports -1 while
        /// LastTarget keeps the final level's target.
        /// </summary>
        public int MaxLevel => _taskData.PerLevelData.Length; 
        public int Target =>
            CurrentLevel != MaxLevel ? _taskData.TaskData(CurrentLevel).Target : -1;
        public int LastTarget =>
            CurrentLevel != MaxLevel ? _taskData.TaskData(CurrentLevel).Target : _taskData.TaskData(MaxLevel - 1).Target;

        /// <summary>
        /// Prize of the lowest level not yet taken, or 0 when every level is taken.
        /// </summary>
        public int Reward
        {
            get
            {
                for (int i = 0; i < rewardTaken.Length; i++)
                    if (!rewardTaken[i]) return _taskData.TaskData(i).Prize;

                return 0;
            }
        }

        /// <summary>
        /// Example: source at 30, baseline 20 and target 10 give progress 10, so the unclaimed
        /// level is payable; past the last level this is always false.
        /// </summary>
        public bool IsHasReward => CurrentLevel != MaxLevel && !rewardTaken[CurrentLevel] && !(TaskProgress < Target);

        public virtual int TaskProgress => _taskData.CurrentProgress() - startingValue;
        public event Action OnAchievementUpdate;

        public Task(TaskInfo data, int startingValue)
        {
            _taskData = data;
            rewardTaken = new bool[data.PerLevelData.Length];
            CurrentLevel = 0;
            this.startingValue = startingValue;
        }

        public void ReceiveReward()
        {
            if (IsHasReward)
            {
                switch (_taskData.PrizeCurrency)
                {
                    case TaskInfo.PrizeType.Gold:
                        ManagerSingleton<PlayerDataManager>.Instance.Gold += _taskData.TaskData(CurrentLevel).Prize;
                        break;
                    case TaskInfo.PrizeType.Diamonds:
                        ManagerSingleton<PlayerDataManager>.Instance.Diamonds += _taskData.TaskData(CurrentLevel).Prize;
                        break;
                    case TaskInfo.PrizeType.Skin:
                        // The Skin case uses the Reward value as an equipment key and only adds
                        // equipment that has not already been bought.
                        var equipment = MetaEntityManager.Instance.EquipmentData[Reward];
                        if (!equipment.HasBeenBought)
                        {
                            ManagerSingleton<PlayerDataManager>.Instance.EquipmentData.AddEquipment(equipment);
                        }

                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                // Target is read before the increment, so progressDiff accumulates the claimed
                // level's target.
                progressDiff += Target;
                rewardTaken[CurrentLevel] = true;
                CurrentLevel++;

                OnAchievementUpdate?.Invoke();
            }
        }

        protected Task(SerializationInfo info, StreamingContext context)
        {
            CurrentLevel = info.GetInt32("CurrentLevel", 0);
            startingValue = info.GetInt32("StartingValue", 0);
            rewardTaken = info.GetValue("RewardTaken", new bool[5]);
            progressDiff = info.GetInt32("ProgressDiff", 0);
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Keys must match those read by the deserializing constructor.
            info.AddValue("CurrentLevel", CurrentLevel);
            info.AddValue("StartingValue", startingValue);
            info.AddValue("RewardTaken", rewardTaken);
            info.AddValue("ProgressDiff", progressDiff);
        }
    }
}
