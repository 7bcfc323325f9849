using System.Collections.Generic;
using UnityEngine;

namespace FluxCore.Adaptors
{
    /// <summary>
    /// Draws one reward out of a list, each reward as likely as its weight for the kind of draw asked,
    /// and remembers the index of the last one drawn.
    /// </summary>
    public class RandomRewardSelector<T>
    {
        private readonly List<IWeightedReward<T>> _rewards;

        public int lastSelected { get; private set; }

        public RandomRewardSelector(List<IWeightedReward<T>> rewards)
        {
            _rewards = rewards ?? new List<IWeightedReward<T>>();
            lastSelected = -1;
        }

        /// <returns>The index of the drawn reward, or -1 when no reward has a weight for this kind of draw.</returns>
        public int selectReward(T type)
        {
            int total = 0;
            for (int i = 0; i < _rewards.Count; i++)
            {
                total += GetWeight(_rewards[i], type);
            }

            if (total <= 0)
            {
                SingletonComponent<LogManager>.Instance.logError("No reward can be drawn for " + type, LogPriority.High, "RandomRewardSelector", "selectReward");
                lastSelected = -1;
                return lastSelected;
            }

            int pick = Random.Range(0, total);
            for (int i = 0; i < _rewards.Count; i++)
            {
                int weight = GetWeight(_rewards[i], type);
                if (pick < weight)
                {
                    lastSelected = i;
                    break;
                }
                pick -= weight;
            }
            return lastSelected;
        }

        private static int GetWeight(IWeightedReward<T> reward, T type)
        {
            int weight;
            if (reward == null || reward.weights == null || !reward.weights.TryGetValue(type, out weight))
            {
                return 0;
            }
            return Mathf.Max(0, weight);
        }
    }
}
