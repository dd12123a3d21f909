/*
 * Renders a banner slideshow as one block of HTML slides added to ContentPane when the control
 * loads. The per-module settings choose the source: either archives carrying the recommend flag,
 * or the configured image list. ImageWidth, ImageHeight, SwitchStyle and ShowNav are copied from
 * the settings into public fields while building the slides.
 */
using System;
using System.CodeDom.Compiler;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using GalvaRio.ContentManager.Components.Settings;
using System.Linq;
using GalvaRio.ContentManager.Components.Business;
using System.Xml.Serialization;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.Localization;
using DotNetNuke.Framework;
using DotNetNuke.Common;
using DotNetNuke.Entities.Users;
using DotNetNuke.Security;

namespace GalvaRio.ContentManager
{
    public class FlashBannerView : ContentManagerModuleBase
    {
        /// <summary>
        /// Filled at the start of Page_Load, so it is null before the Load event runs.
        /// </summary>
        private FlashViewSettings flashViewSettings;

        public int ImageWidth;
        public int ImageHeight;
        public string SwitchStyle;
        public string ShowNav = "true";

        protected Panel specialListPanel;
        protected HtmlGenericControl ContentPane;

        public FlashBannerView()
        {
            // Subscribing in the constructor makes Page_Load run on this control's Load event.
            this.Load += new EventHandler(Page_Load);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            flashViewSettings = FlashViewSettings.GetFlashViewSettings(PortalId, TabId, TabModuleId, CultureCode);

            ImageWidth = this.flashViewSettings.Width;
            ImageHeight = this.flashViewSettings.Height;
            SwitchStyle = this.flashViewSettings.SwitchStyle;

            Literal content = new Literal();

            if (flashViewSettings.LinkType == AvailableLinkType.LinkFlag)
            {
                int id;
                // A present but non-numeric id gives 0, because TryParse sets its out value to 0
                // on failure; "?id=abc" therefore queries category 0. Without an id, the
                // configured category is used.
                if (Request.Params["id"] != null)
                {
                    int.TryParse(Request.Params["id"],out id);
                }
                else
                {
                    id = flashViewSettings.SelectedCategory;
                }
                // Requests page 1 with up to ArchiveCount archives whose flag contains
                // Recommend_Flag. The administrator-role check is passed as the second-to-last
                // flag. The cast throws if FindArchives returns something other than a List.
                List<ArchiveInfo> archiveList = (List<ArchiveInfo>)FindArchives(PortalId, id, 1, flashViewSettings.ArchiveCount, "",
                    "flag like '%" + ArchiveInfo.Recommend_Flag + "%'", false, false,
                    PortalSecurity.IsInRole(PortalSettings.AdministratorRoleId.ToString()), -1, "");
                if (archiveList.Count > 0)
                {
                    ShowNav = "true";
                    foreach (ArchiveInfo archive in archiveList)
                    {
                        // Title and link are HTML-attribute-encoded. The image path is the portal
                        // home directory joined with Litpic before encoding.
                        content.Text += "<DIV class=\"slide\" data-href=\"" + HttpUtility.HtmlAttributeEncode(archive.ShortTitle) + "\"><A href=\"" + HttpUtility.HtmlAttributeEncode(archive.PermaLink) + "\"><IMG width=\"" +
                                        ImageWidth + "\" height=\"" + ImageHeight + "\" alt=\"" + HttpUtility.HtmlAttributeEncode(archive.ShortTitle) + "\" src=\"" + HttpUtility.HtmlAttributeEncode(PortalSettings.HomeDirectory +
                                        archive.Litpic) + "\" /></A></DIV>\r\n";
                    }
                }
            }
            else if (flashViewSettings.LinkType == AvailableLinkType.LinkArchive || flashViewSettings.LinkType == default(AvailableLinkType))
            {
                // Settings whose LinkType is the enum default also take this branch and use the
                // images' LinkUrl.
                if (flashViewSettings.ImageList.Count > 0)
                {
                    ShowNav = "true";
                    // Slides appear in ascending OrderIndex, whatever order the settings list
                    // holds them in.
                    foreach (FlashImageInfo flashImage in flashViewSettings.ImageList.OrderBy(image => image.OrderIndex))
                    {
                        string pic = flashImage.LinkUrl;
                        string[] url ;
                        Uri uri;
                        if (flashViewSettings.LinkType == AvailableLinkType.LinkArchive)
                        {
                            pic = flashImage.PermaLink; 
                        }
                        // Relative links resolve against the current request URL. Only the host is
                        // compared with the portal alias. A link to another host is replaced by
                        // the click-counting page, for example ControlPath +
                        // "BannerClickStatics.aspx?p=0&m=12&k=5" for portal 0, tab module 12 and
                        // image 5.
                        uri = new Uri(Request.Url, pic);
                        if (uri.Host != PortalSettings.PortalAlias.HTTPAlias)
                        {
                            url = new string[7];
                            url[0] = ControlPath;
                            url[1] = "BannerClickStatics.aspx?p=";
                            url[2] = flashImage.PortalID.ToString();
                            url[3] = "&m=";
                            url[4] = flashImage.TabModuleID.ToString();
                            url[5] = "&k=";
                            url[6] = flashImage.ImageID.ToString();
                            pic = string.Concat(url);
                        }
                        content.Text += "<DIV class=\"slide\" data-href=\"" + HttpUtility.HtmlAttributeEncode(flashImage.Title) + "\"><A href=\"" + HttpUtility.HtmlAttributeEncode(pic) + "\"><IMG width=\"" +
                                        ImageWidth + "\" height=\"" + ImageHeight + "\" alt=\"" + HttpUtility.HtmlAttributeEncode(flashImage.Title) + "\" src=\"" + HttpUtility.HtmlAttributeEncode(PortalSettings.HomeDirectory +
                                        flashImage.ImageFileName) + "\" /></A></DIV>\r\n";
                    }
                }
            }
            // The Literal is added even when no slide was built. In that case, and for any other
            // LinkType, the pane gets empty text.
            this.ContentPane.Controls.Add(content);
        }
    }
}
