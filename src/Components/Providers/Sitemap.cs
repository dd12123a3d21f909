/*
 * Builds a portal's sitemap entries from its content categories. GetUrls first adds one RSS feed
 * URL per category, pointing at that category's list page. It then walks the categories again and
 * adds each category's archive permalinks through GetSitemapUrl. Both passes go from highest to
 * lowest sitemap priority, and all entries are marked as changing weekly.
 */
using System;
using System.Collections.Generic;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Services.Sitemap;
using GalvaRio.ContentManager.Components.Business;
using System.Linq;
using DotNetNuke.Common;
using DotNetNuke.Services.Localization;
using CategoryData;
using ContentServices;

namespace GalvaRio.ContentManager.Components.Providers
{
    public class Sitemap : SitemapProvider
    {
        public override List<SitemapUrl> GetUrls(int portalID, PortalSettings ps, string version)
        {
            var listTabId = 0;
            var urls = new List<SitemapUrl>();
            var cm = new CategoryController();

            var categoryInfos = CategoryController.GetCategories(portalID, "");

            //Get Rss
            foreach (var ci in categoryInfos.OrderByDescending(c => Math.Round(c.SiteMapPriority, 1, MidpointRounding.AwayFromZero)))
            {
                listTabId = ci.ListTabId;
                // A category with no list tab of its own falls back to its content type's list
                // tab; if that lookup returns null, the value stays unchanged.
                if (listTabId <= 0)
                {
                    var cti = ContentTypeController.GetContentType(ci.ContentTypeId, ci.PortalID, ci.CultureCode, false);
                    if (cti != null)
                        listTabId = cti.ListTabId;
                }

                var rssUrl = new SitemapUrl();
                
                rssUrl.Url = Globals.NavigateURL(listTabId, "", string.Format("mid=0&CategoryId={0}&rssType=3", ci.CategoryID));

                rssUrl.Priority = (float)ci.SiteMapPriority;
                rssUrl.LastModified = ci.LastModifiedOnDate;
                rssUrl.ChangeFrequency = SitemapChangeFrequency.Weekly;
                urls.Add(rssUrl);
            }

            //Get archives
            foreach (var ci in categoryInfos.OrderByDescending(c => c.SiteMapPriority))
            {
                var archiveInfos = CategoryController.GetArchives(portalID, ci.CategoryID, 1000, "");

                foreach (var ai in archiveInfos)
                {
                    var sitemapUrl = GetSitemapUrl(ai, ci);
                    urls.Add(sitemapUrl);

                    // This stops reading the current category's archives once the list holds
                    // exactly 50,000 entries.
                    if (urls.Count == 50000)
                        break;
                }

                // The count already includes this category's archives, so 49,500 entries after
                // adding 600 archives gives 50,100, and no more categories are read.
                if ((urls.Count + archiveInfos.Count) > 50000)
                    break;
            }

            return urls;
        }

        /// <summary>
        /// The entry takes the archive's permalink and modified date but the category's priority.
        /// </summary>
        private static SitemapUrl GetSitemapUrl(ArchiveInfo ai, CategoryInfo ci)
        {
            var sitemapUrl = new SitemapUrl
            {
                Url = ai.PermaLink,
                Priority = (float)ci.SiteMapPriority,
                LastModified = ai.ModifyOnDate,
                ChangeFrequency = SitemapChangeFrequency.Weekly
            };
            return sitemapUrl;
        }
    }
}
