using UnityEngine;

/// <summary>
/// The season map: one ButtonOnSeasonPanel child per level, locked, unlocked or current from the
/// player's progress.
/// </summary>
public class MapHandler : SimpleMenu<MapHandler>
{
    [HideInInspector]
    public bool wingame;

    public int CurrentSeason
    {
        get { return GameManager.Profile.Game.SeasonId; }
    }

    public int CurentLevel
    {
        get { return GameManager.Profile.Game.LevelId; }
    }

    public bool IsLastLevel
    {
        get { return GameManager.SelectedSeasonDb.SeasonId == CurrentSeason && GameManager.SelectedLevelId == CurentLevel; }
    }

    /// <summary>
    /// Shows the season last selected, or the player's season on the first show.
    /// </summary>
    void OnEnable()
    {
        Linker.Link.ChallengeLevelMg.DcIsActive = false;
        ShowSeason(GameManager.SelectedSeasonDb == null ? CurrentSeason : GameManager.SelectedSeasonDb.SeasonId);
    }

    public void ShowSeason(int seasonId)
    {
        SeasonDb season = SeasonDb.Load(seasonId);
        GameManager.SelectedSeasonDb = season;
        // Levels are numbered across seasons.
        int number = 1;
        for (int s = 0; s < seasonId; s++)
        {
            number += SeasonDb.Load(s).Levels.Count;
        }
        ButtonOnSeasonPanel[] buttons = GetComponentsInChildren<ButtonOnSeasonPanel>(true);
        for (int i = 0; i < buttons.Length; i++)
        {
            ButtonOnSeasonPanel button = buttons[i];
            if (i >= season.Levels.Count)
            {
                button.HiddenOrUnhiddenButton(false);
                continue;
            }
            button.HiddenOrUnhiddenButton(true);
            button.LevelId = season.Levels[i].LevelId;
            button.numberLvl.text = (number + i).ToString();
            if (seasonId < CurrentSeason || (seasonId == CurrentSeason && button.LevelId < CurentLevel))
            {
                button.UnLock();
            }
            else if (seasonId == CurrentSeason && button.LevelId == CurentLevel)
            {
                button.CurrentLevel();
            }
            else
            {
                button.Lock();
            }
        }
    }

    /// <summary>
    /// Back from a level. A won latest level makes the next one current, moving to the next season
    /// after a season's last level.
    /// </summary>
    public void InGameBack()
    {
        if (wingame && IsLastLevel)
        {
            GameManager.Profile.Game.LevelId++;
            if (GameManager.Profile.Game.LevelId >= GameManager.SelectedSeasonDb.Levels.Count &&
                GameManager.Profile.Game.SeasonId + 1 < SeasonDb.SeasonCount)
            {
                GameManager.Profile.Game.SeasonId++;
                GameManager.Profile.Game.LevelId = 0;
            }
            ProfileHelper.SaveSeasonId();
            ProfileHelper.SaveLevelId();
            GameManager.SelectedSeasonDb = SeasonDb.Load(CurrentSeason);
        }
        wingame = false;
        Linker.Link.LevelMg.Clear();
        ShowSeason(GameManager.SelectedSeasonDb.SeasonId);
    }
}
