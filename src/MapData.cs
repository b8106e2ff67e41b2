using DG.Tweening;
using UnityEngine;

/// <summary>
/// Moves the map between seasons at the end of a SwapSystem drag, then slides the dragged scroll
/// back into place.
/// </summary>
public class MapData : MonoBehaviour
{
    public void MoveToPreviousSeason()
    {
        MoveSeason(-1);
    }

    public void MoveToNextSeason()
    {
        MoveSeason(1);
    }

    public void StayInSeason()
    {
        MoveSeason(0);
    }

    private void MoveSeason(int step)
    {
        int seasonId = GameManager.SelectedSeasonDb.SeasonId + step;
        if (seasonId >= 0 && seasonId < SeasonDb.SeasonCount)
        {
            Menu<MapHandler>.Instance.ShowSeason(seasonId);
        }
        Menu<LevelMenu>.Instance.AnimateRun = true;
        GetComponentInChildren<SwapSystem>(true).Scroll.DOLocalMove(new Vector3(0, 0, 0), 0.3f).OnComplete(() =>
        {
            Menu<LevelMenu>.Instance.AnimateRun = false;
        });
    }
}
