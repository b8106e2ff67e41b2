namespace ArabicSupport
{
    using System;

    /// <summary>
    /// Prepares Arabic-script text for display, fixing each line through ArabicFixerTool.
    /// </summary>
    public class ArabicFixer
    {
        /// <summary>
        /// This method returns a fixed string, ready to be used in player
        /// </summary>
        /// <param name="str">The string to be used</param>
        /// <returns>The string after encoded</returns>
        public static string Fix(string str)
        {
            // Defaults: no tashkeel, Hindu numbers.
            return Fix(str, false, true);
        }
        public static string Fix(string str, bool rtl)
        {
            if (rtl)
                return Fix(str);
            else
            {
                string[] words = str.Split(' ');
                string result = string.Empty;
                string TempResult = string.Empty;
                foreach (string w in words)
                {
                   
                    // Arabic letters have no case, so a word whose middle character lowers to a
                    // lowercase letter is kept as is and ends the pending run; "سلام hello"
                    // becomes Fix("سلام ") then "hello ". An empty word (from repeated, leading or
                    // trailing spaces) joins the pending run.
                    if (w.Length > 0 && Char.IsLower(w.ToLower()[w.Length / 2]))
                    {
                        result += Fix(TempResult) + w + " ";
                        TempResult = string.Empty;
                    }
                    else
                        TempResult = TempResult + w + " ";
                }
                if (TempResult != string.Empty)
                    result += Fix(TempResult);
                return result;
            }
        }

        public static string Fix(string str, bool showTashkeel, bool useHinduNumbers)
        {
            // These are static settings, so every call overwrites them for all later uses of
            // ArabicFixerTool.
            ArabicFixerTool.showTashkeel = showTashkeel;
            ArabicFixerTool.useHinduNumbers = useHinduNumbers;
            if (str.Contains("\n"))
                str = str.Replace("\n", Environment.NewLine);
            if (str.Contains(Environment.NewLine))
            {
                string[] seperator = { Environment.NewLine };
                string[] lines = str.Split(seperator, StringSplitOptions.None);
                if (lines.Length == 0)
                    return ArabicFixerTool.FixLine(str);
                else if (lines.Length == 1)
                    return ArabicFixerTool.FixLine(str);
                else
                {
                    string finalString = ArabicFixerTool.FixLine(lines[0]);
                    int i = 1;
                    if (lines.Length > 1)
                    {
                        for (; i < lines.Length; i++)
                        {
                            finalString += Environment.NewLine + ArabicFixerTool.FixLine(lines[i]);
                        }
                    }
                    return finalString;
                }
            }
            else
            {
                return ArabicFixerTool.FixLine(str);
            }
        }

    }
   
}
