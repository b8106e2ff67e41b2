/*
 * Shows the level-complete panel and handles its coin reward. PopupVictory picks the animator
 * state by whether the video-ad button is active, writes the level's Coin value into both labels
 * and clears AddedCoin. When IsLastLevel holds, CoinGetReward flies a coin particle to the coin
 * panel and credits the coins when the flight ends. BackFinishBtn credits them at once if that has
 * not yet happened, then returns to the map. While an ad runs, back is blocked until the ads
 * handler reports the video seen or rejected, which triggers the same return.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class VictoryPanel : MonoBehaviour
{
    public GameObject CoinGetParticle;
    public Transform CoinGetBasePos;
    public GameObject CoinParticleFinalPosition;

    public CoinsIngamePanel CoinPanel;
    public Text levelText;
    public ParticleSystem winParticle;

    public MapHandler MainMap;

    public GameObject RewardAssetForLatestLevelWin;
    public GameObject RepeatVictory;

    public Text CoinAmount;
    public Text CoinAmount2;

    bool AddedCoin;
    bool AdsRunning = false;

    public Animator VictoryAnimator;

    public void PopupVictory()
    {
        gameObject.SetActive(true);
        if (GetComponent<VideoAdsBtnHandler>().VideoAdsBt.gameObject.activeSelf)
        {
            VictoryAnimator.Play("VictoryPanelWithAd");
        }
        else
        {
            VictoryAnimator.Play("VictoryPanelNoAd");
        }

        AnimationFinishLevel();
        // For a level with Coin 25 both labels read "+25".
        CoinAmount.text = "+" + Linker.Link.LevelMg.CurLevel.Coin.ToString();
        CoinAmount2.text = "+" + Linker.Link.LevelMg.CurLevel.Coin.ToString();
        AddedCoin = false;
    }

    private void AnimationFinishLevel()
    {
        levelText.text = Linker.Link.InGameAnimCtrl.ThisLevelAmount;
        winParticle.Play();
        SoundManager.Manager.PlaySound(SoundEnum.FinishLevel);
        // Uses MapHandler's IsLastLevel, not this class's property of the same name.
        if (MainMap.IsLastLevel)
        {
            RewardAssetForLatestLevelWin.SetActive(true);
            RepeatVictory.SetActive(false);
        }
        else
        {
            RewardAssetForLatestLevelWin.SetActive(false);
            RepeatVictory.SetActive(true);
        }
    }

    public void CoinGetReward()
    {
        if (IsLastLevel)
        {
            CoinGetParticle.transform.position = CoinGetBasePos.transform.position;
            CoinGetParticle.transform.localScale = new Vector3(1f, 1f, 1f);
            CoinGetParticle.SetActive(true);
            // Grows to 1.2 over 0.7 s, then shrinks to 0.5 over 1 s, ending just before the 1.8 s
            // flight.
            CoinGetParticle.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.7f);
            CoinGetParticle.transform.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 1f).SetDelay(0.7f);
            // Id 2 lets BackFinishBtn kill the flight; coins are credited only if the move
            // completes.
            CoinGetParticle.transform.DOMove(CoinParticleFinalPosition.transform.position, 1.8f, false).SetEase(Ease.InExpo, 2).SetId(2).OnComplete(() =>
            {
                CoinPanel.AddCoin(Linker.Link.LevelMg.CurLevel.Coin);
                CoinGetParticle.SetActive(false);
                AddedCoin = true;
            });
        }
    }

    public void BackFinishBtn()
    {
        if (AdsRunning)
            return;

        // Killing the flight skips its OnComplete, so the check below credits coins exactly once
        // on either path.
        DOTween.Kill(2);
        if (!AddedCoin && IsLastLevel)
        {
            CoinPanel.QuicklyAdd(Linker.Link.LevelMg.CurLevel.Coin);
        }
        CoinGetParticle.SetActive(false);
        MapHandler.Show();
        MapHandler.Instance.wingame = true;
        MapHandler.Instance.InGameBack();
        gameObject.SetActive(false);
    }

    public bool IsLastLevel
    {
        get
        {
            // True only when the selected season and level both equal MainMapHandel's current
            // ones.
            return GameManager.SelectedSeasonDb.SeasonId == Linker.Link.MainMapHandel.CurrentSeason &&
                   GameManager.SelectedLevelId == Linker.Link.MainMapHandel.CurentLevel;
        }
    }

    void OnEnable()
    {
        // Subscribed only while enabled, so a hidden panel does not react to ad results.
        Linker.Link.VideoAdsHandler.OnRejectErr += OnVideoSeen;
        Linker.Link.VideoAdsHandler.OnVideoSeenCallback += OnVideoSeen;
    }

    void OnDisable()
    {
        Linker.Link.VideoAdsHandler.OnRejectErr -= OnVideoSeen;
        Linker.Link.VideoAdsHandler.OnVideoSeenCallback -= OnVideoSeen;
        // Cleared so a panel shown again does not start with back press blocked.
        AdsRunning = false;
    }

    void OnVideoSeen()
    {
        // Cleared before calling BackFinishBtn, which would otherwise return early.
        AdsRunning = false;
        BackFinishBtn();
    }

    public void OnVideoAdsClick()
    {
        // Blocks BackFinishBtn until OnVideoSeen runs.
        AdsRunning = true;
    }
}
