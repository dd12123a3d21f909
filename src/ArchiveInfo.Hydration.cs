/*
 * Copies one database row into an ArchiveInfo entity by reading each column by name from an
 * IDataReader and assigning it to the matching property. Standard columns pass through
 * DotNetNuke's Null helpers, so a database NULL becomes the framework's null sentinel for that
 * type. The numbered custom and amount columns become C# null on NULL and are converted with
 * System.Convert otherwise. The caller owns the reader and must have it positioned on a row; Fill
 * neither advances nor closes it, and because every column is looked up by name the result set
 * must contain each name read here, though its column order does not matter.
 */
using System;
using System.Xml.Serialization;
using System.Data;
using System.Runtime.CompilerServices;
using DotNetNuke;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Content;
using DotNetNuke.Services.Tokens;
using DotNetNuke.Entities.Controllers;
using DotNetNuke.Entities.Content.Taxonomy;

namespace GalvaRio.ContentManager
{
    public partial class ArchiveInfo : DotNetNuke.Entities.BaseEntityInfo, IHydratable, IPropertyAccess
    {
        #region Implementation of IHydratable
        /// <summary>
        /// Implements IHydratable so that DotNetNuke's CBO fill helpers can populate an instance
        /// from the current reader row. The NoInlining attribute keeps the JIT from inlining this
        /// method into its caller, so it keeps its own frame in stack traces and profiles. Every
        /// assignment overwrites its target, including the two set to a constant, so calling Fill
        /// on an existing instance replaces values rather than merging them. A missing column makes
        /// the reader's indexer throw, which leaves the object holding only the columns read before
        /// that point.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Fill(IDataReader dr)
        {
            // Null.SetNullInteger returns the column as an int, or Null.NullInteger when it holds
            // DBNull, so code reading ArcId or the other integer keys below should test with
            // Null.IsNull rather than compare with zero.
            ArcId = Null.SetNullInteger(dr["ArcId"]);
            Version = Null.SetNullInteger(dr["Version"]);
            WorkflowID = Null.SetNullInteger(dr["WorkflowID"]);
            // SetNullString maps DBNull to Null.NullString, so callers should test WorkflowName
            // and the other plain strings with Null.IsNull or against that sentinel, not against
            // C# null.
            WorkflowName = Null.SetNullString(dr["WorkflowName"]);
            StateID = Null.SetNullInteger(dr["StateID"]);
            StateName = Null.SetNullString(dr["StateName"]);
            ContentTypeId = Null.SetNullInteger(dr["ContentTypeId"]);
            DetailTabId = Null.SetNullInteger(dr["DetailTabId"]);
            DetailTemplate = Null.SetNullString(dr["DetailTemplate"]);
            UnauthorizedDetailTemplate = Null.SetNullString(dr["UnauthorizedDetailTemplate"]);
            SpecialListTemplate = Null.SetNullString(dr["SpecialListTemplate"]);
            // SetNullBoolean maps DBNull to Null.NullBoolean, so a NULL PermissionControl, Notify
            // or IsActive reads as an ordinary bool with no separate unknown state; only the
            // nullable customBool fields below keep NULL distinct.
            PermissionControl = Null.SetNullBoolean(dr["PermissionControl"]);
            Notify = Null.SetNullBoolean(dr["Notify"]);
            IsActive = Null.SetNullBoolean(dr["IsActive"]);
            DisplayName = Null.SetNullString(dr["DisplayName"]);
            PortalID = Null.SetNullInteger(dr["PortalID"]);
            CultureCode = Null.SetNullString(dr["CultureCode"]);
            DefaultCultureCode = Null.SetNullString(dr["DefaultCultureCode"]);
            // When the category columns are NULL, CategoryId, CategoryName and CategoryTitle each
            // receive their sentinel instead of causing an error, so a row without a category
            // still fills.
            CategoryId = Null.SetNullInteger(dr["CategoryId"]);
            CategoryName = Null.SetNullString(dr["CategoryName"]);
            CategoryTitle = Null.SetNullString(dr["CategoryTitle"]);
            // Position is not read from the reader; Fill always resets it to Null.NullString, so
            // any value set before Fill is lost and has to be assigned afterwards by whoever needs
            // it.
            Position = Null.NullString;
            Property = Null.SetNullString(dr["Property"]);
            ArcOrder = Null.SetNullInteger(dr["ArcOrder"]);
            ItemId = Null.SetNullInteger(dr["ItemId"]);
            // From here most column names are lower case while the property names are Pascal case;
            // the lookup uses the string exactly as written, and how case differences are matched
            // is up to the reader implementation.
            Title = Null.SetNullString(dr["title"]);
            ShortTitle = Null.SetNullString(dr["shorttitle"]);
            SEOTitle = Null.SetNullString(dr["SEOTitle"]);
            Author = Null.SetNullString(dr["author"]);
            Source = Null.SetNullString(dr["source"]);
            Money = Null.SetNullInteger(dr["money"]);
            // The date helpers map DBNull to Null.NullDate, so an unset PubDate compares as that
            // sentinel date rather than as a nullable with no value.
            PubDate = Null.SetNullDateTime(dr["pubdate"]);
            // StartDate and EndDate come from the starttime and stoptime columns, so renaming
            // either the property or the column means changing the string here as well.
            StartDate = Null.SetNullDateTime(dr["starttime"]);
            EndDate = Null.SetNullDateTime(dr["stoptime"]);
            Keywords = Null.SetNullString(dr["keywords"]);
            Description = Null.SetNullString(dr["description"]);
            Flag = Null.SetNullString(dr["flag"]);
            // A NULL click count becomes Null.NullInteger rather than zero, and the same holds for
            // CommentCount further down, so code that adds to either value has to handle the
            // sentinel first.
            Click = Null.SetNullInteger(dr["click"]);
            // IsPublished is fed from the ispost column and PublishedDate from publishdate; the
            // two are read independently, so a row can yield a published flag together with the
            // null-sentinel date, or the reverse.
            IsPublished = Null.SetNullBoolean(dr["ispost"]);
            PublishedDate = Null.SetNullDateTime(dr["publishdate"]);
            Litpic = Null.SetNullString(dr["litpic"]);
            Lastpost = Null.SetNullDateTime(dr["lastpost"]);
            // CreateOnDate, CreateByUser, CreateByUserName, ModifyOnDate and ModifyByUser are read
            // from the add- and up-prefixed columns; no column is read for the modifying user's
            // name.
            CreateOnDate = Null.SetNullDateTime(dr["addtime"]);
            CreateByUser = Null.SetNullInteger(dr["adduserid"]);
            CreateByUserName = Null.SetNullString(dr["addusername"]);
            ModifyOnDate = Null.SetNullDateTime(dr["uptime"]);
            ModifyByUser = Null.SetNullInteger(dr["upuserid"]);
            Summary = Null.SetNullString(dr["summary"]);
            // ArcContent takes the content column and Summary the summary column; both go through
            // SetNullString untouched, so any markup they hold is copied exactly as stored.
            ArcContent = Null.SetNullString(dr["content"]);
            AllowComments = Null.SetNullBoolean(dr["allowcomment"]);
            PermaLink = Null.SetNullString(dr["permalink"]);
            Copyright = Null.SetNullString(dr["copyright"]);
            DisplayCopyright = Null.SetNullBoolean(dr["displaycopyright"]);
            CommentCount = Null.SetNullInteger(dr["commentcount"]);
            // AddedDate reads the column named Addtime, which differs only in case from the
            // addtime column read into CreateOnDate; with a reader that matches names without
            // regard to case both properties receive the same value, otherwise the result set
            // needs both spellings.
            AddedDate = Null.SetNullDateTime(dr["Addtime"]);
            SyndicationEmail = Null.SetNullString(dr["SyndicationEmail"]);
            // RssURL, like Position, is not backed by a column here and is reset to
            // Null.NullString on every Fill.
            RssURL = Null.NullString;
            DownloadImage = Null.SetNullBoolean(dr["downloadimage"]);
            // IsDeleted comes from isdeleted, while CateIsDeleted on the next statement comes from
            // its own column, so the result set must supply both flags.
            IsDeleted = Null.SetNullBoolean(dr["isdeleted"]);

            // The fully qualified name resolves to the same DotNetNuke Null helper used above;
            // CateIsDeleted gets Null.NullBoolean when the column is NULL.
            CateIsDeleted = DotNetNuke.Common.Utilities.Null.SetNullBoolean(dr["CateIsDeleted"]);

            // From here the numbered custom fields use nullable properties: DBNull becomes C# null
            // and any other value goes through System.Convert. Convert.ToString formats non-string
            // values with the current culture, so a number or date stored in a text column is
            // rendered in the thread's culture.
            if (dr["customText1"] != DBNull.Value)
            { customText1 = Convert.ToString(dr["customText1"]); }
            else
            { customText1 = null; }
            if (dr["customText2"] != DBNull.Value)
            { customText2 = Convert.ToString(dr["customText2"]); }
            else
            { customText2 = null; }
            if (dr["customText3"] != DBNull.Value)
            { customText3 = Convert.ToString(dr["customText3"]); }
            else
            { customText3 = null; }
            if (dr["customText4"] != DBNull.Value)
            { customText4 = Convert.ToString(dr["customText4"]); }
            else
            { customText4 = null; }
            if (dr["customText5"] != DBNull.Value)
            { customText5 = Convert.ToString(dr["customText5"]); }
            else
            { customText5 = null; }
            if (dr["customText6"] != DBNull.Value)
            { customText6 = Convert.ToString(dr["customText6"]); }
            else
            { customText6 = null; }
            if (dr["customText7"] != DBNull.Value)
            { customText7 = Convert.ToString(dr["customText7"]); }
            else
            { customText7 = null; }
            if (dr["customText8"] != DBNull.Value)
            { customText8 = Convert.ToString(dr["customText8"]); }
            else
            { customText8 = null; }
            if (dr["customText9"] != DBNull.Value)
            { customText9 = Convert.ToString(dr["customText9"]); }
            else
            { customText9 = null; }
            if (dr["customText10"] != DBNull.Value)
            { customText10 = Convert.ToString(dr["customText10"]); }
            else
            { customText10 = null; }
            if (dr["customText11"] != DBNull.Value)
            { customText11 = Convert.ToString(dr["customText11"]); }
            else
            { customText11 = null; }
            if (dr["customText12"] != DBNull.Value)
            { customText12 = Convert.ToString(dr["customText12"]); }
            else
            { customText12 = null; }
            if (dr["customText13"] != DBNull.Value)
            { customText13 = Convert.ToString(dr["customText13"]); }
            else
            { customText13 = null; }
            if (dr["customText14"] != DBNull.Value)
            { customText14 = Convert.ToString(dr["customText14"]); }
            else
            { customText14 = null; }
            if (dr["customText15"] != DBNull.Value)
            { customText15 = Convert.ToString(dr["customText15"]); }
            else
            { customText15 = null; }
            if (dr["customText16"] != DBNull.Value)
            { customText16 = Convert.ToString(dr["customText16"]); }
            else
            { customText16 = null; }
            if (dr["customText17"] != DBNull.Value)
            { customText17 = Convert.ToString(dr["customText17"]); }
            else
            { customText17 = null; }
            if (dr["customText18"] != DBNull.Value)
            { customText18 = Convert.ToString(dr["customText18"]); }
            else
            { customText18 = null; }
            // customText19 first builds a string with string.Concat, which calls ToString on the
            // value, then passes that string to Convert.ToString, which returns it unchanged; for
            // a string column the result matches the plain Convert.ToString used on its
            // neighbours.
            if (dr["customText19"] != DBNull.Value)
            { customText19 = Convert.ToString(string.Concat("", dr["customText19"])); }
            else
            { customText19 = null; }
            if (dr["customText20"] != DBNull.Value)
            { customText20 = Convert.ToString(dr["customText20"]); }
            else
            { customText20 = null; }
            if (dr["customText21"] != DBNull.Value)
            { customText21 = Convert.ToString(dr["customText21"]); }
            else
            { customText21 = null; }
            if (dr["customText22"] != DBNull.Value)
            { customText22 = Convert.ToString(dr["customText22"]); }
            else
            { customText22 = null; }
            if (dr["customText23"] != DBNull.Value)
            { customText23 = Convert.ToString(dr["customText23"]); }
            else
            { customText23 = null; }
            if (dr["customText24"] != DBNull.Value)
            { customText24 = Convert.ToString(dr["customText24"]); }
            else
            { customText24 = null; }
            if (dr["customText25"] != DBNull.Value)
            { customText25 = Convert.ToString(dr["customText25"]); }
            else
            { customText25 = null; }
            if (dr["customText26"] != DBNull.Value)
            { customText26 = Convert.ToString(dr["customText26"]); }
            else
            { customText26 = null; }
            if (dr["customText27"] != DBNull.Value)
            { customText27 = Convert.ToString(dr["customText27"]); }
            else
            { customText27 = null; }

            // Convert.ToInt32 throws OverflowException when the stored value is outside the Int32
            // range, for example a bigint of 3000000000, and rounds fractional numbers to the
            // nearest integer with ties to even, so a decimal 2.5 becomes 2 and 3.5 becomes 4.
            if (dr["customInt1"] != DBNull.Value)
            { customInt1 = Convert.ToInt32(dr["customInt1"]); }
            else
            { customInt1 = null; }
            if (dr["customInt2"] != DBNull.Value)
            { customInt2 = Convert.ToInt32(dr["customInt2"]); }
            else
            { customInt2 = null; }
            if (dr["customInt3"] != DBNull.Value)
            { customInt3 = Convert.ToInt32(dr["customInt3"]); }
            else
            { customInt3 = null; }
            if (dr["customInt4"] != DBNull.Value)
            { customInt4 = Convert.ToInt32(dr["customInt4"]); }
            else
            { customInt4 = null; }
            if (dr["customInt5"] != DBNull.Value)
            { customInt5 = Convert.ToInt32(dr["customInt5"]); }
            else
            { customInt5 = null; }
            if (dr["customInt6"] != DBNull.Value)
            { customInt6 = Convert.ToInt32(dr["customInt6"]); }
            else
            { customInt6 = null; }
            if (dr["customInt7"] != DBNull.Value)
            { customInt7 = Convert.ToInt32(dr["customInt7"]); }
            else
            { customInt7 = null; }
            if (dr["customInt8"] != DBNull.Value)
            { customInt8 = Convert.ToInt32(dr["customInt8"]); }
            else
            { customInt8 = null; }

            // Convert.ToBoolean turns a numeric column into true for any non-zero value, so a
            // stored 1 or 2 gives true and 0 gives false; a string column must hold text such as
            // True or False, otherwise a FormatException stops Fill.
            if (dr["customBool1"] != DBNull.Value)
            { customBool1 = Convert.ToBoolean(dr["customBool1"]); }
            else
            { customBool1 = null; }
            if (dr["customBool2"] != DBNull.Value)
            { customBool2 = Convert.ToBoolean(dr["customBool2"]); }
            else
            { customBool2 = null; }
            if (dr["customBool3"] != DBNull.Value)
            { customBool3 = Convert.ToBoolean(dr["customBool3"]); }
            else
            { customBool3 = null; }
            if (dr["customBool4"] != DBNull.Value)
            { customBool4 = Convert.ToBoolean(dr["customBool4"]); }
            else
            { customBool4 = null; }
            if (dr["customBool5"] != DBNull.Value)
            { customBool5 = Convert.ToBoolean(dr["customBool5"]); }
            else
            { customBool5 = null; }
            if (dr["customBool6"] != DBNull.Value)
            { customBool6 = Convert.ToBoolean(dr["customBool6"]); }
            else
            { customBool6 = null; }
            if (dr["customBool7"] != DBNull.Value)
            { customBool7 = Convert.ToBoolean(dr["customBool7"]); }
            else
            { customBool7 = null; }
            if (dr["customBool8"] != DBNull.Value)
            { customBool8 = Convert.ToBoolean(dr["customBool8"]); }
            else
            { customBool8 = null; }

            // Convert.ToDateTime returns a DateTime column's value directly; a string column is
            // parsed with the current culture, so the same text can yield different dates under
            // different thread cultures, or throw FormatException if it does not parse.
            if (dr["customDate1"] != DBNull.Value)
            { customDate1 = Convert.ToDateTime(dr["customDate1"]); }
            else
            { customDate1 = null; }
            if (dr["customDate2"] != DBNull.Value)
            { customDate2 = Convert.ToDateTime(dr["customDate2"]); }
            else
            { customDate2 = null; }
            if (dr["customDate3"] != DBNull.Value)
            { customDate3 = Convert.ToDateTime(dr["customDate3"]); }
            else
            { customDate3 = null; }
            if (dr["customDate4"] != DBNull.Value)
            { customDate4 = Convert.ToDateTime(dr["customDate4"]); }
            else
            { customDate4 = null; }
            if (dr["customDate5"] != DBNull.Value)
            { customDate5 = Convert.ToDateTime(dr["customDate5"]); }
            else
            { customDate5 = null; }
            if (dr["customDate6"] != DBNull.Value)
            { customDate6 = Convert.ToDateTime(dr["customDate6"]); }
            else
            { customDate6 = null; }
            if (dr["customDate7"] != DBNull.Value)
            { customDate7 = Convert.ToDateTime(dr["customDate7"]); }
            else
            { customDate7 = null; }
            if (dr["customDate8"] != DBNull.Value)
            { customDate8 = Convert.ToDateTime(dr["customDate8"]); }
            else
            { customDate8 = null; }

            if (dr["customFloat1"] != DBNull.Value)
            { customFloat1 = Convert.ToDouble(dr["customFloat1"]); }
            else
            { customFloat1 = null; }
            if (dr["customFloat2"] != DBNull.Value)
            { customFloat2 = Convert.ToDouble(dr["customFloat2"]); }
            else
            { customFloat2 = null; }
            if (dr["customFloat3"] != DBNull.Value)
            { customFloat3 = Convert.ToDouble(dr["customFloat3"]); }
            else
            { customFloat3 = null; }
            if (dr["customFloat4"] != DBNull.Value)
            { customFloat4 = Convert.ToDouble(dr["customFloat4"]); }
            else
            { customFloat4 = null; }
            if (dr["customFloat5"] != DBNull.Value)
            { customFloat5 = Convert.ToDouble(dr["customFloat5"]); }
            else
            { customFloat5 = null; }
            if (dr["customFloat6"] != DBNull.Value)
            { customFloat6 = Convert.ToDouble(dr["customFloat6"]); }
            else
            { customFloat6 = null; }
            if (dr["customFloat7"] != DBNull.Value)
            { customFloat7 = Convert.ToDouble(dr["customFloat7"]); }
            else
            { customFloat7 = null; }
            if (dr["customFloat8"] != DBNull.Value)
            { customFloat8 = Convert.ToDouble(dr["customFloat8"]); }
            else
            { customFloat8 = null; }

            // The second block of custom text fields, 28 to 54, follows the same null-to-null rule
            // as 1 to 27; grouping the reads by type has no effect on the result because every
            // value is fetched by column name.
            if (dr["customText28"] != DBNull.Value)
            { customText28 = Convert.ToString(dr["customText28"]); }
            else
            { customText28 = null; }
            if (dr["customText29"] != DBNull.Value)
            { customText29 = Convert.ToString(dr["customText29"]); }
            else
            { customText29 = null; }
            if (dr["customText30"] != DBNull.Value)
            { customText30 = Convert.ToString(dr["customText30"]); }
            else
            { customText30 = null; }
            if (dr["customText31"] != DBNull.Value)
            { customText31 = Convert.ToString(dr["customText31"]); }
            else
            { customText31 = null; }
            if (dr["customText32"] != DBNull.Value)
            { customText32 = Convert.ToString(dr["customText32"]); }
            else
            { customText32 = null; }
            if (dr["customText33"] != DBNull.Value)
            { customText33 = Convert.ToString(dr["customText33"]); }
            else
            { customText33 = null; }
            if (dr["customText34"] != DBNull.Value)
            { customText34 = Convert.ToString(dr["customText34"]); }
            else
            { customText34 = null; }
            if (dr["customText35"] != DBNull.Value)
            { customText35 = Convert.ToString(dr["customText35"]); }
            else
            { customText35 = null; }
            if (dr["customText36"] != DBNull.Value)
            { customText36 = Convert.ToString(dr["customText36"]); }
            else
            { customText36 = null; }
            if (dr["customText37"] != DBNull.Value)
            { customText37 = Convert.ToString(dr["customText37"]); }
            else
            { customText37 = null; }
            if (dr["customText38"] != DBNull.Value)
            { customText38 = Convert.ToString(dr["customText38"]); }
            else
            { customText38 = null; }
            if (dr["customText39"] != DBNull.Value)
            { customText39 = Convert.ToString(dr["customText39"]); }
            else
            { customText39 = null; }
            if (dr["customText40"] != DBNull.Value)
            { customText40 = Convert.ToString(dr["customText40"]); }
            else
            { customText40 = null; }
            if (dr["customText41"] != DBNull.Value)
            { customText41 = Convert.ToString(dr["customText41"]); }
            else
            { customText41 = null; }
            if (dr["customText42"] != DBNull.Value)
            { customText42 = Convert.ToString(dr["customText42"]); }
            else
            { customText42 = null; }
            if (dr["customText43"] != DBNull.Value)
            { customText43 = Convert.ToString(dr["customText43"]); }
            else
            { customText43 = null; }
            if (dr["customText44"] != DBNull.Value)
            { customText44 = Convert.ToString(dr["customText44"]); }
            else
            { customText44 = null; }
            if (dr["customText45"] != DBNull.Value)
            { customText45 = Convert.ToString(dr["customText45"]); }
            else
            { customText45 = null; }
            // customText46 uses the same string.Concat wrapping as customText19, giving the same
            // result as a plain Convert.ToString for a string column.
            if (dr["customText46"] != DBNull.Value)
            { customText46 = Convert.ToString(string.Concat("", dr["customText46"])); }
            else
            { customText46 = null; }
            if (dr["customText47"] != DBNull.Value)
            { customText47 = Convert.ToString(dr["customText47"]); }
            else
            { customText47 = null; }
            if (dr["customText48"] != DBNull.Value)
            { customText48 = Convert.ToString(dr["customText48"]); }
            else
            { customText48 = null; }
            if (dr["customText49"] != DBNull.Value)
            { customText49 = Convert.ToString(dr["customText49"]); }
            else
            { customText49 = null; }
            if (dr["customText50"] != DBNull.Value)
            { customText50 = Convert.ToString(dr["customText50"]); }
            else
            { customText50 = null; }
            if (dr["customText51"] != DBNull.Value)
            { customText51 = Convert.ToString(dr["customText51"]); }
            else
            { customText51 = null; }
            if (dr["customText52"] != DBNull.Value)
            { customText52 = Convert.ToString(dr["customText52"]); }
            else
            { customText52 = null; }
            if (dr["customText53"] != DBNull.Value)
            { customText53 = Convert.ToString(dr["customText53"]); }
            else
            { customText53 = null; }
            if (dr["customText54"] != DBNull.Value)
            { customText54 = Convert.ToString(dr["customText54"]); }
            else
            { customText54 = null; }

            // customInt9 to customInt16 share the Int32 conversion rules of the first integer
            // block, including the overflow exception on out-of-range values and rounding of
            // fractional ones.
            if (dr["customInt9"] != DBNull.Value)
            { customInt9 = Convert.ToInt32(dr["customInt9"]); }
            else
            { customInt9 = null; }
            if (dr["customInt10"] != DBNull.Value)
            { customInt10 = Convert.ToInt32(dr["customInt10"]); }
            else
            { customInt10 = null; }
            if (dr["customInt11"] != DBNull.Value)
            { customInt11 = Convert.ToInt32(dr["customInt11"]); }
            else
            { customInt11 = null; }
            if (dr["customInt12"] != DBNull.Value)
            { customInt12 = Convert.ToInt32(dr["customInt12"]); }
            else
            { customInt12 = null; }
            if (dr["customInt13"] != DBNull.Value)
            { customInt13 = Convert.ToInt32(dr["customInt13"]); }
            else
            { customInt13 = null; }
            if (dr["customInt14"] != DBNull.Value)
            { customInt14 = Convert.ToInt32(dr["customInt14"]); }
            else
            { customInt14 = null; }
            if (dr["customInt15"] != DBNull.Value)
            { customInt15 = Convert.ToInt32(dr["customInt15"]); }
            else
            { customInt15 = null; }
            if (dr["customInt16"] != DBNull.Value)
            { customInt16 = Convert.ToInt32(dr["customInt16"]); }
            else
            { customInt16 = null; }

            // customBool9 to customBool16 keep NULL as C# null, so code testing these fields needs
            // HasValue or a null check before reading the value, unlike IsActive or Notify above.
            if (dr["customBool9"] != DBNull.Value)
            { customBool9 = Convert.ToBoolean(dr["customBool9"]); }
            else
            { customBool9 = null; }
            if (dr["customBool10"] != DBNull.Value)
            { customBool10 = Convert.ToBoolean(dr["customBool10"]); }
            else
            { customBool10 = null; }
            if (dr["customBool11"] != DBNull.Value)
            { customBool11 = Convert.ToBoolean(dr["customBool11"]); }
            else
            { customBool11 = null; }
            if (dr["customBool12"] != DBNull.Value)
            { customBool12 = Convert.ToBoolean(dr["customBool12"]); }
            else
            { customBool12 = null; }
            if (dr["customBool13"] != DBNull.Value)
            { customBool13 = Convert.ToBoolean(dr["customBool13"]); }
            else
            { customBool13 = null; }
            if (dr["customBool14"] != DBNull.Value)
            { customBool14 = Convert.ToBoolean(dr["customBool14"]); }
            else
            { customBool14 = null; }
            if (dr["customBool15"] != DBNull.Value)
            { customBool15 = Convert.ToBoolean(dr["customBool15"]); }
            else
            { customBool15 = null; }
            if (dr["customBool16"] != DBNull.Value)
            { customBool16 = Convert.ToBoolean(dr["customBool16"]); }
            else
            { customBool16 = null; }

            // The second date block returns C# null for NULL, in contrast to StartDate or PubDate,
            // which hold Null.NullDate; comparing a value of one kind with the other requires
            // translating one of the two null forms first.
            if (dr["customDate9"] != DBNull.Value)
            { customDate9 = Convert.ToDateTime(dr["customDate9"]); }
            else
            { customDate9 = null; }
            if (dr["customDate10"] != DBNull.Value)
            { customDate10 = Convert.ToDateTime(dr["customDate10"]); }
            else
            { customDate10 = null; }
            if (dr["customDate11"] != DBNull.Value)
            { customDate11 = Convert.ToDateTime(dr["customDate11"]); }
            else
            { customDate11 = null; }
            if (dr["customDate12"] != DBNull.Value)
            { customDate12 = Convert.ToDateTime(dr["customDate12"]); }
            else
            { customDate12 = null; }
            if (dr["customDate13"] != DBNull.Value)
            { customDate13 = Convert.ToDateTime(dr["customDate13"]); }
            else
            { customDate13 = null; }
            if (dr["customDate14"] != DBNull.Value)
            { customDate14 = Convert.ToDateTime(dr["customDate14"]); }
            else
            { customDate14 = null; }
            if (dr["customDate15"] != DBNull.Value)
            { customDate15 = Convert.ToDateTime(dr["customDate15"]); }
            else
            { customDate15 = null; }
            if (dr["customDate16"] != DBNull.Value)
            { customDate16 = Convert.ToDateTime(dr["customDate16"]); }
            else
            { customDate16 = null; }

            // The amount columns are converted to double like the customFloat fields, so a value
            // stored as decimal loses its exact decimal form; 0.1, for example, becomes the
            // nearest binary fraction rather than exactly one tenth.
            if (dr["amount1"] != DBNull.Value)
            { amount1 = Convert.ToDouble(dr["amount1"]); }
            else
            { amount1 = null; }
            if (dr["amount2"] != DBNull.Value)
            { amount2 = Convert.ToDouble(dr["amount2"]); }
            else
            { amount2 = null; }
            if (dr["amount3"] != DBNull.Value)
            { amount3 = Convert.ToDouble(dr["amount3"]); }
            else
            { amount3 = null; }
            if (dr["amount4"] != DBNull.Value)
            { amount4 = Convert.ToDouble(dr["amount4"]); }
            else
            { amount4 = null; }
            if (dr["amount5"] != DBNull.Value)
            { amount5 = Convert.ToDouble(dr["amount5"]); }
            else
            { amount5 = null; }
            if (dr["amount6"] != DBNull.Value)
            { amount6 = Convert.ToDouble(dr["amount6"]); }
            else
            { amount6 = null; }
            if (dr["amount7"] != DBNull.Value)
            { amount7 = Convert.ToDouble(dr["amount7"]); }
            else
            { amount7 = null; }
            // amount8 is the last column read; a column added to the query is not picked up until
            // a matching read is added to Fill, because nothing here iterates over the reader's
            // fields.
            if (dr["amount8"] != DBNull.Value)
            { amount8 = Convert.ToDouble(dr["amount8"]); }
            else
            { amount8 = null; }
        }

        #endregion
    }
}
