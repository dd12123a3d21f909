/*
 * Renders a recursive category tree inside a DataList. Each item gets a Literal holding an HTML
 * skeleton with placeholder tokens, and on data binding those tokens are filled from the bound
 * row. When a row lies under ParentKey and is below ThresholdValue, a child DataList with a fresh
 * template is bound to that category's children, and the child's collected Output is inlined where
 * the children token sits. Every bound item appends its finished text to Output, which is how a
 * parent gathers child markup, so the settings fields must be assigned before binding.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace TemplateRendering
{
    internal class NestedItemTemplate : ITemplate
    {
        /// <summary>
        /// Incremented on every InstantiateIn call, including item types that get no skeleton.
        /// </summary>
        public int RenderedCount;
        public string TitleToken;
        public string ValueToken;
        public string LinkToken;
        public string ValueFormat;
        public int StartLevel;
        public int SelectedId;
        public string ParentKey;
        public string BaseUrl;
        public string LinkSuffix;
        public string ChildrenToken;
        public int PageSize;
        public int ThresholdValue;
        /// <summary>
        /// Collects the trimmed text of every item bound through this template instance, starting
        /// from the empty string set in the constructor.
        /// </summary>
        public string Output;
        public string MarkerToken;
        private ListItemType itemType;

        public NestedItemTemplate(ListItemType type)
        {
            TitleToken = "[TITLE]";
            ValueToken = "[VALUE]";
            LinkToken = "[LINK]";
            LinkSuffix = "xml.gif";
            ChildrenToken = "[CHILDREN]";
            Output = "";
            MarkerToken = "[MARKER]";
            itemType = type;
        }

        private static string Decode(int key)
        {
            return string.Intern(Lookup.StringDecoder.rGmboZA89FE("", key));
        }

        public void InstantiateIn(Control container)
        {
            Literal literal = new Literal();
            // Only Item rows get the skeleton and the binding handler; other item types add an
            // empty Literal.
            if (itemType == ListItemType.Item)
            {
                literal.Text = "<img src=\"" + LinkToken + "\" alt=\"\" /> <a href=\"" + ValueToken + "\" class=\"cmCategoryLink\">" + TitleToken + "</a>" + MarkerToken + "" + ChildrenToken + "";
                literal.DataBinding += new EventHandler(OnDataBinding);
            }
            container.Controls.Add(literal);
            RenderedCount++;
        }

        public void OnDataBinding(object sender, EventArgs e)
        {
            Literal literal = (Literal)sender;
            DataListItem container = (DataListItem)literal.NamingContainer;

            // An IndexOf result of 0 means the row's path begins with ParentKey, so only rows on
            // the current branch whose Level is under ThresholdValue expand.
            if (DataBinder.Eval(container.DataItem, "CategoryPath").ToString().IndexOf(ParentKey) == 0
                && Convert.ToInt32(DataBinder.Eval(container.DataItem, "Level")) < ThresholdValue)
            {
                DataList childList = new DataList();
                // The child copies this template's settings, keeps the constructor's default
                // tokens, and takes this row's path as its ParentKey so that deeper levels expand
                // only beneath it.
                NestedItemTemplate childTemplate = new NestedItemTemplate(ListItemType.Item);
                childList.ItemTemplate = childTemplate;
                childTemplate.ValueFormat = ValueFormat;
                childTemplate.ParentKey = DataBinder.Eval(container.DataItem, "CategoryPath").ToString();
                childTemplate.StartLevel = StartLevel;
                childTemplate.SelectedId = SelectedId;
                childTemplate.PageSize = PageSize;
                childTemplate.ThresholdValue = ThresholdValue;
                childTemplate.BaseUrl = BaseUrl;
                childList.DataSource = CategoryData.CategoryController.GetCategoriesByParent(Convert.ToInt32(DataBinder.Eval(container.DataItem, "CategoryID")), PageSize);
                // DataBind runs the child's OnDataBinding for each child row before returning, so
                // childTemplate.Output is complete when it is read next.
                childList.DataBind();

                // Whitespace-only child output drops the wrapper div entirely.
                if (childTemplate.Output.Trim() != "")
                    literal.Text = literal.Text.Replace(ChildrenToken, "<div class=\"cmChildren\">" + childTemplate.Output + "</div>");
                else
                    literal.Text = literal.Text.Replace(ChildrenToken, "");
            }
            else
            {
                literal.Text = literal.Text.Replace(ChildrenToken, "");
            }

            // ValueFormat receives the HTML-encoded name as {0} and the child count as {1}; for
            // example "{0} ({1})" with name Books and count 3 yields "Books (3)".
            literal.Text = literal.Text.Replace(TitleToken, string.Format(ValueFormat, System.Web.HttpUtility.HtmlEncode(DataBinder.Eval(container.DataItem, "CategoryName")), DataBinder.Eval(container.DataItem, "ChildCategoryCount")));
            literal.Text = literal.Text.Replace(ValueToken, System.Web.HttpUtility.HtmlAttributeEncode(DataBinder.Eval(container.DataItem, "PermaLink").ToString()));

            string linkUrl = "";
            // Icon choice: no children gives bbox; a row whose path is a prefix of ParentKey, or
            // whose Level is at or above ThresholdValue, gives plus; the remaining rows below the
            // threshold give minus.
            if (Convert.ToInt32(DataBinder.Eval(container.DataItem, "ChildCategoryCount")) <= 0)
            {
                linkUrl = BaseUrl + "/images/bbox.gif";
            }
            else if (ParentKey.IndexOf(DataBinder.Eval(container.DataItem, "CategoryPath").ToString()) == 0
                || Convert.ToInt32(DataBinder.Eval(container.DataItem, "Level")) >= ThresholdValue)
            {
                linkUrl = BaseUrl + "/images/plus.gif";
            }
            else if (Convert.ToInt32(DataBinder.Eval(container.DataItem, "Level")) < ThresholdValue)
            {
                linkUrl = BaseUrl + "/images/minus.gif";
            }
            literal.Text = literal.Text.Replace(LinkToken, linkUrl);

            // The feed link is added only when both flags are true, with a navigation parameter of
            // "rssCate" followed by the category ID.
            if (Convert.ToBoolean(DataBinder.Eval(container.DataItem, "Syndicated"))
                && Convert.ToBoolean(DataBinder.Eval(container.DataItem, "SyndicateIndependant")))
            {
                literal.Text = literal.Text.Replace(MarkerToken, " <a href=\""
                    + CategoryAccess.NavigateUrl(SelectedId, "", new string[] { "rssCate" + DataBinder.Eval(container.DataItem, "CategoryID").ToString() })
                    + "\"><img src=\"" + BaseUrl + "/images/" + LinkSuffix + "\" alt=\"RSS\" /></a>");
            }
            else
            {
                literal.Text = literal.Text.Replace(MarkerToken, "");
            }

            // Appending here lets a parent template read the combined markup of all its children.
            Output += literal.Text.Trim();
        }

        /// <summary>
        /// Does nothing; Output and RenderedCount keep their values.
        /// </summary>
        public void Reset()
        {
        }
    }
}
