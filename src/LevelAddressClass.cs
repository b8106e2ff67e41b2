/*
 * Serializable pair of season and level ids that names a level, with an empty constructor for
 * serializers.
 */
using UnityEngine;
using System;
using GameAnalyticsSDK;

[System.Serializable]
public class LevelAddressClass
{
    public int SeasonId;
    public int LevelId;

    public LevelAddressClass(int seasonId, int levelId)
    {
        this.SeasonId = seasonId;
        this.LevelId = levelId;
    }

    public LevelAddressClass()
    {
    }

}
