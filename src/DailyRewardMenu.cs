public class DailyRewardMenu : PopUpDialogBoxMenu<DailyRewardMenu>
{
	/// <summary>
	/// Closing the reward popup by any path unlocks back and cancel again.
	/// </summary>
	private void OnDisable()
	{
		LockCancelAndBack = false;
	}
}
