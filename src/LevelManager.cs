using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level screen; a level's end calls the victory panels.
/// </summary>
public class LevelManager : SimpleMenu<LevelManager>
{
    [HideInInspector]
    public LevelDb CurLevel;
    [HideInInspector]
    public bool LevelFinished;
    public GameObject[] AllMainCharsObj;
    public AnimationAndUiHandler AnimationAnduiHandler;
    public Text LevelNumber;

    public void StartLevel(SeasonDb season, int levelId)
    {
        CurLevel = season.Levels.Find(x => x.LevelId == levelId);
        LevelFinished = false;
        Show();
        LevelNumber.text = Linker.Link.InGameAnimCtrl.ThisLevelAmount;
    }

    /// <summary>
    /// Leaves the level screen.
    /// </summary>
    public void Clear()
    {
        LevelFinished = false;
        Hide();
    }

    /// <summary>
    /// Back opens or closes the abandon popup.
    /// </summary>
    public override void OnBackPressed()
    {
        AnimationAnduiHandler.abandon.BackFunctionAbandon();
    }
}
