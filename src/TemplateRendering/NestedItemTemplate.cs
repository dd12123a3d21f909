using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace TemplateRendering
{
    internal class NestedItemTemplate : ITemplate
    {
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
        public string Output;
        public string MarkerToken;
        private ListItemType itemType;

        public NestedItemTemplate(ListItemType type)
        {
            TitleToken = Decode(1565154104);
            ValueToken = Decode(2144551837);
            LinkToken = Decode(1165501264);
            LinkSuffix = Decode(124900600);
            ChildrenToken = Decode(1766836561);
            Output = "";
            MarkerToken = Decode(1102137470);
            itemType = type;
        }

        private static string Decode(int key)
        {
            return string.Intern(Lookup.StringDecoder.rGmboZA89FE("", key));
        }

        public void InstantiateIn(Control container)
        {
            Literal literal = new Literal();
            if (itemType == ListItemType.Item)
            {
                literal.Text = Decode(675618877) + LinkToken + Decode(737461334) + ValueToken + Decode(1702253122) + TitleToken + Decode(166521969) + MarkerToken + Decode(1414835850) + ChildrenToken + Decode(1430821914);
                literal.DataBinding += new EventHandler(OnDataBinding);
            }
            container.Controls.Add(literal);
            RenderedCount++;
        }

        public void OnDataBinding(object sender, EventArgs e)
        {
            Literal literal = (Literal)sender;
            DataListItem container = (DataListItem)literal.NamingContainer;

            if (DataBinder.Eval(container.DataItem, Decode(1272536174)).ToString().IndexOf(ParentKey) == 0
                && Convert.ToInt32(DataBinder.Eval(container.DataItem, Decode(1147400295))) < ThresholdValue)
            {
                DataList childList = new DataList();
                NestedItemTemplate childTemplate = new NestedItemTemplate(ListItemType.Item);
                childList.ItemTemplate = childTemplate;
                childTemplate.ValueFormat = ValueFormat;
                childTemplate.ParentKey = DataBinder.Eval(container.DataItem, Decode(252109863)).ToString();
                childTemplate.StartLevel = StartLevel;
                childTemplate.PageSize = PageSize;
                childTemplate.ThresholdValue = ThresholdValue;
                childTemplate.BaseUrl = BaseUrl;
                childList.DataSource = CategoryData.CategoryController.GetCategoriesByParent(Convert.ToInt32(DataBinder.Eval(container.DataItem, Decode(720284640))), PageSize);
                childList.DataBind();

                if (childTemplate.Output.Trim() != "")
                    literal.Text = literal.Text.Replace(ChildrenToken, Decode(1659353809) + childTemplate.Output + Decode(1246573390));
                else
                    literal.Text = literal.Text.Replace(ChildrenToken, "");
            }
            else
            {
                literal.Text = literal.Text.Replace(ChildrenToken, "");
            }

            literal.Text = literal.Text.Replace(TitleToken, string.Format(ValueFormat, DataBinder.Eval(container.DataItem, Decode(759962140)), DataBinder.Eval(container.DataItem, Decode(221296809))));
            literal.Text = literal.Text.Replace(ValueToken, DataBinder.Eval(container.DataItem, Decode(1106334906)).ToString());

            string linkUrl = "";
            if (Convert.ToInt32(DataBinder.Eval(container.DataItem, Decode(866912621))) <= 0)
            {
                linkUrl = BaseUrl + Decode(1611156001);
            }
            else if (ParentKey.IndexOf(DataBinder.Eval(container.DataItem, Decode(49080368)).ToString()) == 0
                || Convert.ToInt32(DataBinder.Eval(container.DataItem, Decode(1509309510))) >= ThresholdValue)
            {
                linkUrl = BaseUrl + Decode(791148010);
            }
            else if (Convert.ToInt32(DataBinder.Eval(container.DataItem, Decode(1416428103))) < ThresholdValue)
            {
                linkUrl = BaseUrl + Decode(880968697);
            }
            literal.Text = literal.Text.Replace(LinkToken, linkUrl);

            if (Convert.ToBoolean(DataBinder.Eval(container.DataItem, Decode(384564393)))
                && Convert.ToBoolean(DataBinder.Eval(container.DataItem, Decode(578594239))))
            {
                literal.Text = literal.Text.Replace(MarkerToken, Decode(1993210666)
                    + CategoryAccess.NavigateUrl(SelectedId, "", new string[] { Decode(1781875536) + DataBinder.Eval(container.DataItem, Decode(1555225120)).ToString() })
                    + Decode(549245182) + BaseUrl + Decode(910931248) + LinkSuffix + Decode(372878372));
            }
            else
            {
                literal.Text = literal.Text.Replace(MarkerToken, "");
            }

            Output += literal.Text.Trim();
        }

        public void Reset()
        {
        }
    }
}
