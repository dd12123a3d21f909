/*
 * Holds one archive record for the content module as a DotNetNuke entity: fixed columns, workflow
 * and portal data, typed custom-field slots, and rendering context such as page number and date
 * format. The public constructor hands off to the private one. That constructor resets each public
 * property to the matching DotNetNuke Null sentinel or to a null custom value, so a new instance
 * reads as "no value" until it is filled in. Paging links ArcContent and PageCount: the count is
 * split out of the content on first read and kept until it is set back to zero. Constants near the
 * end name article flags, a page separator, custom field type names and storage keys.
 */
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Services.Tokens;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using GalvaRio.ContentManager.Components.Business;
using DotNetNuke.Collections.Internal;
namespace GalvaRio.ContentManager
{
    /// <summary>
    /// A ArchiveInfo class represents a single Archive
    /// </summary>
    public partial class ArchiveInfo : DotNetNuke.Entities.BaseEntityInfo, IHydratable, IPropertyAccess
    {
        #region Private Field
        
        //权限
        private ArchivePermissionCollection permissions;

        /// <summary>
        /// Two maps from an Int32 key to CustomFieldInfo. No initializer or constructor step
        /// creates them, so both start null and any reader has to allow for that.
        /// </summary>
        private Dictionary<Int32, CustomFieldInfo> customFieldsByIdA;
        private Dictionary<Int32, CustomFieldInfo> customFieldsByIdB;

        /// <summary>
        /// Unlike most fields here, these start as true, an empty string and true rather than the
        /// type defaults, and the constructor does not change them.
        /// </summary>
        private bool optionFlagA = true;
        private string comment = "";
        private bool optionFlagB = true;

        /// <summary>
        /// Both this and itemIdValue start at -1, but the constructor then writes Null.NullInteger
        /// through the ArcId and ItemId setters, so the constructor's value is the one a new
        /// instance carries.
        /// </summary>
        private int arcIdValue = -1;

        private int itemIdValue = -1;

        private string cachedPageText;

        /// <summary>
        /// Zero means "not counted yet". The PageCount getter fills this on its first read and
        /// returns the stored figure after that.
        /// </summary>
        private int pageCountValue;
        #endregion
        #region Public Property

        /// <summary>
        /// Serialized as the Document element. It is a public field rather than a property, so
        /// there is no accessor, and the constructor leaves it null.
        /// </summary>
        [XmlElement("Document")]
        public TypeDocumentInfo Document;

        #endregion

        #region Custom Field Storage

