/*
 * Holds one flash image record as plain properties, filled either from a database row through Fill
 * or by XmlSerializer using each property's XmlElement name. KeyID exposes ImageID so DotNetNuke's
 * hydration helpers can build and key these objects.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Data;
using System.Web;
using DotNetNuke;
using DotNetNuke.Framework;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Host;
using DotNetNuke.Common;
using DotNetNuke.Services.Log.EventLog;
using DotNetNuke.Common.Utilities;

using Microsoft.ApplicationBlocks.Data;

namespace GalvaRio.ContentManager.Components.Business
{
    public class FlashImageInfo : DotNetNuke.Entities.Modules.IHydratable
    {

        /// <summary>
        /// Each XmlElement name matches its property name, so the XML shape stays the same only
        /// while these attribute strings are unchanged.
        /// </summary>
        [XmlElement("ImageID")]
		public int ImageID { get; set; }
		[XmlElement("TabModuleID")]
		public int TabModuleID { get; set; }
		[XmlElement("PortalID")]
		public int PortalID { get; set; }
		[XmlElement("LinkToArchive")]
		public bool LinkToArchive { get; set; }
        [XmlElement("LinkArchiveID")]
        public int LinkArchiveID { get; set; }        
		[XmlElement("LinkUrl")]
		public string LinkUrl { get; set; }
		[XmlElement("PermaLink")]
		public string PermaLink { get; set; }
		[XmlElement("Clicks")]
		public int Clicks { get; set; }
		[XmlElement("OrderIndex")]
		public int OrderIndex { get; set; }
        [XmlElement("DefaultCultureCode")]
        public string DefaultCultureCode { get; set; }
        [XmlElement("StartDate")]
        public DateTime StartDate { get; set; }
        [XmlElement("EndDate")]
        public DateTime EndDate { get; set; }

        [XmlElement("CultureCode")]
        public string CultureCode { get; set; }
        [XmlElement("ImageFileName")]
        public string ImageFileName { get; set; }
        [XmlElement("Title")]
        public string Title { get; set; }
        [XmlElement("Caption")]
        public string Caption { get; set; }

        /// <summary>
		/// Fills a FlashImageInfo from a Data Reader
		/// </summary>
		/// <param name="dr">The Data Reader to use</param>
        public void Fill(IDataReader dr)
        {
            // Fill reads only the reader's current row, so the caller must call Read first. Every
            // column named here must be in the result set, because a missing name makes the
            // indexer throw. Database nulls become DotNetNuke Null values, so callers should test
            // with Null.IsNull rather than expect DBNull.
            ImageID = Null.SetNullInteger(dr["ImageID"]);
            TabModuleID = Null.SetNullInteger(dr["TabModuleID"]);
            PortalID = Null.SetNullInteger(dr["PortalID"]);
            LinkToArchive = Null.SetNullBoolean(dr["LinkToArchive"]);
            LinkArchiveID = Null.SetNullInteger(dr["LinkArchiveID"]);
            LinkUrl = Null.SetNullString(dr["LinkUrl"]);
            PermaLink = Null.SetNullString(dr["PermaLink"]);
			OrderIndex = Null.SetNullInteger(dr["OrderIndex"]);
			Clicks = Null.SetNullInteger(dr["Clicks"]);
            DefaultCultureCode = Null.SetNullString(dr["DefaultCultureCode"]);
            // When the column is null, StartDate and EndDate hold the Null date value, so
            // date-range checks must treat that value as unset.
            StartDate = Null.SetNullDateTime(dr["StartDate"]);
            EndDate = Null.SetNullDateTime(dr["EndDate"]);

            CultureCode = Null.SetNullString(dr["CultureCode"]);
            ImageFileName = Null.SetNullString(dr["ImageFileName"]);
            Title = Null.SetNullString(dr["Title"]);
            Caption = Null.SetNullString(dr["Caption"]);
        }

		#region IHydratable Members

		/// <summary>
		/// KeyID is the IHydratable key; reading or writing it goes straight to ImageID, so both
		/// always hold the same value.
		/// </summary>
		public int KeyID
		{
			get { return ImageID; }
			set { ImageID = value; }
		}

		#endregion
    }
}
