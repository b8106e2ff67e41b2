using System;
using System.Collections.Generic;

/// <summary>
/// Invite progress by cycles of steps; stop ends the cycles after the last one.
/// </summary>
[Serializable]
public class InviteByStepClass
{
    public List<InviteByStepInfoClass> cycle = new List<InviteByStepInfoClass>();
    public bool stop;
}

/// <summary>
/// step is the steps reached in the cycle, temp_step those not shown yet, gift its coins.
/// </summary>
[Serializable]
public class InviteByStepInfoClass
{
    public int step;
    public int temp_step;
    public int gift;
}
