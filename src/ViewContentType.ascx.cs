/*
 * Runs the admin page for a portal's content types. A tree lists the live types under a root node
 * and the soft-deleted types under a recycle-bin node. A details panel edits a type's name,
 * description, icon, permissions, template folder, template files, list and detail tabs, and field
 * grids. A second panel creates a new type under a chosen base type. OnInit wires every handler on
 * each request, and OnLoad builds the tree and the template-folder list on the first request only.
 * The shown type's id is kept in view state, so each BindTree rebuild can reselect the node and
 * show its details again. Drag-and-drop moves go through MoveNode, whose helpers renumber sort
 * orders and levels and save them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using DotNetNuke.Common;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using DotNetNuke.Security;
using DotNetNuke.Security.Permissions;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.Localization;
using DotNetNuke.UI.UserControls;
using DotNetNuke.Web.UI.WebControls;
using GalvaRio.ContentManager.Components.Business;
using GalvaRio.ContentManager.Components.Security;
using GalvaRio.ContentManager.Controls;
using Telerik.Web.UI;
using HyperLink = System.Web.UI.WebControls.HyperLink;
using Label = System.Web.UI.WebControls.Label;
using ListItem = System.Web.UI.WebControls.ListItem;
using Localization = DotNetNuke.Services.Localization.Localization;

namespace GalvaRio.ContentManager
{
    public class ViewContentType : ContentManagerModuleBase
    {
        /// <summary>
        /// Set only by the TryParse in OnLoad from the ContentTypeID request value; it is not kept
        /// across postbacks, so later handlers read SelectedTypeId or the tree selection instead.
        /// </summary>
        private int requestedTypeId;
        /// <summary>
        /// These protected fields receive the server controls with matching IDs when the control
        /// tree is built; the code-behind only reads and configures them.
        /// </summary>
        protected DnnScriptBlock RadScriptBlock1;
        protected HyperLink btnManageArchives;
        protected HyperLink btnManageCategories;
        protected HyperLink btnManageTypes;
        protected HyperLink btnManageTemplates;
        protected HyperLink btnManageOptions;
        protected HyperLink btnSyncronizeCulture;
        protected HyperLink btnManageLicence;
        protected DnnTreeView ctlPages;
        protected DnnTreeViewContextMenu ctlContext;
        protected HtmlGenericControl pnlDetails;
        protected UserControl lblName;
        protected TextBox txtName;
        protected RequiredFieldValidator valName;
        protected UserControl lblDescription;
        protected TextBox txtDescription;
        protected HtmlInputHidden ContentTypeId;
        protected DnnGrid ListFieldGrid;
        protected HyperLink btnAddField;
        protected DnnGrid DetailFieldGrid;
        protected HyperLink btnAddDField;
        protected HtmlGenericControl divItemFileds;
        protected DnnGrid ItemFieldGrid;
        protected HyperLink btnAddIField;
        protected HtmlGenericControl PermissionsSection;
        protected TypePermissionsGrid dgPermissions;
        protected UserControl lblIcon;
        protected UrlControl ctlIcon;
        protected HtmlGenericControl TemplateSection;
        protected UserControl lblTemplateDirectory;
        protected DropDownList ddlTemplateDirectory;
        protected UserControl lblListTab;
        protected DropDownList ddlListTab;
        protected UserControl lblListTemplate;
        protected DropDownList ddlListTemplate;
        protected UserControl lblUnauthorizedListTemplate;
        protected DropDownList ddlUnauthorizedListTemplate;
        protected UserControl lblDetailTab;
        protected DropDownList ddlDetailTab;
        protected UserControl lblDetailTemplate;
        protected DropDownList ddlDetailTemplate;
        protected UserControl lblUnauthorizedDetailTemplate;
        protected DropDownList ddlUnauthorizedDetailTemplate;
        protected UserControl lblSpecialListTemplate;
        protected DropDownList ddlSpecialListTemplate;
        protected LinkButton cmdUpdate;
        protected HtmlGenericControl pnlBulk;
        protected UserControl lblBaseType;
        protected DropDownList ddlBaseType;
        protected UserControl lblTypeName;
        protected TextBox txtTypeName;
        protected LinkButton btnBulkCreate;
        protected HyperLink hlCancel;

        /// <summary>
        /// Returns the text Lookup.StringDecoder yields for a numeric key, with an empty first
        /// argument; only GetEditArchiveUrl uses it, to build its edit link parts.
        /// </summary>
        private static string Str(int key)
        {
            return Lookup.StringDecoder.Decode("", key);
        }

        /// <summary>
        /// Kept in ViewState so it survives postbacks; it is null until a type is shown, and
        /// BindTree uses it after clearing the tree to reselect the node and reload the details
        /// panel.
        /// </summary>
        private string SelectedTypeId
        {
            get { return (string)ViewState["SelectedTypeId"]; }
            set { ViewState["SelectedTypeId"] = value; }
        }

        /// <summary>
        /// Returns the whole type collection for this portal and the active language, deleted types
        /// included, as a flat list; BindTree filters it by permission, deletion and level.
        /// </summary>
        internal List<ContentTypeInfo> GetContentTypes()
        {
            return ContentServices.ContentTypeController.GetContentTypeCollection(PortalId, PortalController.GetActivePortalLanguage(PortalId)).ToTypeList();
        }

        /// <summary>
        /// Runs only on the first request, because postbacks restore the tree and dropdowns from
        /// view state. The template folders must be bound before a type is shown, because
        /// ShowTypeDetails selects one of them.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!IsPostBack)
            {
                LocalizeContextMenu();
                BindTree();
                BindTemplateDirectories();
                // A missing or non-numeric ContentTypeID, or an id with no node in the tree,
                // leaves nothing selected and the details panel in its markup state.
                if (Request.Params["ContentTypeID"] != null && int.TryParse(Request.Params["ContentTypeID"], out requestedTypeId))
                {
                    RadTreeNode node = ctlPages.FindNodeByValue(requestedTypeId.ToString());
                    if (node != null)
                    {
                        node.Selected = true;
                        node.ExpandParentNodes();
                        // Calls the click handler directly with synthetic event args, so a deep
                        // link shows the type through the same path as a user click.
                        CtlContentTypeNodesClick(ctlPages, new RadTreeNodeEventArgs(node));
                    }
                }
            }
        }

        /// <summary>
        /// Handlers are attached on every request because postback events are raised after init.
        /// Drag-and-drop, and the NodeDrop handler, are enabled only for members of the portal
        /// administrator role.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            ctlPages.NodeClick += CtlContentTypeNodesClick;
            ctlPages.ContextMenuItemClick += CtlContentTypeContextMenuItemClick;
            ctlPages.NodeEdit += CtlContentTypesNodeEdit;
            if (PortalSecurity.IsInRole(PortalSettings.AdministratorRoleName))
            {
                ctlPages.EnableDragAndDrop = true;
                ctlPages.EnableDragAndDropBetweenNodes = true;
                ctlPages.NodeDrop += CtlContentTypeNodeDrop;
            }
            else
            {
                ctlPages.EnableDragAndDrop = false;
                ctlPages.EnableDragAndDropBetweenNodes = false;
            }
            ctlPages.NodeExpand += CtlContentTypeNodesExpand;
            btnBulkCreate.Click += OnBulkCreateClick;
            cmdUpdate.Click += CmdUpdateClick;
            // Cancel and the archives link both go to the module's default view; the other
            // management links open module controls by key through EditUrl.
            hlCancel.NavigateUrl = Globals.NavigateURL();
            btnManageArchives.NavigateUrl = Globals.NavigateURL();
            btnManageCategories.NavigateUrl = EditUrl("", "", "Categories");
            btnManageTypes.NavigateUrl = EditUrl("", "", "Types");
            btnManageTemplates.NavigateUrl = EditUrl("", "", "Templates");
            btnManageOptions.NavigateUrl = EditUrl("", "", "Options");
            btnSyncronizeCulture.NavigateUrl = EditUrl("", "", "Culture");
            btnManageLicence.NavigateUrl = EditUrl("", "", "Licence");
            dgPermissions.RegisterScriptsForAjaxPanel();
            // SelectedIndexChanged on the template folder list re-reads that folder's files;
            // without it, the template dropdowns would keep the previous folder's file names.
            ddlTemplateDirectory.SelectedIndexChanged += TemplateDirectorySelectedIndexChanged;
            ListFieldGrid.ItemDataBound += ListFieldGridItemDataBound;
            ListFieldGrid.ItemCommand += ListFieldGridItemCommand;
            DetailFieldGrid.ItemDataBound += DetailFieldGridItemDataBound;
            DetailFieldGrid.ItemCommand += DetailFieldGridItemCommand;
            ItemFieldGrid.ItemDataBound += ItemFieldGridItemDataBound;
            ItemFieldGrid.ItemCommand += ItemFieldGridItemCommand;
        }

        /// <summary>
        /// Selects the stored template when it is non-blank and present among the folder's files;
        /// otherwise it selects the empty value, which matches the "none specified" item that
        /// BindTemplateList appends last.
        /// </summary>
        private static void SelectTemplate(DropDownList list, string template)
        {
            if (template.Trim().Length > 0 && list.Items.FindByValue(template) != null)
            {
                list.SelectedValue = template;
            }
            else
            {
                list.SelectedValue = "";
            }
        }

        /// <summary>
        /// Compares the type's saved folder with the folder currently selected. When they differ,
        /// the saved file names belong to another folder, so the tabs reset to the module defaults
        /// and every template resets to none. When they match, the saved tabs and templates are
        /// restored.
        /// </summary>
        private void SelectTemplates(ContentTypeInfo contentType)
        {
            if (contentType.TemplateDirectory != ddlTemplateDirectory.SelectedValue)
            {
                // Uses the same module-setting defaults (GetDisplayOrder for the list tab,
                // GetParentId for the detail tab) that OnBulkCreateClick gives a new top-level
                // type.
                ddlListTab.SelectedValue = GetModuleSettings().GetDisplayOrder().ToString();
                ddlListTemplate.SelectedValue = "";
                ddlUnauthorizedListTemplate.SelectedValue = "";
                ddlDetailTab.SelectedValue = GetModuleSettings().GetParentId().ToString();
                ddlDetailTemplate.SelectedValue = "";
                ddlUnauthorizedDetailTemplate.SelectedValue = "";
                ddlSpecialListTemplate.SelectedValue = "";
                return;
            }

            // A stored tab id of zero or less selects "-1", the value used when no tab is stored;
            // positive ids select that tab.
            if (contentType.ListTabId > 0)
            {
                ddlListTab.SelectedValue = contentType.ListTabId.ToString();
            }
            else
            {
                ddlListTab.SelectedValue = "-1";
            }
            SelectTemplate(ddlListTemplate, contentType.ListTemplate);
            SelectTemplate(ddlUnauthorizedListTemplate, contentType.UnauthorizedListTemplate);

            if (contentType.DetailTabId > 0)
            {
                ddlDetailTab.SelectedValue = contentType.DetailTabId.ToString();
            }
            else
            {
                ddlDetailTab.SelectedValue = "-1";
            }
            SelectTemplate(ddlDetailTemplate, contentType.DetailTemplate);
            SelectTemplate(ddlUnauthorizedDetailTemplate, contentType.UnauthorizedDetailTemplate);
            SelectTemplate(ddlSpecialListTemplate, contentType.SpecialListTemplate);
        }

        /// <summary>
        /// Reloads the selected type and binds the new folder's files before calling
        /// SelectTemplates. The lists must hold the new files first, and because the saved folder
        /// now differs from the dropdown, the templates reset to none.
        /// </summary>
        private void TemplateDirectorySelectedIndexChanged(object sender, EventArgs e)
        {
            int typeId = Convert.ToInt32(ctlPages.SelectedValue);
            ContentTypeInfo contentType = ContentServices.ContentTypeController.GetContentType(typeId, PortalId, PortalController.GetActivePortalLanguage(PortalId), false);
            BindTemplates(ddlTemplateDirectory.SelectedValue);
            SelectTemplates(contentType);
        }

        /// <summary>
        /// Fills the base-type list with every non-deleted type and indents names by prefixing "- "
        /// once per level. For example, a type named News at Level 2 shows as "- - News". A "none
        /// specified" item with value -1 is appended last and selected by default.
        /// </summary>
        private void BindBaseTypes()
        {
            ddlBaseType.Items.Clear();
            List<ContentTypeInfo> contentTypes = ContentServices.ContentTypeController.GetContentTypeCollection(PortalId, PortalController.GetActivePortalLanguage(PortalId)).ToTypeList();
            for (int i = 0; i < contentTypes.Count; i++)
            {
                ContentTypeInfo contentType = contentTypes[i];
                if (!contentType.IsDeleted)
                {
                    ListItem item = new ListItem(contentType.TypeName, contentType.TypeId.ToString());
                    for (int level = 0; level < contentType.Level; level++)
                    {
                        item.Text = "- " + item.Text;
                    }
                    ddlBaseType.Items.Add(item);
                }
            }
            // Value -1 equals Null.NullInteger, so choosing it makes OnBulkCreateClick create a
            // top-level type; the root node's value is also -1, so adding from the root preselects
            // this item.
            ddlBaseType.Items.Add(new ListItem("<" + Localization.GetString("NoneSpecified", LocalResourceFile) + ">", "-1"));
            ddlBaseType.SelectedValue = "-1";
        }

        /// <summary>
        /// Lists the subfolders of this portal's templates folder. Each entry keeps the text from
        /// the last separator onward, so the value is the folder name with a leading separator, and
        /// it is later appended directly to the templates path.
        /// </summary>
        private void BindTemplateDirectories()
        {
            string templatesPath = Server.MapPath("~" + ControlPath + "Templates/" + TemplatesFolder);
            string[] directories = Directory.GetDirectories(templatesPath);
            for (int i = 0; i < directories.Length; i++)
            {
                directories[i] = directories[i].Substring(directories[i].LastIndexOf(Path.DirectorySeparatorChar.ToString()));
            }
            ddlTemplateDirectory.DataSource = directories;
            ddlTemplateDirectory.DataBind();
        }

        /// <summary>
        /// Checks run in this order: the caller must be an administrator; the root node cannot
        /// move; a drop outside any node is ignored; a drop on the bin soft-deletes the type; a
        /// drop on a deleted node is refused. Only then are the nodes moved.
        /// </summary>
        protected void CtlContentTypeNodeDrop(object sender, RadTreeNodeDragDropEventArgs e)
        {
            if (!PortalSecurity.IsInRole(PortalSettings.AdministratorRoleName))
            {
                return;
            }

            RadTreeNode sourceNode = e.SourceDragNode;
            RadTreeNode destNode = e.DestDragNode;
            RadTreeViewDropPosition dropPosition = e.DropPosition;
            ContentTypeInfo contentType = ContentServices.ContentTypeController.GetContentType(int.Parse(sourceNode.Value), PortalId, PortalController.GetActivePortalLanguage(PortalId), false);

            if (sourceNode.Attributes["isRoot"] != null && bool.Parse(sourceNode.Attributes["isRoot"]))
            {
                ShowWarningMessage(Localization.GetString("MoveNotAllowed", LocalResourceFile));
                return;
            }

            if (destNode == null)
            {
                return;
            }

            if (destNode.Attributes["isBin"] != null && bool.Parse(destNode.Attributes["isBin"]))
            {
                contentType.IsDeleted = true;
                ContentServices.ContentTypeController.SetContentTypeDeleted(contentType, PortalSettings, UserId, true);
                BindTree();
                // A top-level type has no parent to show, so the panel is hidden; otherwise the
                // parent becomes the shown type, and its node is selected and expanded in the
                // rebuilt tree.
                if (contentType.ParentId == Null.NullInteger)
                {
                    pnlDetails.Visible = false;
                }
                else
                {
                    SelectedTypeId = contentType.ParentId.ToString();
                    ctlPages.FindNodeByValue(SelectedTypeId).Selected = true;
                    ctlPages.FindNodeByValue(SelectedTypeId).ExpandParentNodes();
                    ShowTypeDetails(contentType.ParentId);
                }
                ShowSuccessMessage(string.Format(Localization.GetString("TypeRecycled", LocalResourceFile), contentType.TypeName));
                return;
            }

            if (destNode.Attributes["isDeleted"] != null && bool.Parse(destNode.Attributes["isDeleted"]))
            {
                ShowWarningMessage(string.Format(Localization.GetString("DropOnDeleted", LocalResourceFile), contentType.TypeName));
                return;
            }

            // With several nodes selected, each one is moved with the same drop position relative
            // to the same destination node.
            if (sourceNode.TreeView.SelectedNodes.Count > 1)
            {
                foreach (RadTreeNode node in sourceNode.TreeView.SelectedNodes)
                {
                    MoveNode(dropPosition, node, destNode);
                }
            }
            else
            {
                MoveNode(dropPosition, sourceNode, destNode);
            }

            destNode.Expanded = true;
            // After the move, only the dragged node stays selected, matched by value across the
            // whole tree.
            foreach (RadTreeNode node in ctlPages.GetAllNodes())
            {
                node.Selected = node.Value == e.SourceDragNode.Value;
            }
        }

        /// <summary>
        /// Saves the details panel into the selected type. Nothing is saved when no node is
        /// selected, when ValidateArchiveUrl leaves FunctionLevel at "read", when the type is
        /// missing or cannot be managed, or when IsValidSeoName rejects the name.
        /// </summary>
        private void CmdUpdateClick(object sender, EventArgs e)
        {
            if (ctlPages.SelectedNode == null)
            {
                return;
            }

            string message = "";
            // ValidateArchiveUrl fills FunctionLevel by reference; only the resulting level is
            // checked here, compared case-insensitively with "read".
            ValidateArchiveUrl(HttpContext.Current.Request.Url, ref FunctionLevel, ref message);
            if (FunctionLevel.ToLower() == "read")
            {
                ShowWarningMessage(Localization.GetString("NotPermission", SharedResourceFilePath()));
                return;
            }

            int typeId = Convert.ToInt32(ctlPages.SelectedNode.Value);
            // Loaded fresh and then overwritten field by field from the form, so properties not on
            // the form keep their stored values.
            ContentTypeInfo contentType = ContentServices.ContentTypeController.GetContentType(typeId, PortalId, PortalController.GetActivePortalLanguage(PortalId), true);
            if (contentType == null || !ContentTypePermissionController.CanManageContentType(contentType))
            {
                return;
            }

            contentType.TypeName = txtName.Text.Trim();
            contentType.TypeDescription = txtDescription.Text.Trim();
            contentType.CultureCode = PortalController.GetActivePortalLanguage(PortalId);
            contentType.IsDeleted = false;
            contentType.TemplateDirectory = ddlTemplateDirectory.SelectedValue;
            contentType.ListTabId = Convert.ToInt32(ddlListTab.SelectedValue);
            contentType.ListTemplate = ddlListTemplate.SelectedValue;
            contentType.UnauthorizedListTemplate = ddlUnauthorizedListTemplate.SelectedValue;
            contentType.DetailTabId = Convert.ToInt32(ddlDetailTab.SelectedValue);
            contentType.DetailTemplate = ddlDetailTemplate.SelectedValue;
            contentType.UnauthorizedDetailTemplate = ddlUnauthorizedDetailTemplate.SelectedValue;
            contentType.SpecialListTemplate = ddlSpecialListTemplate.SelectedValue;
            // The permission list is rebuilt from the grid only for types with a real PortalID; a
            // type whose PortalID is Null.NullInteger is saved with an empty permission list.
            contentType.ContentTypePermissions.Clear();
            if (contentType.PortalID != Null.NullInteger)
            {
                contentType.ContentTypePermissions.AddRange(dgPermissions.Permissions);
            }

            // The name is checked after the in-memory edits but before UpdateContentType, so a
            // rejected name leaves the stored type unchanged.
            if (!IsValidSeoName(contentType.TypeName))
            {
                return;
            }

            contentType.IconFile = ctlIcon.Url;
            contentType.ModifiedByUser = UserId;
            ContentServices.ContentTypeController.UpdateContentType(contentType, true);

            // Creates the folder and its List, Detail and Unauthorized subfolders, which are the
            // three subfolders BindTemplates reads, only when the folder itself is absent; an
            // existing folder is left as it is.
            string templatePath = Server.MapPath("~" + ControlPath + "Templates/" + TemplatesFolder + contentType.TemplateDirectory);
            if (!Directory.Exists(templatePath))
            {
                Directory.CreateDirectory(templatePath);
                Directory.CreateDirectory(templatePath + "/List");
                Directory.CreateDirectory(templatePath + "/Detail");
                Directory.CreateDirectory(templatePath + "/Unauthorized");
            }
            ShowSuccessMessage(string.Format(Localization.GetString("TypeUpdated", LocalResourceFile), contentType.TypeName));

            // BindTree clears and recreates every node, so the selection and expansion must be
            // applied again afterwards.
            BindTree();
            SelectedTypeId = typeId.ToString();
            ctlPages.FindNodeByValue(SelectedTypeId).Selected = true;
            ctlPages.FindNodeByValue(SelectedTypeId).ExpandParentNodes();
        }

        /// <summary>
        /// Creates a type from the bulk panel. It refuses a name already used in this portal and
        /// culture, fills the defaults for a top-level type, overrides them from the base type when
        /// one is chosen, sets the permissions, then adds and shows the new type.
        /// </summary>
        internal void OnBulkCreateClick(object sender, EventArgs e)
        {
            if (!ContentTypePermissionController.CanAddContentType())
            {
                return;
            }

            string cultureCode = PortalController.GetActivePortalLanguage(PortalId);
            if (ContentServices.ContentTypeController.GetContentTypeByName(txtTypeName.Text.Trim(), PortalId, cultureCode) != null)
            {
                ShowWarningMessage(Localization.GetString("TypeNameExists", LocalResourceFile));
                return;
            }

            ContentTypeInfo baseType = ContentServices.ContentTypeController.GetContentType(Convert.ToInt32(ddlBaseType.SelectedValue), PortalId, cultureCode, true);

            ContentTypeInfo newType = new ContentTypeInfo();
            newType.Level = 0;
            newType.SortOrder = 0;
            newType.ParentId = Null.NullInteger;
            newType.PortalID = PortalId;
            newType.TypeName = txtTypeName.Text.Trim();
            newType.TypeDescription = "";
            newType.CultureCode = cultureCode;
            newType.DefaultCultureCode = cultureCode;
            newType.IconFile = "";
            newType.IsSystem = false;
            // Defaults for a top-level type: folder "/Default", no homepage tab (-1), empty
            // templates, and the module's default list and detail tabs.
            newType.TemplateDirectory = "/Default";
            newType.HomepageTabId = -1;
            newType.HeaderTemplate = "";
            newType.ListTabId = GetModuleSettings().GetDisplayOrder();
            newType.ListTemplate = "";
            newType.DetailTabId = GetModuleSettings().GetParentId();
            newType.DetailTemplate = "";
            newType.SpecialListTemplate = "";
            newType.CreatedByUser = UserId;
            newType.IsVisible = true;
            newType.IsDeleted = false;

            // Inherits placement and presentation from the base type: a level one deeper, the base
            // as parent, a path built from that parent, and the base type's folder, tabs and
            // templates.
            if (ddlBaseType.SelectedValue != "-1" && baseType != null)
            {
                newType.Level = baseType.Level + 1;
                newType.ParentId = Convert.ToInt32(ddlBaseType.SelectedValue);
                newType.TypePath = ContentServices.ContentTypeController.BuildTypePath(newType, cultureCode);
                newType.TemplateDirectory = baseType.TemplateDirectory;
                newType.HomepageTabId = baseType.HomepageTabId;
                newType.HeaderTemplate = baseType.HeaderTemplate;
                newType.ListTabId = baseType.ListTabId;
                newType.ListTemplate = baseType.ListTemplate;
                newType.DetailTabId = baseType.DetailTabId;
                newType.DetailTemplate = baseType.DetailTemplate;
                newType.SpecialListTemplate = baseType.SpecialListTemplate;
            }

            newType.ContentTypePermissions.Clear();
            // Copies the base type's permissions when a base exists and the new object's TypeId is
            // not Null.NullInteger. Otherwise, for a portal type, it grants the administrator role
            // every content-type permission and grants role -1 (all users) only VIEWTYPE and
            // VIEWTYPEITEM.
            if (newType.TypeId != Null.NullInteger && baseType != null)
            {
                newType.ContentTypePermissions.AddRange(baseType.ContentTypePermissions);
            }
            else if (newType.PortalID != Null.NullInteger)
            {
                ArrayList permissions = ContentTypePermissionController.GetContentTypePermissions();
                foreach (PermissionInfo permission in permissions)
                {
                    ContentTypePermissionInfo adminPermission = new ContentTypePermissionInfo();
                    adminPermission.PermissionID = permission.PermissionID;
                    adminPermission.PermissionKey = permission.PermissionKey;
                    adminPermission.PermissionName = permission.PermissionName;
                    adminPermission.AllowAccess = true;
                    adminPermission.RoleID = DotNetNuke.Entities.Portals.PortalSettings.Current.AdministratorRoleId;
                    newType.ContentTypePermissions.Add(adminPermission);

                    // For example, with the permissions VIEWTYPE, EDITTYPE and VIEWTYPEITEM, the
                    // administrator role gets three grants and all users get two.
                    if (permission.PermissionKey == "VIEWTYPE" || permission.PermissionKey == "VIEWTYPEITEM")
                    {
                        ContentTypePermissionInfo allUsersPermission = new ContentTypePermissionInfo();
                        allUsersPermission.PermissionID = permission.PermissionID;
                        allUsersPermission.PermissionKey = permission.PermissionKey;
                        allUsersPermission.PermissionName = permission.PermissionName;
                        allUsersPermission.AllowAccess = true;
                        allUsersPermission.RoleID = -1;
                        newType.ContentTypePermissions.Add(allUsersPermission);
                    }
                }
            }

            try
            {
                // AddContentType returns the new id. The path is then built again with that id in
                // place and saved through a second update.
                newType.TypeId = ContentServices.ContentTypeController.AddContentType(newType);
                newType.TypePath = ContentServices.ContentTypeController.BuildTypePath(newType, cultureCode);
                ContentServices.ContentTypeController.UpdateContentType(newType, false);
                BindTree();
                RadTreeNode node = ctlPages.FindNodeByValue(newType.TypeId.ToString());
                if (node != null)
                {
                    node.Selected = true;
                    node.ExpandParentNodes();
                }
                ShowTypeDetails(newType.TypeId);
            }
            catch
            {
                return;
            }
        }

        /// <summary>
        /// A click on the root node shows no details. Both the root and the bin then have their
        /// panels hidden by HidePanelsForNode; every other node loads its type into the details
        /// panel.
        /// </summary>
        protected void CtlContentTypeNodesClick(object sender, RadTreeNodeEventArgs e)
        {
            bool isContainer = e.Node.Attributes["isRoot"] != null && bool.Parse(e.Node.Attributes["isRoot"]);
            if (!isContainer)
            {
                ShowTypeDetails(Convert.ToInt32(e.Node.Value));
            }
            HidePanelsForNode(e.Node);
        }

        protected void CtlContentTypeContextMenuItemClick(object sender, RadTreeViewContextMenuEventArgs e)
        {
            // Stored before any command runs, so a BindTree inside a command reselects the clicked
            // node; purge replaces it with the parent id.
            SelectedTypeId = e.Node.Value;
            ContentTypeInfo contentType = ContentServices.ContentTypeController.GetContentType(int.Parse(e.Node.Value), PortalId, PortalController.GetActivePortalLanguage(PortalId), false);
            string message = "";
            // The module-settings check runs before any command; a failure shows its message and
            // performs nothing.
            if (!ContentManagerUtilities.RequestGate.ValidateModuleSettings(ref message, this, SharedResourceFilePath()))
            {
                ShowErrorMessage(message);
                return;
            }

            // Menu values are compared in lower case; a value with no branch below does nothing on
            // the server.
            string command = e.MenuItem.Value.ToLower();
            if (command == "add")
            {
                // Administrators may add under any node, including the root whose type lookup can
                // be null; others need child-add rights on the clicked type.
                if ((contentType != null && ContentTypePermissionController.CanAddChildContentType(contentType)) || PortalSecurity.IsInRole(PortalSettings.AdministratorRoleName))
                {
                    BindBaseTypes();
                    pnlBulk.Visible = true;
                    btnBulkCreate.CommandArgument = e.Node.Value;
                    ctlPages.FindNodeByValue(e.Node.Value).Selected = true;
                    // The base-type list is preset to the clicked node, so the new type becomes
                    // its child; for the root node, -1 selects "none specified".
                    ddlBaseType.SelectedValue = e.Node.Value;
                    txtTypeName.Text = "";
                    ddlBaseType.Focus();
                    pnlDetails.Visible = false;
                }
            }
            else if (command == "view")
            {
                if (ContentTypePermissionController.CanManageContentType(contentType))
                {
                    if (e.Node.Attributes["isRoot"] != null && bool.Parse(e.Node.Attributes["isRoot"]))
                    {
                        pnlDetails.Visible = false;
                        pnlBulk.Visible = false;
                        return;
                    }
                    e.Node.Selected = true;
                    ShowTypeDetails(Convert.ToInt32(e.Node.Value));
                }
            }
            else if (command == "moveup")
            {
                if (ContentTypePermissionController.CanEditContentType(contentType))
                {
                    // MoveContentType changes the stored order by one position; the tree is then
                    // rebuilt to show the new order.
                    ContentServices.ContentTypeController.MoveContentType(contentType, ContentTypeMoveOperation.Up);
                    BindTree();
                }
            }
            else if (command == "movedown")
            {
                if (ContentTypePermissionController.CanEditContentType(contentType))
                {
                    ContentServices.ContentTypeController.MoveContentType(contentType, ContentTypeMoveOperation.Down);
                    BindTree();
                }
            }
            else if (command == "hide")
            {
                if (ContentTypePermissionController.CanEditContentType(contentType))
                {
                    // Only IsVisible changes; SelectTypeNode rebuilds the tree, and because
                    // SelectedTypeId already holds this id, BindTree also reloads the details.
                    contentType.IsVisible = false;
                    ContentServices.ContentTypeController.UpdateContentType(contentType, true);
                    SelectTypeNode(contentType.TypeId);
                    ShowSuccessMessage(string.Format(Localization.GetString("TypeHidden", LocalResourceFile), contentType.TypeName));
                }
            }
            else if (command == "show")
            {
                if (ContentTypePermissionController.CanEditContentType(contentType))
                {
                    contentType.IsVisible = true;
                    ContentServices.ContentTypeController.UpdateContentType(contentType, true);
                    SelectTypeNode(contentType.TypeId);
                    ShowSuccessMessage(string.Format(Localization.GetString("TypeShown", LocalResourceFile), contentType.TypeName));
                }
            }
            else if (command == "delete")
            {
                if (ContentTypePermissionController.CanDeleteContentType(contentType))
                {
                    // Soft delete: the type moves under the bin on the rebuild. The panel is
                    // hidden after BindTree because BindTree's reload of SelectedTypeId would show
                    // it again.
                    contentType.IsDeleted = true;
                    ContentServices.ContentTypeController.SetContentTypeDeleted(contentType, PortalSettings, UserId, true);
                    BindTree();
                    pnlDetails.Visible = false;
                    ShowSuccessMessage(string.Format(Localization.GetString("TypeRecycled", LocalResourceFile), contentType.TypeName));
                }
            }
            else if (command == "purge")
            {
                if (ContentTypePermissionController.CanDeleteContentType(contentType))
                {
                    // The parent id is captured before the type is removed, so the rebuild selects
                    // the parent. A parent of -1 means the purged type was top-level, and the
                    // details are hidden.
                    SelectedTypeId = contentType.ParentId.ToString();
                    ContentServices.ContentTypeController.DeleteContentType(contentType, PortalSettings, UserId);
                    BindTree();
                    if (SelectedTypeId != "-1")
                    {
                        ctlPages.FindNodeByValue(SelectedTypeId).Selected = true;
                        ctlPages.FindNodeByValue(SelectedTypeId).ExpandParentNodes();
                        ShowTypeDetails(contentType.ParentId);
                    }
                    else
                    {
                        pnlDetails.Visible = false;
                    }
                    ShowSuccessMessage(string.Format(Localization.GetString("TypePurged", LocalResourceFile), contentType.TypeName));
                }
            }
            else if (command == "restore")
            {
                if (ContentTypePermissionController.CanEditContentType(contentType))
                {
                    // Clears the deleted flag, then rebuilds the tree so the type returns from the
                    // bin to its live position.
                    contentType.IsDeleted = false;
                    ContentServices.ContentTypeController.SetContentTypeDeleted(contentType, PortalSettings, UserId, false);
                    SelectTypeNode(contentType.TypeId);
                    ShowSuccessMessage(string.Format(Localization.GetString("TypeRestored", LocalResourceFile), contentType.TypeName));
                }
            }
        }

        /// <summary>
        /// Rebuilds the tree and selects the type's node; if the type is not in the rebuilt tree,
        /// for example because the user cannot view it, nothing is selected.
        /// </summary>
        private void SelectTypeNode(int typeId)
        {
            BindTree();
            RadTreeNode node = ctlPages.FindNodeByValue(typeId.ToString());
            if (node != null)
            {
                node.Selected = true;
                node.ExpandParentNodes();
            }
        }

        protected void CtlContentTypeNodesExpand(object sender, RadTreeNodeEventArgs e)
        {
            if (e.Node.Attributes["isDeleted"] != null)
            {
                bool.Parse(e.Node.Attributes["isDeleted"]);
            }
        }

        /// <summary>
        /// Handles inline renaming. A name accepted by IsValidSeoName is saved; a rejected one
        /// restores both the node text and the event text to the stored name, so the tree keeps
        /// showing the old name.
        /// </summary>
        protected void CtlContentTypesNodeEdit(object sender, RadTreeNodeEditEventArgs e)
        {
            ContentTypeInfo contentType = ContentServices.ContentTypeController.GetContentType(int.Parse(e.Node.Value), PortalId, PortalController.GetActivePortalLanguage(PortalId), true);
            if (contentType == null || !ContentTypePermissionController.CanEditContentType(contentType))
            {
                return;
            }

            if (IsValidSeoName(e.Text))
            {
                contentType.TypeName = e.Text;
                ContentServices.ContentTypeController.UpdateContentType(contentType, false);
            }
            else
            {
                e.Node.Text = contentType.TypeName;
                e.Text = contentType.TypeName;
            }
            SelectRenamedTypeNode(contentType.TypeId);
        }

        /// <summary>
        /// Same steps as SelectTypeNode: rebuild the tree, then select and expand the renamed
        /// type's node when it is present.
        /// </summary>
        private void SelectRenamedTypeNode(int typeId)
        {
            BindTree();
            RadTreeNode node = ctlPages.FindNodeByValue(typeId.ToString());
            if (node != null)
            {
                node.Selected = true;
                node.ExpandParentNodes();
            }
        }

        /// <summary>
        /// Loads one type into the details panel. A missing type returns with the panels unchanged,
        /// and a type the user cannot edit hides the panel. Otherwise it binds the permissions,
        /// texts, tabs, field grids, template lists and add-field links, and records the id in
        /// SelectedTypeId.
        /// </summary>
        private void ShowTypeDetails(int typeId)
        {
            ctlIcon.ShowImages = true;
            ctlIcon.ShowTabs = false;
            ctlIcon.ShowUrls = false;
            ctlIcon.Required = false;
            ctlIcon.ShowLog = false;
            ctlIcon.ShowNewWindow = false;
            ctlIcon.ShowTrack = false;
            // The icon picker offers only portal images with these extensions, and picking one is
            // optional.
            ctlIcon.FileFilter = "jpg,jpeg,jpe,gif,bmp,png";
            ctlIcon.Width = "300px";
            pnlBulk.Visible = false;
            // The hidden field gives the page's browser side the id of the type being shown.
            ContentTypeId.Value = typeId.ToString();
            new ContentServices.ContentTypeController();

            string cultureCode = PortalController.GetActivePortalLanguage(PortalId);
            ContentTypeInfo contentType = ContentServices.ContentTypeController.GetContentType(typeId, PortalId, cultureCode, true);
            if (contentType == null)
            {
                return;
            }
            if (!ContentTypePermissionController.CanEditContentType(contentType))
            {
                pnlDetails.Visible = false;
                return;
            }

            pnlDetails.Visible = true;
            SelectedTypeId = typeId.ToString();
            dgPermissions.ContentTypeID = contentType.TypeId;
            dgPermissions.DataBind();
            txtName.Text = contentType.TypeName;
            txtDescription.Text = contentType.TypeDescription;

            // One tab list feeds both the list-tab and detail-tab dropdowns; a stored tab id of
            // zero or less leaves each dropdown at its first item.
            List<ListItem> tabItems = CategoryAccess.GetPageTabItems(false, true, true, false, this, Localization.GetString("NoneSpecified", LocalResourceFile));
            ddlListTab.DataSource = tabItems;
            ddlListTab.DataTextField = "Text";
            ddlListTab.DataValueField = "Value";
            ddlListTab.DataBind();
            if (contentType.ListTabId > 0)
            {
                ddlListTab.SelectedValue = contentType.ListTabId.ToString();
            }

            ddlDetailTab.DataSource = tabItems;
            ddlDetailTab.DataTextField = "Text";
            ddlDetailTab.DataValueField = "Value";
            ddlDetailTab.DataBind();
            if (contentType.DetailTabId > 0)
            {
                ddlDetailTab.SelectedValue = contentType.DetailTabId.ToString();
            }

            // Fields are fetched by TypePath with a kind number: 0 for list fields, 1 for detail
            // fields, 2 for item fields. Rows whose TypeId is not the selected node are made
            // read-only by the ItemDataBound handlers.
            List<ContentTypeFieldDefInfo> listFields = new ContentTypeFieldDefController().GetTypeFieldsByTypePath(contentType.TypePath, 0, PortalId, cultureCode);
            ListFieldGrid.DataSource = listFields;
            ListFieldGrid.DataBind();
            List<ContentTypeFieldDefInfo> detailFields = new ContentTypeFieldDefController().GetTypeFieldsByTypePath(contentType.TypePath, 1, PortalId, cultureCode);
            DetailFieldGrid.DataSource = detailFields;
            DetailFieldGrid.DataBind();

            // Item fields are shown only for the type configured in module settings as the image
            // content type; for any other type that section is hidden.
            if (typeId == GetModuleSettings().GetImageContentTypeId())
            {
                divItemFileds.Visible = true;
                List<ContentTypeFieldDefInfo> itemFields = new ContentTypeFieldDefController().GetTypeFieldsByTypePath(contentType.TypePath, 2, PortalId, cultureCode);
                ItemFieldGrid.DataSource = itemFields;
                ItemFieldGrid.DataBind();
            }
            else
            {
                divItemFileds.Visible = false;
            }

            // A blank folder is treated as "/Default" in memory only; it is stored only if the
            // user then saves.
            if (contentType.TemplateDirectory.Trim() == "")
            {
                contentType.TemplateDirectory = "/Default";
            }
            // Files are bound before the folder is chosen. When the stored folder is not in the
            // dropdown, the dropdown keeps its previous choice, and SelectTemplates then sees a
            // mismatch and resets the tabs and templates.
            BindTemplates(contentType.TemplateDirectory);
            if (ddlTemplateDirectory.Items.Contains(new ListItem(contentType.TemplateDirectory, contentType.TemplateDirectory)))
            {
                ddlTemplateDirectory.SelectedValue = contentType.TemplateDirectory;
            }
            SelectTemplates(contentType);

            // Each add-field link carries an encoded return URL back to the Types control for this
            // type; detail and item links add FieldType=1 and FieldType=2, and list links omit the
            // parameter.
            string returnUrl = ModuleContext.EditUrl("ContentTypeID", typeId.ToString(), "Types");
            btnAddField.NavigateUrl = ModuleContext.EditUrl("ContentTypeID", typeId.ToString(), "EditField", new string[] { "return=" + HttpUtility.UrlEncode(returnUrl) });
            btnAddDField.NavigateUrl = ModuleContext.EditUrl("ContentTypeID", typeId.ToString(), "EditField", new string[] { "FieldType=1", "return=" + HttpUtility.UrlEncode(returnUrl) });
            btnAddIField.NavigateUrl = ModuleContext.EditUrl("ContentTypeID", typeId.ToString(), "EditField", new string[] { "FieldType=2", "return=" + HttpUtility.UrlEncode(returnUrl) });
            ctlIcon.Url = contentType.IconFile;
        }

        /// <summary>
        /// Binds a dropdown to the file names in a folder and appends the "none" item with the
        /// empty value. If the folder does not exist, the list keeps whatever items it already had.
        /// Each name is cut after the last occurrence of the separator string, so a path ending in
        /// List\page.html with separator \List\ yields page.html.
        /// </summary>
        private static void BindTemplateList(DropDownList list, string folder, string filesFolder, string separator, string emptyText)
        {
            if (!Directory.Exists(folder))
            {
                return;
            }
            string[] files = Directory.GetFiles(filesFolder);
            for (int i = 0; i < files.Length; i++)
            {
                files[i] = files[i].Substring(files[i].LastIndexOf(separator) + 1);
            }
            list.DataSource = files;
            list.DataBind();
            list.Items.Add(new ListItem(emptyText, ""));
        }

        /// <summary>
        /// Fills all five template dropdowns from the chosen folder: List feeds both the list and
        /// special-list templates, Unauthorized feeds both unauthorized templates, and Detail feeds
        /// the detail template.
        /// </summary>
        private void BindTemplates(string templateDirectory)
        {
            string templatePath = Server.MapPath("~" + ControlPath + "Templates/" + TemplatesFolder + templateDirectory);

            BindTemplateList(ddlListTemplate, templatePath + "/List", templatePath + "/List", Path.DirectorySeparatorChar + "List" + Path.DirectorySeparatorChar,
                "<" + Localization.GetString("NoneSpecified", LocalResourceFile) + ">");
            BindTemplateList(ddlUnauthorizedListTemplate, templatePath + "/Unauthorized", templatePath + "/Unauthorized", Path.DirectorySeparatorChar + "Unauthorized" + Path.DirectorySeparatorChar,
                "<" + Localization.GetString("NoneSpecified", LocalResourceFile) + ">");
            BindTemplateList(ddlDetailTemplate, templatePath + "/Detail", templatePath + "/Detail", Path.DirectorySeparatorChar + "Detail" + Path.DirectorySeparatorChar,
                "<" + Localization.GetString("NoneSpecified", LocalResourceFile) + ">");
            BindTemplateList(ddlUnauthorizedDetailTemplate, templatePath + "/Unauthorized", templatePath + "/Unauthorized", Path.DirectorySeparatorChar + "Unauthorized" + Path.DirectorySeparatorChar,
                "<" + Localization.GetString("NoneSpecified", LocalResourceFile) + ">");
            BindTemplateList(ddlSpecialListTemplate, templatePath + "/List", templatePath + "/List", Path.DirectorySeparatorChar + "List" + Path.DirectorySeparatorChar,
                "<" + Localization.GetString("NoneSpecified", LocalResourceFile) + ">");
        }

        /// <summary>
        /// The command argument is the FieldDefinitionID that the ItemDataBound handlers put on the
        /// delete button; a non-numeric value throws and reaches the grid handler's catch.
        /// </summary>
        private ContentTypeFieldDefInfo GetFieldDefinition(GridCommandEventArgs e)
        {
            return new ContentTypeFieldDefController().GetTypeFieldsByFieldDefinitionId(int.Parse(e.CommandArgument.ToString()), PortalId, PortalController.GetActivePortalLanguage(PortalId));
        }

        /// <summary>
        /// Checks edit rights on the type that owns the field, not on the selected node; a field
        /// that was not found gives false.
        /// </summary>
        private bool CanEditFieldType(ContentTypeFieldDefInfo field)
        {
            if (field == null)
            {
                return false;
            }
            ContentTypeInfo contentType = ContentServices.ContentTypeController.GetContentType(field.TypeId, PortalId, PortalController.GetActivePortalLanguage(PortalId), false);
            return contentType != null && ContentTypePermissionController.CanEditContentType(contentType);
        }

        /// <summary>
        /// Only the "delete" command acts, and only with edit rights on the owning type. The owning
        /// type is then shown again so the grids rebind without the field, and any exception is
        /// passed to the module's exception handling.
        /// </summary>
        private void ListFieldGridItemCommand(object sender, GridCommandEventArgs e)
        {
            try
            {
                ContentTypeFieldDefInfo field = GetFieldDefinition(e);
                string command = e.CommandName.ToLower();
                if (command == "delete" && CanEditFieldType(field))
                {
                    new ContentTypeFieldDefController().DeleteTypeField(field.FieldDefinitionID, PortalId);
                    ShowTypeDetails(field.TypeId);
                }
            }
            catch (Exception ex)
            {
                Exceptions.ProcessModuleLoadException(this, ex);
            }
        }

        /// <summary>
        /// Only data rows are handled; header, footer and other row kinds return at once. Names are
        /// shortened to 20 characters. Rows for fields owned by another type get no edit link or
        /// delete button, and the others get an edit link with FieldType=0 and a delete button that
        /// asks the browser for confirmation.
        /// </summary>
        private void ListFieldGridItemDataBound(object sender, GridItemEventArgs e)
        {
            if (e.Item.ItemType != GridItemType.AlternatingItem && e.Item.ItemType != GridItemType.Item)
            {
                return;
            }

            ContentTypeFieldDefInfo field = (ContentTypeFieldDefInfo)e.Item.DataItem;
            Label lblDisplayName = (Label)e.Item.FindControl("lblDisplayName");
            Label lblFieldName = (Label)e.Item.FindControl("lblFieldName");
            lblDisplayName.Text = CategoryAccess.TruncateWithEllipsis(field.DisplayName, 20);
            lblFieldName.Text = CategoryAccess.TruncateWithEllipsis(field.FieldName, 20);
            DnnImageButton btnDelete = (DnnImageButton)e.Item.FindControl("btnDelete");
            HyperLink lnkEdit = (HyperLink)e.Item.FindControl("lnkEdit");

            // Comparing the field's TypeId with the selected node's value keeps fields defined on
            // another type from being edited or deleted from this type's page.
            if (field.TypeId.ToString() != ctlPages.SelectedValue)
            {
                lnkEdit.Visible = false;
                btnDelete.Visible = false;
                return;
            }

            lnkEdit.Visible = true;
            btnDelete.Visible = true;
            string returnUrl = ModuleContext.EditUrl("ContentTypeID", field.TypeId.ToString(), "Types");
            lnkEdit.NavigateUrl = ModuleContext.EditUrl("FieldID", field.FieldDefinitionID.ToString(), "EditField", new string[] { "FieldType=0", "return=" + HttpUtility.UrlEncode(returnUrl) });
            btnDelete.Attributes.Add("onclick", "return confirm('Delete the field " + field.FieldName + "?');");
            btnDelete.CommandArgument = field.FieldDefinitionID.ToString();
        }

        /// <summary>
        /// Same as ListFieldGridItemCommand, for the detail-field grid.
        /// </summary>
        private void DetailFieldGridItemCommand(object sender, GridCommandEventArgs e)
        {
            try
            {
                ContentTypeFieldDefInfo field = GetFieldDefinition(e);
                string command = e.CommandName.ToLower();
                if (command == "delete" && CanEditFieldType(field))
                {
                    new ContentTypeFieldDefController().DeleteTypeField(field.FieldDefinitionID, PortalId);
                    ShowTypeDetails(field.TypeId);
                }
            }
            catch (Exception ex)
            {
                Exceptions.ProcessModuleLoadException(this, ex);
            }
        }

        /// <summary>
        /// Same rules as ListFieldGridItemDataBound, but the edit link passes FieldType=1.
        /// </summary>
        private void DetailFieldGridItemDataBound(object sender, GridItemEventArgs e)
        {
            if (e.Item.ItemType != GridItemType.AlternatingItem && e.Item.ItemType != GridItemType.Item)
            {
                return;
            }

            ContentTypeFieldDefInfo field = (ContentTypeFieldDefInfo)e.Item.DataItem;
            Label lblDisplayName = (Label)e.Item.FindControl("lblDisplayName");
            Label lblFieldName = (Label)e.Item.FindControl("lblFieldName");
            lblDisplayName.Text = CategoryAccess.TruncateWithEllipsis(field.DisplayName, 20);
            lblFieldName.Text = CategoryAccess.TruncateWithEllipsis(field.FieldName, 20);
            DnnImageButton btnDelete = (DnnImageButton)e.Item.FindControl("btnDelete");
            HyperLink lnkEdit = (HyperLink)e.Item.FindControl("lnkEdit");

            if (field.TypeId.ToString() != ctlPages.SelectedValue)
            {
                lnkEdit.Visible = false;
                btnDelete.Visible = false;
                return;
            }

            lnkEdit.Visible = true;
            btnDelete.Visible = true;
            btnDelete.CommandArgument = field.FieldDefinitionID.ToString();
            string returnUrl = ModuleContext.EditUrl("ContentTypeID", field.TypeId.ToString(), "Types");
            lnkEdit.NavigateUrl = ModuleContext.EditUrl("FieldID", field.FieldDefinitionID.ToString(), "EditField", new string[] { "FieldType=1", "return=" + HttpUtility.UrlEncode(returnUrl) });
            btnDelete.Attributes.Add("onclick", "return confirm('Delete the field " + field.FieldName + "?');");
        }

        /// <summary>
        /// Same as ListFieldGridItemCommand, for the item-field grid that is shown only for the
        /// image type.
        /// </summary>
        private void ItemFieldGridItemCommand(object sender, GridCommandEventArgs e)
        {
            try
            {
                ContentTypeFieldDefInfo field = GetFieldDefinition(e);
                string command = e.CommandName.ToLower();
                if (command == "delete" && CanEditFieldType(field))
                {
                    new ContentTypeFieldDefController().DeleteTypeField(field.FieldDefinitionID, PortalId);
                    ShowTypeDetails(field.TypeId);
                }
            }
            catch (Exception ex)
            {
                Exceptions.ProcessModuleLoadException(this, ex);
            }
        }

        /// <summary>
        /// Same rules as ListFieldGridItemDataBound, but the edit link passes FieldType=2.
        /// </summary>
        private void ItemFieldGridItemDataBound(object sender, GridItemEventArgs e)
        {
            if (e.Item.ItemType != GridItemType.AlternatingItem && e.Item.ItemType != GridItemType.Item)
            {
                return;
            }

            ContentTypeFieldDefInfo field = (ContentTypeFieldDefInfo)e.Item.DataItem;
            Label lblDisplayName = (Label)e.Item.FindControl("lblDisplayName");
            Label lblFieldName = (Label)e.Item.FindControl("lblFieldName");
            lblDisplayName.Text = CategoryAccess.TruncateWithEllipsis(field.DisplayName, 20);
            lblFieldName.Text = CategoryAccess.TruncateWithEllipsis(field.FieldName, 20);
            DnnImageButton btnDelete = (DnnImageButton)e.Item.FindControl("btnDelete");
            HyperLink lnkEdit = (HyperLink)e.Item.FindControl("lnkEdit");

            if (field.TypeId.ToString() != ctlPages.SelectedValue)
            {
                lnkEdit.Visible = false;
                btnDelete.Visible = false;
                return;
            }

            lnkEdit.Visible = true;
            btnDelete.Visible = true;
            btnDelete.CommandArgument = field.FieldDefinitionID.ToString();
            string returnUrl = ModuleContext.EditUrl("ContentTypeID", field.TypeId.ToString(), "Types");
            lnkEdit.NavigateUrl = ModuleContext.EditUrl("FieldID", field.FieldDefinitionID.ToString(), "EditField", new string[] { "FieldType=2", "return=" + HttpUtility.UrlEncode(returnUrl) });
            btnDelete.Attributes.Add("onclick", "return confirm('Delete the field " + field.FieldName + "?');");
        }

        /// <summary>
        /// Depends on the first context menu holding at least ten items in this fixed order: View,
        /// Edit, Delete, MoveUp, MoveDown, Add, Hide, Show, Restore, Purge. Hide and Show share one
        /// icon, and so do Delete and Purge.
        /// </summary>
        private void LocalizeContextMenu()
        {
            RadTreeViewContextMenu menu = ctlPages.ContextMenus[0];
            menu.Items[0].Text = LocalizeString("View");
            menu.Items[1].Text = LocalizeString("Edit");
            menu.Items[2].Text = LocalizeString("Delete");
            menu.Items[3].Text = LocalizeString("MoveUp");
            menu.Items[4].Text = LocalizeString("MoveDown");
            menu.Items[5].Text = LocalizeString("Add");
            menu.Items[6].Text = LocalizeString("Hide");
            menu.Items[7].Text = LocalizeString("Show");
            menu.Items[8].Text = LocalizeString("Restore");
            menu.Items[9].Text = LocalizeString("Purge");
            menu.Items[0].ImageUrl = IconView;
            menu.Items[1].ImageUrl = IconEdit;
            menu.Items[2].ImageUrl = IconDelete;
            menu.Items[3].ImageUrl = IconUp;
            menu.Items[4].ImageUrl = IconDown;
            menu.Items[5].ImageUrl = IconAdd;
            menu.Items[6].ImageUrl = IconPageHidden;
            menu.Items[7].ImageUrl = IconPageHidden;
            menu.Items[8].ImageUrl = IconRestore;
            menu.Items[9].ImageUrl = IconDelete;
        }

        /// <summary>
        /// Rebuilds the whole tree. Live types go under a root node, which is the portal when the
        /// ParentTypeFilter setting is absent or "-1", and otherwise the configured type. Deleted
        /// types go under a bin node with value "-2". The stored selection is then reapplied and
        /// its details reloaded.
        /// </summary>
        protected void BindTree()
        {
            ctlPages.Nodes.Clear();
            string cultureCode = PortalController.GetActivePortalLanguage(PortalId);
            RadTreeNode rootNode = new RadTreeNode();
            RadTreeNode binNode = new RadTreeNode();
            binNode.Text = Localization.GetString("RecycleBin", LocalResourceFile);
            binNode.ImageUrl = IconBin;
            binNode.Value = "-2";
            binNode.Expanded = false;
            binNode.AllowEdit = false;
            binNode.EnableContextMenu = true;
            binNode.Attributes.Add("isBin", "True");
            // The isBin attribute must be added before SetNodeAttributes, which reads it and turns
            // off every command for the bin.
            SetNodeAttributes(ref binNode, null);

            string rootTypeId = "-1";
            if (Settings["ParentTypeFilter"] != null)
            {
                rootTypeId = Convert.ToString(Settings["ParentTypeFilter"]);
            }

            string message = "";
            // When ValidateArchiveUrl fails, the error is shown and the method returns after the
            // nodes were cleared, so the tree stays empty.
            if (!ValidateArchiveUrl(HttpContext.Current.Request.Url, ref FunctionLevel, ref message))
            {
                ShowErrorMessage(message);
                return;
            }

            // The portal root uses value -1 and carries isRoot, so it cannot be dragged, renamed
            // or deleted. A filtered root is a real type node without isRoot or command
            // attributes. If the filtered type is not found, the root is added with no text or
            // value.
            if (rootTypeId == "-1")
            {
                rootNode.Text = PortalSettings.PortalName;
                rootNode.ImageUrl = IconPortal;
                rootNode.Value = Null.NullInteger.ToString();
                rootNode.Expanded = true;
                rootNode.AllowEdit = false;
                rootNode.EnableContextMenu = true;
                rootNode.Attributes.Add("isRoot", "True");
                SetNodeAttributes(ref rootNode, null);
            }
            else
            {
                ContentTypeInfo rootType = ContentServices.ContentTypeController.GetContentType(Convert.ToInt32(rootTypeId), -1, cultureCode, false);
                if (rootType != null)
                {
                    rootNode.Text = rootType.TypeName;
                    rootNode.ImageUrl = IconPortal;
                    rootNode.Value = rootType.TypeId.ToString();
                    rootNode.Expanded = true;
                    rootNode.EnableContextMenu = true;
                    rootNode.PostBack = false;
                }
            }

            foreach (ContentTypeInfo contentType in GetContentTypes())
            {
                // Types the user may not view are left out entirely, together with their subtrees,
                // since children are added only through their parent's node.
                if (!ContentTypePermissionController.CanViewContentType(contentType))
                {
                    continue;
                }

                if (contentType.IsDeleted)
                {
                    ContentTypeInfo parentType = ContentServices.ContentTypeController.GetContentType(contentType.ParentId, PortalId, cultureCode, false);
                    // Only the topmost deleted type of a deleted branch goes into the bin; its
                    // deleted descendants follow through AddChildNodes. The ParentId test comes
                    // first, so the parent lookup result is not read for a top-level type.
                    if (contentType.ParentId != -1 && parentType.IsDeleted)
                    {
                        continue;
                    }
                    RadTreeNode deletedNode = new RadTreeNode();
                    deletedNode.Text = string.Format("{0} {1}", contentType.TypeName, GetPermissionIcon(contentType));
                    deletedNode.Value = contentType.TypeId.ToString();
                    deletedNode.AllowEdit = true;
                    deletedNode.ImageUrl = GetTypeIcon(contentType);
                    deletedNode.Attributes.Add("isDeleted", "True");
                    deletedNode.AllowDrag = false;
                    SetNodeAttributes(ref deletedNode, contentType);
                    binNode.Nodes.Add(deletedNode);
                    AddChildNodes(deletedNode, true);
                }
                else if (rootTypeId == "-1")
                {
                    // Without a filter, only Level 0 types are added at the top; deeper types
                    // appear through the recursive AddChildNodes of their ancestors.
                    if (contentType.Level != 0)
                    {
                        continue;
                    }
                    RadTreeNode typeNode = new RadTreeNode();
                    typeNode.Text = string.Format("{0} {1}", contentType.TypeName, GetPermissionIcon(contentType));
                    typeNode.Value = contentType.TypeId.ToString();
                    typeNode.AllowEdit = true;
                    typeNode.ImageUrl = GetTypeIcon(contentType);
                    SetNodeAttributes(ref typeNode, contentType);
                    AddChildNodes(typeNode, false);
                    rootNode.Nodes.Add(typeNode);
                }
                else
                {
                    // With a filter, only direct children of the filtered type are added under it,
                    // each followed by its own descendants.
                    if (contentType.ParentId.ToString() != rootTypeId)
                    {
                        continue;
                    }
                    RadTreeNode typeNode = new RadTreeNode();
                    typeNode.Text = string.Format("{0} {1}", contentType.TypeName, GetPermissionIcon(contentType));
                    typeNode.Value = contentType.TypeId.ToString();
                    typeNode.AllowEdit = true;
                    typeNode.ImageUrl = GetTypeIcon(contentType);
                    SetNodeAttributes(ref typeNode, contentType);
                    AddChildNodes(typeNode, false);
                    rootNode.Nodes.Add(typeNode);
                }
            }

            ddlBaseType.Items.Add(new ListItem(Localization.GetString("NoneSpecified"), "-1"));
            ctlPages.Nodes.Add(rootNode);
            ctlPages.Nodes.Add(binNode);

            // Restores the type kept in view state; any exception while reloading its details goes
            // to the module's exception handling instead of ending the page.
            if (SelectedTypeId != null)
            {
                ctlPages.FindNodeByValue(SelectedTypeId).Selected = true;
                ctlPages.FindNodeByValue(SelectedTypeId).ExpandParentNodes();
                try
                {
                    int typeId = Convert.ToInt32(SelectedTypeId);
                    ShowTypeDetails(typeId);
                    pnlBulk.Visible = false;
                }
                catch (Exception ex)
                {
                    Exceptions.ProcessModuleLoadException(this, ex);
                }
            }
        }

        /// <summary>
        /// Adds a node's children recursively, keeping only children whose deleted flag equals the
        /// mode. Live children therefore never appear in the bin, and deleted ones never appear in
        /// the live tree. Under the bin, each child is marked isDeletedChild, which
        /// SetNodeAttributes turns into no commands at all.
        /// </summary>
        private void AddChildNodes(RadTreeNode parentNode, bool deleted)
        {
            parentNode.Nodes.Clear();
            int parentId = int.Parse(parentNode.Value);
            List<ContentTypeInfo> childTypes = ContentServices.ContentTypeController.GetContentTypeCollection(PortalId, PortalController.GetActivePortalLanguage(PortalId)).GetChildTypes(parentId);
            foreach (ContentTypeInfo childType in childTypes)
            {
                if (childType.ParentId != parentId || childType.IsDeleted != deleted)
                {
                    continue;
                }

                RadTreeNode childNode = new RadTreeNode();
                childNode.Text = string.Format("{0} {1}", childType.TypeName, GetPermissionIcon(childType));
                childNode.Value = childType.TypeId.ToString();
                childNode.AllowEdit = true;
                childNode.ImageUrl = GetTypeIcon(childType);
                if (deleted)
                {
                    childNode.Attributes.Add("isDeletedChild", "True");
                }
                SetNodeAttributes(ref childNode, childType);
                // Recursion stops at types with no child types, so leaves cost no further lookups.
                if (childType.ChildTypeCount > 0)
                {
                    AddChildNodes(childNode, deleted);
                }
                parentNode.Nodes.Add(childNode);
            }
        }

        /// <summary>
        /// Picks the node image. An IconFile of the form "FileID=n" is resolved through the file
        /// manager, since Substring(7) skips the seven characters of "FileID=". Any other non-empty
        /// IconFile has "~" removed. An empty one falls back to the image, video, SharePoint and
        /// document type ids from module settings, and any other type gets the archive icon.
        /// </summary>
        private string GetTypeIcon(ContentTypeInfo contentType)
        {
            if (contentType.IconFile != "")
            {
                if (contentType.IconFile.StartsWith("FileID="))
                {
                    return DotNetNuke.Services.FileSystem.FileManager.Instance.GetUrl(DotNetNuke.Services.FileSystem.FileManager.Instance.GetFile(Convert.ToInt32(contentType.IconFile.Substring(7))));
                }
                return contentType.IconFile.Replace("~", "");
            }

            if (contentType.TypeId == GetModuleSettings().GetImageContentTypeId())
            {
                return IconImage;
            }
            if (contentType.TypeId == GetModuleSettings().GetVideoContentTypeId())
            {
                return IconVideo;
            }
            if (contentType.TypeId == GetModuleSettings().GetSharePointContentTypeId())
            {
                return IconSharepoint;
            }
            if (contentType.TypeId != GetModuleSettings().GetDocumentContentTypeId())
            {
                return IconArchive;
            }
            return IconDocument;
        }

        /// <summary>
        /// Returns an image tag that is placed after the type name in the node text. TypeId 0 gets
        /// the home icon. A secured type gets the admin-only, registered-users or general secured
        /// icon, checked in that order, and an unsecured type gets the all-users icon.
        /// </summary>
        private string GetPermissionIcon(ContentTypeInfo contentType)
        {
            if (contentType.TypeId == 0)
            {
                return "<img src=\"" + IconHome + "\" alt=\"\" class=\"statusicon\" />";
            }
            if (ContentManagerModuleBase.IsSecuredContentType(contentType))
            {
                if (IsAdminContentType(contentType))
                {
                    return "<img src=\"" + AdminOnlyIcon + "\" alt=\"\" class=\"statusicon\" />";
                }
                if (IsRegisteredUserContentType(contentType))
                {
                    return "<img src=\"" + RegisteredUsersIcon + "\" alt=\"\" class=\"statusicon\" />";
                }
                return "<img src=\"" + SecuredIcon + "\" alt=\"\" class=\"statusicon\" />";
            }
            return "<img src=\"" + AllUsersIcon + "\" alt=\"\" class=\"statusicon\" />";
        }

        /// <summary>
        /// Returns an edit URL only when the id belongs to one of the selected type's fields, and
        /// an empty string otherwise; the URL parts come from Str keys, with the field id formatted
        /// into the extra parameter.
        /// </summary>
        public string GetEditArchiveUrl(string FieldDefinitionId)
        {
            string editUrl = "";
            ContentTypeFieldDefController controller = new ContentTypeFieldDefController();
            List<ContentTypeFieldDefInfo> fields = controller.GetTypeFieldsByType(Convert.ToInt32(ctlPages.SelectedNode.Value), PortalId, PortalController.GetActivePortalLanguage(PortalId));
            foreach (ContentTypeFieldDefInfo field in fields)
            {
                if (field.FieldDefinitionID.ToString() == FieldDefinitionId)
                {
                    editUrl = ModuleContext.EditUrl(Str(1464050160), FieldDefinitionId, Str(1193842960), new string[] { string.Format(Str(224538678), FieldDefinitionId) });
                    break;
                }
            }
            return editUrl;
        }

        /// <summary>
        /// Writes one "True"/"False" attribute per context-menu command onto the node and uses the
        /// edit flag for inline renaming. The branches are exclusive and tested in this order:
        /// root, deleted child, deleted top, bin, node without a type, special type. The callers
        /// must add the marker attributes before calling this method.
        /// </summary>
        private void SetNodeAttributes(ref RadTreeNode node, ContentTypeInfo contentType)
        {
            bool restricted = false;
            bool canView = true;
            bool canEdit = true;
            bool canAdd = true;
            bool canPurge = false;
            bool canMoveUp = true;
            bool canMoveDown = true;
            bool canHide = true;
            bool canShow = true;
            bool canRestore = false;
            bool canDelete = true;

            // The root may only be viewed, and only administrators may add under it.
            if (node.Attributes["isRoot"] != null && bool.Parse(node.Attributes["isRoot"]))
            {
                canAdd = PortalSecurity.IsInRole(PortalSettings.AdministratorRoleName);
                canView = true;
                canEdit = false;
                canPurge = false;
                canMoveUp = false;
                canMoveDown = false;
                canHide = false;
                canShow = false;
                canRestore = false;
                canDelete = false;
            }
            else if (node.Attributes["isDeletedChild"] != null && bool.Parse(node.Attributes["isDeletedChild"]))
            {
                canView = false;
                canEdit = false;
                canAdd = false;
                canPurge = false;
                canMoveUp = false;
                canMoveDown = false;
                canHide = false;
                canShow = false;
                canRestore = false;
                canDelete = false;
            }
            else if (node.Attributes["isDeleted"] != null && bool.Parse(node.Attributes["isDeleted"]))
            {
                // A deleted top-level entry in the bin may be viewed, restored or purged, and
                // nothing else.
                canView = true;
                canEdit = false;
                canAdd = false;
                canPurge = true;
                canMoveUp = false;
                canMoveDown = false;
                canHide = false;
                canShow = false;
                canRestore = true;
                canDelete = false;
            }
            else if (node.Attributes["isBin"] != null && bool.Parse(node.Attributes["isBin"]))
            {
                canView = false;
                canEdit = false;
                canAdd = false;
                canPurge = false;
                canMoveUp = false;
                canMoveDown = false;
                canHide = false;
                canShow = false;
                canRestore = false;
                canDelete = false;
            }
            else if (contentType == null)
            {
                canView = false;
                canEdit = false;
                canAdd = false;
                canPurge = false;
                canMoveUp = false;
                canMoveDown = false;
                canHide = false;
                canShow = false;
                canRestore = false;
                canDelete = false;
            }
            else if (IsSpecialContentType(Convert.ToInt32(node.Value)))
            {
                canPurge = false;
                canDelete = false;
            }

            node.Attributes.Add("restricted", restricted.ToString());
            node.Attributes.Add("view", canView.ToString());
            node.Attributes.Add("edit", canEdit.ToString());
            node.Attributes.Add("add", canAdd.ToString());
            node.Attributes.Add("purge", canPurge.ToString());
            node.Attributes.Add("moveup", canMoveUp.ToString());
            node.Attributes.Add("movedown", canMoveDown.ToString());
            node.Attributes.Add("hide", canHide.ToString());
            node.Attributes.Add("show", canShow.ToString());
            node.Attributes.Add("restore", canRestore.ToString());
            node.Attributes.Add("delete", canDelete.ToString());
            node.AllowEdit = canEdit;
        }

        /// <summary>
        /// Hides both panels when the clicked node is the root or the bin, since neither has
        /// details to edit.
        /// </summary>
        private void HidePanelsForNode(RadTreeNode node)
        {
            if ((node.Attributes["isRoot"] != null && bool.Parse(node.Attributes["isRoot"]))
                || (node.Attributes["isBin"] != null && bool.Parse(node.Attributes["isBin"])))
            {
                pnlDetails.Visible = false;
                pnlBulk.Visible = false;
            }
        }

        /// <summary>
        /// Applies one drop to the stored data and to the tree control. Over makes the source a
        /// child of the destination; a null destination type, as for the root, means top-level.
        /// Below and Above place the source after or before the destination among the destination's
        /// siblings. The tree control is changed only when the data move succeeds.
        /// </summary>
        private void MoveNode(RadTreeViewDropPosition dropPosition, RadTreeNode sourceNode, RadTreeNode destNode)
        {
            string cultureCode = PortalController.GetActivePortalLanguage(PortalId);
            ContentTypeInfo sourceType = ContentServices.ContentTypeController.GetContentType(int.Parse(sourceNode.Value), PortalId, cultureCode, false);
            ContentTypeInfo destType = ContentServices.ContentTypeController.GetContentType(int.Parse(destNode.Value), PortalId, cultureCode, false);

            switch (dropPosition)
            {
                case RadTreeViewDropPosition.Over:
                    // Dropping a node onto its own descendant is refused, since it would make the
                    // type its own ancestor.
                    if (!sourceNode.IsAncestorOf(destNode) && MoveUnderParent(sourceType, destType))
                    {
                        sourceNode.Owner.Nodes.Remove(sourceNode);
                        destNode.Nodes.Add(sourceNode);
                        // After a reparent, the type's path is rebuilt and saved once for every
                        // locale of the portal.
                        UpdateLocalizedTypePaths(destType == null ? -1 : destType.TypeId, sourceType.TypeId);
                    }
                    break;
                case RadTreeViewDropPosition.Below:
                    if (MoveBeside(sourceType, destType, MoveOptions.DropPlacement.After))
                    {
                        sourceNode.Owner.Nodes.Remove(sourceNode);
                        destNode.InsertAfter(sourceNode);
                    }
                    break;
                case RadTreeViewDropPosition.Above:
                    if (MoveBeside(sourceType, destType, MoveOptions.DropPlacement.Before))
                    {
                        sourceNode.Owner.Nodes.Remove(sourceNode);
                        destNode.InsertBefore(sourceNode);
                    }
                    break;
            }
        }

        /// <summary>
        /// Adds the same level change to every type in the list and saves each with a rebuilt path;
        /// for example, a delta of 2 takes a grandchild at Level 3 to Level 5.
        /// </summary>
        private void ShiftLevels(IEnumerable<ContentTypeInfo> contentTypes, int levelDelta)
        {
            foreach (ContentTypeInfo contentType in contentTypes)
            {
                contentType.Level = contentType.Level + levelDelta;
                SaveTypeOrder(contentType, true);
            }
        }

        /// <summary>
        /// Renumbers live types in their current sort order as 1, 1+step, 1+2·step and so on, and
        /// gives deleted types -1. Only changed values are saved. For example, orders 5, 9 and 10
        /// with step 2 become 1, 3 and 5.
        /// </summary>
        private void RenumberSortOrders(IEnumerable<ContentTypeInfo> contentTypes, int step)
        {
            int sortOrder = 1;
            foreach (ContentTypeInfo contentType in contentTypes.OrderBy(t => t.SortOrder))
            {
                if (contentType.IsDeleted)
                {
                    contentType.SortOrder = -1;
                    SaveTypeOrder(contentType, false);
                    continue;
                }
                if (contentType.SortOrder != sortOrder)
                {
                    contentType.SortOrder = sortOrder;
                    SaveTypeOrder(contentType, false);
                }
                sortOrder += step;
            }
        }

        /// <summary>
        /// With content localization off, or with a culture code given, the whole list is
        /// renumbered; only an empty culture code limits it to default-language types and types
        /// with no culture.
        /// </summary>
        private void RenumberForCulture(IEnumerable<ContentTypeInfo> contentTypes, string cultureCode, int step)
        {
            PortalSettings portalSettings = PortalController.GetCurrentPortalSettings();
            if (portalSettings == null || !portalSettings.ContentLocalizationEnabled)
            {
                RenumberSortOrders(contentTypes, step);
                return;
            }

            IEnumerable<ContentTypeInfo> cultureTypes;
            if (!string.IsNullOrEmpty(cultureCode))
            {
                cultureTypes = contentTypes;
            }
            else
            {
                cultureTypes = contentTypes.Where(t => t.CultureCode == portalSettings.DefaultLanguage || string.IsNullOrEmpty(t.CultureCode));
            }
            RenumberSortOrders(cultureTypes, step);
        }

        /// <summary>
        /// Adds delta to the SortOrder of list positions startIndex through endIndex inclusive and
        /// saves each one; a start past the end, such as the position after the last item, changes
        /// nothing.
        /// </summary>
        private void ShiftSortOrders(List<ContentTypeInfo> contentTypes, int startIndex, int endIndex, int delta)
        {
            for (int i = startIndex; i <= endIndex; i++)
            {
                ContentTypeInfo contentType = contentTypes[i];
                contentType.SortOrder += delta;
                SaveTypeOrder(contentType, false);
            }
        }

        /// <summary>
        /// Optionally rebuilds and saves the type's path first. It then always writes the sort
        /// order, level and parent through the data provider and records an audit entry for the
        /// current user.
        /// </summary>
        private void SaveTypeOrder(ContentTypeInfo contentType, bool updatePath)
        {
            if (updatePath)
            {
                contentType.TypePath = ContentServices.ContentTypeController.BuildTypePath(contentType, contentType.CultureCode);
                ContentServices.ContentTypeController.UpdateContentType(contentType, false);
            }
            DataProvider.Instance().UpdateContentTypeOrder(contentType.TypeId, contentType.SortOrder, contentType.Level, contentType.ParentId, UserController.GetCurrentUserInfo().UserID);
            Cms.Auditing.AuditLogger.LogContentTypeEvent("Update ContentType Order", contentType, PortalController.GetCurrentPortalSettings(), UserController.GetCurrentUserInfo().UserID);
        }

        /// <summary>
        /// The returned siblings are the children of the type's parent in its portal and culture,
        /// so the list includes the type itself.
        /// </summary>
        private static List<ContentTypeInfo> GetSiblingTypes(ContentTypeInfo contentType)
        {
            return ContentServices.ContentTypeController.GetContentTypeCollection(contentType.PortalID, contentType.CultureCode).ForCulture(contentType.CultureCode, true).GetChildTypes(contentType.ParentId);
        }

        /// <summary>
        /// Matches by TypeId and returns Null.NullInteger (-1) when the type is absent, so a caller
        /// that adds 1 starts its range at index 0.
        /// </summary>
        private static int IndexOfType(ContentTypeInfo contentType, List<ContentTypeInfo> contentTypes)
        {
            int index = Null.NullInteger;
            for (int i = 0; i < contentTypes.Count; i++)
            {
                if (contentTypes[i].TypeId == contentType.TypeId)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// Reloads the type once per portal locale and saves a path rebuilt for that locale's code,
        /// so each language version reflects the new parent.
        /// </summary>
        private void UpdateLocalizedTypePaths(int parentId, int typeId)
        {
            foreach (Locale locale in LocaleController.Instance.GetLocales(PortalId).Values)
            {
                ContentTypeInfo contentType = ContentServices.ContentTypeController.GetContentType(typeId, PortalId, locale.Code, true);
                contentType.TypePath = ContentServices.ContentTypeController.BuildTypePath(contentType, locale.Code);
                ContentServices.ContentTypeController.UpdateContentType(contentType, true);
            }
        }

        private bool IsNameAvailable(ContentTypeInfo contentType, string siblingTypeName)
        {
            return true;
        }

        /// <summary>
        /// Moves a type under a new parent, where a null parent means top-level. The later old
        /// siblings close the gap by 2, matching the step-2 numbering. SortOrder -1 places the type
        /// ahead of siblings numbered from 1. Descendants are read before the level changes, so
        /// their delta is computed from the old level: moving from Level 2 under a Level 0 parent
        /// gives Level 1 and a delta of -1.
        /// </summary>
        private bool MoveUnderParent(ContentTypeInfo contentType, ContentTypeInfo parentType)
        {
            if (!IsNameAvailable(contentType, ContentServices.ContentTypeController.BuildTypePath(parentType == null ? Null.NullInteger : parentType.TypeId, PortalId, contentType.CultureCode, contentType.TypeName)))
            {
                return false;
            }

            List<ContentTypeInfo> siblings = GetSiblingTypes(contentType);
            int count = siblings.Count;
            int index = IndexOfType(contentType, siblings);
            ShiftSortOrders(siblings, index + 1, count - 1, -2);

            List<ContentTypeInfo> descendants = ContentServices.ContentTypeController.GetContentTypeCollection(contentType.PortalID, contentType.CultureCode).GetDescendantTypes(contentType.TypeId);
            int oldLevel = contentType.Level;
            contentType.SortOrder = -1;
            contentType.ParentId = parentType == null ? Null.NullInteger : parentType.TypeId;
            contentType.Level = parentType == null ? 0 : parentType.Level + 1;
            ContentServices.ContentTypeController.UpdateContentType(contentType, true);
            SaveTypeOrder(contentType, true);
            ShiftLevels(descendants, contentType.Level - oldLevel);
            ShowSuccessMessage(string.Format(Localization.GetString("TypeMoved", LocalResourceFile), contentType.TypeName));
            return true;
        }

        /// <summary>
        /// Places a type after or before a target among the target's siblings. It closes the gap in
        /// the old sibling list and renumbers the target's siblings in steps of 2. It then shifts
        /// the siblings after the insertion point up by 2 and gives the type the target's parent
        /// and level. A null target refuses the move.
        /// </summary>
        private bool MoveBeside(ContentTypeInfo contentType, ContentTypeInfo targetType, MoveOptions.DropPlacement placement)
        {
            if (targetType == null || !IsNameAvailable(contentType, ContentServices.ContentTypeController.BuildTypePath(targetType.TypeId, PortalId, contentType.CultureCode, contentType.TypeName)))
            {
                return false;
            }

            List<ContentTypeInfo> siblings = GetSiblingTypes(contentType);
            int count = siblings.Count;
            int index = IndexOfType(contentType, siblings);
            ShiftSortOrders(siblings, index + 1, count - 1, -2);

            siblings = GetSiblingTypes(targetType);
            count = siblings.Count;
            RenumberForCulture(siblings, contentType.CultureCode, 2);
            int targetIndex = IndexOfType(targetType, siblings);
            // For Before, the insertion index moves back by one, so the target itself is also
            // shifted up by 2.
            if (placement == MoveOptions.DropPlacement.Before)
            {
                targetIndex--;
            }
            ShiftSortOrders(siblings, targetIndex + 1, count - 1, 2);

            List<ContentTypeInfo> descendants = ContentServices.ContentTypeController.GetContentTypeCollection(contentType.PortalID, contentType.CultureCode).GetDescendantTypes(contentType.TypeId);
            contentType.ParentId = targetType.ParentId;
            ContentServices.ContentTypeController.UpdateContentType(contentType, true);
            int oldLevel = contentType.Level;
            contentType.Level = targetType.Level;
            // Derived from the SortOrder held in targetType: if it is 3, After gives 4 and Before
            // gives 1.
            if (placement == MoveOptions.DropPlacement.After)
            {
                contentType.SortOrder = targetType.SortOrder + 1;
            }
            else if (placement == MoveOptions.DropPlacement.Before)
            {
                contentType.SortOrder = targetType.SortOrder - 2;
            }
            SaveTypeOrder(contentType, true);
            ShiftLevels(descendants, contentType.Level - oldLevel);
            ShowSuccessMessage(string.Format(Localization.GetString("TypeMoved", LocalResourceFile), contentType.TypeName));
            return true;
        }
    }
}
