/*
 * Holds one video record's storage and hosting details, loaded from a database row and exposed to
 * DotNetNuke token replacement. A data layer calls Fill with an IDataReader positioned on a row
 * that carries each of the thirteen named columns, and Fill copies them into the properties. The
 * XmlElement attributes give those same properties element names for XML serialization.
 * GetProperty then serves the values as strings to token templates: it looks up the lower-cased
 * token name, formats numbers with the caller's culture and renders flags as localized yes/no
 * text. KeyID aliases VideoID, so generic hydration code can read and set the key.
 */
using System;
using System.Xml.Serialization;
using System.Data;
using System.Collections.Generic;
using System.Web;
using DotNetNuke.Services.Tokens;
using DotNetNuke.Entities.Users;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Modules;

namespace GalvaRio.ContentManager.Components.Business
{
    /// <summary>
    /// Implements IHydratable so generic row-mapping helpers can fill it, and IPropertyAccess so
    /// its fields can be used as template tokens.
    /// </summary>
    public class TypeVideoInfo : IHydratable, IPropertyAccess
    {
    #region Private Members

        /// <summary>
        /// Each backing field mirrors one database column of the same name, and Fill assigns every
        /// one of them.
        /// </summary>
        private int _VideoID;
        private int _PortalID;
        private int _ArchiveID;
        private string _Path;
        private string _FileName;
        private string _VideoCover;
        private int _VideoWidth;
        private int _VideoHeight;
        /// <summary>
        /// The three hosting flags are stored independently, and this class neither relates them
        /// nor checks how many are set.
        /// </summary>
        private bool _HostedLocally;
        private bool _HostedElsewhere;
        private string _ExternalUrl;
        private bool _HostedOtherServer;
        private string _EmbedCode;

    #endregion

    #region Public Properties

        [XmlElement("VideoID")]
        public int VideoID 
        {
            get { return _VideoID; }
            set { _VideoID = value; }
        }

        [XmlElement("PortalID")]
        public int PortalID 
        {
            get { return _PortalID; }
            set { _PortalID = value; }
        }

        [XmlElement("ArchiveID")]
        public int ArchiveID 
        {
            get { return _ArchiveID; }
            set { _ArchiveID = value; }
        }

        [XmlElement("Path")]
        public string Path 
        {
            get { return _Path; }
            set { _Path = value; }
        }

        [XmlElement("FileName")]
        public string FileName 
        {
            get { return _FileName; }
            set { _FileName = value; }
        }

        [XmlElement("VideoCover")]
        public string VideoCover 
        {
            get { return _VideoCover; }
            set { _VideoCover = value; }
        }

        [XmlElement("VideoWidth")]
        public int VideoWidth 
        {
            get { return _VideoWidth; }
            set { _VideoWidth = value; }
        }

        [XmlElement("VideoHeight")]
        public int VideoHeight 
        {
            get { return _VideoHeight; }
            set { _VideoHeight = value; }
        }

        [XmlElement("HostedLocally")]
        public bool HostedLocally 
        {
            get { return _HostedLocally; }
            set { _HostedLocally = value; }
        }

        [XmlElement("HostedElsewhere")]
        public bool HostedElsewhere 
        {
            get { return _HostedElsewhere; }
            set { _HostedElsewhere = value; }
        }

        [XmlElement("ExternalUrl")]
        public string ExternalUrl 
        {
            get { return _ExternalUrl; }
            set { _ExternalUrl = value; }
        }

        [XmlElement("HostedOtherServer")]
        public bool HostedOtherServer 
        {
            get { return _HostedOtherServer; }
            set { _HostedOtherServer = value; }
        }

        [XmlElement("EmbedCode")]
        public string EmbedCode 
        {
            get { return _EmbedCode; }
            set { _EmbedCode = value; }
        }
    #endregion

    #region Public Methods

        /// <summary>
        /// Reads columns by name, so the reader's current row must contain all thirteen columns.
        /// Each value passes through the DotNetNuke Null helpers, which turn a database null into
        /// that type's null value instead of failing on the cast.
        /// </summary>
        public void Fill(IDataReader dr)
        {
            VideoID = Null.SetNullInteger(dr["VideoID"]);
            PortalID = Null.SetNullInteger(dr["PortalID"]);
            ArchiveID = Null.SetNullInteger(dr["ArchiveID"]);
            Path = Null.SetNullString(dr["Path"]);
            FileName = Null.SetNullString(dr["FileName"]);
            VideoCover = Null.SetNullString(dr["VideoCover"]);
            VideoWidth = Null.SetNullInteger(dr["VideoWidth"]);
            VideoHeight = Null.SetNullInteger(dr["VideoHeight"]);
            HostedLocally = Null.SetNullBoolean(dr["HostedLocally"]);
            HostedElsewhere = Null.SetNullBoolean(dr["HostedElsewhere"]);
            ExternalUrl = Null.SetNullString(dr["ExternalUrl"]);
            HostedOtherServer = Null.SetNullBoolean(dr["HostedOtherServer"]);
            EmbedCode = Null.SetNullString(dr["EmbedCode"]);
        }
        #endregion

        #region "IPropertyAccess Implementation"

        /// <summary>
        /// Routes the hydration key to VideoID, so setting KeyID replaces the video identifier
        /// itself.
        /// </summary>
        public int KeyID
        {
            get
            {
                return VideoID;
            }
            set
            {
                VideoID = value;
            }
        }

        /// <summary>
        /// Tells the token engine not to cache output rendered from this object, so every
        /// replacement reads the current property values.
        /// </summary>
        public CacheLevel Cacheability
        {
            get
            {
                return CacheLevel.notCacheable;
            }
        }