        /// <summary>
        /// Typed storage slots for custom field values: 27 strings, then eight each of nullable
        /// Int32, Boolean, DateTime and Double, then a second run of the same shape. Nullable types
        /// let an empty slot be told apart from a stored zero, false or minimum date.
        /// </summary>
        private string customText1;
        private string customText2;
        private string customText3;
        private string customText4;
        private string customText5;
        private string customText6;
        private string customText7;
        private string customText8;
        private string customText9;
        private string customText10;
        private string customText11;
        private string customText12;
        private string customText13;
        private string customText14;
        private string customText15;
        private string customText16;
        private string customText17;
        private string customText18;
        private string customText19;
        private string customText20;
        private string customText21;
        private string customText22;
        private string customText23;
        private string customText24;
        private string customText25;
        private string customText26;
        private string customText27;
        private Nullable<Int32> customInt1;
        private Nullable<Int32> customInt2;
        private Nullable<Int32> customInt3;
        private Nullable<Int32> customInt4;
        private Nullable<Int32> customInt5;
        private Nullable<Int32> customInt6;
        private Nullable<Int32> customInt7;
        private Nullable<Int32> customInt8;
        private Nullable<Boolean> customBool1;
        private Nullable<Boolean> customBool2;
        private Nullable<Boolean> customBool3;
        private Nullable<Boolean> customBool4;
        private Nullable<Boolean> customBool5;
        private Nullable<Boolean> customBool6;
        private Nullable<Boolean> customBool7;
        private Nullable<Boolean> customBool8;
        private Nullable<DateTime> customDate1;
        private Nullable<DateTime> customDate2;
        private Nullable<DateTime> customDate3;
        private Nullable<DateTime> customDate4;
        private Nullable<DateTime> customDate5;
        private Nullable<DateTime> customDate6;
        private Nullable<DateTime> customDate7;
        private Nullable<DateTime> customDate8;
        private Nullable<Double> customFloat1;
        private Nullable<Double> customFloat2;
        private Nullable<Double> customFloat3;
        private Nullable<Double> customFloat4;
        private Nullable<Double> customFloat5;
        private Nullable<Double> customFloat6;
        private Nullable<Double> customFloat7;
        private Nullable<Double> customFloat8;
        /// <summary>
        /// The second block continues the numbering of the first: texts 28 to 54, then ints, bools
        /// and dates 9 to 16.
        /// </summary>
        private string customText28;
        private string customText29;
        private string customText30;
        private string customText31;
        private string customText32;
        private string customText33;
        private string customText34;
        private string customText35;
        private string customText36;
        private string customText37;
        private string customText38;
        private string customText39;
        private string customText40;
        private string customText41;
        private string customText42;
        private string customText43;
        private string customText44;
        private string customText45;
        private string customText46;
        private string customText47;
        private string customText48;
        private string customText49;
        private string customText50;
        private string customText51;
        private string customText52;
        private string customText53;
        private string customText54;
        private Nullable<Int32> customInt9;
        private Nullable<Int32> customInt10;
        private Nullable<Int32> customInt11;
        private Nullable<Int32> customInt12;
        private Nullable<Int32> customInt13;
        private Nullable<Int32> customInt14;
        private Nullable<Int32> customInt15;
        private Nullable<Int32> customInt16;
        private Nullable<Boolean> customBool9;
        private Nullable<Boolean> customBool10;
        private Nullable<Boolean> customBool11;
        private Nullable<Boolean> customBool12;
        private Nullable<Boolean> customBool13;
        private Nullable<Boolean> customBool14;
        private Nullable<Boolean> customBool15;
        private Nullable<Boolean> customBool16;
        private Nullable<DateTime> customDate9;
        private Nullable<DateTime> customDate10;
        private Nullable<DateTime> customDate11;
        private Nullable<DateTime> customDate12;
        private Nullable<DateTime> customDate13;
        private Nullable<DateTime> customDate14;
        private Nullable<DateTime> customDate15;
        private Nullable<DateTime> customDate16;
        /// <summary>
        /// The second block's Double slots are named amount1 to amount8 instead of continuing as
        /// customFloat9 to 16, so the numbering of this run starts again at 1.
        /// </summary>
        private Nullable<Double> amount1;
        private Nullable<Double> amount2;
        private Nullable<Double> amount3;
        private Nullable<Double> amount4;
        private Nullable<Double> amount5;
        private Nullable<Double> amount6;
        private Nullable<Double> amount7;
        private Nullable<Double> amount8;

        #endregion

        #region Constructors

        /// <summary>
        /// XmlSerializer needs this parameterless constructor. It passes two nulls to the private
        /// constructor, so every instance starts from the same reset state.
        /// </summary>
        public ArchiveInfo() : this(null, null)
        {
        }

