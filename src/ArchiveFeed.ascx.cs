/*
 * Serves the module's RSS feed as the whole HTTP response. On page load it stops early unless a
 * view is chosen or the tab matches the configured value. It then clears the page output, builds
 * the feed XML with TypeRssFeed for the current request, view and portal language, and writes it
 * out. When a refresh interval is set, the XML is kept in the DNN data cache under the feed's key
 * and reused until it expires.
 */
using System;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Common.Utilities;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Framework;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Common;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Entities.Users;
using DotNetNuke.Security.Roles;
using DotNetNuke.Security;
using DotNetNuke.Entities.Modules.Communications;
using DotNetNuke.Entities.Content;
using System.Web;
using DotNetNuke.Services.Localization;
using ICSharpCode.SharpZipLib.Zip;
using System.Net.Mail;
using System.Web.Security;
using DotNetNuke.Services.Mail;
using System.Web.Compilation;
using System.Net.Sockets;
using System.Data.Common;
using Microsoft.ApplicationBlocks.Data;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using Image = System.Web.UI.WebControls.Image;
using System.Xml.Serialization;

namespace GalvaRio.ContentManager
{
    /// <summary>
    /// ContentManager class to write the module's RSS feed.
    /// </summary>

    public class ArchiveFeed : ContentManagerModuleBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ArchiveFeed()
        {
            // The handler is attached in the constructor so it runs on every page Load.
            this.Load += new EventHandler(ArchiveFeed_Load);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        void ArchiveFeed_Load(object sender, EventArgs e)
        {
            // Processing continues when a view is set, or when TabId equals the value from
            // GetModuleOrder().
            if (RssView == RssViews.None && TabId != GetModuleSettings().GetModuleOrder())
                return;
            // Clearing drops any markup already buffered, so the body holds only the XML.
            Response.Clear();
            Response.ClearContent();
            Response.ContentType = "application/xml";
            TypeRssFeed trf = new TypeRssFeed(this.ModuleConfiguration, this.Request, RssView, PortalController.GetActivePortalLanguage(PortalId));
            string strtext = null;
            if (GetModuleSettings().GetRefreshMinutes() > 0)
            {
                try
                {
                    // A failed cache read is swallowed and treated as a miss.
                    strtext = Convert.ToString(DataCache.GetCache(trf.CacheKey()));
                }
                catch { }
                // Blank cached text also counts as a miss, so the feed is rebuilt.
                if (strtext == null || strtext.Trim() == "")
                {
                    strtext = trf.WriteRssToString();
                    // For example, a 15-minute refresh setting keeps this string for 15 minutes.
                    DataCache.SetCache(trf.CacheKey(), strtext, TimeSpan.FromMinutes(GetModuleSettings().GetRefreshMinutes()));
                }
            }
            else
            {
                strtext = trf.WriteRssToString();
            }
            //Print it out
            Response.Write(strtext);
            // Ends the request so no page markup follows the XML.
            Response.End();
        }
    }
}
