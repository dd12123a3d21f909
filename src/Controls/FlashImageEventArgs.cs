/*
 * Event arguments that carry one FlashImageInfo and an error message from a control to its event
 * handlers.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using DotNetNuke.Framework;
using DotNetNuke.Common;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Services.Localization;

using GalvaRio.ContentManager;
using GalvaRio.ContentManager.Components.Business;

namespace GalvaRio.ContentManager.Controls
{
    public class FlashImageEventArgs : EventArgs
    {
        /// <summary>
        /// Both properties are plain get/set wrappers with no checks, so either may be null when
        /// the event is raised.
        /// </summary>
        private FlashImageInfo _image;

        public FlashImageInfo image
        {
            get { return _image; }
            set { _image = value; }
        }

        private string _errMsg;

        public string errMsg
        {
            get { return _errMsg; }
            set { _errMsg = value; }
        }
    }
}
