using System;
using System.Data;
using System.Xml;
using System.Xml.Serialization;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Services.Tokens;
using System.Globalization;
using DotNetNuke.Common.Utilities;

namespace GalvaRio.ContentManager.Components.Business {
    /// <summary>
    /// DownloadLinkInfo is a POCO class which is also an IHydratable object and
    /// part of the DotNetNuke.Services.Tokens.IPropertyAccess Object.
    /// </summary>
    public class DownloadLinkInfo : IHydratable, IPropertyAccess {

        /// <summary>
        /// Gets or sets the link ID.
        /// </summary>
        /// <value>The link ID.</value>
        [XmlElement("LinkID")]
        public int LinkID { get; set; }

        /// <summary>
        /// Gets or sets the arc ID.
        /// </summary>
        /// <value>The arc ID.</value>
        [XmlElement("ArcID")]
        public int ArcID { get; set; }

        /// <summary>
        /// Gets or sets the portal ID.
        /// </summary>
        /// <value>The portal ID.</value>
        [XmlElement("PortalID")]
        public int PortalID { get; set; }

        /// <summary>
        /// Gets or sets the link text.
        /// </summary>
        /// <value>The link text.</value>
        [XmlElement("LinkText")]
        public string LinkText { get; set; }

        /// <summary>
        /// Gets or sets the link URL.
        /// </summary>
        /// <value>The link URL.</value>
        [XmlElement("LinkUrl")]
        public string LinkUrl { get; set; }

        /// <summary>
        /// Gets or sets the index of the order.
        /// </summary>
        /// <value>The index of the order.</value>
        [XmlElement("OrderIndex")]
        public int OrderIndex { get; set; }

        /// <summary>
        /// Gets or sets the default culture code.
        /// </summary>
        /// <value>The default culture code.</value>
        [XmlElement("DefaultCultureCode")]
        public string DefaultCultureCode { get; set; }

        /// <summary>
        /// Gets or sets the culture code.
        /// </summary>
        /// <value>The culture code.</value>
        [XmlElement("CultureCode")]
        public string CultureCode { get; set; }

        #region IPropertyAccess Members

        /// <summary>
        /// Gets the cacheability.
        /// </summary>
        /// <value>The cacheability.</value>
        public CacheLevel Cacheability {
            get {
                return new CacheLevel();
            }
        }

        /// <summary>
        /// Gets the property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="format">The format.</param>
        /// <param name="formatProvider">The format provider.</param>
        /// <param name="accessingUser">The accessing user.</param>
        /// <param name="currentScope">The current scope.</param>
        /// <param name="propertyNotFound">if set to <c>true</c> [property not found].</param>
        public string GetProperty(
            string propertyName,
            string format,
            CultureInfo formatProvider,
            DotNetNuke.Entities.Users.UserInfo accessingUser,
            Scope currentScope,
            ref bool propertyNotFound) {
            string OutputFormat;
            string propLower = propertyName.ToLower();
            if (currentScope == Scope.NoSettings) {
                propertyNotFound = true;
                return PropertyAccess.ContentLocked;
            }
            propertyNotFound = true;
            string returnValue = string.Empty;
            switch (propLower) {
                case "linkid":
                    if (format == string.Empty) {
                        OutputFormat = "g";
                    } else {
                        OutputFormat = format;
                    }
                    returnValue = this.LinkID.ToString(OutputFormat, formatProvider);
                    propertyNotFound = false;
                    break;
                case "archiveid":
                    if (format == string.Empty) {
                        OutputFormat = "g";
                    } else {
                        OutputFormat = format;
                    }
                    returnValue = this.ArcID.ToString(OutputFormat, formatProvider);
                    propertyNotFound = false;
                    break;
                case "portalid":
                    if (format == string.Empty) {
                        OutputFormat = "g";
                    } else {
                        OutputFormat = format;
                    }
                    returnValue = this.PortalID.ToString(OutputFormat, formatProvider);
                    propertyNotFound = false;
                    break;
                case "linktext":
                    propertyNotFound = false;
                    returnValue = LinkText.ToString();
                    break;
                case "linkurl":
                    propertyNotFound = false;
                    returnValue = LinkUrl.ToString();
                    break;
                case "orderindex":
                    if (format == string.Empty) {
                        OutputFormat = "g";
                    } else {
                        OutputFormat = format;
                    }
                    returnValue = OrderIndex.ToString(OutputFormat, formatProvider);
                    propertyNotFound = false;
                    break;
                case "defaultculturecode":
                    propertyNotFound = false;
                    returnValue = DefaultCultureCode.ToString();
                    break;
                case "culturecode":
                    propertyNotFound = false;
                    returnValue = CultureCode.ToString();
                    break;
            }

            return returnValue;
        }

        #endregion

        #region IHydratable Members

        /// <summary>
        /// Fills the specified dr.
        /// </summary>
        /// <param name="dr">The dr.</param>
        public void Fill(IDataReader dr) {
            LinkID = Null.SetNullInteger(dr["LinkID"]);
            ArcID = Null.SetNullInteger(dr["ArcID"]);
            PortalID = Null.SetNullInteger(dr["PortalID"]);
            LinkText = Null.SetNullString(dr["LinkText"]);
            LinkUrl = Null.SetNullString(dr["LinkUrl"]);
            OrderIndex = Null.SetNullInteger(dr["OrderIndex"]);
            DefaultCultureCode = Null.SetNullString(dr["DefaultCultureCode"]);
            CultureCode = Null.SetNullString(dr["CultureCode"]);
        }

        /// <summary>
        /// Gets or sets the key ID.
        /// </summary>
        /// <value>The key ID.</value>
        public int KeyID {
            get {
                return LinkID;
            }
            set {
                LinkID = value;
            }
        }

        #endregion

    }
}
