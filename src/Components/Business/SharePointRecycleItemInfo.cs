/*
 * Describes one item in a SharePoint recycle bin, using the SharePoint client library's item-type
 * enumeration. It carries only settable properties with no logic of its own, so it depends on the
 * calling code to fill in every field.
 */
using System;
using System.Web;

using DotNetNuke;
using DotNetNuke.Security;
using DotNetNuke.Security.Permissions;
using DotNetNuke.Common;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Framework.Providers;
using DotNetNuke.Modules.Html;
using DotNetNuke.Entities.Users;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Modules.Definitions;
using DotNetNuke.Services.Cache;
using DotNetNuke.Services.Localization;
using DotNetNuke.Services.Search;
using DotNetNuke.Services.Search.Controllers;
using DotNetNuke.Services.Search.Entities;
using DotNetNuke.Services.Social.Notifications;
using PayPal;
using Microsoft.ApplicationBlocks.Data;
using System.Data.SqlClient;
using System.Net.Mail;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using GalvaRio.ContentManager.Components.Data;
using Microsoft.SharePoint.Client;
using System.Security;

namespace GalvaRio.ContentManager.Components.Business
{
    /// <summary>
    /// Nothing checks the values, so any property can stay at its default or be set to anything.
    /// </summary>
    public class SharePointRecycleItemInfo
    {
        #region Public Properties

        /// <summary>
        /// Reads as Guid.Empty until it is assigned.
        /// </summary>
        public Guid ItemID { get; set; }
        public string ItemSite { get; set; }
        /// <summary>
        /// Uses the SharePoint client RecycleBinItemType enumeration rather than a local type.
        /// </summary>
        public RecycleBinItemType ItemType { get; set; }
        public string ItemTitle { get; set; }
        public string LeafName { get; set; }
        public string ExtensionName { get; set; }
        public string ItemLocation { get; set; }
        /// <summary>
        /// Reads as DateTime.MinValue until it is assigned.
        /// </summary>
        public DateTime DeletedDate { get; set; }

        #endregion

        #region Public Constructors

        /// <summary>
        /// Leaves every string property null, so callers must set what they need.
        /// </summary>
        public SharePointRecycleItemInfo() { }

        #endregion
    }
}
