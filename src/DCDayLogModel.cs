using System;

/// <summary>
/// One day of the daily-challenge month log. Date is the Gregorian "yyyy-MM-dd" of the day.
/// </summary>
[Serializable]
public class DCDayLogModel
{
    public string Date;
    public int StarCount;
    public int StepCount;
}
