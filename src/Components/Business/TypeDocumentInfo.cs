/*
 * Holds one stored document record: its archive, portal, file name, size, type, download count and
 * upload and last-download times. Fill loads it from a database row, and KeyID maps the record's
 * key to DocumentID for DotNetNuke hydration. GetProperty exposes selected fields to DotNetNuke
 * token replacement under their own token names. The XmlElement attributes fix the element names
 * used when the record is XML-serialized.
 */
using System;
using System.Web;
using System.Xml.Serialization;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Services.Tokens;
using DotNetNuke.Entities.Users;
using DotNetNuke.Entities.Modules;

namespace GalvaRio.ContentManager.Components.Business
{
    public class TypeDocumentInfo: IHydratable, IPropertyAccess
    {
        #region Private Members
        private int _documentID;
        private int _arcID;
        private int _portalID;
        private string _fName;
        private string _size;
        private string _ftype;
        private int _clicks;
        private DateTime _uploadTime;
        private DateTime _lastDownload;
        #endregion

        #region Public Properties

        [XmlElement("DocumentID")]
        public int DocumentID
        {
            get { return _documentID; }
            set { _documentID = value; }
        }
        /// <summary>
        /// The XML element is "ArcID", but Fill reads this value from the "ArchiveID" column, so
        /// the two names must be kept apart when either side changes.
        /// </summary>
        [XmlElement("ArcID")]
        public int ArcID
        {
            get { return _arcID; }
            set { _arcID = value; }
        }
        [XmlElement("PortalID")]
        public int PortalID
        {
            get { return _portalID; }
            set { _portalID = value; }
        }
        [XmlElement("FileName")]
        public string FileName
        {
            get { return _fName; }
            set { _fName = value; }
        }
        [XmlElement("Size")]
        public string Size
        {
            get { return _size; }
            set { _size = value; }
        }
        [XmlElement("FileType")]
        public string FileType
        {
            get { return _ftype; }
            set { _ftype = value; }
        }
        [XmlElement("Clicks")]
        public int Clicks
        {
            get { return _clicks; }
            set { _clicks = value; }
        }
        [XmlElement("UploadTime")]
        public DateTime UploadTime
        {
            get { return _uploadTime; }
            set { _uploadTime = value; }
        }
        [XmlElement("LastDownloadTime")]
        public DateTime LastDownloadTime
        {
            get { return _lastDownload; }
            set { _lastDownload = value; }
        }

        #endregion

        /// <summary>
        /// Column names don't always match property names: "ArchiveID" fills ArcID and "Filename"
        /// fills FileName. Null.SetNull* turns database nulls into DotNetNuke's null sentinel
        /// values, so a row with nulls does not throw here.
        /// </summary>
        public void Fill(System.Data.IDataReader dr)
        {
            // Given a datareader containing saved object data, restore those values to the current
            // object... pulling from database.
            DocumentID = Null.SetNullInteger(dr["DocumentID"]);
            ArcID = Null.SetNullInteger(dr["ArchiveID"]);
            PortalID = Null.SetNullInteger(dr["PortalId"]);
            FileName = Null.SetNullString(dr["Filename"]);
            Size = Null.SetNullString(dr["Size"]);
            FileType = Null.SetNullString(dr["FileType"]);
            Clicks = Null.SetNullInteger(dr["Clicks"]);
            UploadTime = Null.SetNullDateTime(dr["UploadTime"]);
            LastDownloadTime = Null.SetNullDateTime(dr["LastDownloadTime"]);
        }

        /// <summary>
        /// KeyID aliases DocumentID, so setting either one changes both.
        /// </summary>
        public int KeyID
        {
            get
            {
                return DocumentID;
            }
            set
            {
                DocumentID = value;
            }
        }

        /// <summary>
        /// Tells the token system never to cache output built from this object.
        /// </summary>
        public DotNetNuke.Services.Tokens.CacheLevel Cacheability
        {
            get
            {
                return CacheLevel.notCacheable;
            }
        }

        public string GetProperty(string strPropertyName, string strFormat, System.Globalization.CultureInfo formatProvider,  UserInfo accessingUser, Scope accessLevel, ref bool propertyNotFound)
        {
            string OutputFormat = string.Empty;
            // With no format, integer tokens get "D", so a DocumentID of 42 renders as "42".
            if (strFormat == string.Empty) OutputFormat = "D";
            else OutputFormat = strFormat;

            // When the caller's scope is NoSettings, every token is locked and reported as not
            // found, whatever name was asked for.
            if (accessLevel == Scope.NoSettings)
            {
                propertyNotFound = true;
                return PropertyAccess.ContentLocked;
            }

            // ToLower makes token names case-insensitive, so "DocumentID" and "documentid" match
            // the same case. Several token names differ from the property they read: sizeinbytes
            // reads Size, documentname reads FileName, mimetype reads FileType, creationdate reads
            // UploadTime and lastmodifieddate reads LastDownloadTime.
            switch (strPropertyName.ToLower())
            {
                case "documentid":
                    propertyNotFound = false;
                    return DocumentID.ToString(OutputFormat, formatProvider);

                case "sizeinbytes":
                    propertyNotFound = false;
                    // Size is stored as a string, so OutputFormat is not applied to it.
                    return Size.ToString();

                case "documentname":
                    propertyNotFound = false;
                    return FileName.ToString(); ;

                case "archiveid":
                    propertyNotFound = false;
                    return ArcID.ToString(OutputFormat, formatProvider);

                case "mimetype":
                    propertyNotFound = false;
                    return FileType.ToString();

                case "creationdate":
                    propertyNotFound = false;
                    // The date is first rendered with the thread's short date pattern, not with
                    // formatProvider. It is then passed to FormatString with the raw strFormat, so
                    // the "D" default does not apply here.
                    return PropertyAccess.FormatString(UploadTime.ToShortDateString(), strFormat);

                case "lastmodifieddate":
                    propertyNotFound = false;
                    return PropertyAccess.FormatString(LastDownloadTime.ToShortDateString(), strFormat);

            }

            // An unknown token name is flagged as not found and returns an empty string.
            propertyNotFound = true;
            return string.Empty;
        }
          
    }
}
