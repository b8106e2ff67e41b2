/*
 * Shows the daily-challenge calendar, with all date math done in the Persian calendar. Active
 * computes today from the challenge timestamp and draws the month grid with a star sprite for each
 * logged day. It also fills today's panel from the current step id and, on the first visit, locks
 * the menu and shows an intro dialog after 3 s. The month buttons shift an offset from today's
 * month and redraw the grid. Play either starts the next step or, once all of today's steps are
 * done, shows a message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class DcCalendarMenu : SimpleMenu<DcCalendarMenu>
{
	public DCAchivement AchivementHelper;

	public List<DayCalender> Days;

	public Text TodayText;

	public Image[] StepImg;

	public Image[] TodayStarsImg;

	public Image[] StarStep;

	public Transform TodaySign;

	public Sprite OneStar;

	public Sprite TwoStar;

	public Sprite ThreeStar;

	public Sprite SilverAchivmentSprite;

	public Sprite GoldAchivmentSprite;

	public Text MonthLabel;

	public Button PlayBtn;

	public Sprite PlayGray;

	public Button SettingBtn;

	public PersianCalendar Pc = new PersianCalendar();

	private DateTime CurDate;

	private Dictionary<int, string> Months = new Dictionary<int, string>
	{
		{ 1, "فروردین" },
		{ 2, "اردیبهشت" },
		{ 3, "خرداد" },
		{ 4, "تیر" },
		{ 5, "مرداد" },
		{ 6, "شهریور" },
		{ 7, "مهر" },
		{ 8, "آبان" },
		{ 9, "آذر" },
		{ 10, "دی" },
		{ 11, "بهمن" },
		{ 12, "اسفند" }
	};

	/// <summary>
	/// Grid column for each weekday, with Saturday as column 0, so each grid row runs Saturday to
	/// Friday.
	/// </summary>
	private Dictionary<DayOfWeek, int> DaysOfWeekId = new Dictionary<DayOfWeek, int>
	{
		{
			DayOfWeek.Saturday,
			0
		},
		{
			DayOfWeek.Sunday,
			1
		},
		{
			DayOfWeek.Monday,
			2
		},
		{
			DayOfWeek.Tuesday,
			3
		},
		{
			DayOfWeek.Wednesday,
			4
		},
		{
			DayOfWeek.Thursday,
			5
		},
		{
			DayOfWeek.Friday,
			6
		}
	};

	/// <summary>
	/// Months away from today's month. Zero is the only value where TodaySign is shown.
	/// </summary>
	private int CurMonthOffset;

	private bool DcStepExist
	{
		get
		{
			// Becomes false once CurStepId reaches the number of today's steps. That grays the
			// Play button and makes Play show a message instead of starting a step.
			return Linker.Link.DCHelper.TodayChallange.stps.Count != Linker.Link.DCHelper.CurStepId;
		}
	}

	public void Active()
	{
		Show();
		Init();
		CheckShowLearn();
		AchivementHelper.Active();
		Linker.Link.TopMenuUIHandler.SetTopBar(true, false);
	}

	private void Init()
	{
		CurMonthOffset = 0;
		// Today comes from the challenge's timestamp, not from the device clock.
		CurDate = VideoAdsManager.ConvertFromUnixTimestamp(Linker.Link.DCHelper.TodayChallange.Ts);
		LoadCalendar(CurMonthOffset);
		TodayPanelInitiate(Linker.Link.DCHelper.CurStepId);
		SoundManager.Manager.PlaySound(SoundEnum.MenuMusic, false);
		// Unity cannot start a coroutine on an inactive object.
		if (gameObject.activeSelf)
		{
			StartCoroutine(SoundMirzaAjal());
		}
	}

	private IEnumerator SoundMirzaAjal()
	{
		yield return new WaitForSeconds(0.1f);
		SoundManager.Manager.PlaySound(SoundEnum.DailyPopup, true);
	}

	private void LoadCalendar(int addMonth)
	{
		// dayOfMonth is used only to place TodaySign on today's cell when addMonth is 0.
		DateTime shownDate = Pc.AddMonths(CurDate, addMonth);
		int year = Pc.GetYear(shownDate);
		int month = Pc.GetMonth(shownDate);
		int dayOfMonth = Pc.GetDayOfMonth(shownDate);
		MonthLabel.text = Fa.faConvert(Months[month]);
		int daysInMonth = Pc.GetDaysInMonth(year, month);
		DateTime firstOfMonth = Pc.ToDateTime(year, month, 1, 0, 0, 0, 0);
		// firstDayCell is the grid cell holding day 1. Cells before it and after the last day are disabled.
		int firstDayCell = DaysOfWeekId[Pc.GetDayOfWeek(firstOfMonth)];
		int day = 1;
		TodaySign.gameObject.SetActive(addMonth == 0);
		List<DCDayLogModel> monthLog = Linker.Link.DCHelper.LoadMonthLog(year, month);
		for (int i = 0; i < Days.Count; i++)
		{
			// Cell i holds day i - firstDayCell + 1. For example, if the first falls on a Tuesday,
			// firstDayCell is 3, so in a 30-day month cells 3–32 get days 1–30 and the rest are
			// disabled.
			if (i >= firstDayCell && i - firstDayCell <= daysInMonth - 1)
			{
				if (dayOfMonth == day && addMonth == 0)
				{
					TodaySign.position = Days[i].transform.position;
				}
				DateTime date = Pc.ToDateTime(year, month, day, 0, 0, 0, 0);
				Days[i].Init(day.ToString(), GetDayStar(monthLog, date));
				day++;
			}
			else
			{
				Days[i].Disable();
			}
		}
	}

	private Sprite GetDayStar(List<DCDayLogModel> monthLog, DateTime dayOfMonth)
	{
		// Entries are matched by the day formatted as yyyy-MM-dd. A missing entry, or a count
		// other than 1–3, returns null, which is passed to Days[i].Init as the star sprite.
		DCDayLogModel model = monthLog.Find((DCDayLogModel x) => x.Date == dayOfMonth.Date.ToString("yyyy-MM-dd"));
		if (model == null)
		{
			return null;
		}
		int starCount = model.StarCount;
		if (starCount == 1)
		{
			return OneStar;
		}
		if (starCount == 2)
		{
			return TwoStar;
		}
		if (starCount == 3)
		{
			return ThreeStar;
		}
		return null;
	}

	public string GetDateString(DateTime date)
	{
		return Fa.faConvert(Months[Pc.GetMonth(date)]) + " " + Pc.GetDayOfMonth(date);
	}

	public void TodayPanelInitiate(int curStepId)
	{
		ResetTodayPanel();
		TodayText.text = GetDateString(CurDate);
		// Thresholds 1, 3 and 5 match the steps that award stars in the victory panel. For
		// example, curStepId 4 enables two stars and hides StarStep[0] and StarStep[1].
		if (curStepId >= 1)
		{
			TodayStarsImg[0].enabled = true;
			StarStep[0].enabled = false;
		}
		if (curStepId >= 3)
		{
			TodayStarsImg[1].enabled = true;
			StarStep[0].enabled = false;
			StarStep[1].enabled = false;
		}
		if (curStepId == 5)
		{
			TodayStarsImg[2].enabled = true;
			StarStep[0].enabled = false;
			StarStep[1].enabled = false;
			StarStep[2].enabled = false;
		}
		if (!DcStepExist)
		{
			PlayBtn.image.sprite = PlayGray;
		}
	}

	private void ResetTodayPanel()
	{
		for (int i = 0; i < StepImg.Length; i++)
		{
			// Lights the steps already passed. For example, CurStepId 2 enables StepImg[0] and
			// StepImg[1].
			StepImg[i].enabled = i < Linker.Link.DCHelper.CurStepId;
		}
		for (int j = 0; j < TodayStarsImg.Length; j++)
		{
			TodayStarsImg[j].enabled = false;
		}
	}

	public void NextMonthBtn()
	{
		CurMonthOffset++;
		LoadCalendar(CurMonthOffset);
	}

	public void PastMonthBtn()
	{
		CurMonthOffset--;
		LoadCalendar(CurMonthOffset);
	}

	public void PlayTodayEventBtn()
	{
		if (!DcStepExist)
		{
			Linker.Link.DialogBox.Show(Fa.FaConvertWithLine("شما مراحل امروز را با موفقیت>پشت سر گذاشتید،برای دریافت>ستاره های بیشتر،روزهای دیگر به>این بخش مراجعه کنید."), DialogBoxTypeEnum.Message, null, null, string.Empty, null, null, true, false, false, 0);
		}
		else
		{
			Linker.Link.DCHelper.CheckForStartNewStep();
		}
	}

	private void CheckShowLearn()
	{
		// Value 2 marks the intro as seen. It is saved before the delayed dialog, so the intro is
		// shown once even if the menu closes within the 3 s.
		if (StorageManager.Load(StorageManager.DcStartState, 0) != 2)
		{
			StorageManager.Save(StorageManager.DcStartState, 2);
			LockMenu(true);
			// Invoke finds ShowLearn by its name string, so renaming that method stops the intro
			// without a compile error.
			Invoke("ShowLearn", 3f);
		}
	}

	private void ShowLearn()
	{
		Linker.Link.DialogBox.Show(Fa.FaConvertWithLine("به بازی روزانه خوش آمدید"), Fa.FaConvertWithLine("شما می توانید هر روز با تکمیل>مراحل روزانه و دریافت ستاره ،>جایزه های بزرگی را دریافت کنید"), DialogBoxTypeEnum.Message, delegate
		{
			// The menu unlocks only when this dialog callback runs.
			LockMenu(false);
		}, null, null, null, true, false, 0);
	}

	private void LockMenu(bool isLock)
	{
		MenuManager.Instance.SetLockBack(isLock);
		PlayBtn.interactable = !isLock;
		ColorBlock colors = PlayBtn.colors;
		if (isLock)
		{
			// While locked, the disabled tint is white, so the non-interactable Play button still
			// looks normal.
			colors.disabledColor = Color.white;
		}
		else
		{
			colors.disabledColor = new Color32(200, 200, 200, 128);
		}
		PlayBtn.colors = colors;
		SettingBtn.interactable = !isLock;
	}

	public override void OnBackPressed()
	{
		SimpleMenu<MainMenu>.Show();
	}
}
