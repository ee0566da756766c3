using System;

namespace LR.Text
{

/// <summary>
/// Compares lines by a key: what is left after skipping fields and chars, trimmed or without spaces as asked.
/// </summary>
public class LineCompare
{

    public bool IgnoreCase = false;
    public bool Trim = false;
    public bool IgnoreSpaces = false;
    public int SkipFields = 0;
    public int SkipChars = 0;

    public int Compare(string x, string y)
    {
        return string.Compare(Key(x), Key(y), IgnoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
    }

    private string Key(string line)
    {
        int i = 0;
        // A field is a run of blanks, then a run of non-blanks.
        for (int field = 0; field < SkipFields; ++field)
        {
            while (i < line.Length && IsBlank(line[i])) ++i;
            while (i < line.Length && !IsBlank(line[i])) ++i;
        }
        string key = line.Substring(Math.Min(i + SkipChars, line.Length));
        if (Trim)
        {
            key = key.Trim();
        }
        if (IgnoreSpaces)
        {
            key = key.Replace(" ", "").Replace("\t", "");
        }
        return key;
    }

    private static bool IsBlank(char c)
    {
        return c == ' ' || c == '\t';
    }

} // class

} // namespace
