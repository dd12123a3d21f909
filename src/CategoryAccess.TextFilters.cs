/*
 * Static helpers that rewrite a query parameter in a URL, test for short-integer strings, turn
 * HTML fragments into plain or shortened text, and format, shift or parse dates by culture and
 * minute offset. The text work runs through TruncateHtml. It HTML-decodes the input, applies the
 * flag-driven regex passes in RemoveUnwantedMarkup, strips tags, applies fixed replacements and
 * ProcessMatchedTags, may cut to a length, and ends with NormalizeEntities. TruncateText and
 * RemoveEmbeddedBlocks are presets over that path. Every pattern and replacement string is fetched
 * from Lookup.StringDecoder at the moment it is used.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using DotNetNuke.Security;
using GalvaRio.ContentManager;

internal partial class CategoryAccess
{
    static Func<CategoryInfo, String> categoryTitleSelector;
    /// <summary>
    /// Builds a regex from the name followed by a looked-up suffix. On a match, the match is
    /// replaced by the name, a separator, the new value and captured group 1, so whatever that
    /// group held is carried over. With no match, the name and value are appended with looked-up
    /// joining text.
    /// </summary>
    public static String SetUrlParameter(string url, string name, string value)
    {
        Regex regex = new Regex(name + string.Intern(Lookup.StringDecoder.Decode("", 1626915442)));
        Match regMatch = regex.Match(url);
        if (regMatch.Success == false)
        {
            // IndexOf returning 0 or -1 both take this branch, so the marker only counts when it
            // appears after the first character.
            if (url.IndexOf(string.Intern(Lookup.StringDecoder.Decode("", 1882819200))) <= 0)
            {
                return url + string.Intern(Lookup.StringDecoder.Decode("", 667373603)) + name + string.Intern(Lookup.StringDecoder.Decode("", 1962393361)) + value;
            }
            return url + string.Intern(Lookup.StringDecoder.Decode("", 1599409526)) + name + string.Intern(Lookup.StringDecoder.Decode("", 1360917620)) + value;
        }
        return regex.Replace(url, name + string.Intern(Lookup.StringDecoder.Decode("", 229109139)) + value + regMatch.Groups[1]);
    }
    /// <summary>
    /// True only for all-digit strings whose value is at most 32767. A leading minus sign fails
    /// ContainsNumericChar, so the lower bound never decides the result. Example: "40000" parses
    /// but fails the bound, and "99999999999" overflows Int32.Parse, which is caught and gives
    /// false.
    /// </summary>
    public static Boolean IsShortInteger(String value)
    {
        if (ContainsNumericChar(value))
        {
            try
            {
                Int32.Parse(value);
                if ((Convert.ToInt32(value) > -32769) & (Convert.ToInt32(value) < 32768))
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns true only when the string is non-empty and every char passes char.IsNumber. The
    /// first failing char sets the counter to -1 and stops the loop, and an empty string leaves it
    /// at 0. IsNumber accepts Unicode numerics beyond 0-9, which Int32.Parse may reject, landing in
    /// the caller's catch.
    /// </summary>
    private static Boolean ContainsNumericChar(String value)
    {
        int intCounter = 0;
        foreach (char c in value.ToCharArray())
        {
            if (!char.IsNumber(c))
            {
                intCounter = -1;
                break;
            }
            intCounter++;
        }
        return intCounter > 0;
    }
    /// <summary>
    /// Two fixed replacements in order, so the second one also sees text produced by the first.
    /// </summary>
    public static String NormalizeSeparators(String text)
    {
        string strResult = text;
        strResult = strResult.Replace(string.Intern(Lookup.StringDecoder.Decode("", 1177344317)), string.Intern(Lookup.StringDecoder.Decode("", 1823886000)));
        strResult = strResult.Replace(string.Intern(Lookup.StringDecoder.Decode("", 972059900)), string.Intern(Lookup.StringDecoder.Decode("", 801593369)));
        return strResult;
    }
    /// <summary>
    /// Deletes one looked-up substring, then replaces another.
    /// </summary>
    public static String RemoveMarkers(String text)
    {
        String strResult = text;
        strResult = strResult.Replace(string.Intern(Lookup.StringDecoder.Decode("", 1654677661)), "");
        strResult = strResult.Replace(string.Intern(Lookup.StringDecoder.Decode("", 1677409426)), string.Intern(Lookup.StringDecoder.Decode("", 2111152949)));
        return strResult;
    }
    /// <summary>
    /// Runs the TruncateHtml path with maxLength 0, so nothing is cut and no suffix is added, and
    /// tag cleaning is off. Then come an optional pass and two unconditional passes, all
    /// single-line and case-insensitive, so matches can span line breaks.
    /// </summary>
    public static String RemoveEmbeddedBlocks(String text, Boolean replaceSpecial, Boolean removeExtra, Boolean removeBlocks)
    {
        string commentRegexp = string.Intern(Lookup.StringDecoder.Decode("", 461750567));
        string styleRegexp = string.Intern(Lookup.StringDecoder.Decode("", 2037574375));
        RegexOptions regexOptions = RegexOptions.Singleline | RegexOptions.IgnoreCase;
        // replaceSpecial and removeExtra are also passed in here, so the replaceSpecial pass below
        // runs after that flag's passes inside RemoveUnwantedMarkup.
        text = TruncateHtml(text, 0, false, removeBlocks, replaceSpecial, removeExtra);
        if (replaceSpecial)
        {
            text = Regex.Replace(text, string.Intern(Lookup.StringDecoder.Decode("", 835144940)), string.Intern(Lookup.StringDecoder.Decode("", 412852435)), regexOptions);
        }
        text = Regex.Replace(text, commentRegexp, string.Intern(Lookup.StringDecoder.Decode("", 1120185516)), regexOptions);
        text = Regex.Replace(text, styleRegexp, string.Intern(Lookup.StringDecoder.Decode("", 954608809)), regexOptions);
        return text;
    }
    public static String FilterInput(String text)
    {
        var objFilter = new PortalSecurity();
        // The two PortalSecurity flags are OR-ed, so InputFilter applies both the markup and the
        // scripting filtering in one call.
        return objFilter.InputFilter(text, PortalSecurity.FilterFlag.NoMarkup | PortalSecurity.FilterFlag.NoScripting);
    }
    public static String RemoveCommentsAndFilter(String text)
    {
        // The regex removal runs before the filter, so the filter sees text that has already been
        // stripped.
        return FilterInput(Regex.Replace(text, string.Intern(Lookup.StringDecoder.Decode("", 1233285302)), ""));
    }
    public static String EnsureLeadingPrefix(String text)
    {
        // The non-short-circuit | evaluates both StartsWith calls. text must not be null.
        if (text.StartsWith(string.Intern(Lookup.StringDecoder.Decode("", 1246780595))) | text.StartsWith(string.Intern(Lookup.StringDecoder.Decode("", 1636789331))))
        {
            return text;
        }
        // Whitespace-only input yields an empty string rather than a prefixed one.
        if (text.Trim() != string.Empty)
        {
            return string.Intern(Lookup.StringDecoder.Decode("", 1271435328)) + text;
        }
        return string.Empty;
    }
    /// <summary>
    /// Preset: tag cleaning, special replacement and extra removal on, block removal off.
    /// </summary>
    public static String TruncateText(String text, Int32 maxLength)
    {
        return TruncateHtml(text, maxLength, true, false, true, true);
    }
    public static String TruncateHtml(String text, Int32 maxLength, Boolean cleanTags, Boolean removeBlocks, Boolean replaceSpecial, Boolean removeExtra)
    {
        int firstPosition;
        int secondPosition;
        int cutOffset;
        // Decoding first lets entity-encoded markup be matched by the regex passes and by
        // StripTags.
        text = HttpUtility.HtmlDecode(text);
        RemoveUnwantedMarkup(ref text, cleanTags, removeBlocks, replaceSpecial, removeExtra);
        text = DotNetNuke.Common.Utilities.HtmlUtils.StripTags(text, false);
        text = text.Replace(string.Intern(Lookup.StringDecoder.Decode("", 1627780365)), string.Intern(Lookup.StringDecoder.Decode("", 21536215)));
        text = text.Replace(string.Intern(Lookup.StringDecoder.Decode("", 615160905)), string.Intern(Lookup.StringDecoder.Decode("", 306302884)));
        ProcessMatchedTags(ref text, cleanTags);
        // A maxLength of zero or less skips all cutting, and then no suffix is added.
        if (maxLength > 0)
        {
            // Text that already fits gets a looked-up suffix and returns early, after the same
            // entity normalization.
            if (text.Length <= maxLength)
            {
                NormalizeEntities(ref text);
                return text + string.Intern(Lookup.StringDecoder.Decode("", 1493057915));
            }
            // Both positions are relative to maxLength, because only the text past the limit is
            // searched for the two break markers.
            firstPosition = text.Substring(maxLength).IndexOf(string.Intern(Lookup.StringDecoder.Decode("", 712311699)));
            secondPosition = text.Substring(maxLength).IndexOf(string.Intern(Lookup.StringDecoder.Decode("", 442119572)));
            // If both markers are found past offset 0, the nearer one wins. Otherwise the larger
            // index wins: the one found, or -1 when neither is found. Example: 5 and 12 give 5, -1
            // and 8 give 8, and 0 and 8 give 8.
            if (firstPosition > 0 & secondPosition > 0)
            {
                cutOffset = firstPosition <= secondPosition ? firstPosition : secondPosition;
            }
            else
            {
                cutOffset = firstPosition >= secondPosition ? firstPosition : secondPosition;
            }
            // With no marker, cutOffset becomes text.Length. Then maxLength + cutOffset exceeds
            // the length, and the text stays uncut with no suffix. Example: length 50, maxLength
            // 20 gives 70 > 50.
            if (cutOffset < 0)
            {
                cutOffset = text.Length;
            }
            // A found index always lies inside the searched tail, so this holds. Example: length
            // 50, maxLength 20, cutOffset 5 keeps 25 chars plus the suffix.
            if (text.Length >= maxLength + cutOffset)
            {
                text = text.Substring(0, maxLength + cutOffset) + string.Intern(Lookup.StringDecoder.Decode("", 1762922069));
            }
        }
        NormalizeEntities(ref text);
        return text;
    }
    /// <summary>
    /// Four flag-gated groups run in fixed order, then one unconditional pass. cleanTags also picks
    /// between alternate patterns for the replaceSpecial and removeExtra groups. Each group sees
    /// the previous group's output through the ref parameter.
    /// </summary>
    private static void RemoveUnwantedMarkup(ref String text, Boolean cleanTags, Boolean removeBlocks, Boolean replaceSpecial, Boolean removeExtra)
    {
        string finalPattern = string.Intern(Lookup.StringDecoder.Decode("", 1375006706));
        RegexOptions regexOptions = RegexOptions.Singleline | RegexOptions.IgnoreCase;
        if (replaceSpecial)
        {
            string blockPattern = cleanTags ? string.Intern(Lookup.StringDecoder.Decode("", 1118667980)) : string.Intern(Lookup.StringDecoder.Decode("", 938617506));
            string secondBlockPattern = string.Intern(Lookup.StringDecoder.Decode("", 1531425668));
            text = Regex.Replace(text, blockPattern, string.Intern(Lookup.StringDecoder.Decode("", 1277957618)), regexOptions);
            text = Regex.Replace(text, secondBlockPattern, string.Intern(Lookup.StringDecoder.Decode("", 220018395)), regexOptions);
        }
        if (cleanTags)
        {
            string tagPattern = string.Intern(Lookup.StringDecoder.Decode("", 2147406337));
            string attributePattern = string.Intern(Lookup.StringDecoder.Decode("", 782306432));
            text = Regex.Replace(text, tagPattern, string.Intern(Lookup.StringDecoder.Decode("", 1802279662)), regexOptions);
            text = Regex.Replace(text, attributePattern, string.Intern(Lookup.StringDecoder.Decode("", 1821076731)), regexOptions);
        }
        if (removeBlocks)
        {
            string leftPattern = string.Intern(Lookup.StringDecoder.Decode("", 1402364775));
            string rightPattern = string.Intern(Lookup.StringDecoder.Decode("", 1675637189));
            text = Regex.Replace(text, leftPattern, string.Intern(Lookup.StringDecoder.Decode("", 604757374)), regexOptions);
            text = Regex.Replace(text, rightPattern, string.Intern(Lookup.StringDecoder.Decode("", 1639508745)), regexOptions);
        }
        if (removeExtra)
        {
            string extraPattern = cleanTags ? string.Intern(Lookup.StringDecoder.Decode("", 1429940663)) : string.Intern(Lookup.StringDecoder.Decode("", 1156646144));
            text = Regex.Replace(text, extraPattern, string.Intern(Lookup.StringDecoder.Decode("", 547332915)), regexOptions);
        }
        text = Regex.Replace(text, finalPattern, string.Intern(Lookup.StringDecoder.Decode("", 1669812571)), regexOptions);
    }
    /// <summary>
    /// Each regex match is rewritten by CleanMatch, so its replacement applies only inside matched
    /// spans. Two passes always run, and two more run when cleanTags is set.
    /// </summary>
    private static void ProcessMatchedTags(ref String text, Boolean cleanTags)
    {
        RegexOptions regexOptions = RegexOptions.Singleline | RegexOptions.IgnoreCase;
        text = Regex.Replace(text, string.Intern(Lookup.StringDecoder.Decode("", 1645448657)), new MatchEvaluator(CleanMatch), regexOptions);
        text = Regex.Replace(text, string.Intern(Lookup.StringDecoder.Decode("", 194187938)), new MatchEvaluator(CleanMatch), regexOptions);
        if (cleanTags)
        {
            text = Regex.Replace(text, string.Intern(Lookup.StringDecoder.Decode("", 809416115)), new MatchEvaluator(CleanMatch), regexOptions);
            text = Regex.Replace(text, string.Intern(Lookup.StringDecoder.Decode("", 1370278183)), new MatchEvaluator(CleanMatch), regexOptions);
        }
    }
    /// <summary>
    /// Runs last on both return paths of TruncateHtml, after any suffix has been added.
    /// </summary>
    private static void NormalizeEntities(ref String text)
    {
        text = text.Replace(string.Intern(Lookup.StringDecoder.Decode("", 588053641)), string.Intern(Lookup.StringDecoder.Decode("", 380134847)));
        text = text.Replace(string.Intern(Lookup.StringDecoder.Decode("", 1178067919)), string.Intern(Lookup.StringDecoder.Decode("", 690958033)));
    }
    private static String CleanMatch(Match m)
    {
        // A plain substring Replace on the matched text alone, returned as the whole replacement.
        return m.ToString().Replace(string.Intern(Lookup.StringDecoder.Decode("", 119897131)), string.Intern(Lookup.StringDecoder.Decode("", 1157289954)));
    }
    /// <summary>
    /// An empty cultureName falls back to the current thread culture, while null throws at Length.
    /// With useUtc off, the minutes are added to the date as given. With it on, ToUniversalTime
    /// runs first. Example: 10:00 local at UTC+2 with offset 60 becomes 08:00, then 09:00.
    /// </summary>
    public static String FormatLocalDate(DateTime date, String cultureName, String format, Int32 offsetMinutes, Boolean useUtc = false)
    {
        if (cultureName.Length == 0)
        {
            cultureName = Thread.CurrentThread.CurrentCulture.Name;
        }
        // Passing false to CultureInfo ignores user overrides of the culture's date formats.
        DateTimeFormatInfo dtfi = new CultureInfo(cultureName, false).DateTimeFormat;
        if (!useUtc)
        {
            date = date.AddMinutes(offsetMinutes);
        }
        else
        {
            var tmpUtc = date.ToUniversalTime();
            date = tmpUtc.AddMinutes(offsetMinutes);
        }
        return date.ToString(format, dtfi);
    }
    public static DateTime ApplyTimeZoneOffset(DateTime date, Int32 offsetMinutes)
    {
        // The server's current UTC offset in whole minutes, taken at the time of the call rather
        // than at the given date.
        var originalTimeOffset = (int)Math.Round(DateTime.Now.Subtract(DateTime.UtcNow).TotalMinutes);
        // Example: a server at UTC+60 and offsetMinutes 120 give -60, moving the date back one
        // hour.
        int offset = originalTimeOffset - offsetMinutes;
        return date.AddMinutes(offset);
    }
    /// <summary>
    /// On any parse exception, returns the local time captured when the method was entered.
    /// </summary>
    public static DateTime ParseDateWithCulture(string value, string cultureName)
    {
        var defaultDate = DateTime.Now;
        DateTimeFormatInfo dtfi = new CultureInfo(cultureName, false).DateTimeFormat;
        try
        {
            return DateTime.Parse(value, dtfi);
        }
        catch (Exception)
        {
            DotNetNuke.Common.Utilities.Null.SetNullDateTime(defaultDate);
            return defaultDate;
        }
    }
}
