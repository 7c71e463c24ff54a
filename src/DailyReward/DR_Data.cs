using System;

namespace DailyReward {
	// The daily reward calendar as read from JSON.
	[Serializable]
	public class DR_Data {
		public DR_Item[] dailyRewards;
	}

	// One reward on a day of the year; a big prize is the reward of the week that day falls in.
	[Serializable]
	public class DR_Item {
		public bool bigPrize;
		public int month;
		public int day;
		public DR_Reward_Type type;
		public int amount;
	}

	public class DR_Week {
		public DR_Item[] days;
		public int weekOfYear;
		public DR_Item bigPrize;
	}

	public enum DR_Reward_Type {
		Coin,
		Magnet,
		Griffin,
		Shield
	}

	public enum DailyRewardTaken {
		NotTaken = 0,
		Video,
		Taken
	}
}
