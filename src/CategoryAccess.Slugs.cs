/*
 * Turns article and category text into URL-ready forms and builds the list items for a category
 * picker. NormalizeUrlText strips HTML-like markup from a title, and FriendlyUrl uses it as the
 * page name of an article link. GetSlugForLanguage removes every space through CollapseSpaces and
 * converts the text only when the portal's active language is en-us. TruncateWithEllipsis shortens
 * display text, and GetCategoryListItems builds indented ListItem entries from the categories of
 * one level setting.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.UI.WebControls;
using DotNetNuke.Common;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Tabs;
using GalvaRio.ContentManager;
using GalvaRio.ContentManager.Components.Business;
using System.Text.RegularExpressions;

internal partial class CategoryAccess
{
    /// <summary>
    /// change title to url
    /// 将文字替换成URL
    /// </summary>
    /// <returns>The changed title</returns>
    public static string NormalizeUrlText(string strText)
    {
        RegexOptions options = RegexOptions.IgnoreCase;
        #region replace
        // All "&nbsp;" entities go first, before any tag pattern runs.
        strText = strText.Replace("&nbsp;", string.Empty);
        // Every pattern runs case-insensitively, in this order, on the output of the one before,
        // so a later pattern only sees what the earlier ones left.
        strText = System.Text.RegularExpressions.Regex.Replace(strText, @"(<script(.[^>]*)>(.[^<]+[.]*)</script>)", "", options);
        strText = System.Text.RegularExpressions.Regex.Replace(strText, @"(<object(.[^>]*)>(.[^<]+[.]*)</object>)", "", options);
        strText = System.Text.RegularExpressions.Regex.Replace(strText, @"(<embed(.[^>]*)>)", "", options);
        strText = System.Text.RegularExpressions.Regex.Replace(strText, @"(style=([""][^""]+[""]|['][^']+[']))", "", options);
        strText = System.Text.RegularExpressions.Regex.Replace(strText, @"(\son\w+=\w+([""][^""]*[""]|['][^']*[']))", "", options);
        strText = System.Text.RegularExpressions.Regex.Replace(strText, @"(<noframes([^>]+?)>([^>]+?)</noframes>)", "", options);
        strText = System.Text.RegularExpressions.Regex.Replace(strText, @"(<frame([^>]+?)>)", "", options);
        strText = System.Text.RegularExpressions.Regex.Replace(strText, @"(</frame>)", "", options);
        strText = System.Text.RegularExpressions.Regex.Replace(strText, @"(<frameset([^>]+?)>)", "", options);
        strText = System.Text.RegularExpressions.Regex.Replace(strText, @"(</frameset>)", "", options);
        strText = System.Text.RegularExpressions.Regex.Replace(strText, @"(<noembed([^>]+?)>([^>]+?)</noembed>)", "", options);
        strText = System.Text.RegularExpressions.Regex.Replace(strText, @"(<iframe([^>]+?)>)", "", options);
        strText = System.Text.RegularExpressions.Regex.Replace(strText, @"(</iframe>)", "", options);
        strText = System.Text.RegularExpressions.Regex.Replace(strText, @"(<input([^>]+?)>)", "", options);
        strText = System.Text.RegularExpressions.Regex.Replace(strText, @"(<link([^>]+?)>)", "", options);
        strText = System.Text.RegularExpressions.Regex.Replace(strText, @"(<link([^>]+?)[/]>)", "", options);
        strText = System.Text.RegularExpressions.Regex.Replace(strText, @"(<import([^>]+?)[/]>)", "", options);
        strText = System.Text.RegularExpressions.Regex.Replace(strText, @"(</import([^>]+?)>)", "", options);
        // These four replace the whole match with group 1, which drops only the closing '>' of a
        // tag that has an "on", dynsrc or datasrc attribute or a javascript: href, and keeps the
        // rest of the tag text.
        strText = System.Text.RegularExpressions.Regex.Replace(strText, @"(<\S+?[^>]+?\s+(ON|on)[^>]+?)>", "$1", options);
        strText = System.Text.RegularExpressions.Regex.Replace(strText, @"(<\S+?[^>]+?\s+(DYNSRC|dynsrc)[^>]+?)>", "$1", options);
        strText = System.Text.RegularExpressions.Regex.Replace(strText, @"(<\S+?[^>]+?\s+(DATASRC|dataSrc|datasrc)[^>]+?)>", "$1", options);
        strText = System.Text.RegularExpressions.Regex.Replace(strText, @"(<a[^>]+?href[\s]{0,}=[\s]{0,}""[\s]{0,}javascript\:[^>]+?)>", "$1", options);
        // Opening script tags that still carry attributes lose their text up to the '>' here; the
        // pair pattern above only matched scripts with an inner body and a closing tag.
        strText = System.Text.RegularExpressions.Regex.Replace(strText, @"(<script[^>]+?)>", "", options);
        strText = System.Text.RegularExpressions.Regex.Replace(strText, @"(<script[^>]+?)/>", "", options);
        strText = System.Text.RegularExpressions.Regex.Replace(strText, @"(</script>)", "", options);
        strText = System.Text.RegularExpressions.Regex.Replace(strText, @"(</body>)", "", options);
        strText = System.Text.RegularExpressions.Regex.Replace(strText, @"(</html>)", "", options);
        strText = System.Text.RegularExpressions.Regex.Replace(strText, @"(<html[^>]+?)>", "", options);
        strText = System.Text.RegularExpressions.Regex.Replace(strText, @"(<meta[^>]+?)>", "", options);
        strText = System.Text.RegularExpressions.Regex.Replace(strText, @"(<body[^>]+?)>", "", options);
        // Table, tbody and font tags are removed as well, but their inner text stays.
        strText = System.Text.RegularExpressions.Regex.Replace(strText, @"(<table(.[^>]*)>)", "", options);
        strText = System.Text.RegularExpressions.Regex.Replace(strText, @"(</table([^>]+?)>)", "", options);
        strText = System.Text.RegularExpressions.Regex.Replace(strText, @"(<tbody([^>]+?)>)", "", options);
        strText = System.Text.RegularExpressions.Regex.Replace(strText, @"(</tbody([^>]+?)>)", "", options);
        strText = System.Text.RegularExpressions.Regex.Replace(strText, @"(<font(.[^>]*)>)", "", options);
        strText = System.Text.RegularExpressions.Regex.Replace(strText, @"(</font([^>]+?)>)", "", options);
        #endregion
        if (strText.EndsWith("&nbsp;"))
        {
            strText = strText.Replace("&nbsp;", "&amp;");
        }
        return strText;
    }

    /// <summary>
    /// When cono is true the link is a friendly URL, "/ctl/ArticleView/mid/{TabID}/aid/{path}",
    /// with the normalized title as the page name; otherwise it is a normal navigate URL with an
    /// articleid query value.
    /// </summary>
    private static string FriendlyUrl(TabInfo tab, string path, string title, bool cono)
    {
        string RealPath = string.Empty;
        if (cono)
        {
            string frmpath = "/ctl/ArticleView/mid/" + tab.TabID + "/aid/";
            RealPath = Globals.FriendlyUrl(tab, frmpath + path, NormalizeUrlText(title));
        }
        else
        {
            RealPath = Globals.NavigateURL(tab.TabID, "", new string[] { "articleid=" + path });
        }
        return RealPath;
    }

    /// <summary>
    /// 进行拼音转换
    /// </summary>
    internal static string GetSlugForLanguage(string originalString)
    {
        // Only the portal's active language decides whether the text is converted; the case is
        // ignored because of ToLower.
        string strPath = PortalController.GetActivePortalLanguage(PortalSettings.Current.PortalId);
        string fieldValue = CollapseSpaces(originalString);
        switch (strPath.ToLower())
        {
            case "en-us":
                // Only en-us goes through HzToPy and lower-casing; any other language returns the
                // space-free text unchanged, so "Foo Bar" stays "FooBar".
                fieldValue = HzToPy.Convert(fieldValue).ToLower();
                break;
        }
        return fieldValue;
    }

    /// <summary>
    /// Formater string
    /// </summary>
    private static string CollapseSpaces(string input)
    {
        // The text is split on single spaces only, and pieces made of other whitespace are dropped
        // too because of the Trim check; "a  b\tc" gives "ab\tc", since the tab is inside a piece
        // that holds letters.
        string[] strTemp = input.Split(' ');
        StringBuilder strCreate = new StringBuilder();
        foreach (string str in strTemp)
        {
            if (str.Trim() != "")
                strCreate.Append(str);
        }
        return strCreate.ToString();
    }

    /// <summary>
    /// Cut string 
    /// </summary>
    internal static string TruncateWithEllipsis(string str, int len)
    {
        string temp = str;
        bool hascode = false;
        MatchCollection m;
        // The pattern matches '&' followed by one non-space, non-'&' character and ';', or "&&#;";
        // a single match is enough to use the halved limit.
        m = Regex.Matches(str, @"(&([^\s&]|&#);)");
        if (m.Count > 0)
        {
            hascode = true;
        }
        // With such a match the limit is halved: with len 10, a 6-character string becomes its
        // first 5 characters plus "..". Without one, a 12-character string becomes its first 10
        // characters plus "...". Trim runs before the suffix, so trailing spaces are removed.
        if (hascode && str.Length * 2 > len)
        {
            temp = str.Substring(0, len / 2).Trim() + "..";
        }
        else if (str.Length > len)
        {
            temp = str.Substring(0, len).Trim() + "...";
        }
        return temp;
    }

    internal static ArrayList GetCategoryListItems(int levelCat, int selectedCategory, string cateIdPath = "", bool flag = true)
    {
        List<CategoryInfo> ls = null;
        ArrayList al;
        int cateID;
        CategoryFilter filter = new CategoryFilter();
        filter.ParentIdPath = cateIdPath;
        // With no parent path every category of the level is kept in the order the controller
        // returns it. With a path, only categories under that path are kept, sorted by name.
        if (filter.ParentIdPath == "")
        {
            ls = CategoryData.CategoryController.GetCategories(levelCat, "");
        }
        else
        {
            ls = CategoryData.CategoryController.GetCategories(levelCat, "").Where(filter.IsUnderParentPath).OrderBy(categoryInfo => categoryInfo.CategoryName).ToList();
        }
        al = new ArrayList();
        ModuleSettings.SettingsCache settings = new ModuleSettings.SettingsCache(levelCat, 1);
        ListItem li;
        foreach (CategoryInfo cate in ls)
        {
            // Deleted categories are skipped, and so is the parent itself, whose CateIDPath equals
            // the filter path.
            if (cate.IsDeleted || cate.CateIDPath == filter.ParentIdPath)
            {
                continue;
            }
            // When flag is false, categories at the depth returned by GetMaxDepth are left out.
            if (!flag && cate.Level == settings.GetMaxDepth())
            {
                continue;
            }
            cateID = cate.CategoryID;
            li = new ListItem(cate.CategoryName, cateID.ToString());
            // Config.CategoryLdelim is added in front of the name once for each level, so a
            // level-2 category shows two delimiters before its name; the item value stays the
            // CategoryID.
            for (int i = 0; i < cate.Level; i++)
            {
                string liTest = string.Concat(Config.CategoryLdelim, li.Text);
                li.Text = liTest;
            }
            al.Add(li);
        }
        return al;
    }
}
