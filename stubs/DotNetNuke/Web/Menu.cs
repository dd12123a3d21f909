// Stand-in for DotNetNuke.Web.DDRMenu and DotNetNuke.Web.Api (DotNetNuke.Web.DDRMenu.dll, DotNetNuke.Web.dll):
// the menu skin object builds the portal's page tree, hands it to the INodeManipulator named by
// NodeManipulator ("Type, Assembly"), and renders it as nested lists; the service route interfaces.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DotNetNuke.Common;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Tabs;

namespace DotNetNuke.Web.DDRMenu
{
    public class MenuNode
    {
        public int TabId { get; set; }
        public string Text { get; set; }
        public string Title { get; set; }
        public string Url { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Selected { get; set; }
        public string Icon { get; set; }
        public string CommandName { get; set; }
        public string CommandArgument { get; set; }
        public MenuNode Parent { get; set; }
        public List<MenuNode> Children { get; set; } = new List<MenuNode>();

        public MenuNode FindById(int tabId)
        {
            if (TabId == tabId) return this;
            return Children.Select(c => c.FindById(tabId)).FirstOrDefault(n => n != null);
        }
    }

    public interface INodeManipulator
    {
        List<MenuNode> ManipulateNodes(List<MenuNode> nodes, PortalSettings portalSettings);
    }

    public class SkinObject : WebControl
    {
        public SkinObject() : base(HtmlTextWriterTag.Div) { }
        public string NodeManipulator { get; set; }
        // comma-separated page names or ids; empty: every page
        public string IncludeNodes { get; set; }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            var settings = PortalSettings.Current;
            var include = (IncludeNodes ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToList();
            // Pages are filtered only on visibility and deletion; DNN's menu also leaves out pages
            // the current user may not view.
            var tabs = TabController.Instance.GetTabsByPortal(settings.PortalId).Values.Where(t => t.IsVisible && !t.IsDeleted).ToList();
            var root = new MenuNode { TabId = -1 };
            Fill(root, tabs, -1, include, settings);
            var nodes = root.Children;
            if (!string.IsNullOrEmpty(NodeManipulator))
                nodes = ((INodeManipulator)Activator.CreateInstance(Type.GetType(NodeManipulator, true))).ManipulateNodes(nodes, settings);
            // Output is always bare nested ul/li markup with a selected class, where DDRMenu
            // renders through the template named by its MenuStyle.
            Render(writer, nodes);
        }

        static void Fill(MenuNode parent, List<TabInfo> tabs, int parentId, List<string> include, PortalSettings settings)
        {
            foreach (var tab in tabs.Where(t => t.ParentId == parentId).OrderBy(t => t.TabOrder))
            {
                if (include.Count > 0 && !include.Contains(tab.TabName) && !include.Contains(tab.TabID.ToString())) continue;
                var node = new MenuNode { TabId = tab.TabID, Text = tab.TabName, Title = tab.Title, Url = Globals.NavigateURL(tab.TabID), Icon = tab.IconFile, Parent = parent, Selected = settings.ActiveTab != null && settings.ActiveTab.TabID == tab.TabID };
                parent.Children.Add(node);
                Fill(node, tabs, tab.TabID, new List<string>(), settings);
            }
        }

        static void Render(HtmlTextWriter writer, List<MenuNode> nodes)
        {
            if (nodes.Count == 0) return;
            writer.Write("<ul>");
            foreach (var node in nodes)
            {
                writer.Write(node.Selected ? "<li class=\"selected\">" : "<li>");
                writer.Write(node.Enabled && !string.IsNullOrEmpty(node.Url) ? "<a href=\"" + HttpUtility.HtmlAttributeEncode(node.Url) + "\">" + HttpUtility.HtmlEncode(node.Text) + "</a>" : "<span>" + HttpUtility.HtmlEncode(node.Text) + "</span>");
                Render(writer, node.Children);
                writer.Write("</li>");
            }
            writer.Write("</ul>");
        }
    }
}

namespace DotNetNuke.Web.Api
{
    public interface IMapRoute
    {
        void MapHttpRoute(string moduleFolderName, string routeName, string url, string[] namespaces);
    }

    public interface IServiceRouteMapper
    {
        void RegisterRoutes(IMapRoute mapRouteManager);
    }
}
