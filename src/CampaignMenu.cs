/*
 * Shows a campaign result popup with a title, a message, the player's score and an optional share
 * button. Init stores the score for later use by OnShareScoreClick. That method shares a picture
 * with a message containing the score and the game page link.
 */
using TapsellPlusSDK;
using UnityEngine;
using UnityEngine.UI;

public class CampaignMenu : PopUpDialogBoxMenu<CampaignMenu>
{
    public Text TitleLabel;
    public Text MsgLabel;
    public Text ScoreLabel;
    public GameObject ShareScoreBtn;
    int CurScore;

    public void ForceClose()
    {
        // Closes the shared singleton Instance, not necessarily this component.
        Instance.CloseMenu(null, true);
    }


    public void Init(string title, string msg, int fontSize, int score)
    {
        this.CurScore = score;
        TitleLabel.text = Fa.faConvert(title);
        MsgLabel.text = Fa.FaConvertWithLine(msg);
        MsgLabel.fontSize = fontSize;
        // The score is inserted into the format string after Fa.faConvert has converted it.
        ScoreLabel.text = string.Format(Fa.faConvert("امتیاز شما{0} :"), score);
        // Sharing is offered only for a positive score and a registered online profile.
        ShareScoreBtn.SetActive(score > 0 && GameManager.Profile.NewOnline.IsRegister);
        // The row's left padding depends on whether the share button is shown: -141 without it and
        // -229 with it, which shifts the score row.
        if (!ShareScoreBtn.activeSelf)
        {
            var lay = ScoreLabel.transform.parent.GetComponent<HorizontalLayoutGroup>();
            lay.padding = new RectOffset(-141, 0, 0, 0);

        }
        else {
            var lay = ScoreLabel.transform.parent.GetComponent<HorizontalLayoutGroup>();
            lay.padding = new RectOffset(-229, 0, 0, 0);
        }
    }

    public void OnShareScoreClick()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("camp:shareScore:v" + Application.version);
        var msg = string.Format("من دارم تو مسابقه آمیرزا" +
            " شرکت میکنم. الان امتیازم {0} هست. اگر تو هم میخوای تو این مسابقه شرکت" +
            " کنی و جایزه بگیری، از طریق لینک زیر بیا و جایزه ببر\n{1}", CurScore, GiftMenu.GamePageUrl);

        IntentManager.SharePicture(Linker.Link.InviteMg.SharePic, SocialNetworkType.None, msg, null);
    }
}
