/*
 * Target and prize amount for one task level, returned by TaskInfo.TaskData(level).
 */
using System;
using UnityEngine;

namespace Synovik.Meta.Tasks
{
    [Serializable]
    public class TaskLevelData
    {
        [SerializeField] private int target;
        [SerializeField] private int prize;

        public int Target => target;
        public int Prize => prize;
    }
}
