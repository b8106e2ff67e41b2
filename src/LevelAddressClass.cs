using UnityEngine;
using UnityEngine.Advertisements;
using System;
using BestHTTP;
using GameAnalyticsSDK;
using Photon;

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
