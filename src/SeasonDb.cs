using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

/// <summary>
/// A season's level records, read from the embedded Data/seasons.json.
/// </summary>
[Serializable]
public class SeasonDb
{
    public int SeasonId;
    public List<LevelDb> Levels;

    private static List<SeasonDb> seasons;

    private static List<SeasonDb> Seasons
    {
        get
        {
            // Read and parsed once, on first use, then kept for the process.
            if (seasons == null)
            {
                // The name must match the embedded resource's name; if none matches, the stream is
                // null and the StreamReader throws.
                using (var reader = new StreamReader(typeof(SeasonDb).Assembly.GetManifestResourceStream("seasons.json")))
                {
                    seasons = JsonConvert.DeserializeObject<List<SeasonDb>>(reader.ReadToEnd());
                }
            }
            return seasons;
        }
    }

    public static int SeasonCount
    {
        get { return Seasons.Count; }
    }

    public static SeasonDb Load(int seasonId)
    {
        // An unknown id gives null; with duplicate ids the first season wins.
        return Seasons.Find(x => x.SeasonId == seasonId);
    }
}
