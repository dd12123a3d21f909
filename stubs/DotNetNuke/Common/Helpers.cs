// Stand-in for DotNetNuke.Common.Utilities.HtmlUtils, UrlUtils and JsonExtensionsWeb, and
// DotNetNuke.Collections.Internal.SharedDictionary (DotNetNuke.dll).
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.UI;
using DotNetNuke.Entities.Portals;

namespace DotNetNuke.Common.Utilities
{
    public class HtmlUtils
    {
        // links to any of the portal's aliases ("http://alias/...") become site-relative ("/...")
        public static string AbsoluteToRelativeUrls(string html, IEnumerable<string> aliases)
        {
            if (string.IsNullOrEmpty(html)) return html;
            foreach (var alias in aliases)
            {
                string host = alias.Contains("/") ? alias.Substring(0, alias.IndexOf('/')) : alias;
                html = Regex.Replace(html, "(?<=(src|href)=[\"'])https?://" + Regex.Escape(host) + "(?=/)", "", RegexOptions.IgnoreCase);
            }
            return html;
        }

        public static string StripTags(string html, bool retainSpace)
        {
            return Regex.Replace(html ?? "", "<[^>]*>", retainSpace ? " " : "");
        }
    }

    // DNN's Urls/UrlTracking tables: the links saved with their tracking options, kept by the stand-in
    public class UrlController
    {
        public static readonly Dictionary<string, object[]> Urls = new Dictionary<string, object[]>();

        public void UpdateUrl(int portalId, string url, string urlType, int clicks, DateTime lastClick, DateTime createdDate, bool logActivity, bool trackClicks, int moduleId, bool newWindow)
        {
            if (string.IsNullOrEmpty(url)) return;
            lock (Urls) Urls[portalId + "/" + moduleId + "/" + url] = new object[] { urlType, clicks, lastClick, createdDate, logActivity, trackClicks, newWindow };
        }
    }

    public class UrlUtils
    {
        // the url opened in a pop-up window: a script for an onclick (returning false), else the url marked popUp=true
        public static string PopUpUrl(string url, Control control, PortalSettings portalSettings, bool onClickEvent, bool responseRedirect, int windowHeight, int windowWidth)
        {
            string popUpUrl = url + (url.Contains("?") ? "&" : "?") + "popUp=true";
            if (responseRedirect) return popUpUrl;
            return "!window.open('" + HttpUtility.JavaScriptStringEncode(popUpUrl) + "','_blank','height=" + windowHeight + ",width=" + windowWidth + ",scrollbars=yes')";
        }
    }

    public static class JsonExtensionsWeb
    {
        public static string ToJson(this object value)
        {
            return new JavaScriptSerializer().Serialize(value);
        }

        public static T FromJson<T>(this string json)
        {
            return string.IsNullOrEmpty(json) ? default(T) : new JavaScriptSerializer().Deserialize<T>(json);
        }
    }
}

namespace DotNetNuke.Collections.Internal
{
    /// <summary>
    /// In this stub the locks are only advisory: reading or writing the dictionary without taking
    /// GetReadLock or GetWriteLock works as on a plain Dictionary. DNN's own SharedDictionary
    /// throws when it is accessed without the matching lock held.
    /// </summary>
    public class SharedDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        readonly ReaderWriterLockSlim _lock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        public IDisposable GetReadLock() { _lock.EnterReadLock(); return new Release(_lock.ExitReadLock); }
        public IDisposable GetWriteLock() { _lock.EnterWriteLock(); return new Release(_lock.ExitWriteLock); }

        class Release : IDisposable
        {
            readonly Action _exit;
            public Release(Action exit) { _exit = exit; }
            public void Dispose() { _exit(); }
        }
    }
}
