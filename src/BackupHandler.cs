using UnityEngine;

/// <summary>
/// Server backup of the profile: upload (registered users only), restore on sign-in or recovery,
/// and logout.
/// </summary>
public static class BackupHandler
{
    public static void SendBackup()
    {
        if (GameManager.Profile.NewOnline.IsRegister)
            ProfileAPI.SendBackupRequest(StorageManager.ToJson(GameManager.Profile));
    }

    /// <summary>
    /// Replaces the profile with the response's backup (when it has one), saves it, and stores the
    /// response as the registered account.
    /// </summary>
    public static void RestoreAccount(UserInfoResponseModel response)
    {
        if (!string.IsNullOrEmpty(response.backup))
        {
            GameManager.Profile = StorageManager.FromJson<Profile>(response.backup);
            GameManager.SaveWholeProfile();
        }
        ProfileAPI.OnRegister(response, false);
        Linker.Link.Coin.OnCoinValueChange(0, GameManager.Profile.Wallet.Coin);
        PlayerPrefs.Save();
        Linker.Link.DialogBox.Show("اطلاعات شما با موفقیت بازیابی شد.".faConvert());
    }

    /// <summary>
    /// Forgets the registered account (its token); the next request registers again.
    /// </summary>
    public static void LogOut(string from)
    {
        GameManager.Profile.NewOnline = new UserInfoResponseModel();
        ProfileHelper.SaveNewOnline();
        PlayerPrefs.Save();
    }
}
