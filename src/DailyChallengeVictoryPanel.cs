/*
 * Shows the daily-challenge victory popup. PopUpDailyChallengeVictory resets the step and star
 * widgets, fills in the steps passed before this one, and stores the finished step and coin
 * reward. StartAnimationManager then runs a coroutine that bounces in the new step and plays a
 * glow-star animation on steps 1, 3 and 5. When the reward is non-zero, the coroutine also flies
 * the coin particle to the coin panel. Coins are granted in the flight tween's completion, and
 * BackFinishBtn grants them instantly if that completion never ran, then clears the level and asks
 * for the next step.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DailyChallengeVictoryPanel : MonoBehaviour
{
	public GameObject CoinGetParticle;

	public Transform CoinGetBasePos;

	public GameObject CoinParticleFinalPosition;

	public CoinsIngamePanel CoinPanel;

	public ParticleSystem winParticle;

	public Text CoinAmount;

	/// <summary>
	/// Set true only in the coin-flight tween's OnComplete. BackFinishBtn reads it so the coins are
	/// not added a second time.
	/// </summary>
	private bool AddedCoin;

	public Text TodayText;

	public Image StarImg;

	public Sprite NoneStar;

	public Sprite OneStar;

	public Image GlowOnestar;

	public Sprite TwoStar;

	public Image GlowTwostar;

	public Sprite ThreeStar;

	public Image GlowThreestar;

	public ParticleSystem StarParticle;

	public Image[] StepImg;

	public Image[] StepStar;

	[HideInInspector]
	public int CurentStep;

	/// <summary>
	/// Coin reward for this win. Zero skips both the coin particle and the flight.
	/// </summary>
	private int CoinStep;

	public void PopUpDailyChallengeVictory(int Step, int Coin, string todayText)
	{
		TodayText.text = todayText;
		// The particle is hidden, moved to its base and scaled to zero so that StepAnimation can
		// grow it from nothing.
		CoinGetParticle.SetActive(false);
		CoinGetParticle.transform.position = CoinGetBasePos.transform.position;
		CoinGetParticle.transform.localScale = new Vector3(0f, 0f, 0f);
		// Clears widgets left from an earlier popup before DailyChallengeStatSet fills in the
		// passed steps.
		ResetUI();
		gameObject.SetActive(true);
		winParticle.Play();
		CoinAmount.text = "+" + Coin.ToString();
		CurentStep = Step;
		CoinStep = Coin;
		DailyChallengeStatSet();
		SoundManager.Manager.PlaySound(SoundEnum.FinishLevel, true);
	}

	private void DailyChallengeStatSet()
	{
		// passedSteps counts the steps finished before this one, so only those are shown as already
		// filled. Example: Step 4 gives passedSteps 3, which fills StepImg[0..2] and shows two stars.
		int passedSteps = CurentStep - 1;
		for (int i = 0; i < passedSteps; i++)
		{
			StepImg[i].enabled = true;
		}
		if (passedSteps == 0)
		{
			StarImg.sprite = NoneStar;
		}
		else if (passedSteps == 1 || passedSteps == 2)
		{
			StarImg.sprite = OneStar;
			StepStar[0].enabled = false;
		}
		// Kept as a separate if because passedSteps 3 or 4 never matches the branch above.
		if (passedSteps == 3 || passedSteps == 4)
		{
			StarImg.sprite = TwoStar;
			StepStar[0].enabled = false;
			StepStar[1].enabled = false;
		}
		AddedCoin = false;
	}

	public void CoinGetReward()
	{
		// Grows to 1.2 over 0.7 s, then shrinks to 0.5 from 0.7 s on, while the 1.8 s move runs.
		// Id 2 lets BackFinishBtn kill the move before its OnComplete grants coins.
		CoinGetParticle.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.7f);
		CoinGetParticle.transform.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 1f).SetDelay(0.7f);
		CoinGetParticle.transform.DOMove(CoinParticleFinalPosition.transform.position, 1.8f).SetEase(Ease.InExpo, 2f).SetId(2)
			.OnComplete(delegate
			{
				CoinPanel.AddCoin(CoinStep);
				CoinGetParticle.SetActive(false);
				AddedCoin = true;
			});
	}

	public void StartAnimationManager()
	{
		StartCoroutine(StepAnimation());
	}

	private System.Collections.IEnumerator StepAnimation()
	{
		yield return new WaitForSeconds(0.3f);
		// DailyChallengeStatSet left this just-finished step unfilled. It is lit here from scale
		// zero with a bounce.
		StepImg[CurentStep - 1].transform.localScale = new Vector3(0f, 0f, 0f);
		StepImg[CurentStep - 1].enabled = true;
		StepImg[CurentStep - 1].transform.DOScale(new Vector3(1f, 1f, 1f), 0.6f).SetEase(Ease.OutBounce, 3f);
		if (CoinStep != 0)
		{
			CoinGetParticle.SetActive(true);
			CoinGetParticle.transform.DOScale(new Vector3(1f, 1f, 1f), 0.7f);
		}
		yield return new WaitForSeconds(0.6f);
		// Stars are earned on steps 1, 3 and 5. For example, step 3 animates the second glow and
		// hides StepStar[1], and other steps animate no star.
		if (CurentStep == 1)
		{
			StarAnimate(GlowOnestar, 1);
			StepStar[0].enabled = false;
			yield return new WaitForSeconds(0.6f);
		}
		else if (CurentStep == 3)
		{
			StarAnimate(GlowTwostar, 2);
			StepStar[1].enabled = false;
			yield return new WaitForSeconds(0.6f);
		}
		else if (CurentStep == 5)
		{
			StarAnimate(GlowThreestar, 3);
			StepStar[2].enabled = false;
			yield return new WaitForSeconds(0.6f);
		}
		if (CoinStep != 0)
		{
			CoinGetReward();
		}
	}

	private void StarAnimate(Image GlowStar, int id)
	{
		SoundManager.Manager.PlaySound(SoundEnum.DailyStarGet, true);
		// The glow starts at double size and fully transparent, then fades in over 0.6 s while
		// shrinking to 1.2 over 1 s. When the shrink ends, the star sprite is swapped and the
		// particle plays at the glow. The fade-out starts at 0.9 s.
		GlowStar.transform.localScale = new Vector3(2f, 2f, 2f);
		GlowStar.DOFade(0f, 0f);
		GlowStar.gameObject.SetActive(true);
		GlowStar.DOFade(1f, 0.6f);
		GlowStar.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 1f).OnComplete(delegate
		{
			if (id == 1)
			{
				StarImg.sprite = OneStar;
				StarParticle.transform.position = GlowStar.transform.position;
			}
			else if (id == 2)
			{
				StarImg.sprite = TwoStar;
				StarParticle.transform.position = GlowStar.transform.position;
			}
			else if (id == 3)
			{
				StarImg.sprite = ThreeStar;
				StarParticle.transform.position = GlowStar.transform.position;
			}
			StarParticle.Play();
		});
		GlowStar.DOFade(0f, 1f).SetDelay(0.9f);
	}

	public void BackFinishBtn()
	{
		// Stops the coin move so its OnComplete cannot add coins after QuicklyAdd below.
		DOTween.Kill(2);
		if (!AddedCoin)
		{
			CoinPanel.QuicklyAdd(CoinStep);
		}
		CoinGetParticle.SetActive(false);
		// The level and step are cleared before the challenge manager checks for a new step.
		Linker.Link.LevelMg.Clear();
		Linker.Link.ChallengeLevelMg.ClearStep();
		Linker.Link.ChallengeLevelMg.CurManager.CheckForStartNewStep();
		gameObject.SetActive(false);
	}

	private void ResetUI()
	{
		for (int i = 0; i < StepImg.Length; i++)
		{
			StepImg[i].enabled = false;
		}
		StarImg.sprite = NoneStar;
		StepStar[0].enabled = true;
		StepStar[1].enabled = true;
		StepStar[2].enabled = true;
	}
}
