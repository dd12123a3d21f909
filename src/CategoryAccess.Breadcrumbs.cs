/*
 * Builds the display strings for a category: a wrapper for a syndicated category, a full
 * breadcrumb trail from the portal home down to a category, and a run of tag links for an archive.
 * It also has a helper that fetches a URL over HTTP with a cookie container. The string builders
 * glue fixed pieces from Lookup.StringDecoder around category titles and links from NavigateUrl or
 * NavigateURL. A title is run through RemoveCommentsAndFilter, and CategoryName stands in when
 * Title is null or empty. The breadcrumb method asks CategoryController for each parent category
 * in the portal's active language.
 */
using System;
using System.Collections;
using System.Web.Security;
using System.Net;
using DotNetNuke.Entities.Users;
using DotNetNuke.Services.Mail;
using GalvaRio.ContentManager;
using System.IO;
using System.Text;
using DotNetNuke.Entities.Profile;
using System.Xml.Serialization;
    internal partial class CategoryAccess {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string BuildSyndicatedCategoryPath(string innerHtml, DotNetNuke.Entities.Portals.PortalSettings PortalSettings, int tabId, GalvaRio.ContentManager.CategoryInfo LastCategory) {
            string strHTML = "";
            string Title = "";
            // A category marked SyndicateIndependant, or a top-level one (ParentId -1), links to
            // its own CategoryID. Otherwise a Syndicated category links to its parent's id. If
            // neither case holds, the method returns an empty string and innerHtml is dropped.
            if (LastCategory.SyndicateIndependant || LastCategory.ParentId == -1) {
                Title = RemoveCommentsAndFilter(((LastCategory.Title == null || LastCategory.Title == "") ? LastCategory.CategoryName : LastCategory.Title));
                strHTML = string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1990435606)) + Title + string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 588544620)) + NavigateUrl(tabId, "", new string[] {
                    string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 824017219)) +
                    LastCategory.CategoryID
                }) + string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1953200773)) + innerHtml + string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1906703744));
            }
            else {
                // Reached only when the category is neither independent nor top level, so ParentId
                // here is a real parent id.
                if (LastCategory.Syndicated) {
                    Title = RemoveCommentsAndFilter(((LastCategory.Title == null || LastCategory.Title == "") ? LastCategory.CategoryName : LastCategory.Title));
                    strHTML = string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1593895919)) + Title + string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 22453355)) + NavigateUrl(tabId, "", new string[] {
                        string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1187052888)) +
                        LastCategory.ParentId.ToString()
                    }) + string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 661823580)) + innerHtml + string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 863821767));
                }
            }

            return strHTML;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string BuildCategoryBreadcrumb(string siteURL, DotNetNuke.Entities.Portals.PortalSettings PortalSettings, int tabId, GalvaRio.ContentManager.CategoryInfo LastCategory) {
            string strHTML = "";

            // The title falls back to CategoryName when Title is null or empty, and is filtered
            // the same way as in the other builders.
            string Title = RemoveCommentsAndFilter(((LastCategory.Title == null || LastCategory.Title == "") ? LastCategory.CategoryName : LastCategory.Title));
            CategoryData.CategoryController categoryController = new CategoryData.CategoryController();
            // One separator string, built around siteURL, is reused before every entry, including
            // before the last category's own entry.
            string separator = string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 285087758)) + siteURL + string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 868080065));
            // At this point strHTML is still empty, so this first entry for the last category
            // makes up the whole trail so far.
            strHTML = string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 533668036)) + Title + string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1010269921)) + NavigateUrl(tabId, "", new string[] {
                string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 699109895)) +
                LastCategory.CategoryID
            }) + string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 712743204)) + Title + string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 2023749041)) + strHTML;

            // The trail is built from right to left: each step puts a separator and then the
            // parent's entry in front of what is already there. A category with ParentId -1 skips
            // the walk and gets only the home entry.
            if (LastCategory.ParentId > -1) {
                GalvaRio.ContentManager.CategoryInfo category = categoryController.GetCategory(LastCategory.ParentId, PortalSettings.PortalId, false, DotNetNuke.Entities.Portals.PortalController.GetActivePortalLanguage(PortalSettings.PortalId));
                strHTML = separator + strHTML;
                Title = RemoveCommentsAndFilter(((category.Title == null || category.Title == "") ? category.CategoryName : category.Title));
                strHTML = string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 67938465)) + Title + string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1515005139)) + NavigateUrl(tabId, "", new string[] {
                    string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 775998473)) +
                    category.CategoryID
                }) + string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1633444355)) + Title + string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 476356084)) + strHTML;

                // The loop walks up while ParentId is above 0, while the first step above checks
                // for greater than -1. For the chain A (ParentId -1) > B > C, where C is
                // LastCategory, C's entry comes first. B is then added in front, and B.ParentId
                // names A, so the loop adds A. A.ParentId is -1, which ends the loop with A, sep,
                // B, sep, C.
                while (category.ParentId > 0) {
                    strHTML = separator + strHTML;
                    // Each level costs one GetCategory call, and the active portal language is
                    // looked up again on each call.
                    category = categoryController.GetCategory(category.ParentId, PortalSettings.PortalId, false, DotNetNuke.Entities.Portals.PortalController.GetActivePortalLanguage(PortalSettings.PortalId));
                    Title = RemoveCommentsAndFilter(((category.Title == null || category.Title == "") ? category.CategoryName : category.Title));
                    strHTML = string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1976524581)) + Title + string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 365825782)) + NavigateUrl(tabId, "", new string[] {
                        string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 100835089)) +
                        category.CategoryID
                    }) + string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1125824617)) + Title + string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1239275566)) + strHTML;
                }
            }

            // The last separator goes between the portal home entry and the topmost category.
            strHTML = separator + strHTML;
            // It links to the portal's home tab when one is set. When HomeTabId is
            // Null.NullInteger, it uses the current tabId instead.
            string homeURL = (PortalSettings.HomeTabId != DotNetNuke.Common.Utilities.Null.NullInteger) ?
                DotNetNuke.Common.Globals.NavigateURL(PortalSettings.HomeTabId) : DotNetNuke.Common.Globals.NavigateURL(tabId);
            // The home entry uses PortalName both as its title and as its link text, so the
            // finished trail reads home, sep, A, sep, B, sep, C.
            strHTML = string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1869923717)) + PortalSettings.PortalName + string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 125944265)) +
                homeURL + string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 719180551)) + PortalSettings.PortalName + string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1884814017)) +
                strHTML;

            return strHTML;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string BuildTagLinks(GalvaRio.ContentManager.ArchiveInfo archive, int tabId) {
            String str = "";
            GalvaRio.ContentManager.TagInfo objTag;
            String title = "";
            // It asks for the archive's tags in the active language of the archive's portal. With
            // no tags the loop never runs and an empty string is returned.
            System.Collections.ArrayList Tags = ContentTagHelpers.TagQueries.ListArchiveTags(archive.ArcId, DotNetNuke.Entities.Portals.PortalController.GetActivePortalLanguage(archive.PortalID));
            foreach (object Tag in Tags) {
                // Each item in the untyped ArrayList is cast to TagInfo, so an item of any other
                // type would throw here.
                objTag = (GalvaRio.ContentManager.TagInfo)Tag;
                title = RemoveCommentsAndFilter(objTag.Tag);
                // Each tag adds one entry whose link passes the TagId as a query parameter on
                // tabId. Entries are joined with no separator between them.
                str = str + string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1866344649)) + title + string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 358331254)) +
                    DotNetNuke.Common.Globals.NavigateURL(tabId, "", new string[] { string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1113397353)) + objTag.TagId.ToString() }) +
                    string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 617118932)) + title + string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 2052930961));
            }

            return str;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string DownloadWithCookies(string _prm_url, string _req_param) {
            var responseString = "";

            #region << Prepare the Request but don't send it >>
            System.Net.CookieContainer cookies = new System.Net.CookieContainer();
            // The request URL is _prm_url, then a fixed joining piece, then _req_param joined as
            // they are, with no encoding.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_prm_url + string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1201825313)) + _req_param);
            // Attaching the container lets cookies set by the server be collected for this
            // request.
            request.CookieContainer = cookies;
            #endregion

            try {
                #region << Retrieve the Response HTTP Header information >>
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                // It copies the cookies held for the request URI onto the response.
                response.Cookies = cookies.GetCookies(request.RequestUri);
                #endregion

                #region << Response GET by the StreamReader. This downloads the content. >>
                Stream responseStream = response.GetResponseStream();
                // The body is decoded with a fixed encoding, not one read from the response
                // headers.
                StreamReader reader = new StreamReader(responseStream, Encoding.GetEncoding(string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1155723918))));
                responseString = reader.ReadToEnd();
                reader.Close();
                responseStream.Close();
                #endregion

                return responseString;
            }
            catch (Exception) {
                return string.Intern(Lookup.StringDecoder.rGmboZA89FE("", 1014498957));
            }
        }
    }
