using System.Text;

internal partial class CategoryAccess
{
    /// <summary>Text the category lists are drawn with.</summary>
    private static class Config
    {
        /// <summary>Put before a category's name once per level below the top.</summary>
        internal const string CategoryLdelim = "\u3000";
    }
}

/// <summary>
/// Hanzi to pinyin initials (for slugs): a GB2312 level-1 hanzi, whose codes are ordered by pinyin, gives the initial of
/// its syllable; every other character is kept.
/// </summary>
internal static class HzToPy
{
    static readonly int[] Starts = { 45217, 45253, 45761, 46318, 46826, 47010, 47297, 47614, 48119, 49062, 49324, 49896, 50371, 50614, 50622, 50906, 51387, 51446, 52218, 52698, 52980, 53689, 54481 };
    const string Initials = "ABCDEFGHJKLMNOPQRSTWXYZ";
    const int End = 55289;

    internal static string Convert(string text)
    {
        var result = new StringBuilder();
        Encoding gb2312 = Encoding.GetEncoding(936);
        foreach (char c in text ?? "")
        {
            byte[] bytes = gb2312.GetBytes(c.ToString());
            int code = bytes.Length == 2 ? bytes[0] * 256 + bytes[1] : 0;
            int index = -1;
            if (code >= Starts[0] && code <= End)
            {
                for (int i = 0; i < Starts.Length && code >= Starts[i]; i++)
                    index = i;
            }
            result.Append(index >= 0 ? Initials[index] : c);
        }
        return result.ToString();
    }
}
