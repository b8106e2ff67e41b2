/*
 * Holds the handlers that UI buttons call. These enter the map or Plus mode through the cloud
 * transition, open the shop, toggle the settings panel, flip the music and sound mutes, and
 * confirm quitting. Shop and settings presses are ignored once LevelManager reports the level
 * finished. SettingOn records which settings clip played last, so each press alternates between
 * the SettingOn and SettingOff clips.
 */
using UnityEngine;

public class UiBtnHandler : MonoBehaviour
{
    public Animation Setting;

    private bool SettingOn;

    public void Play()
    {
        Linker.Link.CloudHandel.MapEnter = true;
        Linker.Link.CloudHandel.CloseCloud();
    }
    public void MakeSureExitDuringGame()
    {
        Linker.Link.LevelMg.AnimationAnduiHandler.abandon.popUp();
    }
    public void VictoryExitGame()
    {

    }

    public void PlayPriderelPlus()
    {
        Menu<AmirzaPlusMainMenu>.Instance.PlayIntro = true;
        Linker.Link.CloudHandel.PlusEnter = true;
        Linker.Link.CloudHandel.CloseCloud();
    }

    public void ShopBtn()
    {
        if (Menu<LevelManager>.Instance.LevelFinished)
            return;
        ShopMenu.Show();
        // Called after Show so the pop-up animation runs on the menu just shown.
        ShopMenu.Instance.PopUpShopMenu();
        SoundManager.Manager.PlaySound(SoundEnum.Click);
    }

    public void SettingBtn()
    {
        if (Menu<LevelManager>.Instance.LevelFinished)
            return;
        if (!SettingOn)
        {
            OnSetting();
        }
        else
        {
            OffSetting();
        }
        SoundManager.Manager.PlaySound(SoundEnum.Click);
    }

    private void OnSetting()
    {
        Setting.Play("SettingOn");
        SettingOn = true;
    }

    /// <summary>
    /// Public because TopBarHandler closes the settings panel through it.
    /// </summary>
    public void OffSetting()
    {
        Setting.Play("SettingOff");
        SettingOn = false;
    }

    public void BackSettingBtn()
    {
        OffSetting();
        // Closes the settings animation before passing the back press on to MenuManager.
        MenuManager.Instance.BackPress();
    }

    public void MusicSettingBtn()
    {
        // Flips the music mute: unmuted becomes muted, muted becomes unmuted.
        if (!SoundManager.Manager.MusicCurrentMuteState)
        {
            SoundManager.Manager.SetMute(PrefsEnum.Music, true);
        }
        else
        {
            SoundManager.Manager.SetMute(PrefsEnum.Music, false);
        }
    }

    public void SoundSettingBtn()
    {
        // Flips the sound-effects mute the same way as the music.
        if (!SoundManager.Manager.SoundCurrentMuteState)
        {
            SoundManager.Manager.SetMute(PrefsEnum.Sound, true);
        }
        else
        {
            SoundManager.Manager.SetMute(PrefsEnum.Sound, false);
        }
    }

    public void ClickSound()
    {
        SoundManager.Manager.PlaySound(SoundEnum.Click);
    }

    public void QuiteGame()
    {
        // Opens a confirm dialog; only a true answer quits the application.
        Linker.Link.DialogBox.Show(Fa.faConvert("آیا قصد خروج از بازی را دارید؟"), DialogBoxTypeEnum.Confirm,
            (state) =>
            {
                if (state)
                {
                    Application.Quit();
                }

            });
        // Runs as soon as the dialog is shown, whether or not the player confirms.
        BackupHandler.SendBackup();
    }

    public string GetGiftTxt(int value)
    {
        // The number goes after the converted text, e.g. 50 adds "50" at the end.
        return Fa.faConvert("سکه دریافت شد ") + value;
    }
}
