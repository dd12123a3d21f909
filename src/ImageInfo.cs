/*
 * Carries one image record tied to an archive and exposes it in two ways: Fill loads it from a
 * data reader with KeyID mapped to ImageId, and GetProperty turns a token name into formatted
 * text. GetProperty lowercases the name, refuses every name under Scope.NoSettings, and reports
 * unknown names through the propertyNotFound flag. Only the public five-argument constructor sets
 * all fields from arguments. The parameterless one leaves type defaults, and the private one
 * writes Null sentinels.
 */
using System;
using System.Data;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Services.Tokens;
using DotNetNuke.Collections.Internal;
using System.Globalization;
using DotNetNuke.Security;
using DotNetNuke.Entities.Users;
using DotNetNuke.Common;

namespace GalvaRio.ContentManager
{
    public class ImageInfo : IHydratable
    {
        private int _ArcId;
        private int _ImageId;
        private string _ImageName;
        private string _ImageUrl;
        private int _UsedTimes;

        public int ArcId
        {
            get
            {
                return this._ArcId;
            }
            set
            {
                this._ArcId = value;
            }
        }

        public int ImageId
        {
            get
            {
                return this._ImageId;
            }
            set
            {
                this._ImageId = value;
            }
        }

        public string ImageName
        {
            get
            {
                return this._ImageName;
            }
            set
            {
                this._ImageName = value;
            }
        }

        public string ImageUrl
        {
            get
            {
                return this._ImageUrl;
            }
            set
            {
                this._ImageUrl = value;
            }
        }

        public int UsedTimes
        {
            get
            {
                return this._UsedTimes;
            }
            set
            {
                this._UsedTimes = value;
            }
        }

        public ImageInfo()
        {
        }

        public ImageInfo(int AId, int IId, string IName, string IUrl, int UTimes)
        {
            this.ArcId = AId;
            this.ImageId = IId;
            this.ImageName = IName;
            this.ImageUrl = IUrl;
            this.UsedTimes = UTimes;
        }

        /// <summary>
        /// Both dictionary arguments are ignored; only the sentinel values below are applied.
        /// </summary>
        private ImageInfo(SharedDictionary<string, string> ArchiveDictionary, SharedDictionary<string, string> fullUrlDictionary)
        {
            this.ArcId = Null.NullInteger;
            this.ImageId = Null.NullInteger;
            this.ImageName = Null.NullString;
            this.ImageUrl = Null.NullString;
            this.UsedTimes = Null.NullInteger;
        }

        #region IPropertyAccess Members

        public string GetProperty(string propertyName, string format, CultureInfo formatProvider, UserInfo accessingUser, Scope currentScope, ref bool propertyNotFound)
        {
            // Numeric fields use OutputFormat, not format. It is "g" for an empty format and stays
            // String.Empty otherwise, so a format of "D5" still prints 42 as "42".
            string OutputFormat = String.Empty;
            if (format == string.Empty)
            {
                OutputFormat = "g";
            }
            // Lower-casing makes the match case-insensitive, so "ImageUrl" and "IMAGEURL" both
            // reach the imageurl case.
            string lowerPropertyName = propertyName.ToLower();
            // This check runs before the switch, so no property, known or not, is read in this
            // scope. The caller gets the locked-content text with propertyNotFound set.
            if (currentScope == Scope.NoSettings)
            {
                propertyNotFound = true;
                return PropertyAccess.ContentLocked;
            }

            string result = Null.NullString;

            switch (lowerPropertyName)
            {
                // The token name is archiveid, although the field it reads is ArcId.
                case "archiveid":
                    propertyNotFound = false;
                    result = ArcId.ToString(OutputFormat, formatProvider);
                    break;
                case "imageid":
                    propertyNotFound = false;
                    result = ImageId.ToString(OutputFormat, formatProvider);
                    break;
                case "imagename":
                    propertyNotFound = false;
                    // Text fields pass the caller's original format through
                    // PropertyAccess.FormatString.
                    result = PropertyAccess.FormatString(this.ImageName, format);
                    break;
                case "imageurl":
                    propertyNotFound = false;
                    result = PropertyAccess.FormatString(this.ImageUrl, format);
                    break;
                case "usedtimes":
                    propertyNotFound = false;
                    result = UsedTimes.ToString(OutputFormat, formatProvider);
                    break;
                default:
                    // Unknown names return Null.NullString along with the flag.
                    propertyNotFound = true;
                    break;

            }

            return result;
        }
        #endregion
        #region IHydratable Members

        /// <summary>
        /// Fills an ImageInfo from a Data Reader
        /// </summary>
        /// <param name="dr">The Data Reader to use</param>
        public void Fill(IDataReader dr)
        {
            this.ArcId = Null.SetNullInteger(dr["ArcId"]);
            this.ImageId = Null.SetNullInteger(dr["ImageId"]);
            this.ImageName = Null.SetNullString(dr["ImageName"]);
            this.ImageUrl = Null.SetNullString(dr["ImageUrl"]);
            // UsedTimes is not read from the reader, so every filled object starts at 0 whatever
            // the row holds. The five-argument constructor, by contrast, takes a count.
            this.UsedTimes = 0; 
        }

        /// <summary>
        /// Gets and sets the Key ID
        /// </summary>
        /// <value>The Key ID</value>
        /// <returns>The Key ID</returns>
        public int KeyID
        {
            get
            {
                return this.ImageId;
            }
            set
            {
                this.ImageId = value;
            }
        }
        #endregion
    }
}
