/*
 * One level of a season, found by LevelId when a level starts.
 */
using System;

[Serializable]
public class LevelDb
{
    public int LevelId;
    public int Coin;
}
