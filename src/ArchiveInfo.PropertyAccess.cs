/*
 * Resolves token names for DotNetNuke token replacement into display strings built from one
 * archive entry's fields. GetProperty lower-cases the requested name and maps the known names to a
 * field. Numbers get a default numeric format and dates go through CategoryAccess.FormatLocalDate.
 * Other names are handed to the item-field or list-field helpers. Rendering the "arccontent" token
 * also sets PageCount. Only "arcorder" is non-public; outside the Debug scope its value is swapped
 * for the locked marker after the switch has run.
 */
namespace GalvaRio.ContentManager
{
	using System;
	using System.Globalization;
	using System.Text.RegularExpressions;
	using System.Web;
	using DotNetNuke.Entities;
	using DotNetNuke.Entities.Modules;
	using DotNetNuke.Entities.Users;
	using DotNetNuke.Services.Tokens;

	public partial class ArchiveInfo : BaseEntityInfo, IHydratable, IPropertyAccess
	{
        public string GetProperty(string propertyName, string format, CultureInfo formatProvider, UserInfo accessingUser, Scope currentScope, ref bool propertyNotFound)
        {
            // outputFormat starts as the caller's format, or empty when none is given. Numeric
            // cases may replace it with a default, while text cases keep passing the original
            // format.
            string outputFormat = string.Empty;
            if (format != string.Empty)
            {
                outputFormat = format;
            }
            // Lower-casing makes every case label match regardless of how the token was written,
            // so "ArcId" and "ARCID" both resolve.
            string lowerPropertyName = propertyName.ToLower();
            // With no settings in scope, nothing is resolved: the caller gets the locked marker
            // and propertyNotFound stays true.
            if (currentScope == Scope.NoSettings)
            {
                propertyNotFound = true;
                return PropertyAccess.ContentLocked;
            }
            propertyNotFound = true;
            string result = string.Empty;
            // Only the "arcorder" case clears this, and the check after the switch uses it to hide
            // that value.
            bool isPublic = true;
            switch (lowerPropertyName)
            {
                case "arcid":
                    propertyNotFound = false;
                    if (outputFormat == string.Empty)
                    {
                        // The custom format "###" prints no digits for zero, so an ArcId of 0
                        // renders as an empty string and 42 renders as "42".
                        outputFormat = "###";
                    }
                    result = ArcId.ToString(outputFormat, formatProvider);
                    break;
                case "versionnumber":
                    propertyNotFound = false;
                    if (outputFormat == string.Empty)
                    {
                        // The default "0.0" keeps one decimal place, so a whole-number version
                        // such as 2 renders as "2.0".
                        outputFormat = "0.0";
                    }
                    result = Version.ToString(outputFormat, formatProvider);
                    break;
                case "opeationmode":
                    propertyNotFound = false;
                    // Text fields are passed the caller's raw format rather than outputFormat,
                    // because no default format applies to strings.
                    result = PropertyAccess.FormatString(WorkflowName, format);
                    break;
                case "objectstate":
                    propertyNotFound = false;
                    result = PropertyAccess.FormatString(StateName, format);
                    break;
                case "displayname":
                    propertyNotFound = false;
                    result = PropertyAccess.FormatString(DisplayName, format);
                    break;
                case "categoryname":
                    propertyNotFound = false;
                    result = PropertyAccess.FormatString(CategoryName, format);
                    break;
                case "categorytitle":
                    propertyNotFound = false;
                    result = PropertyAccess.FormatString(CategoryTitle, format);
                    break;
                case "arcposition":
                    propertyNotFound = false;
                    result = PropertyAccess.FormatString(Position, format);
                    break;
                case "arcorder":
                    // The value is still formatted here, but it is replaced by the locked marker
                    // after the switch unless the scope is Debug.
                    isPublic = false;
                    propertyNotFound = false;
                    if (outputFormat == string.Empty)
                    {
                        outputFormat = "0";
                    }
                    result = ArcOrder.ToString(outputFormat, formatProvider);
                    break;
                case "author":
                    propertyNotFound = false;
                    result = PropertyAccess.FormatString(Author, format);
                    break;
                case "culturecode":
                    propertyNotFound = false;
                    result = PropertyAccess.FormatString(CultureCode, format);
                    break;
                case "defaultculturecode":
                    propertyNotFound = false;
                    result = PropertyAccess.FormatString(DefaultCultureCode, format);
                    break;
                case "title":
                    propertyNotFound = false;
                    result = PropertyAccess.FormatString(Title, format);
                    break;
                case "shorttitle":
                    propertyNotFound = false;
                    result = PropertyAccess.FormatString(ShortTitle, format);
                    break;
                case "seotitle":
                    propertyNotFound = false;
                    result = PropertyAccess.FormatString(SEOTitle, format);
                    break;
                case "keywords":
                    propertyNotFound = false;
                    result = PropertyAccess.FormatString(Keywords, format);
                    break;
                case "description":
                    propertyNotFound = false;
                    result = PropertyAccess.FormatString(Description, format);
                    break;
                case "source":
                    propertyNotFound = false;
                    result = PropertyAccess.FormatString(Source, format);
                    break;
                case "summary":
                    propertyNotFound = false;
                    result = PropertyAccess.FormatString(Summary, format);
                    break;
                case "arccontent":
                    propertyNotFound = false;
                    // Escaping the page-break marker makes the split treat it as literal text,
                    // matched without regard to case, so regex characters inside it have no
                    // special meaning.
                    string[] pages = Regex.Split(ArcContent, Regex.Escape(PageBreaker), RegexOptions.Multiline | RegexOptions.IgnoreCase);
                    // PageCount is set as a side effect, so it reflects the content's pages only
                    // after this token has been resolved.
                    PageCount = pages.Length;
                    // CurrentPage is one-based. With content split into 3 pages and CurrentPage 2,
                    // pages[1] is shown.
                    result = PropertyAccess.FormatString(pages[CurrentPage - 1], format);
                    break;
                case "money":
                    propertyNotFound = false;
                    if (outputFormat == string.Empty)
                    {
                        // The default keeps two decimals, so a value of 5 renders as "5.00".
                        outputFormat = "0.00";
                    }
                    result = Money.ToString(outputFormat, formatProvider);
                    break;
                case "pubdate":
                    propertyNotFound = false;
                    // The caller's format wins when one is given; otherwise the entry's DateFormat
                    // is used, and the date is converted using the entry's TimeZone.
                    result = CategoryAccess.FormatLocalDate(PubDate, formatProvider.Name,
                            (outputFormat.Length > 0 ? outputFormat : DateFormat), TimeZone,
                            true);
                    break;
                case "startdate":
                    propertyNotFound = false;
                    result = CategoryAccess.FormatLocalDate(StartDate, formatProvider.Name,
                            (outputFormat.Length > 0 ? outputFormat : DateFormat), TimeZone,
                            true);
                    break;
                case "enddate":
                    propertyNotFound = false;
                    result = CategoryAccess.FormatLocalDate(EndDate, formatProvider.Name,
                            (outputFormat.Length > 0 ? outputFormat : DateFormat), TimeZone,
                            true);
                    break;
                case "click":
                    propertyNotFound = false;
                    if (outputFormat == string.Empty)
                    {
                        outputFormat = "###";
                    }
                    result = Click.ToString(outputFormat, formatProvider);
                    break;
                case "litpic":
                    propertyNotFound = false;
                    // An empty picture path falls back to UnavailableImage, so the token always
                    // yields some image address.
                    if (Litpic.Length > 0)
                    {
                        // Absolute http or https addresses are returned unchanged.
                        if (Litpic.StartsWith("http://") || Litpic.StartsWith("https://"))
                        {
                            result = Litpic;
                        }
                        else
                        {
                            // Relative paths are joined to the portal home directory, so
                            // "img/a.jpg" becomes HomeDirectory followed by "img/a.jpg".
                            result = PortalSettings.HomeDirectory + Litpic;
                        }
                    }
                    else
                    {
                        result = UnavailableImage;
                    }
                    break;
                case "lastpost":
                    propertyNotFound = false;
                    result = CategoryAccess.FormatLocalDate(Lastpost, formatProvider.Name,
                            (outputFormat.Length > 0 ? outputFormat : DateFormat), TimeZone,
                            true);
                    break;
                case "publisheddate":
                    propertyNotFound = false;
                    result = CategoryAccess.FormatLocalDate(PublishedDate, formatProvider.Name,
                            (outputFormat.Length > 0 ? outputFormat : DateFormat), TimeZone,
                            true);
                    break;
                case "createondate":
                    propertyNotFound = false;
                    result = CategoryAccess.FormatLocalDate(CreateOnDate, formatProvider.Name,
                            (outputFormat.Length > 0 ? outputFormat : DateFormat), TimeZone,
                            true);
                    break;
                case "createbyusername":
                    propertyNotFound = false;
                    result = PropertyAccess.FormatString(CreateByUserName, format);
                    break;
                case "modifyondate":
                    propertyNotFound = false;
                    result = CategoryAccess.FormatLocalDate(ModifyOnDate, formatProvider.Name,
                            (outputFormat.Length > 0 ? outputFormat : DateFormat), TimeZone,
                            true);
                    break;
                case "modifybyuser":
                    propertyNotFound = false;
                    if (outputFormat == string.Empty)
                    {
                        outputFormat = "###";
                    }
                    // The same "###" default as ArcId applies, so a user id of 0 renders as an
                    // empty string.
                    result = ModifyByUser.ToString(outputFormat, formatProvider);
                    break;
                case "permalink":
                    propertyNotFound = false;
                    // Absolute links pass through unchanged; anything else is treated as a path on
                    // the current site.
                    if (PermaLink.StartsWith("http://") || PermaLink.StartsWith("https://"))
                    {
                        result = PermaLink;
                    }
                    else
                    {
                        // The absolute link is built from the scheme and host of the request being
                        // served, so this case needs a live HttpContext.
                        result = HttpContext.Current.Request.Url.Scheme + "://" + HttpContext.Current.Request.Url.Host + PermaLink;
                    }
                    break;
                case "commentcount":
                    propertyNotFound = false;
                    if (outputFormat == string.Empty)
                    {
                        outputFormat = "###";
                    }
                    result = CommentCount.ToString(outputFormat, formatProvider);
                    break;
                case "displaycopyright":
                    if (DisplayCopyright)
                    {
                        propertyNotFound = false;
                        result = PropertyAccess.FormatString(Copyright, format);
                    }
                    break;
                case "addeddate":
                    propertyNotFound = false;
                    result = CategoryAccess.FormatLocalDate(AddedDate, formatProvider.Name,
                            (outputFormat.Length > 0 ? outputFormat : DateFormat), TimeZone,
                            true);
                    break;
                case "syndicationemail":
                    propertyNotFound = false;
                    result = PropertyAccess.FormatString(SyndicationEmail, format);
                    break;
                case "rssurl":
                    propertyNotFound = false;
                    result = PropertyAccess.FormatString(RssURL, format);
                    break;
                case "tags":
                    propertyNotFound = false;
                    result = PropertyAccess.FormatString(Tags, format);
                    break;
                case "field":
                    propertyNotFound = false;
                    // The name here is exactly "field". It does not start with "item", so it goes
                    // to GetListFieldValue; with no underscore, IndexOf gives -1 and Substring(0)
                    // passes the whole name "field".
                    if (lowerPropertyName.IndexOf("item") == 0)
                    {
                        result = GetDetailOrItemFieldValue(lowerPropertyName.Substring(lowerPropertyName.IndexOf("_") + 1), format, formatProvider, ref propertyNotFound);
                    }
                    else
                    {
                        result = GetListFieldValue(lowerPropertyName.Substring(lowerPropertyName.IndexOf("_") + 1), format, formatProvider, ref propertyNotFound);
                    }
                    break;
                default:
                    // Unknown names starting with "item" are item or detail field lookups. The
                    // helper receives the text after the first underscore, so "item_price" asks
                    // for "price".
                    if (lowerPropertyName.IndexOf("item") == 0)
                    {
                        // The helper gets propertyNotFound by reference, so it decides whether the
                        // token counts as found.
                        result = GetDetailOrItemFieldValue(lowerPropertyName.Substring(lowerPropertyName.IndexOf("_") + 1), format, formatProvider, ref propertyNotFound);
                    }
                    else
                    {
                        // Every other unknown name is read as a list field the same way:
                        // "list_color" asks for "color", and a name with no underscore is passed
                        // whole.
                        result = GetListFieldValue(lowerPropertyName.Substring(lowerPropertyName.IndexOf("_") + 1), format, formatProvider, ref propertyNotFound);
                    }
                    break;
            }
            // This runs after the switch, so a non-public value is always computed first and then
            // hidden. Only the Debug scope sees the real value; every other scope gets the locked
            // marker with propertyNotFound set.
            if (!isPublic && currentScope != Scope.Debug)
            {
                propertyNotFound = true;
                result = PropertyAccess.ContentLocked;
            }
            return result;
        }
	}
}
