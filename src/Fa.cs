using System.Linq;
using ArabicSupport;

/// <summary>
/// Persian text for display: shaped and put in right-to-left order by ArabicFixer, with Persian
/// digits. In FaConvertWithLine a '>' starts a new line.
/// </summary>
public static class Fa
{
    public static string faConvert(this string s)
    {
        if (string.IsNullOrEmpty(s))
            return s;
        return ArabicFixer.Fix(s);
    }

    public static string FaConvertWithLine(this string s)
    {
        if (string.IsNullOrEmpty(s))
            return s;
        return string.Join("\n", s.Split('>').Select(line => line.faConvert()));
    }
}
