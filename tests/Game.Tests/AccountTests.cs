// Start and account.
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class AccountTests : GameTest
{
    /// <summary>
    /// Walks the first-run path (onboarding, account check, invitation refused) and sets a level,
    /// the music toggle and coins. It then restarts without wiping data and checks that all of
    /// these were kept and that the game opens straight on MainMenu.
    /// </summary>
    [Fact]
    public void FirstStartThenLaterStartKeepsProfile()
    {
        Start();
        // The first start makes exactly one init call to the server.
        Assert.Equal(1, Hits("/users/app/init"));
        Assert.IsType<Onboarding>(Top);
        var ob = Get<Onboarding>();
        // On the first onboarding page the skip button is hidden and the first navbar dot is red.
        Assert.False(ob.SkipBtn.activeSelf);
        Assert.Equal(new Color(1, 0, 0), ob.Navbar[0].color);
        // Skip only becomes visible after two upward drags have moved through the onboarding
        // pages.
        Run("drag Assets.Swap 0 -100");
        Run("drag Assets.Swap 0 -100");
        Assert.True(ob.SkipBtn.activeSelf);
        Run("click Onboarding.OnSkipClick");
        Assert.IsType<EnteranceAccountCheckMenu>(Top);
        Run("click EnteranceAccountCheckMenu.OnNewPlayerClick");
        Assert.IsType<InvitionMenu>(Top);
        Run("click InvitionMenu.OnRejectClick");
        // LevelId is written straight onto the profile, so the restart checks that it is saved,
        // not how it was reached.
        GameManager.Profile.Game.LevelId = 3;
        Run("click UiBtnHandler.MusicSettingBtn");
        SoomlaAccess.SetCoin(145, true);
        // Restart keeps the data folder, unlike the tests that call Directory.Delete(Data), so the
        // saved profile is loaded.
        Restart();
        Assert.IsType<MainMenu>(Top);
        Assert.Equal(345, Coins);
        Assert.Equal(3, GameManager.Profile.Game.LevelId);
        Assert.True(SoundManager.Manager.MusicCurrentMuteState);
    }

    /// <summary>
    /// Each case writes an old-format save: a BinaryFormatter profile under one of two file names,
    /// or, for null, the profile's JSON as Base64 in PlayerPrefs. The game must still open on
    /// MainMenu with the old coins and level.
    /// </summary>
    [Theory]
    [InlineData("/UserProfile.dat")]
    [InlineData("/UserProfile.up")]
    [InlineData(null)]
    public void OldSaveIsRead(string file)
    {
        var old = new Profile();
        old.Wallet.Coin = 777;
        old.Game.LevelId = 4;
        // The setup action passed to Start writes the old save, so it is in place for the game's
        // first load.
        Start(() =>
        {
            if (file != null)
                using (var fs = File.Create(Application.persistentDataPath + file))
#pragma warning disable SYSLIB0011
                    new BinaryFormatter().Serialize(fs, old);
#pragma warning restore SYSLIB0011
            else
                PlayerPrefs.SetString(OldProfileHelper.ProfilePrefKey, Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(old))));
        });
        Assert.IsType<MainMenu>(Top);
        Assert.Equal(777, Coins);
        // The level is read back through StorageManager's encoded key, which shows the migration
        // stored it in the new format as the string "4".
        Assert.Equal("4", StorageManager.Decode(StorageManager.EnLevelId, null));
    }

    /// <summary>
    /// A first install gets an invite code; wiping Data then makes the next Start a new player, who
    /// enters a wrong code and then the real one.
    /// </summary>
    [Fact]
    public void InvitationCode()
    {
        Start();
        ProfileAPI.PreRegisterRequest("t");
        // Settle lets the pre-register request finish, so Users[0] has an invite code to read.
        SceneBuilder.Settle();
        string code = Server.Users[0].InviteCode;
        Directory.Delete(Data, true);
        Start();
        Run("click Onboarding.OnSkipClick");
        Run("click EnteranceAccountCheckMenu.OnNewPlayerClick");
        Run("click InvitionMenu.OnInviteClick");
        Assert.Equal(1, Hits("pre_register"));
        Run("type InvitionMenu.InvitionCode zzzzzz");
        Run("click InvitionMenu.OnInviteClick");
        Assert.Equal(Fa("کد وارد شده صحیح نیست"), Dialog);
        Run("click MessageMenu.OnNo");
        // The code is typed upper-cased, so the match must not depend on case.
        Run("type InvitionMenu.InvitionCode " + code.ToUpper());
        int before = Coins;
        Run("click InvitionMenu.OnInviteClick");
        Assert.EndsWith(Fa("سکه هدیه اضافه شد ") + " 100", Dialog);
        Assert.Equal(before + 100, Coins);
        Run("click MessageMenu.OnYes");
        Assert.IsType<MainMenu>(Top);
        // Back on MainMenu raises the quit dialog (see QuitUploadsBackup). Answering no stays in
        // the game, and by then NewOnlineProfile must be in storage.
        Run("back");
        Run("click MessageMenu.OnNo");
        Assert.True(StorageManager.HasKey(StorageManager.NewOnlineProfile));
    }

    /// <summary>
    /// Back from InvitionMenu returns to the account check instead of leaving the entry flow.
    /// </summary>
    [Fact]
    public void BackReturnsToAccountCheck()
    {
        Start();
        Run("click Onboarding.OnSkipClick");
        Run("click EnteranceAccountCheckMenu.OnNewPlayerClick");
        Run("back");
        Assert.IsType<EnteranceAccountCheckMenu>(Top);
    }

    /// <summary>
    /// Asking for the invite code registers the player as Users[0]. After LogOut, answering yes
    /// restores the server backup and its token. After a second LogOut, answering no creates a new
    /// server user instead.
    /// </summary>
    [Fact]
    public void RegisterThenRecoverOrReplace()
    {
        StartNew();
        Run("click ProfileMenu.InitAndShowMenu");
        Run("click ProfileMenu.GetInviteCodeBtnClick");
        Assert.Equal(Server.Users[0].InviteCode, Get<ProfileMenu>().InvitionCodeLabel.text);
        var saved = new Profile();
        saved.Wallet.Coin = 999;
        // The backup is placed on the server, so there is something to offer for recovery after
        // LogOut.
        Server.Users[0].Backup = StorageManager.ToJson(saved);
        BackupHandler.LogOut("test");
        Run("click ProfileMenu.GetInviteCodeBtnClick");
        Assert.Equal("اطلاعات قبلی بازی شما موجود>است.آیا مایل به بازیابی>آن هستید؟".FaConvertWithLine(), Dialog);
        Run("click MessageMenu.OnYes");
        Assert.Equal(999, Coins);
        Assert.Equal(Fa("اطلاعات شما با موفقیت بازیابی شد."), Dialog);
        Assert.Equal(Server.Users[0].Token, GameManager.Profile.NewOnline.token);
        Run("click MessageMenu.OnYes");
        BackupHandler.LogOut("test");
        Run("click ProfileMenu.GetInviteCodeBtnClick");
        Run("click MessageMenu.OnNo");
        // Declining recovery registers a second user rather than reusing Users[0], and the profile
        // adopts that user's token.
        Assert.Equal(2, Server.Users.Count);
        Assert.Equal(Server.Users[1].Token, GameManager.Profile.NewOnline.token);
    }

    /// <summary>
    /// With GAME_SERVER cleared, the request fails and the error dialog appears. GAME_SERVER is
    /// restored before yes, so the retry reaches the server and registration completes.
    /// </summary>
    [Fact]
    public void ErrorOffersRetry()
    {
        StartNew();
        Environment.SetEnvironmentVariable("GAME_SERVER", null);
        Run("click ProfileMenu.InitAndShowMenu");
        Run("click ProfileMenu.GetInviteCodeBtnClick");
        Assert.Equal(Fa("متاسفانه خطایی رخ داده است."), Dialog);
        Environment.SetEnvironmentVariable("GAME_SERVER", Server.Url);
        Run("click MessageMenu.OnYes");
        Assert.True(GameManager.Profile.NewOnline.IsRegister);
    }

    /// <summary>
    /// A wiped install signs in by email. The address is typed with a capital letter, yet it still
    /// matches the server's lowercase entry, and the mailed code restores the 4321-coin backup and
    /// the user's token.
    /// </summary>
    [Fact]
    public void EmailSignIn()
    {
        StartRegistered();
        var saved = new Profile();
        saved.Wallet.Coin = 4321;
        Server.Users[0].Backup = StorageManager.ToJson(saved);
        Server.Users[0].Email = "me@x.example";
        Directory.Delete(Data, true);
        Restart();
        Run("click Onboarding.OnSkipClick");
        Run("click EnteranceAccountCheckMenu.OnHaveAccountClick");
        Run("type InputMenu.Value Me@x.example");
        Run("click InputMenu.OnConfirm");
        Run("type InputMenu.Value " + Server.MailedCode("me@x.example"));
        Run("click InputMenu.OnConfirm");
        Assert.Equal(4321, Coins);
        Assert.Equal(Fa("اطلاعات شما با موفقیت بازیابی شد."), Dialog);
        Run("click MessageMenu.OnYes");
        Assert.IsType<MainMenu>(Top);
        Assert.Equal(Server.Users[0].Token, GameManager.Profile.NewOnline.token);
    }

    /// <summary>
    /// Linking an email goes through several steps. An empty field sends no request, and "bad@" is
    /// refused locally. A wrong code shows an error and stays on InputMenu. The mailed code then
    /// saves the email in lowercase, adds 100 coins and shows SubEmail.
    /// </summary>
    [Fact]
    public void LinkEmail()
    {
        StartRegistered();
        Run("click ProfileMenu.InitAndShowMenu");
        int requests = Server.Requests.Count;
        Run("click ProfileMenu.SendEmailBtn");
        // An unchanged request count shows that an empty email is rejected before anything is
        // sent.
        Assert.Equal(requests, Server.Requests.Count);
        Run("type ProfileMenu.EmailInput bad@");
        Run("click ProfileMenu.SendEmailBtn");
        Assert.Equal("لطفا ایمیل را به درستی وارد کنید.".FaConvertWithLine(), Dialog);
        Run("click MessageMenu.OnYes");
        Run("type ProfileMenu.EmailInput Me@x.example");
        Run("click ProfileMenu.SendEmailBtn");
        Assert.IsType<InputMenu>(Top);
        Run("type InputMenu.Value 1");
        Run("click InputMenu.OnConfirm");
        Assert.Equal("کد وارد شده صحیح نیست.لطفا>مجددا تلاش کنید".FaConvertWithLine(), Dialog);
        Run("click MessageMenu.OnYes");
        int before = Coins;
        Run("type InputMenu.Value " + Server.MailedCode("me@x.example"));
        Run("click InputMenu.OnConfirm");
        Assert.Equal("ایمیل شما با موفقیت ثبت شد.>100 سکه هدیه دریافت شد.".FaConvertWithLine(), Dialog);
        Assert.Equal(before + 100, Coins);
        Assert.Equal("me@x.example", Server.Users[0].Email);
        Assert.True(Get<ProfileMenu>().SubEmail.activeSelf);
    }

    /// <summary>
    /// A wiped install joins as a new player and tries to link the email Users[0] already holds.
    /// </summary>
    [Fact]
    public void UnregisteredIsRegisteredFirstAndUsedEmailRefused()
    {
        StartRegistered();
        Server.Users[0].Email = "b@x.example";
        Directory.Delete(Data, true);
        Restart();
        Run("click Onboarding.OnSkipClick");
        Run("click EnteranceAccountCheckMenu.OnNewPlayerClick");
        Run("click InvitionMenu.OnRejectClick");
        Run("click ProfileMenu.InitAndShowMenu");
        Run("type ProfileMenu.EmailInput b@x.example");
        Run("click ProfileMenu.SendEmailBtn");
        // The token of Users[1] shows that SendEmailBtn registered this player before the email
        // was refused.
        Assert.Equal(Server.Users[1].Token, GameManager.Profile.NewOnline.token);
        Assert.Equal("این ایمیل قبلا استفاده شده>لطفا ایمیل جدیدی وارد کنید".FaConvertWithLine(), Dialog);
    }

    /// <summary>
    /// Each gift code gives its own dialog and coin change. Codes that grant coins are submitted a
    /// second time, which must be refused without adding more coins.
    /// </summary>
    [Theory]
    [InlineData("welcome-100", " 100 سکه هدیه دریافت شد.", 100)]
    [InlineData("nowruz-500", "عیدتان مبارک!>۵۰۰ سکه هدیه دریافت شد.", 500)]
    [InlineData("old-50", "کد وارد شده مربوط به این نسخه>از بازی  نمی باشد.", 0)]
    [InlineData("nope", "کد وارد شده صحیح نیست.لطفا>مجددا تلاش کنید", 0)]
    public void GiftCode(string code, string text, int coins)
    {
        StartRegistered();
        Run("click ProfileMenu.InitAndShowMenu");
        Run("type ProfileMenu.GiftTokenInput " + code);
        int before = Coins;
        Run("click ProfileMenu.SubmitGiftToken");
        Assert.Equal(text.FaConvertWithLine(), Dialog);
        Assert.Equal(before + coins, Coins);
        // Refused codes stop here; only granting codes get the success title and the reuse check.
        if (coins == 0)
            return;
        Assert.Equal(Fa("تبریک"), Get<MessageMenu>().Title);
        Run("click MessageMenu.OnYes");
        Run("click ProfileMenu.SubmitGiftToken");
        Assert.Equal("کد وارد شده قبلا استفاده شده>است.".FaConvertWithLine(), Dialog);
        Assert.Equal(before + coins, Coins);
    }

    /// <summary>
    /// Same as the registration retry, but for a gift code: the retry after GAME_SERVER is restored
    /// grants welcome-100's 100 coins.
    /// </summary>
    [Fact]
    public void NoServerOffersRetry()
    {
        StartRegistered();
        Environment.SetEnvironmentVariable("GAME_SERVER", null);
        Run("click ProfileMenu.InitAndShowMenu");
        Run("type ProfileMenu.GiftTokenInput welcome-100");
        Run("click ProfileMenu.SubmitGiftToken");
        Assert.Equal(Fa("متاسفانه خطایی رخ داده است."), Dialog);
        Environment.SetEnvironmentVariable("GAME_SERVER", Server.Url);
        int before = Coins;
        Run("click MessageMenu.OnYes");
        Assert.Equal(before + 100, Coins);
    }

    /// <summary>
    /// The backup is already on the server when the quit dialog opens, and it holds the current
    /// coin count as "Coin":n. Yes then requests the quit.
    /// </summary>
    [Fact]
    public void QuitUploadsBackup()
    {
        StartRegistered();
        Run("back");
        Assert.Equal(Fa("آیا قصد خروج از بازی را دارید؟"), Dialog);
        Assert.Contains("\"Coin\":" + Coins, Server.Users[0].Backup);
        Run("click MessageMenu.OnYes");
        Assert.True(Application.QuitRequested);
    }

    /// <summary>
    /// Changing the server-side token makes the game's token mismatch. The upload made on back is
    /// then refused, and the game drops its registration.
    /// </summary>
    [Fact]
    public void ForbiddenUploadLogsOut()
    {
        StartRegistered();
        Server.Users[0].Token = "other";
        Run("back");
        Assert.False(GameManager.Profile.NewOnline.IsRegister);
    }
}
