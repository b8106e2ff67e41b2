using System;
using System.Collections.Generic;

/// <summary>
/// Today's challenge from the play server: its server time and the level number of each step,
/// counted across seasons from 1.
/// </summary>
[Serializable]
public class DailyChallangeModel
{
    public List<int> stps;
    public double Ts;
}
