/*
 * Holds one tab's list settings as a plain object that XmlSerializer can read and write, with each
 * field exposed through a property tagged with an XML element name. The constructor fills in
 * defaults, and the properties copy values in and out without checks. ToJsonString hands the whole
 * object to DotNetNuke's JSON helper. OrderField and OrderMethod share their state with the
 * derived Order property, which joins them into one space-separated string and splits such a
 * string back into the two fields.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

namespace GalvaRio.ContentManager.Components.Settings
{
    public class TabSettingsInfo
    {
        /// <summary>
        /// The constructor leaves this null, and leaves orderIndex and timeZone at their default of
        /// 0.
        /// </summary>
        private string tabName;
        private int orderIndex;
        /// <summary>
        /// orderField and orderMethod are the two halves of Order. Changing either through its own
        /// property also changes what Order returns, and setting Order replaces both.
        /// </summary>
        private string orderField;
        private string orderMethod;
        private string flag;
        /// <summary>
        /// Kept as a string although the constructor gives it the numeric-looking default "-1".
        /// </summary>
        private string categoryId;
        private int listCount;
        private string newWindow;
        private string templateDirectory;
        private string templateFileName;
        private int timeZone;
        private string dateFormat;
        private string culture;
        [XmlElement("TabName")]
        public string TabName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.tabName;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.tabName = value;
            }
        }
        [XmlElement("OrderIndex")]
        public int OrderIndex
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.orderIndex;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.orderIndex = value;
            }
        }
        [XmlElement("OrderField")]
        public string OrderField
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.orderField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.orderField = value;
            }
        }
        [XmlElement("OrderMethod")]
        public string OrderMethod
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.orderMethod;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.orderMethod = value;
            }
        }
        /// <summary>
        /// Order is derived rather than stored: it has no field of its own and reads and writes
        /// orderField and orderMethod. Because it also carries XmlElement, both the halves and the
        /// joined form are serialized. When an object is read back, an Order element that comes
        /// after OrderField and OrderMethod sets both fields again, overwriting what those elements
        /// set.
        /// </summary>
        [XmlElement("Order")]
        public string Order
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // String concatenation turns a null half into an empty string. With the defaults
                // this gives "ArcOrder ASC", and with both halves null it gives a single space.
                return this.orderField + " " + this.orderMethod;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // The field is everything before the first space, so the value must contain a
                // space. With none, IndexOf returns -1 and Substring(0, -1) throws
                // ArgumentOutOfRangeException, and a null value throws before that. For "Title
                // DESC" the first space is at 5, which gives "Title".
                this.orderField = value.Substring(0, value.IndexOf(' ')).Trim();
                // The method is everything from the first space on, trimmed, so extra words stay
                // with it. "Title DESC NULLS" gives field "Title" and method "DESC NULLS", "Title
                // DESC" gives "DESC" because Trim drops the leading spaces, and "Title " gives an
                // empty method.
                this.orderMethod = value.Substring(value.IndexOf(' ')).Trim();
            }
        }
        [XmlElement("Flag")]
        public string Flag
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.flag;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.flag = value;
            }
        }
        [XmlElement("CategoryId")]
        public string CategoryId
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.categoryId;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.categoryId = value;
            }
        }
        /// <summary>
        /// Defaults to 5 in the constructor; the setter accepts any int, including zero and
        /// negatives.
        /// </summary>
        [XmlElement("ListCount")]
        public int ListCount
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.listCount;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.listCount = value;
            }
        }
        /// <summary>
        /// A string flag whose default is "N"; nothing here restricts it to a set of values.
        /// </summary>
        [XmlElement("NewWindow")]
        public string NewWindow
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.newWindow;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.newWindow = value;
            }
        }
        [XmlElement("TemplateDirectory")]
        public string TemplateDirectory
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.templateDirectory;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.templateDirectory = value;
            }
        }
        [XmlElement("TemplateFileName")]
        public string TemplateFileName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.templateFileName;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.templateFileName = value;
            }
        }
        [XmlElement("TimeZone")]
        public int TimeZone
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.timeZone;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.timeZone = value;
            }
        }
        [XmlElement("DateFormat")]
        public string DateFormat
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.dateFormat;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.dateFormat = value;
            }
        }
        [XmlElement("Culture")]
        public string Culture
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.culture;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.culture = value;
            }
        }
        /// <summary>
        /// Passes this instance to DotNetNuke's JsonExtensionsWeb.ToJson and returns its string
        /// unchanged. No property is set or checked first, so null fields reach the serializer as
        /// they are.
        /// </summary>
        public string ToJsonString()
        {
            return DotNetNuke.Common.Utilities.JsonExtensionsWeb.ToJson(this);
        }
        /// <summary>
        /// Sets the values a new tab setting starts with. XmlSerializer calls this parameterless
        /// constructor before applying the elements it reads, so any element missing from the XML
        /// keeps the value assigned here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public TabSettingsInfo()
        {
            // Together these give Order its default of "ArcOrder ASC".
            this.orderField = "ArcOrder";
            this.orderMethod = "ASC";
            this.flag = "";
            this.categoryId = "-1";
            this.listCount = 5;
            this.newWindow = "N";
            // Both template values come from decoded, interned strings rather than literals.
            this.templateDirectory = string.Intern(Lookup.StringDecoder.Decode("", 116880819));
            this.templateFileName = string.Intern(Lookup.StringDecoder.Decode("", 1718719511));
            this.dateFormat = "";
            this.culture = "";
        }
    }
}
