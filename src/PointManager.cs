/*
 * Maps the profile's game level to hat sprites loaded from Resources and exposes the stored point
 * and level. LevelUpCheck returns the next hat only when LevelUpSeasons has an entry for the
 * previous season.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class PointClass
{
    public Sprite Hat;
}

[Serializable]
public class LevelUpInfoClass
{
    public int SeasonId;
    public int Point;
}

public class PointManager : MonoBehaviour
{
    public List<LevelUpInfoClass> LevelUpSeasons = new List<LevelUpInfoClass>();

    public PointClass LevelUpCheck()
    {
        PointClass ret = null;
        // Matches the season before the current one, e.g. SeasonId 4 finds the entry with SeasonId
        // 3.
        var levelInfo = LevelUpSeasons.Find(x => x.SeasonId == GameManager.Profile.Game.SeasonId-1);

        if (levelInfo != null)
        {
            var hatLevel = GameManager.Profile.Game.Level;

            ret = new PointClass();
            // Uses the next level's hat, e.g. level 2 loads "Hat/Hat_3"; a missing sprite gives
            // null.
            ret.Hat = LoadHat(hatLevel + 1);

            SoomlaAccess.SetLevel(1);
        }

        return ret;
    }

    public PointClass PLayerCurentPoint()
    {
        var cur = new PointClass();
        var level = GetCurLevel();
        cur.Hat = LoadHat(level);
        return cur;
    }

    public int GetLastScore()
    {
        return GameManager.Profile.Game.Point;
    }

    public int GetCurLevel()
    {
        return GameManager.Profile.Game.Level;
    }

    private Sprite LoadHat(int hatLevel)
    {
        var path = "Hat/Hat_" + hatLevel;
        return Resources.Load<Sprite>(path);
    }

}
