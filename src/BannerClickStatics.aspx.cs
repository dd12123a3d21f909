/*
 * Counts a click on a banner image and then sends the browser to that image's link. The portal,
 * module and image key come from the "p", "m" and "k" request parameters, and the image is loaded
 * for the portal's active language. Its Clicks value is raised by one and saved before the
 * redirect, and crawler requests are turned away before any of this happens.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using GalvaRio.ContentManager.Components.Business;
using DotNetNuke;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Security;
using DotNetNuke.Security.Permissions;
using DotNetNuke.Services.Localization;
using DotNetNuke.Framework;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
namespace GalvaRio.ContentManager
{
    public class BannerClickStatics : PageBase
    {
        protected HtmlForm form1;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Crawlers return here, so they neither add to the click count nor get redirected.
            if (Request.Browser.Crawler)
                return;
            
            try
            {
                // Convert.ToInt32 turns a missing parameter (null) into 0, while a non-numeric
                // value throws a FormatException that is handled by the general catch below.
                int PortalId = Convert.ToInt32(Request.Params["p"]);                     
                int ModuleId = Convert.ToInt32(Request.Params["m"]);
                int imageKey = Convert.ToInt32(Request.Params["k"]);
                var imageInfo = FlashBannerController.GetFlashImageByImageId(PortalId, ModuleId, PortalController.GetActivePortalLanguage(PortalId), imageKey, false);
                imageInfo.Clicks += 1;
                FlashBannerController.UpdateFlashBannerImage(imageInfo);
                // Passing true ends the response by throwing ThreadAbortException, which the empty
                // catch below swallows so that a successful redirect is not reported as a page
                // error.
                Response.Redirect(imageInfo.LinkUrl, true);
            }
            catch (System.Threading.ThreadAbortException)
            {

            }
            catch (Exception exc)
            {
                // Any other failure, such as a malformed parameter, is handed to the platform's
                // page-load exception handling instead of reaching the visitor as an unhandled
                // error.
                Exceptions.ProcessPageLoadException(exc);
            }
        }
    }
}
