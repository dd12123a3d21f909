// Stand-in for DotNetNuke.Services.Tokens (DotNetNuke.dll): TokenReplace replaces "[object:property|format]"
// tokens with the values the registered IPropertyAccess sources give.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using DotNetNuke.Entities.Users;

namespace DotNetNuke.Services.Tokens
{
    /// <summary>
    /// ReplaceTokens makes two regex passes: object tokens first, then bare "[property|format]"
    /// tokens over the already replaced text, but only when UseObjectLessExpression is set and a
    /// "no_object" source is registered. replacedTokenValue gives an empty string for an
    /// unregistered or null source and for a null property value, and it never reads the
    /// propertyNotFound flag.
    /// </summary>
    public enum Scope { NoSettings = 0, Configuration = 1, DefaultSettings = 2, SystemMessages = 3, Debug = 4 }
    public enum CacheLevel : byte { notCacheable = 0, secureforCaching = 5, fullyCacheable = 10 }

    public interface IPropertyAccess
    {
        string GetProperty(string propertyName, string format, CultureInfo formatProvider, UserInfo accessingUser, Scope accessLevel, ref bool propertyNotFound);
        CacheLevel Cacheability { get; }
    }

    public class PropertyAccess
    {
        public const string ContentLocked = "*******";

        public static string FormatString(string value, string format)
        {
            if (string.IsNullOrWhiteSpace(format)) return value;
            return string.IsNullOrEmpty(value) ? "" : string.Format(format, value);
        }

        public static string Boolean2LocalizedYesNo(bool value, CultureInfo formatProvider)
        {
            return Localization.Localization.GetString(value ? "Yes" : "No", Localization.Localization.GlobalResourceFile);
        }
    }

    public class TokenReplace
    {
        static readonly Regex Token = new Regex(@"\[(?<object>[^\]\[:]+):(?<property>[^\]\[\|]+)(?:\|(?<format>[^\]\[]*))?\]");
        static readonly Regex ObjectLess = new Regex(@"\[(?<property>[A-Za-z0-9._]+)(?:\|(?<format>[^\]\[]*))?\]");
        protected const string ObjectLessToken = "no_object";

        public TokenReplace() : this(Scope.DefaultSettings) { }

        public TokenReplace(Scope accessLevel)
        {
            CurrentAccessLevel = accessLevel;
            AccessingUser = UserController.GetCurrentUserInfo();
        }

        public Scope CurrentAccessLevel { get; set; }
        public UserInfo AccessingUser { get; set; }
        // "[property|format]" tokens too, read from PropertySource["no_object"] when there is one
        protected bool UseObjectLessExpression { get; set; }
        public CultureInfo FormatProvider { get { return CultureInfo.CurrentCulture; } }
        protected Dictionary<string, IPropertyAccess> PropertySource { get; } = new Dictionary<string, IPropertyAccess>(StringComparer.OrdinalIgnoreCase);

        public string ReplaceTokens(string sourceText)
        {
            if (string.IsNullOrEmpty(sourceText)) return "";
            string text = Token.Replace(sourceText, m => replacedTokenValue(m.Groups["object"].Value, m.Groups["property"].Value, m.Groups["format"].Value));
            if (!UseObjectLessExpression || !PropertySource.ContainsKey(ObjectLessToken)) return text;
            return ObjectLess.Replace(text, m => replacedTokenValue(ObjectLessToken, m.Groups["property"].Value, m.Groups["format"].Value));
        }

        protected virtual string replacedTokenValue(string objectName, string propertyName, string format)
        {
            IPropertyAccess source;
            if (!PropertySource.TryGetValue(objectName, out source) || source == null) return "";
            bool notFound = false;
            return source.GetProperty(propertyName, format ?? "", FormatProvider, AccessingUser, CurrentAccessLevel, ref notFound) ?? "";
        }
    }
}
