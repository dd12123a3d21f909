// Stand-in for Telerik.Web.UI.RadGrid (Telerik.Web.UI.dll): a table of items made from MasterTableView's
// columns (GridBoundColumn, GridTemplateColumn) over DataSource. As in Telerik, each row starts with two
// hidden cells (expand and row-indicator columns), so the first column is Cells[2]. Items are made again from
// view state on postback; a command of a button in an item raises ItemCommand; pager links post back
// "page:<index>" and raise PageIndexChanged.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public enum GridItemType { Item, AlternatingItem, Header, Footer, Pager, EditItem, SelectedItem }

    public abstract class GridColumn
    {
        public string HeaderText { get; set; }
        public string UniqueName { get; set; }
        public bool Visible { get; set; } = true;
        internal virtual void InitializeCell(TableCell cell, GridItem item) { }
        internal virtual void DataBindCell(TableCell cell, GridItem item) { }
    }

    public class GridBoundColumn : GridColumn
    {
        public string DataField { get; set; }
        public string DataFormatString { get; set; }
        internal override void DataBindCell(TableCell cell, GridItem item)
        {
            object value = DataBinder.Eval(item.DataItem, DataField);
            cell.Text = HttpUtility.HtmlEncode(string.IsNullOrEmpty(DataFormatString) ? Convert.ToString(value) : string.Format(DataFormatString, value));
        }
    }

    public class GridTemplateColumn : GridColumn
    {
        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(GridItem))]
        public ITemplate ItemTemplate { get; set; }
        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(GridItem))]
        public ITemplate HeaderTemplate { get; set; }
        internal override void InitializeCell(TableCell cell, GridItem item)
        {
            var template = item.ItemType == GridItemType.Header ? HeaderTemplate : ItemTemplate;
            if (template != null) template.InstantiateIn(cell);
        }
    }

    public class GridTableView
    {
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public List<GridColumn> Columns { get; } = new List<GridColumn>();
        [TypeConverter(typeof(StringArrayConverter))]
        public string[] DataKeyNames { get; set; } = new string[0];
        public bool ShowHeader { get; set; } = true;
    }

    public class GridItem : TableRow, INamingContainer, IDataItemContainer
    {
        public GridItem(GridItemType itemType, int itemIndex) { ItemType = itemType; ItemIndex = itemIndex; }
        public GridItemType ItemType { get; private set; }
        public int ItemIndex { get; private set; }
        public object DataItem { get; set; }
        public bool Selected { get; set; }
        public int DataItemIndex { get { return ItemIndex; } }
        public int DisplayIndex { get { return ItemIndex; } }

        protected override bool OnBubbleEvent(object source, EventArgs args)
        {
            var command = args as CommandEventArgs;
            if (command == null) return false;
            RaiseBubbleEvent(this, new GridCommandEventArgs(this, source, command));
            return true;
        }
    }

    public class GridHeaderItem : GridItem { public GridHeaderItem() : base(GridItemType.Header, -1) { } }

    public class GridDataItem : GridItem
    {
        internal readonly Dictionary<string, object> Keys = new Dictionary<string, object>();
        public GridDataItem(GridItemType itemType, int itemIndex) : base(itemType, itemIndex) { }
        public TableCell this[string uniqueName] { get { return (TableCell)FindControl("c_" + uniqueName); } }
        public object GetDataKeyValue(string keyName) { object value; return Keys.TryGetValue(keyName, out value) ? value : null; }
    }

    public class GridItemEventArgs : EventArgs
    {
        public GridItemEventArgs(GridItem item) { Item = item; }
        public GridItem Item { get; private set; }
    }

    public class GridCommandEventArgs : CommandEventArgs
    {
        public GridCommandEventArgs(GridItem item, object commandSource, CommandEventArgs originalArgs) : base(originalArgs) { Item = item; CommandSource = commandSource; }
        public GridItem Item { get; private set; }
        public object CommandSource { get; private set; }
        /// <summary>
        /// Nothing reads Canceled, so setting it changes nothing, unlike Telerik, where it cancels
        /// the command's built-in action.
        /// </summary>
        public bool Canceled { get; set; }
    }

    public class GridPageChangedEventArgs : EventArgs
    {
        public GridPageChangedEventArgs(int newPageIndex) { NewPageIndex = newPageIndex; }
        public int NewPageIndex { get; private set; }
    }

    public delegate void GridItemEventHandler(object sender, GridItemEventArgs e);
    public delegate void GridCommandEventHandler(object sender, GridCommandEventArgs e);
    public delegate void GridPageChangedEventHandler(object sender, GridPageChangedEventArgs e);

    [ParseChildren(true), PersistChildren(false)]
    public class RadGrid : WebControl, INamingContainer, IPostBackEventHandler
    {
        readonly List<GridDataItem> _items = new List<GridDataItem>();
        public RadGrid() : base(HtmlTextWriterTag.Div) { }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridTableView MasterTableView { get; } = new GridTableView();
        public List<GridColumn> Columns { get { return MasterTableView.Columns; } }
        public object DataSource { get; set; }
        /// <summary>
        /// Stored but never read: only declared columns are rendered, unlike Telerik, which makes a
        /// column for each data field when this is true.
        /// </summary>
        public bool AutoGenerateColumns { get; set; }
        public bool AllowPaging { get; set; }
        public int PageSize { get; set; } = 10;
        public int CurrentPageIndex { get { return (int)(ViewState["Page"] ?? 0); } set { ViewState["Page"] = value; } }
        public IList<GridDataItem> Items { get { EnsureChildControls(); return _items; } }

        public event GridItemEventHandler ItemDataBound;
        public event GridItemEventHandler ItemCreated;
        public event GridCommandEventHandler ItemCommand;
        public event GridPageChangedEventHandler PageIndexChanged;

        public override void DataBind()
        {
            OnDataBinding(EventArgs.Empty);
            var source = DataSource is IListSource ? ((IListSource)DataSource).GetList() : DataSource as IEnumerable;
            var data = source == null ? new List<object>() : source.Cast<object>().ToList();
            ViewState["Count"] = data.Count;
            if (AllowPaging)
            {
                if (CurrentPageIndex * PageSize >= data.Count) CurrentPageIndex = 0;
                data = data.Skip(CurrentPageIndex * PageSize).Take(PageSize).ToList();
            }
            ViewState["Rows"] = data.Count;
            CreateItems(data);
            ChildControlsCreated = true;
        }

        protected override void CreateChildControls()
        {
            Controls.Clear();
            _items.Clear();
            // Rows rebuilt here from the saved row count get no data items, so their Keys stay
            // empty and GetDataKeyValue gives null after a postback until DataBind runs again,
            // whereas Telerik keeps data key values in view state.
            if (ViewState["Rows"] != null) CreateItems(Enumerable.Repeat<object>(null, (int)ViewState["Rows"]).ToList());
        }

        void CreateItems(IList<object> data)
        {
            Controls.Clear();
            _items.Clear();
            var table = new Table { ID = "t", CellSpacing = 0, CssClass = "rgMasterTable" };
            Controls.Add(table);
            var columns = Columns.Where(c => c.Visible).ToList();
            bool bind = data.Any(d => d != null);
            if (MasterTableView.ShowHeader) AddItem(table, new GridHeaderItem(), columns, null, bind);
            for (int i = 0; i < data.Count; i++)
            {
                var item = new GridDataItem(i % 2 == 0 ? GridItemType.Item : GridItemType.AlternatingItem, i);
                if (data[i] != null) foreach (var key in MasterTableView.DataKeyNames) item.Keys[key] = DataBinder.Eval(data[i], key);
                _items.Add(item);
                AddItem(table, item, columns, data[i], bind);
            }
        }

        void AddItem(Table table, GridItem item, List<GridColumn> columns, object dataItem, bool bind)
        {
            item.ID = item.ItemType == GridItemType.Header ? "h" : "i" + item.ItemIndex;
            item.Cells.Add(new TableCell { Visible = false });
            item.Cells.Add(new TableCell { Visible = false });
            for (int c = 0; c < columns.Count; c++)
            {
                TableCell cell = item.ItemType == GridItemType.Header ? new TableHeaderCell() : new TableCell();
                if (!string.IsNullOrEmpty(columns[c].UniqueName)) cell.ID = "c_" + columns[c].UniqueName;
                if (item.ItemType == GridItemType.Header) cell.Text = HttpUtility.HtmlEncode(columns[c].HeaderText ?? "");
                item.Cells.Add(cell);
                columns[c].InitializeCell(cell, item);
            }
            if (ItemCreated != null) ItemCreated(this, new GridItemEventArgs(item));
            table.Rows.Add(item);
            if (!bind) return;
            item.DataItem = dataItem;
            if (dataItem != null) for (int c = 0; c < columns.Count; c++) columns[c].DataBindCell(item.Cells[c + 2], item);
            item.DataBind();
            if (ItemDataBound != null) ItemDataBound(this, new GridItemEventArgs(item));
        }

        protected override bool OnBubbleEvent(object source, EventArgs args)
        {
            var command = args as GridCommandEventArgs;
            if (command == null) return false;
            // Every command, whatever its name, only raises ItemCommand; built-in command names
            // such as Edit, Sort or Page get no default handling here as they would in Telerik.
            if (ItemCommand != null) ItemCommand(this, command);
            return true;
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            if (eventArgument == null || !eventArgument.StartsWith("page:")) return;
            int page = int.Parse(eventArgument.Substring(5));
            CurrentPageIndex = page;
            if (PageIndexChanged != null) PageIndexChanged(this, new GridPageChangedEventArgs(page));
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            base.RenderContents(writer);
            int count = (int)(ViewState["Count"] ?? 0);
            if (!AllowPaging || count <= PageSize) return;
            writer.Write("<div class=\"rgPager\">");
            for (int page = 0; page * PageSize < count; page++)
                writer.Write(page == CurrentPageIndex ? "<span>" + (page + 1) + "</span> " : "<a href=\"" + HttpUtility.HtmlAttributeEncode(Page.ClientScript.GetPostBackClientHyperlink(this, "page:" + page)) + "\">" + (page + 1) + "</a> ");
            writer.Write("</div>");
        }
    }
}
