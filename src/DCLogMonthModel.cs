using System;
using System.Collections.Generic;

namespace DTA
{
    /// <summary>
    /// The daily-challenge log of one Persian month.
    /// </summary>
    [Serializable]
    public class DCLogMonthModel
    {
        public List<DCDayLogModel> Days = new List<DCDayLogModel>();
    }
}