        /// <summary>
        /// Returns a token's text and uses propertyNotFound to report whether the name matched. The
        /// format and formatProvider arguments affect only the numeric and boolean fields.
        /// </summary>
        public string GetProperty(string propertyName, string format, System.Globalization.CultureInfo formatProvider, UserInfo accessingUser, Scope currentScope, ref bool propertyNotFound)
        {
            string OutputFormat = string.Empty;
            // A non-empty format string is kept as given. An empty one leaves OutputFormat empty,
            // so the numeric cases below can substitute their own default.
            if (format != string.Empty)
                OutputFormat = format;

            // Maps each lower-cased token name to a case number for the switch below. It is
            // rebuilt on every call, and its capacity matches its thirteen entries.
            Dictionary<string, int> Access = new Dictionary<string, int>(13);
                Access.Add("videoid", 0);
                Access.Add("portalid", 1);
                Access.Add("archiveid", 2);
                Access.Add("path", 3);
                Access.Add("filename", 4);
                Access.Add("videocover", 5);
                Access.Add("videowidth", 6);
                Access.Add("videoheight", 7);
                Access.Add("hostedlocally", 8);
                Access.Add("hostedelsewhere", 9);
                Access.Add("externalurl", 10);
                Access.Add("hostedotherserver", 11);
                Access.Add("embedcode", 12);

            string retValue = string.Empty;

            // Lower-casing makes token names case-insensitive; for example, "VideoWidth" and
            // "VIDEOWIDTH" both resolve to case 6.
            string lowerPropertyName = propertyName.ToLower();

            // Only callers whose scope allows settings get a lookup at all. Every other scope
            // falls through to the locked branch at the end.
            if (currentScope != Scope.NoSettings)
            {
                // The result starts as not found, and only a matched case clears the flag. An
                // unknown name therefore returns an empty string with propertyNotFound still true.
                propertyNotFound = true;
                retValue = string.Empty;
                bool canContinue = true;
                int AccessCase;

                if (Access.TryGetValue(lowerPropertyName, out AccessCase))
                {
                    switch (Access[lowerPropertyName])
                            {
                                case 0:
                                    propertyNotFound = false;
                                    // Numeric fields default to the general "g" format, so a
                                    // VideoID of 42 with no format gives "42". With format "N0"
                                    // and an en-US provider, a value of 12345 instead becomes
                                    // "12,345".
                                    if (OutputFormat == string.Empty) OutputFormat = "g";
                                    retValue = VideoID.ToString(OutputFormat, formatProvider);
                                    break;
                                case 1:
                                    propertyNotFound = false;
                                    if (OutputFormat == string.Empty) OutputFormat = "g";
                                    retValue = PortalID.ToString(OutputFormat, formatProvider);
                                    break;
                                case 2:
                                    propertyNotFound = false;
                                    if (OutputFormat == string.Empty) OutputFormat = "g";
                                    retValue = ArchiveID.ToString(OutputFormat, formatProvider);
                                    break;
                                case 3:
                                    propertyNotFound = false;
                                    // String fields return immediately and ignore both format and
                                    // formatProvider, so a template cannot reformat them.
                                    return Path.ToString();
                                case 4:
                                    propertyNotFound = false;
                                    return FileName.ToString();
                                case 5:
                                    propertyNotFound = false;
                                    return VideoCover.ToString();
                                case 6:
                                    propertyNotFound = false;
                                    if (OutputFormat == string.Empty) OutputFormat = "g";
                                    // Width and height follow the same numeric rule; a width of
                                    // 640 with no format renders as "640".
                                    retValue = VideoWidth.ToString(OutputFormat, formatProvider);
                                    break;
                                case 7:
                                    propertyNotFound = false;
                                    if (OutputFormat == string.Empty) OutputFormat = "g";
                                    retValue = VideoHeight.ToString(OutputFormat, formatProvider);
                                    break;
                                case 8:
                                    propertyNotFound = false;
                                    // Flags become the localized yes or no word for
                                    // formatProvider's culture rather than "True" or "False".
                                    retValue = PropertyAccess.Boolean2LocalizedYesNo(HostedLocally, formatProvider);
                                    break;
                                case 9:
                                    propertyNotFound = false;
                                    retValue = PropertyAccess.Boolean2LocalizedYesNo(HostedElsewhere, formatProvider);
                                    break;
                                case 10:
                                    propertyNotFound = false;
                                    // The external URL is returned exactly as stored, with no
                                    // encoding or formatting applied here.
                                    return ExternalUrl.ToString();
                                case 11:
                                    propertyNotFound = false;
                                    retValue = PropertyAccess.Boolean2LocalizedYesNo(HostedOtherServer, formatProvider);
                                    break;
                                case 12:
                                    propertyNotFound = false;
                                    // The embed code is also returned verbatim, so whatever markup
                                    // is stored reaches the rendered template unchanged.
                                    return EmbedCode.ToString();
                                default:
                                    break;
                            }
                }

                if (!canContinue && currentScope != Scope.Debug)
                {
                    propertyNotFound = true;
                    retValue = PropertyAccess.ContentLocked;
                }

            } else
            {
                // Without settings access, every token yields the locked-content marker and is
                // reported as not found, whatever its name.
                propertyNotFound = true;
                retValue = PropertyAccess.ContentLocked;
            }
            // Numeric and boolean cases reach this point with their formatted text; string cases
            // have already returned above.
            return retValue;
        }
    #endregion
    }
}