        /// <summary>
        /// Resets each value through its property setter rather than its field, so any logic in
        /// those setters also runs. Scalar columns get DotNetNuke Null sentinels, which Null.IsNull
        /// and DotNetNuke's conversion helpers treat as empty. The custom value properties get C#
        /// null instead.
        /// </summary>
        private ArchiveInfo(SharedDictionary<string, string> ArchiveDictionary, SharedDictionary<string, string> fullUrlDictionary)
        {
            ArcId = DotNetNuke.Common.Utilities.Null.NullInteger;
            ItemId = DotNetNuke.Common.Utilities.Null.NullInteger;
            PortalID = DotNetNuke.Common.Utilities.Null.NullInteger;
            CategoryId = DotNetNuke.Common.Utilities.Null.NullInteger;
            CategoryName = DotNetNuke.Common.Utilities.Null.NullString;
            ContentTypeId = DotNetNuke.Common.Utilities.Null.NullInteger;
            DetailTabId = DotNetNuke.Common.Utilities.Null.NullInteger;
            DetailTemplate = DotNetNuke.Common.Utilities.Null.NullString;
            SpecialListTemplate = DotNetNuke.Common.Utilities.Null.NullString;
            PermissionControl = DotNetNuke.Common.Utilities.Null.NullBoolean;
            Position = DotNetNuke.Common.Utilities.Null.NullString;
            Property = DotNetNuke.Common.Utilities.Null.NullString;
            CultureCode = DotNetNuke.Common.Utilities.Null.NullString;
            DefaultCultureCode = DotNetNuke.Common.Utilities.Null.NullString;
            Title = DotNetNuke.Common.Utilities.Null.NullString;
            ShortTitle = DotNetNuke.Common.Utilities.Null.NullString;
            SEOTitle = DotNetNuke.Common.Utilities.Null.NullString;
            Author = DotNetNuke.Common.Utilities.Null.NullString;
            Source = DotNetNuke.Common.Utilities.Null.NullString;
            ArcContent = DotNetNuke.Common.Utilities.Null.NullString;
            Money = DotNetNuke.Common.Utilities.Null.NullInteger;
            ArcOrder = DotNetNuke.Common.Utilities.Null.NullInteger;
            // Dates get Null.NullDate, a sentinel DateTime rather than a nullable value, so an "is
            // this set" check has to compare against that sentinel, not against null.
            PubDate = DotNetNuke.Common.Utilities.Null.NullDate;

            Keywords = DotNetNuke.Common.Utilities.Null.NullString;
            Description = DotNetNuke.Common.Utilities.Null.NullString;
            Flag = DotNetNuke.Common.Utilities.Null.NullString;
            Click = DotNetNuke.Common.Utilities.Null.NullInteger;
            IsDeleted = DotNetNuke.Common.Utilities.Null.NullBoolean;
            CateIsDeleted = DotNetNuke.Common.Utilities.Null.NullBoolean;
            Litpic = DotNetNuke.Common.Utilities.Null.NullString;
            Keywords = DotNetNuke.Common.Utilities.Null.NullString;
            Lastpost = DotNetNuke.Common.Utilities.Null.NullDate;
            IsPublished = DotNetNuke.Common.Utilities.Null.NullBoolean;
            PublishedDate = DotNetNuke.Common.Utilities.Null.NullDate;
            CreateByUser = DotNetNuke.Common.Utilities.Null.NullInteger;
            CreateByUserName = DotNetNuke.Common.Utilities.Null.NullString;
            CreateOnDate = DotNetNuke.Common.Utilities.Null.NullDate;
            ModifyByUser = DotNetNuke.Common.Utilities.Null.NullInteger;
            ModifyOnDate = DotNetNuke.Common.Utilities.Null.NullDate;
            AllowComments = DotNetNuke.Common.Utilities.Null.NullBoolean;
            PermaLink = DotNetNuke.Common.Utilities.Null.NullString;
            Copyright = DotNetNuke.Common.Utilities.Null.NullString;

            // CommentCount, like Click above, starts at Null.NullInteger and not 0, so a count
            // reads as unset until it is loaded or assigned.
            CommentCount = DotNetNuke.Common.Utilities.Null.NullInteger;
            AddedDate = DotNetNuke.Common.Utilities.Null.NullDate;


            DisplayCopyright = DotNetNuke.Common.Utilities.Null.NullBoolean;
            SyndicationEmail = DotNetNuke.Common.Utilities.Null.NullString;
            DownloadImage = DotNetNuke.Common.Utilities.Null.NullBoolean;
            #region 自定义字段赋值为空
            // From here the custom value properties are cleared to plain null instead of a Null
            // sentinel. The label text groups and Text1 to Text12 all take null strings.
            LabelTextGroup2Item1 = null;
            LabelTextGroup2Item2 = null;
            LabelTextGroup2Item3 = null;
            LabelTextGroup2Item4 = null;
            LabelTextGroup2Item5 = null;
            LabelTextGroup2Item6 = null;
            LabelTextGroup2Item7 = null;
            LabelTextGroup2Item8 = null;
            LabelTextGroup2Item9 = null;
            LabelTextGroup2Item10 = null;

            LabelTextGroup5Item1 = null;
            LabelTextGroup5Item2 = null;
            LabelTextGroup5Item3 = null;
            LabelTextGroup5Item4 = null;
            LabelTextGroup5Item5 = null;
            Text1 = null;

            Text2 = null;
            Text3 = null;
            Text4 = null;
            Text5 = null;
            Text6 = null;
            Text7 = null;

            Text8 = null;
            Text9 = null;
            Text10 = null;
            Text11 = null;
            Text12 = null;

            // default(Nullable<Int32>) is a null int?, the same as assigning null. The int, bool,
            // date and amount groups of eight all start with HasValue false.
            IntValue1 = default(Nullable<Int32>);
            IntValue2 = default(Nullable<Int32>);
            IntValue3 = default(Nullable<Int32>);
            IntValue4 = default(Nullable<Int32>);
            IntValue5 = default(Nullable<Int32>);
            IntValue6 = default(Nullable<Int32>);
            IntValue7 = default(Nullable<Int32>);
            IntValue8 = default(Nullable<Int32>);

            BoolValue1 = default(Nullable<Boolean>);
            BoolValue2 = default(Nullable<Boolean>);
            BoolValue3 = default(Nullable<Boolean>);
            BoolValue4 = default(Nullable<Boolean>);
            BoolValue5 = default(Nullable<Boolean>);
            BoolValue6 = default(Nullable<Boolean>);
            BoolValue7 = default(Nullable<Boolean>);
            BoolValue8 = default(Nullable<Boolean>);

            Date1 = default(Nullable<DateTime>);
            Date2 = default(Nullable<DateTime>);
            Date3 = default(Nullable<DateTime>);
            Date4 = default(Nullable<DateTime>);
            Date5 = default(Nullable<DateTime>);
            Date6 = default(Nullable<DateTime>);
            Date7 = default(Nullable<DateTime>);
            Date8 = default(Nullable<DateTime>);

            Amount1 = default(Nullable<Double>);
            Amount2 = default(Nullable<Double>);
            Amount3 = default(Nullable<Double>);
            Amount4 = default(Nullable<Double>);
            Amount5 = default(Nullable<Double>);
            Amount6 = default(Nullable<Double>);
            Amount7 = default(Nullable<Double>);
            Amount8 = default(Nullable<Double>);
            #endregion
        }

