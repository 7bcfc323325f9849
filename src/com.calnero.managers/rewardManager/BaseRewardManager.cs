using System.Collections;
using System.Collections.Generic;
using FluxCore;

namespace com.calnero.managers.rewardManager
{
    /// <summary>
    /// Gives rewards to the player through the manager that owns each reward's type (the subclass's OnGiveReward).
    /// A reward is committed when it is earned: it is given at once, or, while the manager owning its type is not
    /// ready yet, as soon as that manager is. The screen that shows it (a drop reaching its ribbon, a popup closed)
    /// then submits it; a reward submitted that is not committed (never, or already submitted) gives nothing.
    /// </summary>
    public abstract class BaseRewardManager<T> : BaseManager<T> where T : BaseRewardManager<T>
    {
        private readonly List<RewardData> committedRewards = new List<RewardData>();
        private readonly List<WaitingReward> waitingRewards = new List<WaitingReward>();

        private class WaitingReward
        {
            public RewardData reward;
            public int reasonId;
            public int reasonItemId;
        }

        /// <summary>
        /// Whether the manager owning rewards of this type is ready to take them.
        /// </summary>
        public abstract bool CanGiveType(int type);

        /// <summary>
        /// Whether what the reward names exists (an item id in its collection…).
        /// </summary>
        public abstract bool IsValidReward(RewardData reward);

        protected abstract bool OnGiveReward(RewardData reward, int reasonId, int reasonItemId = 0);

        protected abstract bool OnRollbackReward(RewardData reward, int reasonId, int reasonItemId = 0);

        protected override IEnumerator InitializeManager()
        {
            SetManagerReady();
            yield break;
        }

        /// <summary>
        /// A reward has a type and gives a positive amount.
        /// </summary>
        public bool CheckRewardData(RewardData reward)
        {
            if (reward == null)
            {
                SingletonComponent<LogManager>.Instance.logError("Reward is null", LogPriority.HIGH, typeof(T).Name, "CheckRewardData");
                return false;
            }
            if (reward.Type <= 0 || reward.Value <= 0)
            {
                SingletonComponent<LogManager>.Instance.logError("Invalid reward: type " + reward.Type + ", sub type " + reward.SubType + ", value " + reward.Value, LogPriority.HIGH, typeof(T).Name, "CheckRewardData");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gives the reward to the player now (or when the manager owning its type becomes ready) and keeps it until
        /// the screen showing it submits it. With validate, a reward naming nothing that exists is refused.
        /// </summary>
        public bool CommitReward(RewardData reward, int reasonId, int reasonItemId = 0, bool validate = false)
        {
            if (!CheckRewardData(reward))
            {
                return false;
            }
            if (validate && !IsValidReward(reward))
            {
                SingletonComponent<LogManager>.Instance.logError("Reward names nothing that exists: type " + reward.Type + ", sub type " + reward.SubType, LogPriority.HIGH, typeof(T).Name, "CommitReward");
                return false;
            }

            committedRewards.Add(reward);
            if (CanGiveType(reward.Type))
            {
                return OnGiveReward(reward, reasonId, reasonItemId);
            }

            waitingRewards.Add(new WaitingReward { reward = reward, reasonId = reasonId, reasonItemId = reasonItemId });
            SingletonComponent<LogManager>.Instance.log("Reward of type " + reward.Type + " waits for its manager", LogPriority.Low, typeof(T).Name, "CommitReward");
            return true;
        }

        public void CommitRewards(IEnumerable<RewardData> rewards, int reasonId = 0, int reasonItemId = 0)
        {
            if (rewards == null)
            {
                return;
            }
            foreach (RewardData reward in rewards)
            {
                CommitReward(reward, reasonId, reasonItemId);
            }
        }

        /// <summary>
        /// The reward has been shown to the player: it was given when it was committed, so it is only taken off the
        /// committed rewards. A reward not committed (or submitted twice) is not given.
        /// </summary>
        public bool SubmitReward(RewardData reward, int reasonId = 0, int reasonItemId = 0)
        {
            if (committedRewards.Remove(reward))
            {
                return true;
            }
            SingletonComponent<LogManager>.Instance.logWarning("Reward of type " + (reward != null ? reward.Type : 0) + " submitted without being committed", LogPriority.Low, typeof(T).Name, "SubmitReward");
            return false;
        }

        protected virtual void Update()
        {
            for (int i = 0; i < waitingRewards.Count; i++)
            {
                WaitingReward waiting = waitingRewards[i];
                if (CanGiveType(waiting.reward.Type))
                {
                    waitingRewards.RemoveAt(i--);
                    OnGiveReward(waiting.reward, waiting.reasonId, waiting.reasonItemId);
                }
            }
        }
    }
}
