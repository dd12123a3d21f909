using System.Collections.Specialized;
using System.Text.RegularExpressions;
using System.Web;
using DotNetNuke.Framework.Providers;
using GalvaRio.ContentManager.Infomation.Entities;
using PortalAliasing;

namespace AliasResolution
{
    /// <summary>The friendly-url settings of the install and of each portal, read from the "friendlyUrl"
    /// provider section of web.config.</summary>
    internal static class AliasResolver
    {
        internal static CMSFriendlyUrlSettings GetSettings(bool useNamedProvider, bool createIfNoPortal, int portalId)
        {
            ProviderConfiguration configuration = ProviderConfiguration.GetProviderConfiguration("friendlyUrl");
            Provider provider = null;
            if (configuration != null)
            {
                provider = (Provider)configuration.Providers[useNamedProvider ? CMSFriendlyUrlSettings.UrlMasterFriendlyUrl : configuration.DefaultProvider];
            }
            CMSFriendlyUrlSettings settings = new CMSFriendlyUrlSettings(provider, configuration != null && configuration.DefaultProvider == CMSFriendlyUrlSettings.UrlMasterFriendlyUrl);
            if (portalId < 0 || !createIfNoPortal)
            {
                return settings;
            }
            return new CMSFriendlyUrlSettings(settings, new NameValueCollection { { "portalId", portalId.ToString() } });
        }

        // the browser kind of the request
        internal static AliasKindParser.AliasKind GetBrowserKind(HttpRequest request, HttpResponse response, CMSFriendlyUrlSettings settings)
        {
            return GetBrowserKind(request, settings.MobileBrowsersRegex);
        }

        // the same for the licence manager's copy of the settings
        internal static AliasKindParser.AliasKind GetBrowserKind(HttpRequest request, HttpResponse response, GalvaRio.LicenceManager.Licensing.Entities.LICFriendlyUrlSettings settings)
        {
            return GetBrowserKind(request, settings.MobileBrowsersRegex);
        }

        static AliasKindParser.AliasKind GetBrowserKind(HttpRequest request, string mobileBrowsersRegex)
        {
            string userAgent = request.UserAgent ?? "";
            if (!string.IsNullOrEmpty(mobileBrowsersRegex) && Regex.IsMatch(userAgent, mobileBrowsersRegex, RegexOptions.IgnoreCase))
            {
                return AliasKindParser.AliasKind.Mobile;
            }
            return AliasKindParser.AliasKind.Normal;
        }
    }
}