        /// <summary>
        /// ItemId
        /// </summary>
        [XmlElement("ItemId")]
        public int ItemId
        {
            // Plain pass-through to itemIdValue. Nothing rejects the unset marker, so callers must
            // check for Null.NullInteger themselves.
            get { return itemIdValue; }
            set { itemIdValue = value; }
        }
        /// <summary>
        /// ArcId
        /// </summary>
        [XmlElement("ArcId")]
        public int ArcId
        {
            get { return arcIdValue; }
            set { arcIdValue = value; }
        }

        #endregion
        /// <summary>
        /// Rendering context values without an XmlElement attribute. They are stored exactly as
        /// given, with no validation, and the constructor does not touch them, so they start at 0
        /// or null.
        /// </summary>
        private int timeZoneValue;

        public int TimeZone
        {
            // NoInlining keeps each accessor as a separate method at run time. The accessor body
            // only reads or writes its backing field.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.timeZoneValue;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.timeZoneValue = value;
            }
        }

        private string cultureValue;

        public string Culture
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.cultureValue;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.cultureValue = value;
            }
        }

        /// <summary>
        /// Format string kept as given and null until assigned. Nothing in this class applies it to
        /// the date properties.
        /// </summary>
        private string dateFormatValue;

        public string DateFormat
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.dateFormatValue;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.dateFormatValue = value;
            }
        }

        /// <summary>
        /// Stores a reference to the caller's PortalSettings object, so later changes made to that
        /// object are visible through this property.
        /// </summary>
        private DotNetNuke.Entities.Portals.PortalSettings portalSettingsValue;

        public DotNetNuke.Entities.Portals.PortalSettings PortalSettings
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.portalSettingsValue;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.portalSettingsValue = value;
            }
        }

        private string unavailableImageValue;

        public string UnavailableImage
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.unavailableImageValue;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.unavailableImageValue = value;
            }
        }

        private int currentPageValue;

        /// <summary>
        /// Nothing here compares CurrentPage with PageCount or clamps it, so keeping it within
        /// range is up to whoever sets it.
        /// </summary>
        public int CurrentPage
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.currentPageValue;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.currentPageValue = value;
            }
        }

        /// <summary>
        /// Lazily computed number of pages in ArcContent. The first read with pageCountValue at 0
        /// splits the content and stores the count, and later reads return the stored value without
        /// re-reading ArcContent.
        /// </summary>
        public int PageCount
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Because zero is the "not counted" marker, setting PageCount to 0 forces a
                // recount on the next read. Any other value a caller sets is returned unchanged.
                if (this.pageCountValue == 0)
                {
                    // Regex.Split returns one more piece than there are matches. Content with no
                    // match gives 1 page, and content where the pattern matches twice gives 3
                    // pieces, so PageCount is 3. Even content with no text yields one piece, so
                    // the result is never 0 and the split runs once. A null ArcContent makes
                    // Regex.Split throw ArgumentNullException.
                    string[] pages = System.Text.RegularExpressions.Regex.Split(this.ArcContent, string.Intern(Lookup.StringDecoder.rGmboZA89FE("gllddlcennjeloafoohfjoofekfgbkmg", 456473491)));
                    this.pageCountValue = pages.Length;
                }
                // Edits to ArcContent after the first read are not reflected here unless PageCount
                // is first set back to 0.
                return this.pageCountValue;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Setting a count directly skips the split. An explicit value other than 0 is
                // trusted as is, even if it does not match the content.
                this.pageCountValue = value;
            }
        }

    #region Properties
        /// <summary>
        /// The workflow and portal members below are serialized under lowercase element names:
        /// version, workflowid, workflowname, stateid, statename, portalid and notify.
        /// </summary>
        [XmlElement("version")]
        public int Version
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.versionValue;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.versionValue = value;
            }
        }

        private int versionValue;

        [XmlElement("workflowid")]
        public int WorkflowID
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.workflowIdValue;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.workflowIdValue = value;
            }
        }

        private int workflowIdValue;

        [XmlElement("workflowname")]
        public string WorkflowName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.workflowNameValue;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.workflowNameValue = value;
            }
        }

        private string workflowNameValue;

        [XmlElement("stateid")]
        public int StateID
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.stateIdValue;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.stateIdValue = value;
            }
        }

        private int stateIdValue;

        [XmlElement("statename")]
        public string StateName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.stateNameValue;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.stateNameValue = value;
            }
        }

        private string stateNameValue;

        /// <summary>
        /// The constructor sets this to Null.NullInteger through the setter, so a new record has no
        /// portal until one is assigned.
        /// </summary>
        [XmlElement("portalid")]
        public int PortalID
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.portalIdValue;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.portalIdValue = value;
            }
        }

        private int portalIdValue;

        [XmlElement("notify")]
        public bool Notify
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.notifyValue;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.notifyValue = value;
            }
        }

        /// <summary>
        /// Not set by the constructor, so a new instance has Notify false.
        /// </summary>
        private bool notifyValue;

        // 文章标志
        public const string Flash_Flag = "F";

        public const string Image_Flag = "I";

        public const string Recommend_Flag = "R";

        public const string SpecialRecommend_Flag = "S";

        public const string Top_Flag = "T";

        /// <summary>
        /// FlagList joins the five single-letter flags F, I, R, S and T in the order they are
        /// declared above, so this one string holds every defined flag letter.
        /// </summary>
        public const string FlagList = "FIRST";

        public const string PageBreaker = "##Page##";

        /// <summary>
        /// Custom field type names. Each one has a twin below that uses the same letters in upper
        /// case.
        /// </summary>
        internal const string TextSingleLineType = "TextSingleLine";
        internal const string DateType = "Date";
        internal const string TimeType = "Time";
        internal const string IntegerType = "Integer";
        internal const string FloatType = "Float";
        internal const string EmailType = "Email";
        internal const string WebsiteType = "Website";
        internal const string TextMultipleLineType = "TextMultipleLine";
        internal const string TextHtmlType = "TextHTML";
        internal const string RadioButtonsType = "RadioButtons";
        internal const string CheckBoxesType = "CheckBoxes";
        internal const string DropDownType = "DropDown";
        internal const string TrueFalseType = "TrueFalse";
        /// <summary>
        /// Upper-case twins, letter for letter, of the type names above. Change both lists together
        /// so each pair keeps matching.
        /// </summary>
        internal const string TextSingleLineTypeUpper = "TEXTSINGLELINE";
        internal const string DateTypeUpper = "DATE";
        internal const string TimeTypeUpper = "TIME";
        internal const string IntegerTypeUpper = "INTEGER";
        internal const string FloatTypeUpper = "FLOAT";
        internal const string EmailTypeUpper = "EMAIL";
        internal const string WebsiteTypeUpper = "WEBSITE";
        internal const string TextMultipleLineTypeUpper = "TEXTMULTIPLELINE";
        internal const string TextHtmlTypeUpper = "TEXTHTML";
        internal const string RadioButtonsTypeUpper = "RADIOBUTTONS";
        internal const string CheckBoxesTypeUpper = "CHECKBOXES";
        internal const string DropDownTypeUpper = "DROPDOWN";
        internal const string TrueFalseTypeUpper = "TRUEFALSE";
        /// <summary>
        /// Single-value keys start with S and list keys with L. SI, SB, SDT and SFl pair with LI,
        /// LB, LDT and LFl, while the text keys ST2H, ST5H, ST2K and STM pair with LS2H, LS5H, LS2K
        /// and LSM.
        /// </summary>
        internal const string TextLineAKey = "ST2H";
        internal const string TextLineBKey = "ST5H";
        internal const string TextLineCKey = "ST2K";
        internal const string TextMemoKey = "STM";
        internal const string IntValueKey = "SI";
        internal const string BoolValueKey = "SB";
        internal const string DateValueKey = "SDT";
        internal const string FloatValueKey = "SFl";
        /// <summary>
        /// List keys in the same order as the single-value keys above, so the two sets line up one
        /// to one.
        /// </summary>
        internal const string TextLineAListKey = "LS2H";
        internal const string TextLineBListKey = "LS5H";
        internal const string TextLineCListKey = "LS2K";
        internal const string TextMemoListKey = "LSM";
        internal const string IntValueListKey = "LI";
        internal const string BoolValueListKey = "LB";
        internal const string DateValueListKey = "LDT";
        internal const string FloatValueListKey = "LFl";

        /// <summary>
        /// Non-nullable backing fields. Strings start null, ints 0, bools false and dates
        /// DateTime.MinValue until a setter or the constructor writes them.
        /// </summary>
        private string customTextA;
        private string customTextB;
        private string customTextC;
        private int categoryId;
        private int contentTypeId;
        private int customIntC;
        private string customTextD;
        private string customTextE;
        private string customTextF;
        
        private bool customBoolA;

        private string categoryName;

        private string categoryTitle;

        private string customTextI;
        
        private string customTextJ;
        
        private string customTextK;
        
        private string customTextL;
        
        private string customTextM;
        
        private string customTextN;
        
        private string customTextO;
        
        private string author;
        
        private string customTextQ;
        
        private string customTextR;
        
        private string arcContent;
        
        private int customIntD;
        
        private int arcOrder;
        
        /// <summary>
        /// These DateTime fields cannot hold null, so an unset one is DateTime.MinValue. That
        /// differs from the Null.NullDate sentinel the constructor assigns through the public date
        /// properties.
        /// </summary>
        private DateTime customDateA;
        
        private DateTime customDateB;
        
        private DateTime customDateC;
        
        private string customTextT;
        
        private int click;
        
        private bool customBoolB;
        
        private bool cateIsDeleted;
        
        private string customTextU;
        
        private DateTime customDateD;
        
        private bool customBoolD;
        
        private DateTime customDateE;
        
        private DateTime createOnDate;
        
        private int createByUser;
        
        private string createByUserName;
        
        private int customIntH;
        
        private DateTime customDateG;
        
        private bool allowComments;
        
        private string customTextW;
        
        private bool customBoolF;
        
        /// <summary>
        /// A plain int with no nullable wrapper, so 0 here cannot be told apart from "not loaded"
        /// unless a sentinel is written in.
        /// </summary>
        private int commentCount;
        
        private string copyright;
        
        private bool customBoolG;
        
        private DateTime addedDate;
        
        private string customTextY;
        
        private string customTextZ;
        
        /// <summary>
        /// Last backing string of the class. Like the other string fields, it starts null when
        /// nothing assigns it.
        /// </summary>
        private string customTextAA;
        #endregion
    }
}
