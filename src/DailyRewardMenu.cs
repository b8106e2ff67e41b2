using UnityEngine;

public class DailyRewardMenu : PopUpDialogBoxMenu<DailyRewardMenu>
{
	private const string LastRewardDayKey = "LastDailyRewardDay";
	/// <summary>
	/// Coins one collect grants.
	/// </summary>
	public int RewardCoin = 50;
	[HideInInspector]
	public bool VideoAdsActive;
	private int Day;

	/// <summary>
	/// True when today's reward (by the server's Unix time) was not collected yet.
	/// </summary>
	public bool DailyRewardExist(double ts)
	{
		Day = (int)(ts / 86400);
		return StorageManager.Load(LastRewardDayKey, -1) != Day;
	}

	/// <summary>
	/// Grants the day's coins once, then closes.
	/// </summary>
	public void OnCollectClick()
	{
		if (StorageManager.Load(LastRewardDayKey, -1) == Day)
			return;
		StorageManager.Save(LastRewardDayKey, Day);
		SoomlaAccess.SetCoin(RewardCoin, true, true, true);
		CloseMenu(null, true);
		Answer(true);
	}

	/// <summary>
	/// Closing the reward popup by any path unlocks back and cancel again.
	/// </summary>
	private void OnDisable()
	{
		LockCancelAndBack = false;
	}
}
