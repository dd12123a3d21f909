// Stand-in for DotNetNuke.UI.WebControls (DotNetNuke.dll): the date edit controls (a text box posting
// "yyyy-MM-dd" or "yyyy-MM-dd HH:mm"; Value is the DateTime, or null when left empty), the dual list box
// (available and selected lists with add/remove buttons raising their events with the chosen values) and
// the paging control (page links by url, or postbacks "<page>" raising PageChanged).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DotNetNuke.Common;

namespace DotNetNuke.UI.WebControls
{
    [ValidationProperty("Value")]
    public class DateEditControl : WebControl, IPostBackDataHandler
    {
        protected virtual string Format { get { return "yyyy-MM-dd"; } }

        public object Value { get { return ViewState["Value"]; } set { ViewState["Value"] = value; } }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            DateTime date;
            string posted = (postCollection[postDataKey] ?? "").Trim();
            Value = posted != "" && DateTime.TryParse(posted, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? (object)date : null;
            return false;
        }

        public void RaisePostDataChangedEvent() { }

        protected override void Render(HtmlTextWriter writer)
        {
            string text = Value is DateTime && (DateTime)Value != DateTime.MinValue ? ((DateTime)Value).ToString(Format, CultureInfo.InvariantCulture) : Convert.ToString(Value);
            writer.Write("<input type=\"text\" name=\"" + UniqueID + "\" id=\"" + ClientID + "\" value=\"" + HttpUtility.HtmlAttributeEncode(text) + "\" placeholder=\"" + Format + "\"" + (CssClass != "" ? " class=\"" + CssClass + "\"" : "") + " />");
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Page.RegisterRequiresPostBack(this);
        }
    }

    public class DateTimeEditControl : DateEditControl
    {
        protected override string Format { get { return "yyyy-MM-dd HH:mm"; } }
    }

    public class DualListBoxEventArgs : EventArgs
    {
        public DualListBoxEventArgs(List<string> items) { Items = items; }
        public List<string> Items { get; private set; }
    }

    public delegate void DualListBoxEventHandler(object sender, DualListBoxEventArgs e);

    public class DualListBox : CompositeControl
    {
        readonly ListBox _available = new ListBox { ID = "Available", SelectionMode = ListSelectionMode.Multiple, Rows = 8 };
        readonly ListBox _selected = new ListBox { ID = "Selected", SelectionMode = ListSelectionMode.Multiple, Rows = 8 };

        public IEnumerable AvailableDataSource { get; set; }
        public IEnumerable SelectedDataSource { get; set; }
        public string DataTextField { get; set; } = "";
        public string DataValueField { get; set; } = "";
        public string LocalResourceFile { get; set; }
        public bool ShowAddAllButton { get; set; } = true;
        public bool ShowRemoveAllButton { get; set; } = true;

        public event DualListBoxEventHandler AddButtonClick;
        public event DualListBoxEventHandler RemoveButtonClick;
        public event EventHandler AddAllButtonClick;
        public event EventHandler RemoveAllButtonClick;

        protected override void CreateChildControls()
        {
            Controls.Clear();
            Controls.Add(_available);
            Controls.Add(Button("Add", "&gt;", (s, e) => { if (AddButtonClick != null) AddButtonClick(this, new DualListBoxEventArgs(Chosen(_available))); }, true));
            Controls.Add(Button("AddAll", "&gt;&gt;", (s, e) => { if (AddAllButtonClick != null) AddAllButtonClick(this, e); }, ShowAddAllButton));
            Controls.Add(Button("Remove", "&lt;", (s, e) => { if (RemoveButtonClick != null) RemoveButtonClick(this, new DualListBoxEventArgs(Chosen(_selected))); }, true));
            Controls.Add(Button("RemoveAll", "&lt;&lt;", (s, e) => { if (RemoveAllButtonClick != null) RemoveAllButtonClick(this, e); }, ShowRemoveAllButton));
            Controls.Add(_selected);
        }

        LinkButton Button(string id, string text, EventHandler click, bool visible)
        {
            string localized = LocalResourceFile == null ? null : Services.Localization.Localization.GetString(id + ".Text", LocalResourceFile);
            var button = new LinkButton { ID = "cmd" + id, Text = localized == null || localized == id + ".Text" ? text : localized, Visible = visible };
            button.Click += click;
            return button;
        }

        static List<string> Chosen(ListBox list)
        {
            return list.Items.Cast<ListItem>().Where(i => i.Selected).Select(i => i.Value).ToList();
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            EnsureChildControls();
            Bind(_available, AvailableDataSource);
            Bind(_selected, SelectedDataSource);
        }

        void Bind(ListBox list, IEnumerable source)
        {
            if (source == null) return;
            list.Items.Clear();
            foreach (var item in source)
                list.Items.Add(new ListItem(DataTextField == "" ? item.ToString() : Convert.ToString(DataBinder.Eval(item, DataTextField)), DataValueField == "" ? item.ToString() : Convert.ToString(DataBinder.Eval(item, DataValueField))));
        }
    }

    public enum PagingControlMode { PostBack, URL }

    public class PagingControl : WebControl, IPostBackEventHandler
    {
        public PagingControl() : base(HtmlTextWriterTag.Div) { CssClass = "PagingTable"; }
        public int TotalRecords { get; set; }
        public int PageSize { get; set; } = 10;
        public int CurrentPage { get { return (int)(ViewState["CurrentPage"] ?? 1); } set { ViewState["CurrentPage"] = value; } }
        public int TabID { get; set; }
        public string QuerystringParams { get; set; } = "";
        public PagingControlMode Mode { get; set; } = PagingControlMode.URL;
        public event EventHandler PageChanged;

        public void RaisePostBackEvent(string eventArgument)
        {
            CurrentPage = int.Parse(eventArgument);
            if (PageChanged != null) PageChanged(this, EventArgs.Empty);
        }

        string Link(int page)
        {
            if (Mode == PagingControlMode.PostBack) return Page.ClientScript.GetPostBackClientHyperlink(this, page.ToString());
            var parameters = QuerystringParams.Split('&').Where(p => p != "").ToList();
            parameters.Add("currentpage=" + page);
            return Globals.NavigateURL(TabID, "", parameters.ToArray());
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            int pages = PageSize <= 0 ? 1 : Math.Max(1, (TotalRecords + PageSize - 1) / PageSize);
            writer.Write("<span class=\"NormalBold\">Page " + CurrentPage + " of " + pages + "</span> ");
            for (int page = 1; page <= pages; page++)
                writer.Write(page == CurrentPage ? "<span>" + page + "</span> " : "<a class=\"CommandButton\" href=\"" + HttpUtility.HtmlAttributeEncode(Link(page)) + "\">" + page + "</a> ");
        }
    }
}
