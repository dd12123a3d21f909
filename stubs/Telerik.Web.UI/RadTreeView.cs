// Stand-in for Telerik.Web.UI.RadTreeView (Telerik.Web.UI.dll): a tree rendered as nested lists of links.
// Its nodes are kept in view state; its server events come from postbacks of the tree
// (__doPostBack(tree.UniqueID, argument)): "click:<value>", "expand:<value>", "menu:<itemValue>:<nodeValue>",
// "drop:<Over|Above|Below>:<sourceValue>:<destValue>", "edit:<value>:<new text>". A node whose value an earlier node
// already has (as Telerik tells nodes apart by their place, not their value) is named "<value>#<n>", n counting from 1.
// As with Telerik's client state, a clicked node is selected before the page loads, its NodeClick raised after.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public enum RadTreeViewDropPosition { Over, Above, Below }

    public interface IRadTreeNodeContainer
    {
        RadTreeNodeCollection Nodes { get; }
    }

    public class ControlItem : WebControl
    {
        public ControlItem() { Text = ""; Value = ""; }
        public string Text { get; set; }
        public string Value { get; set; }
    }

    public class RadTreeNode : ControlItem, IRadTreeNodeContainer
    {
        public RadTreeNode()
        {
            Nodes = new RadTreeNodeCollection(this);
            EnableContextMenu = true; AllowDrag = true; AllowDrop = true; PostBack = true;
        }

        public RadTreeNode(string text, string value) : this() { Text = text; Value = value; }

        public string ImageUrl { get; set; }
        public bool Selected { get; set; }
        public bool Expanded { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDrag { get; set; }
        public bool AllowDrop { get; set; }
        public bool EnableContextMenu { get; set; }
        public bool PostBack { get; set; }
        public RadTreeNodeCollection Nodes { get; private set; }
        public IRadTreeNodeContainer Owner { get; internal set; }
        public RadTreeNode ParentNode { get { return Owner as RadTreeNode; } }
        public RadTreeView TreeView { get { return Owner is RadTreeView ? (RadTreeView)Owner : ParentNode == null ? null : ParentNode.TreeView; } }
        public int Level { get { return ParentNode == null ? 0 : ParentNode.Level + 1; } }

        public bool IsAncestorOf(RadTreeNode node)
        {
            for (var parent = node == null ? null : node.ParentNode; parent != null; parent = parent.ParentNode)
                if (parent == this) return true;
            return false;
        }

        public void InsertAfter(RadTreeNode node) { Owner.Nodes.Insert(Owner.Nodes.IndexOf(this) + 1, node); }
        public void InsertBefore(RadTreeNode node) { Owner.Nodes.Insert(Owner.Nodes.IndexOf(this), node); }

        public void ExpandParentNodes()
        {
            for (var parent = ParentNode; parent != null; parent = parent.ParentNode) parent.Expanded = true;
        }

        internal IEnumerable<RadTreeNode> Flatten() { return new[] { this }.Concat(Nodes.SelectMany(n => n.Flatten())); }

        internal object Save()
        {
            var attributes = Attributes.Keys.Cast<string>().SelectMany(k => new[] { k, Attributes[k] }).ToArray();
            return new object[] { Text, Value, ImageUrl ?? "", new[] { Selected, Expanded, AllowEdit, AllowDrag, AllowDrop, EnableContextMenu, PostBack }, attributes, Nodes.Select(n => n.Save()).ToArray() };
        }

        internal static RadTreeNode Load(object state)
        {
            var parts = (object[])state;
            var flags = (bool[])parts[3];
            var node = new RadTreeNode((string)parts[0], (string)parts[1]) { ImageUrl = (string)parts[2], Selected = flags[0], Expanded = flags[1], AllowEdit = flags[2], AllowDrag = flags[3], AllowDrop = flags[4], EnableContextMenu = flags[5], PostBack = flags[6] };
            var attributes = (string[])parts[4];
            for (int i = 0; i < attributes.Length; i += 2) node.Attributes[attributes[i]] = attributes[i + 1];
            foreach (var child in (object[])parts[5]) node.Nodes.Add(Load(child));
            return node;
        }
    }

    public class RadTreeNodeCollection : List<RadTreeNode>
    {
        readonly IRadTreeNodeContainer _owner;
        public RadTreeNodeCollection(IRadTreeNodeContainer owner) { _owner = owner; }

        public new void Add(RadTreeNode node) { node.Owner = _owner; base.Add(node); }
        public new void Insert(int index, RadTreeNode node) { node.Owner = _owner; base.Insert(index, node); }

        public RadTreeNode FindNodeByValue(string value, bool allLevels)
        {
            return (allLevels ? this.SelectMany(n => n.Flatten()) : this).FirstOrDefault(n => n.Value == value);
        }
    }

    public class RadMenuItem
    {
        public RadMenuItem() { Visible = true; Enabled = true; }
        public string Text { get; set; }
        public string Value { get; set; }
        public string ImageUrl { get; set; }
        public bool Visible { get; set; }
        public bool Enabled { get; set; }
    }

    [ParseChildren(true), PersistChildren(false)]
    public class RadTreeViewContextMenu : WebControl
    {
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public List<RadMenuItem> Items { get; } = new List<RadMenuItem>();
        protected override void Render(HtmlTextWriter writer) { }
    }

    public class RadTreeNodeEventArgs : EventArgs
    {
        public RadTreeNodeEventArgs(RadTreeNode node) { Node = node; }
        public RadTreeNode Node { get; private set; }
    }

    public class RadTreeViewContextMenuEventArgs : RadTreeNodeEventArgs
    {
        public RadTreeViewContextMenuEventArgs(RadTreeNode node, RadMenuItem item) : base(node) { MenuItem = item; }
        public RadMenuItem MenuItem { get; private set; }
    }

    public class RadTreeNodeEditEventArgs : RadTreeNodeEventArgs
    {
        public RadTreeNodeEditEventArgs(RadTreeNode node, string text) : base(node) { Text = text; }
        public string Text { get; set; }
    }

    public class RadTreeNodeDragDropEventArgs : EventArgs
    {
        public RadTreeNode SourceDragNode { get; set; }
        public RadTreeNode DestDragNode { get; set; }
        public RadTreeViewDropPosition DropPosition { get; set; }
        public List<RadTreeNode> DraggedNodes { get; set; }
    }

    public delegate void RadTreeNodeEventHandler(object sender, RadTreeNodeEventArgs e);
    public delegate void RadTreeViewContextMenuEventHandler(object sender, RadTreeViewContextMenuEventArgs e);
    public delegate void RadTreeViewEditEventHandler(object sender, RadTreeNodeEditEventArgs e);
    public delegate void RadTreeViewDragDropEventHandler(object sender, RadTreeNodeDragDropEventArgs e);

    [ParseChildren(true), PersistChildren(false)]
    public class RadTreeView : WebControl, IRadTreeNodeContainer, IPostBackEventHandler
    {
        public RadTreeView() : base(HtmlTextWriterTag.Div) { Nodes = new RadTreeNodeCollection(this); }

        public RadTreeNodeCollection Nodes { get; private set; }
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public List<RadTreeViewContextMenu> ContextMenus { get; } = new List<RadTreeViewContextMenu>();
        public bool EnableDragAndDrop { get; set; }
        public bool EnableDragAndDropBetweenNodes { get; set; }
        public bool AllowNodeEditing { get; set; }
        public bool MultipleSelect { get; set; }

        public event RadTreeNodeEventHandler NodeClick;
        public event RadTreeNodeEventHandler NodeExpand;
        public event RadTreeViewContextMenuEventHandler ContextMenuItemClick;
        public event RadTreeViewEditEventHandler NodeEdit;
        public event RadTreeViewDragDropEventHandler NodeDrop;

        public IList<RadTreeNode> GetAllNodes() { return Nodes.SelectMany(n => n.Flatten()).ToList(); }
        public RadTreeNode FindNodeByValue(string value) { return Nodes.FindNodeByValue(value, true); }
        string Key(RadTreeNode node) { int n = GetAllNodes().Where(o => o.Value == node.Value).ToList().IndexOf(node); return n > 0 ? node.Value + "#" + n : node.Value; }
        RadTreeNode FindNodeByKey(string key) { int i = key.LastIndexOf('#'); return i < 0 ? FindNodeByValue(key) : GetAllNodes().Where(o => o.Value == key.Substring(0, i)).ElementAtOrDefault(int.Parse(key.Substring(i + 1))); }
        public IList<RadTreeNode> SelectedNodes { get { return GetAllNodes().Where(n => n.Selected).ToList(); } }
        public RadTreeNode SelectedNode { get { return SelectedNodes.FirstOrDefault(); } }
        public string SelectedValue { get { return SelectedNode == null ? "" : SelectedNode.Value; } }
        public void ExpandAllNodes() { foreach (var node in GetAllNodes()) node.Expanded = true; }
        public void CollapseAllNodes() { foreach (var node in GetAllNodes()) node.Expanded = false; }

        protected override object SaveViewState()
        {
            return new Pair(base.SaveViewState(), Nodes.Select(n => n.Save()).ToArray());
        }

        protected override void LoadViewState(object savedState)
        {
            var pair = (Pair)savedState;
            base.LoadViewState(pair.First);
            Nodes.Clear();
            foreach (var node in (object[])pair.Second) Nodes.Add(RadTreeNode.Load(node));
            // Telerik's client state: the node clicked is already selected when the page loads
            string argument = Page.Request.Form["__EVENTTARGET"] == UniqueID ? Page.Request.Form["__EVENTARGUMENT"] ?? "" : "";
            var clicked = argument.StartsWith("click:") ? FindNodeByKey(argument.Substring(6)) : null;
            if (clicked != null) foreach (var node in GetAllNodes()) node.Selected = node == clicked;
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            var parts = (eventArgument ?? "").Split(new[] { ':' }, 4);
            switch (parts[0])
            {
                case "click":
                    var clicked = FindNodeByKey(parts[1]);
                    if (clicked == null) return;
                    foreach (var node in GetAllNodes()) node.Selected = node == clicked;
                    if (NodeClick != null) NodeClick(this, new RadTreeNodeEventArgs(clicked));
                    break;
                case "expand":
                    var expanded = FindNodeByKey(parts[1]);
                    if (expanded == null) return;
                    expanded.Expanded = true;
                    if (NodeExpand != null) NodeExpand(this, new RadTreeNodeEventArgs(expanded));
                    break;
                case "menu":
                    var target = FindNodeByKey(parts[2]);
                    var item = ContextMenus.SelectMany(m => m.Items).FirstOrDefault(i => i.Value == parts[1]);
                    if (target != null && item != null && ContextMenuItemClick != null) ContextMenuItemClick(this, new RadTreeViewContextMenuEventArgs(target, item));
                    break;
                case "drop":
                    var source = FindNodeByKey(parts[2]);
                    var dest = FindNodeByKey(parts[3]);
                    if (source != null && dest != null && NodeDrop != null)
                        NodeDrop(this, new RadTreeNodeDragDropEventArgs { SourceDragNode = source, DestDragNode = dest, DropPosition = (RadTreeViewDropPosition)Enum.Parse(typeof(RadTreeViewDropPosition), parts[1], true), DraggedNodes = new List<RadTreeNode> { source } });
                    break;
                case "edit":
                    var edited = FindNodeByKey(parts[1]);
                    if (edited == null) return;
                    var args = new RadTreeNodeEditEventArgs(edited, parts.Length > 2 ? string.Join(":", parts.Skip(2)) : "");
                    if (NodeEdit != null) NodeEdit(this, args);
                    break;
            }
        }

        string PostBack(string argument)
        {
            return Page.ClientScript.GetPostBackClientHyperlink(this, argument, false);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (Page != null) Page.VerifyRenderingInServerForm(this);
            base.Render(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            RenderNodes(writer, Nodes, true);
            if (EnableDragAndDrop)
                writer.Write("<script>(function(t){t.addEventListener('dragstart',function(e){var a=e.target.closest('a[data-v]');if(a)e.dataTransfer.setData('text',a.getAttribute('data-v'));});" +
                    "t.addEventListener('dragover',function(e){if(e.target.closest('a[data-v]'))e.preventDefault();});t.addEventListener('drop',function(e){var a=e.target.closest('a[data-v]');if(!a)return;e.preventDefault();" +
                    "var r=a.getBoundingClientRect(),y=(e.clientY-r.top)/r.height,p=" + (EnableDragAndDropBetweenNodes ? "y<0.25?'Above':y>0.75?'Below':'Over'" : "'Over'") +
                    ";__doPostBack('" + UniqueID + "','drop:'+p+':'+e.dataTransfer.getData('text')+':'+a.getAttribute('data-v'));});})(document.getElementById('" + ClientID + "'));</script>");
        }

        void RenderNodes(HtmlTextWriter writer, IList<RadTreeNode> nodes, bool visible)
        {
            if (nodes.Count == 0) return;
            writer.Write(visible ? "<ul class=\"rtUL\">" : "<ul class=\"rtUL\" style=\"display:none\">");
            foreach (var node in nodes)
            {
                writer.Write("<li class=\"rtLI" + (node.Selected ? " rtSelected" : "") + "\">");
                string key = Key(node);
                if (node.Nodes.Count > 0 && !node.Expanded) writer.Write("<a class=\"rtPlus\" href=\"" + HttpUtility.HtmlAttributeEncode(PostBack("expand:" + key)) + "\">+</a> ");
                if (!string.IsNullOrEmpty(node.ImageUrl)) writer.Write("<img class=\"rtImg\" alt=\"\" src=\"" + HttpUtility.HtmlAttributeEncode(ResolveUrl(node.ImageUrl)) + "\" /> ");
                writer.Write("<a class=\"rtIn\" data-v=\"" + HttpUtility.HtmlAttributeEncode(key) + "\"" + (EnableDragAndDrop && node.AllowDrag ? " draggable=\"true\"" : "") +
                    (node.PostBack ? " href=\"" + HttpUtility.HtmlAttributeEncode(PostBack("click:" + key)) + "\"" : "") +
                    (node.AllowEdit ? " ondblclick=\"" + HttpUtility.HtmlAttributeEncode("var t=prompt('',this.innerText);if(t)__doPostBack('" + UniqueID + "','edit:" + HttpUtility.JavaScriptStringEncode(key) + ":'+t);return false;") + "\"" : "") +
                    ">" + node.Text + "</a>");
                if (node.EnableContextMenu && ContextMenus.Count > 0)
                {
                    // a menu item shows unless the node's attribute named by the item's value is "false"
                    writer.Write(" <span class=\"rtMenu\">");
                    foreach (var item in ContextMenus[0].Items.Where(i => i.Visible && !"false".Equals(node.Attributes[i.Value ?? ""], StringComparison.OrdinalIgnoreCase)))
                        writer.Write("<a href=\"" + HttpUtility.HtmlAttributeEncode(PostBack("menu:" + item.Value + ":" + key)) + "\">" + (string.IsNullOrEmpty(item.ImageUrl) ? "" : "<img alt=\"\" src=\"" + HttpUtility.HtmlAttributeEncode(ResolveUrl(item.ImageUrl)) + "\" />") + HttpUtility.HtmlEncode(item.Text) + "</a> ");
                    writer.Write("</span>");
                }
                RenderNodes(writer, node.Nodes, node.Expanded);
                writer.Write("</li>");
            }
            writer.Write("</ul>");
        }
    }
}
