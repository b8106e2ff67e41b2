// The shaping part of the "Arabic Support" plugin that ArabicFixer calls (the rest of the plugin is
// not in the project). Written from Unicode's Arabic Presentation Forms (blocks FB50-FDFF and
// FE70-FEFF), not from the plugin's source.
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Shapes one line of Arabic or Persian text into presentation forms (isolated, final, initial,
/// medial, lam-alef ligatures) and puts it in visual order for a left-to-right renderer: the line
/// is reversed, but runs of Latin letters and digits keep their order.
/// </summary>
internal class ArabicFixerTool
{
    internal static bool showTashkeel = true;
    internal static bool useHinduNumbers = true;

    // Letter -> its isolated form. Its other forms follow it: final, initial, medial. Letters in
    // RightJoining have only isolated and final; hamza only isolated.
    static readonly ArabicMapping[] Letters =
    {
        new ArabicMapping(0x0621, 0xFE80), new ArabicMapping(0x0622, 0xFE81), new ArabicMapping(0x0623, 0xFE83),
        new ArabicMapping(0x0624, 0xFE85), new ArabicMapping(0x0625, 0xFE87), new ArabicMapping(0x0626, 0xFE89),
        new ArabicMapping(0x0627, 0xFE8D), new ArabicMapping(0x0628, 0xFE8F), new ArabicMapping(0x0629, 0xFE93),
        new ArabicMapping(0x062A, 0xFE95), new ArabicMapping(0x062B, 0xFE99), new ArabicMapping(0x062C, 0xFE9D),
        new ArabicMapping(0x062D, 0xFEA1), new ArabicMapping(0x062E, 0xFEA5), new ArabicMapping(0x062F, 0xFEA9),
        new ArabicMapping(0x0630, 0xFEAB), new ArabicMapping(0x0631, 0xFEAD), new ArabicMapping(0x0632, 0xFEAF),
        new ArabicMapping(0x0633, 0xFEB1), new ArabicMapping(0x0634, 0xFEB5), new ArabicMapping(0x0635, 0xFEB9),
        new ArabicMapping(0x0636, 0xFEBD), new ArabicMapping(0x0637, 0xFEC1), new ArabicMapping(0x0638, 0xFEC5),
        new ArabicMapping(0x0639, 0xFEC9), new ArabicMapping(0x063A, 0xFECD), new ArabicMapping(0x0641, 0xFED1),
        new ArabicMapping(0x0642, 0xFED5), new ArabicMapping(0x0643, 0xFED9), new ArabicMapping(0x0644, 0xFEDD),
        new ArabicMapping(0x0645, 0xFEE1), new ArabicMapping(0x0646, 0xFEE5), new ArabicMapping(0x0647, 0xFEE9),
        new ArabicMapping(0x0648, 0xFEED), new ArabicMapping(0x0649, 0xFEEF), new ArabicMapping(0x064A, 0xFEF1),
        // Persian: peh, tcheh, jeh, keheh, gaf, farsi yeh
        new ArabicMapping(0x067E, 0xFB56), new ArabicMapping(0x0686, 0xFB7A), new ArabicMapping(0x0698, 0xFB8A),
        new ArabicMapping(0x06A9, 0xFB8E), new ArabicMapping(0x06AF, 0xFB92), new ArabicMapping(0x06CC, 0xFBFC),
    };

    // Alef after lam -> the isolated lam-alef ligature; its final form follows it.
    static readonly ArabicMapping[] LamAlef =
    {
        new ArabicMapping(0x0622, 0xFEF5), new ArabicMapping(0x0623, 0xFEF7),
        new ArabicMapping(0x0625, 0xFEF9), new ArabicMapping(0x0627, 0xFEFB),
    };

    const string RightJoining = "\u0622\u0623\u0624\u0625\u0627\u0629\u062F\u0630\u0631\u0632\u0648\u0649\u0698";
    const char Hamza = '\u0621', Lam = '\u0644', Tatweel = '\u0640';

    static int Find(ArabicMapping[] table, char c)
    {
        for (int i = 0; i < table.Length; i++)
            if (table[i].from == c)
                return i;
        return -1;
    }

    static bool IsTashkeel(char c)
    {
        return (c >= '\u064B' && c <= '\u065F') || c == '\u0670';
    }

    // Takes part in joining at all.
    static bool IsJoining(char c)
    {
        return c == Tatweel || (Find(Letters, c) >= 0 && c != Hamza);
    }

    // Joins the letter that follows it too.
    static bool IsDualJoining(char c)
    {
        return IsJoining(c) && RightJoining.IndexOf(c) < 0;
    }

    static bool IsRtl(char c)
    {
        if ((c >= '\u0660' && c <= '\u0669') || (c >= '\u06F0' && c <= '\u06F9'))
            return false;
        return (c >= '\u0590' && c <= '\u08FF') || (c >= '\uFB1D' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF');
    }

    static bool IsLtr(char c)
    {
        return char.IsLetterOrDigit(c) && !IsRtl(c);
    }

    static readonly Regex Placeholder = new Regex(@"\G\{\d+\}");

    static char Mirror(char c)
    {
        const string pairs = "()[]{}<>«»";
        int i = pairs.IndexOf(c);
        return i < 0 ? c : pairs[i ^ 1];
    }

    internal static string FixLine(string str)
    {
        List<char> chars = new List<char>();
        foreach (char c in str)
            if (showTashkeel || !IsTashkeel(c))
                chars.Add(c);

        StringBuilder shaped = new StringBuilder();
        // Digits of a format placeholder such as {0} stay Latin, so the fixed text can still be
        // formatted (CampaignMenu formats its score label that way).
        bool inPlaceholder = false;
        for (int i = 0; i < chars.Count; i++)
        {
            char c = chars[i];
            int letter = Find(Letters, c);
            if (letter < 0)
            {
                if (c == '{' || c == '}')
                    inPlaceholder = c == '{';
                if (useHinduNumbers && !inPlaceholder && c >= '0' && c <= '9')
                    c = (char)(c - '0' + 0x06F0);
                if (c != '\0')
                    shaped.Append(c);
                continue;
            }
            int prev = i - 1, next = i + 1;
            while (prev >= 0 && IsTashkeel(chars[prev]))
                prev--;
            while (next < chars.Count && IsTashkeel(chars[next]))
                next++;
            bool joinPrev = prev >= 0 && IsDualJoining(chars[prev]);
            bool joinNext = next < chars.Count && IsJoining(chars[next]);

            int ligature = c == Lam && next < chars.Count ? Find(LamAlef, chars[next]) : -1;
            if (ligature >= 0)
            {
                shaped.Append((char)(LamAlef[ligature].to + (joinPrev ? 1 : 0)));
                chars[next] = '\0';
                continue;
            }
            int form = 0;
            if (c == Hamza)
                form = 0;
            else if (RightJoining.IndexOf(c) >= 0)
                form = joinPrev ? 1 : 0;
            else if (joinPrev)
                form = joinNext ? 3 : 1;
            else if (joinNext)
                form = 2;
            shaped.Append((char)(Letters[letter].to + form));
        }

        string s = shaped.ToString();
        List<string> units = new List<string>();
        for (int i = 0; i < s.Length;)
        {
            if (IsLtr(s[i]))
            {
                int end = i;
                for (int j = i + 1; j < s.Length && !IsRtl(s[j]); j++)
                    if (IsLtr(s[j]))
                        end = j;
                units.Add(s.Substring(i, end - i + 1));
                i = end + 1;
            }
            else if (Placeholder.Match(s, i).Success)
            {
                // A format placeholder such as {0} stays as it is.
                string placeholder = Placeholder.Match(s, i).Value;
                units.Add(placeholder);
                i += placeholder.Length;
            }
            else
            {
                int j = i + 1;
                while (j < s.Length && IsTashkeel(s[j]))
                    j++;
                units.Add(Mirror(s[i]) + s.Substring(i + 1, j - i - 1));
                i = j;
            }
        }
        units.Reverse();
        return string.Concat(units);
    }
}
