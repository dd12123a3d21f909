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
        private int requestedTypeId;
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

        private static string Str(int key)
        {
            return Lookup.StringDecoder.Decode("", key);
        }

        private string SelectedTypeId
        {
            get { return (string)ViewState[Str(1716767618)]; }
            set { ViewState[Str(2124982841)] = value; }
        }

        internal List<ContentTypeInfo> GetContentTypes()
        {
            return ContentServices.ContentTypeController.GetContentTypeCollection(PortalId, PortalController.GetActivePortalLanguage(PortalId)).ToTypeList();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!IsPostBack)
            {
                LocalizeContextMenu();
                BindTree();
                BindTemplateDirectories();
                if (Request.Params[Str(1480956313)] != null && int.TryParse(Request.Params[Str(1166605321)], out requestedTypeId))
                {
                    RadTreeNode node = ctlPages.FindNodeByValue(requestedTypeId.ToString());
                    if (node != null)
                    {
                        node.Selected = true;
                        node.ExpandParentNodes();
                        CtlContentTypeNodesClick(ctlPages, new RadTreeNodeEventArgs(node));
                    }
                }
            }
        }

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
            hlCancel.NavigateUrl = Globals.NavigateURL();
            btnManageArchives.NavigateUrl = Globals.NavigateURL();
            btnManageCategories.NavigateUrl = EditUrl("", "", Str(1849389399));
            btnManageTypes.NavigateUrl = EditUrl("", "", Str(1918951752));
            btnManageTemplates.NavigateUrl = EditUrl("", "", Str(746637276));
            btnManageOptions.NavigateUrl = EditUrl("", "", Str(1061590896));
            btnSyncronizeCulture.NavigateUrl = EditUrl("", "", Str(1303115257));
            btnManageLicence.NavigateUrl = EditUrl("", "", Str(142299676));
            dgPermissions.RegisterScriptsForAjaxPanel();
            ddlTemplateDirectory.SelectedIndexChanged += TemplateDirectorySelectedIndexChanged;
            ListFieldGrid.ItemDataBound += ListFieldGridItemDataBound;
            ListFieldGrid.ItemCommand += ListFieldGridItemCommand;
            DetailFieldGrid.ItemDataBound += DetailFieldGridItemDataBound;
            DetailFieldGrid.ItemCommand += DetailFieldGridItemCommand;
            ItemFieldGrid.ItemDataBound += ItemFieldGridItemDataBound;
            ItemFieldGrid.ItemCommand += ItemFieldGridItemCommand;
        }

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

        private void SelectTemplates(ContentTypeInfo contentType)
        {
            if (contentType.TemplateDirectory != ddlTemplateDirectory.SelectedValue)
            {
                ddlListTab.SelectedValue = GetModuleSettings().GetDisplayOrder().ToString();
                ddlListTemplate.SelectedValue = "";
                ddlUnauthorizedListTemplate.SelectedValue = "";
                ddlDetailTab.SelectedValue = GetModuleSettings().GetParentId().ToString();
                ddlDetailTemplate.SelectedValue = "";
                ddlUnauthorizedDetailTemplate.SelectedValue = "";
                ddlSpecialListTemplate.SelectedValue = "";
                return;
            }

            if (contentType.ListTabId > 0)
            {
                ddlListTab.SelectedValue = contentType.ListTabId.ToString();
            }
            else
            {
                ddlListTab.SelectedValue = Str(817885461);
            }
            SelectTemplate(ddlListTemplate, contentType.ListTemplate);
            SelectTemplate(ddlUnauthorizedListTemplate, contentType.UnauthorizedListTemplate);

            if (contentType.DetailTabId > 0)
            {
                ddlDetailTab.SelectedValue = contentType.DetailTabId.ToString();
            }
            else
            {
                ddlDetailTab.SelectedValue = Str(934798463);
            }
            SelectTemplate(ddlDetailTemplate, contentType.DetailTemplate);
            SelectTemplate(ddlUnauthorizedDetailTemplate, contentType.UnauthorizedDetailTemplate);
            SelectTemplate(ddlSpecialListTemplate, contentType.SpecialListTemplate);
        }

        private void TemplateDirectorySelectedIndexChanged(object sender, EventArgs e)
        {
            int typeId = Convert.ToInt32(ctlPages.SelectedValue);
            ContentTypeInfo contentType = ContentServices.ContentTypeController.GetContentType(typeId, PortalId, PortalController.GetActivePortalLanguage(PortalId), false);
            BindTemplates(ddlTemplateDirectory.SelectedValue);
            SelectTemplates(contentType);
        }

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
                        item.Text = Str(893206284) + item.Text;
                    }
                    ddlBaseType.Items.Add(item);
                }
            }
            ddlBaseType.Items.Add(new ListItem(Str(554909725) + Localization.GetString(Str(1459317212), LocalResourceFile) + Str(1103756185), Str(1572079195)));
            ddlBaseType.SelectedValue = Str(1596652165);
        }

        private void BindTemplateDirectories()
        {
            string templatesPath = Server.MapPath(Str(1984406105) + ControlPath + Str(311037223) + TemplatesFolder);
            string[] directories = Directory.GetDirectories(templatesPath);
            for (int i = 0; i < directories.Length; i++)
            {
                directories[i] = directories[i].Substring(directories[i].LastIndexOf(Str(801836486)));
            }
            ddlTemplateDirectory.DataSource = directories;
            ddlTemplateDirectory.DataBind();
        }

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

            if (sourceNode.Attributes[Str(1060016334)] != null && bool.Parse(sourceNode.Attributes[Str(1687178576)]))
            {
                ShowWarningMessage(Localization.GetString(Str(1671469776), LocalResourceFile));
                return;
            }

            if (destNode == null)
            {
                return;
            }

            if (destNode.Attributes[Str(836874487)] != null && bool.Parse(destNode.Attributes[Str(1721641069)]))
            {
                contentType.IsDeleted = true;
                ContentServices.ContentTypeController.SetContentTypeDeleted(contentType, PortalSettings, UserId, true);
                BindTree();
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
                ShowSuccessMessage(string.Format(Localization.GetString(Str(1642656726), LocalResourceFile), contentType.TypeName));
                return;
            }

            if (destNode.Attributes[Str(2087036000)] != null && bool.Parse(destNode.Attributes[Str(1660599744)]))
            {
                ShowWarningMessage(string.Format(Localization.GetString(Str(414200555), LocalResourceFile), contentType.TypeName));
                return;
            }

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
            foreach (RadTreeNode node in ctlPages.GetAllNodes())
            {
                node.Selected = node.Value == e.SourceDragNode.Value;
            }
        }

        private void CmdUpdateClick(object sender, EventArgs e)
        {
            if (ctlPages.SelectedNode == null)
            {
                return;
            }

            string message = "";
            ValidateArchiveUrl(HttpContext.Current.Request.Url, ref FunctionLevel, ref message);
            if (FunctionLevel.ToLower() == Str(1626496179))
            {
                ShowWarningMessage(Localization.GetString(Str(800654264), SharedResourceFilePath()));
                return;
            }

            int typeId = Convert.ToInt32(ctlPages.SelectedNode.Value);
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
            contentType.ContentTypePermissions.Clear();
            if (contentType.PortalID != Null.NullInteger)
            {
                contentType.ContentTypePermissions.AddRange(dgPermissions.Permissions);
            }

            if (!IsValidSeoName(contentType.TypeName))
            {
                return;
            }

            contentType.IconFile = ctlIcon.Url;
            contentType.ModifiedByUser = UserId;
            ContentServices.ContentTypeController.UpdateContentType(contentType, true);

            string templatePath = Server.MapPath(Str(1985795085) + ControlPath + Str(529900622) + TemplatesFolder + contentType.TemplateDirectory);
            if (!Directory.Exists(templatePath))
            {
                Directory.CreateDirectory(templatePath);
                Directory.CreateDirectory(templatePath + Str(562806863));
                Directory.CreateDirectory(templatePath + Str(2047796200));
                Directory.CreateDirectory(templatePath + Str(1444949507));
            }
            ShowSuccessMessage(string.Format(Localization.GetString(Str(1860178701), LocalResourceFile), contentType.TypeName));

            BindTree();
            SelectedTypeId = typeId.ToString();
            ctlPages.FindNodeByValue(SelectedTypeId).Selected = true;
            ctlPages.FindNodeByValue(SelectedTypeId).ExpandParentNodes();
        }

        internal void OnBulkCreateClick(object sender, EventArgs e)
        {
            if (!ContentTypePermissionController.CanAddContentType())
            {
                return;
            }

            string cultureCode = PortalController.GetActivePortalLanguage(PortalId);
            if (ContentServices.ContentTypeController.GetContentTypeByName(txtTypeName.Text.Trim(), PortalId, cultureCode) != null)
            {
                ShowWarningMessage("");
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
            newType.TemplateDirectory = Str(1075204275);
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

            if (ddlBaseType.SelectedValue != Str(451635011) && baseType != null)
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

                    if (permission.PermissionKey == Str(440689805) || permission.PermissionKey == Str(1992946384))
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

        protected void CtlContentTypeNodesClick(object sender, RadTreeNodeEventArgs e)
        {
            bool isContainer = e.Node.Attributes[Str(2011150943)] != null && bool.Parse(e.Node.Attributes[Str(1544940291)]);
            if (!isContainer)
            {
                ShowTypeDetails(Convert.ToInt32(e.Node.Value));
            }
            HidePanelsForNode(e.Node);
        }

        protected void CtlContentTypeContextMenuItemClick(object sender, RadTreeViewContextMenuEventArgs e)
        {
            SelectedTypeId = e.Node.Value;
            ContentTypeInfo contentType = ContentServices.ContentTypeController.GetContentType(int.Parse(e.Node.Value), PortalId, PortalController.GetActivePortalLanguage(PortalId), false);
            string message = "";
            if (!ContentManagerUtilities.RequestGate.ValidateModuleSettings(ref message, this, SharedResourceFilePath()))
            {
                ShowErrorMessage(message);
                return;
            }

            string command = e.MenuItem.Value.ToLower();
            if (command == Str(1656636621))
            {
                if ((contentType != null && ContentTypePermissionController.CanAddChildContentType(contentType)) || PortalSecurity.IsInRole(PortalSettings.AdministratorRoleName))
                {
                    BindBaseTypes();
                    pnlBulk.Visible = true;
                    btnBulkCreate.CommandArgument = e.Node.Value;
                    ctlPages.FindNodeByValue(e.Node.Value).Selected = true;
                    ddlBaseType.SelectedValue = e.Node.Value;
                    txtTypeName.Text = "";
                    ddlBaseType.Focus();
                    pnlDetails.Visible = false;
                }
            }
            else if (command == Str(1777215265))
            {
                if (ContentTypePermissionController.CanManageContentType(contentType))
                {
                    if (e.Node.Attributes[Str(2093973475)] != null && bool.Parse(e.Node.Attributes[Str(238897774)]))
                    {
                        pnlDetails.Visible = false;
                        pnlBulk.Visible = false;
                        return;
                    }
                    e.Node.Selected = true;
                    ShowTypeDetails(Convert.ToInt32(e.Node.Value));
                }
            }
            else if (command == Str(464383097))
            {
                if (ContentTypePermissionController.CanEditContentType(contentType))
                {
                    ContentServices.ContentTypeController.MoveContentType(contentType, ContentTypeMoveOperation.Up);
                    BindTree();
                }
            }
            else if (command == Str(1906798891))
            {
                if (ContentTypePermissionController.CanEditContentType(contentType))
                {
                    ContentServices.ContentTypeController.MoveContentType(contentType, ContentTypeMoveOperation.Down);
                    BindTree();
                }
            }
            else if (command == Str(752404766))
            {
                if (ContentTypePermissionController.CanEditContentType(contentType))
                {
                    contentType.IsVisible = false;
                    ContentServices.ContentTypeController.UpdateContentType(contentType, true);
                    SelectTypeNode(contentType.TypeId);
                    ShowSuccessMessage(string.Format(Localization.GetString(Str(1538809930), LocalResourceFile), contentType.TypeName));
                }
            }
            else if (command == Str(1452908836))
            {
                if (ContentTypePermissionController.CanEditContentType(contentType))
                {
                    contentType.IsVisible = true;
                    ContentServices.ContentTypeController.UpdateContentType(contentType, true);
                    SelectTypeNode(contentType.TypeId);
                    ShowSuccessMessage(string.Format(Localization.GetString(Str(1278955216), LocalResourceFile), contentType.TypeName));
                }
            }
            else if (command == Str(276295026))
            {
                if (ContentTypePermissionController.CanDeleteContentType(contentType))
                {
                    contentType.IsDeleted = true;
                    ContentServices.ContentTypeController.SetContentTypeDeleted(contentType, PortalSettings, UserId, true);
                    BindTree();
                    pnlDetails.Visible = false;
                    ShowSuccessMessage(string.Format(Localization.GetString(Str(1755994163), LocalResourceFile), contentType.TypeName));
                }
            }
            else if (command == Str(1834104589))
            {
                if (ContentTypePermissionController.CanDeleteContentType(contentType))
                {
                    SelectedTypeId = contentType.ParentId.ToString();
                    ContentServices.ContentTypeController.DeleteContentType(contentType, PortalSettings, UserId);
                    BindTree();
                    if (SelectedTypeId != Str(1230284518))
                    {
                        ctlPages.FindNodeByValue(SelectedTypeId).Selected = true;
                        ctlPages.FindNodeByValue(SelectedTypeId).ExpandParentNodes();
                        ShowTypeDetails(contentType.ParentId);
                    }
                    else
                    {
                        pnlDetails.Visible = false;
                    }
                    ShowSuccessMessage(string.Format(Localization.GetString(Str(704863518), LocalResourceFile), contentType.TypeName));
                }
            }
            else if (command == Str(1521895967))
            {
                if (ContentTypePermissionController.CanEditContentType(contentType))
                {
                    contentType.IsDeleted = false;
                    ContentServices.ContentTypeController.SetContentTypeDeleted(contentType, PortalSettings, UserId, false);
                    SelectTypeNode(contentType.TypeId);
                    ShowSuccessMessage(string.Format(Localization.GetString(Str(2028235609), LocalResourceFile), contentType.TypeName));
                }
            }
        }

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
            if (e.Node.Attributes[Str(1779129128)] != null)
            {
                bool.Parse(e.Node.Attributes[Str(1286582536)]);
            }
        }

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

        private void ShowTypeDetails(int typeId)
        {
            ctlIcon.ShowImages = true;
            ctlIcon.ShowTabs = false;
            ctlIcon.ShowUrls = false;
            ctlIcon.Required = false;
            ctlIcon.ShowLog = false;
            ctlIcon.ShowNewWindow = false;
            ctlIcon.ShowTrack = false;
            ctlIcon.FileFilter = Str(392514560);
            ctlIcon.Width = Str(1171480580);
            pnlBulk.Visible = false;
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

            List<ListItem> tabItems = CategoryAccess.GetPageTabItems(false, true, true, false, this, Localization.GetString(Str(937793208), LocalResourceFile));
            ddlListTab.DataSource = tabItems;
            ddlListTab.DataTextField = Str(1977215463);
            ddlListTab.DataValueField = Str(2078668060);
            ddlListTab.DataBind();
            if (contentType.ListTabId > 0)
            {
                ddlListTab.SelectedValue = contentType.ListTabId.ToString();
            }

            ddlDetailTab.DataSource = tabItems;
            ddlDetailTab.DataTextField = Str(956122525);
            ddlDetailTab.DataValueField = Str(498886276);
            ddlDetailTab.DataBind();
            if (contentType.DetailTabId > 0)
            {
                ddlDetailTab.SelectedValue = contentType.DetailTabId.ToString();
            }

            List<ContentTypeFieldDefInfo> listFields = new ContentTypeFieldDefController().GetTypeFieldsByTypePath(contentType.TypePath, 0, PortalId, cultureCode);
            ListFieldGrid.DataSource = listFields;
            ListFieldGrid.DataBind();
            List<ContentTypeFieldDefInfo> detailFields = new ContentTypeFieldDefController().GetTypeFieldsByTypePath(contentType.TypePath, 1, PortalId, cultureCode);
            DetailFieldGrid.DataSource = detailFields;
            DetailFieldGrid.DataBind();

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

            if (contentType.TemplateDirectory.Trim() == "")
            {
                contentType.TemplateDirectory = Str(2009300145);
            }
            BindTemplates(contentType.TemplateDirectory);
            if (ddlTemplateDirectory.Items.Contains(new ListItem(contentType.TemplateDirectory, contentType.TemplateDirectory)))
            {
                ddlTemplateDirectory.SelectedValue = contentType.TemplateDirectory;
            }
            SelectTemplates(contentType);

            string returnUrl = ModuleContext.EditUrl(Str(1543716300), typeId.ToString(), Str(2006885859));
            btnAddField.NavigateUrl = ModuleContext.EditUrl(Str(1874115858), typeId.ToString(), Str(75885057), new string[] { Str(115659453) + returnUrl });
            btnAddDField.NavigateUrl = ModuleContext.EditUrl(Str(1034485910), typeId.ToString(), Str(1520419601), new string[] { Str(842214671), Str(1621005774) + returnUrl });
            btnAddIField.NavigateUrl = ModuleContext.EditUrl(Str(573855563), typeId.ToString(), Str(2093066663), new string[] { Str(795997901), Str(1047743547) + returnUrl });
            ctlIcon.Url = contentType.IconFile;
        }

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

        private void BindTemplates(string templateDirectory)
        {
            string templatePath = Server.MapPath(Str(1808898426) + ControlPath + Str(1498459679) + TemplatesFolder + templateDirectory);

            BindTemplateList(ddlListTemplate, templatePath + Str(1590711554), templatePath + Str(1485985465), Str(2004372773),
                Str(1701330208) + Localization.GetString(Str(348723644), LocalResourceFile) + Str(2044982393));
            BindTemplateList(ddlUnauthorizedListTemplate, templatePath + Str(253518490), templatePath + Str(496786311), Str(1930004410),
                Str(1810411147) + Localization.GetString(Str(482957315), LocalResourceFile) + Str(491066383));
            BindTemplateList(ddlDetailTemplate, templatePath + Str(842665121), templatePath + Str(87087616), Str(656428955),
                Str(825338661) + Localization.GetString(Str(542378325), LocalResourceFile) + Str(1186020938));
            BindTemplateList(ddlUnauthorizedDetailTemplate, templatePath + Str(232021815), templatePath + Str(1231341391), Str(258357755),
                Str(164394779) + Localization.GetString(Str(765014069), LocalResourceFile) + Str(1700791955));
            BindTemplateList(ddlSpecialListTemplate, templatePath + Str(48249498), templatePath + Str(540037548), Str(1867180935),
                Str(203542080) + Localization.GetString(Str(208579820), LocalResourceFile) + Str(65517525));
        }

        private ContentTypeFieldDefInfo GetFieldDefinition(GridCommandEventArgs e)
        {
            return new ContentTypeFieldDefController().GetTypeFieldsByFieldDefinitionId(int.Parse(e.CommandArgument.ToString()), PortalId, PortalController.GetActivePortalLanguage(PortalId));
        }

        private bool CanEditFieldType(ContentTypeFieldDefInfo field)
        {
            if (field == null)
            {
                return false;
            }
            ContentTypeInfo contentType = ContentServices.ContentTypeController.GetContentType(field.TypeId, PortalId, PortalController.GetActivePortalLanguage(PortalId), false);
            return contentType != null && ContentTypePermissionController.CanEditContentType(contentType);
        }

        private void ListFieldGridItemCommand(object sender, GridCommandEventArgs e)
        {
            try
            {
                ContentTypeFieldDefInfo field = GetFieldDefinition(e);
                string command = e.CommandName.ToLower();
                if (command == Str(1386614568) && CanEditFieldType(field))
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

        private void ListFieldGridItemDataBound(object sender, GridItemEventArgs e)
        {
            if (e.Item.ItemType != GridItemType.AlternatingItem && e.Item.ItemType != GridItemType.Item)
            {
                return;
            }

            ContentTypeFieldDefInfo field = (ContentTypeFieldDefInfo)e.Item.DataItem;
            Label lblDisplayName = (Label)e.Item.FindControl(Str(173323903));
            Label lblFieldName = (Label)e.Item.FindControl(Str(1991346889));
            lblDisplayName.Text = CategoryAccess.TruncateWithEllipsis(field.DisplayName, 20);
            lblFieldName.Text = CategoryAccess.TruncateWithEllipsis(field.FieldName, 20);
            DnnImageButton btnDelete = (DnnImageButton)e.Item.FindControl(Str(1379321521));
            HyperLink lnkEdit = (HyperLink)e.Item.FindControl(Str(1241871790));

            if (field.TypeId.ToString() != ctlPages.SelectedValue)
            {
                lnkEdit.Visible = false;
                btnDelete.Visible = false;
                return;
            }

            lnkEdit.Visible = true;
            btnDelete.Visible = true;
            string returnUrl = ModuleContext.EditUrl(Str(747748403), field.TypeId.ToString(), Str(507705999));
            lnkEdit.NavigateUrl = ModuleContext.EditUrl(Str(115101956), field.FieldDefinitionID.ToString(), Str(1373071131), new string[] { Str(21959922), Str(638672591) + returnUrl });
            btnDelete.Attributes.Add(Str(1412425954), Str(508338038) + field.FieldName + Str(225885728));
            btnDelete.CommandArgument = field.FieldDefinitionID.ToString();
        }

        private void DetailFieldGridItemCommand(object sender, GridCommandEventArgs e)
        {
            try
            {
                ContentTypeFieldDefInfo field = GetFieldDefinition(e);
                string command = e.CommandName.ToLower();
                if (command == Str(2004785345) && CanEditFieldType(field))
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

        private void DetailFieldGridItemDataBound(object sender, GridItemEventArgs e)
        {
            if (e.Item.ItemType != GridItemType.AlternatingItem && e.Item.ItemType != GridItemType.Item)
            {
                return;
            }

            ContentTypeFieldDefInfo field = (ContentTypeFieldDefInfo)e.Item.DataItem;
            Label lblDisplayName = (Label)e.Item.FindControl(Str(654733259));
            Label lblFieldName = (Label)e.Item.FindControl(Str(1864277528));
            lblDisplayName.Text = CategoryAccess.TruncateWithEllipsis(field.DisplayName, 20);
            lblFieldName.Text = CategoryAccess.TruncateWithEllipsis(field.FieldName, 20);
            DnnImageButton btnDelete = (DnnImageButton)e.Item.FindControl(Str(421021317));
            HyperLink lnkEdit = (HyperLink)e.Item.FindControl(Str(1411372063));

            if (field.TypeId.ToString() != ctlPages.SelectedValue)
            {
                lnkEdit.Visible = false;
                btnDelete.Visible = false;
                return;
            }

            lnkEdit.Visible = true;
            btnDelete.Visible = true;
            btnDelete.CommandArgument = field.FieldDefinitionID.ToString();
            string returnUrl = ModuleContext.EditUrl(Str(1183961484), field.TypeId.ToString(), Str(2103991598));
            lnkEdit.NavigateUrl = ModuleContext.EditUrl(Str(1917585234), field.FieldDefinitionID.ToString(), Str(1853935464), new string[] { Str(1320786508), Str(268256913) + returnUrl });
            btnDelete.Attributes.Add(Str(2057040892), Str(680414197) + field.FieldName + Str(966233305));
        }

        private void ItemFieldGridItemCommand(object sender, GridCommandEventArgs e)
        {
            try
            {
                ContentTypeFieldDefInfo field = GetFieldDefinition(e);
                string command = e.CommandName.ToLower();
                if (command == Str(1969682189) && CanEditFieldType(field))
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

        private void ItemFieldGridItemDataBound(object sender, GridItemEventArgs e)
        {
            if (e.Item.ItemType != GridItemType.AlternatingItem && e.Item.ItemType != GridItemType.Item)
            {
                return;
            }

            ContentTypeFieldDefInfo field = (ContentTypeFieldDefInfo)e.Item.DataItem;
            Label lblDisplayName = (Label)e.Item.FindControl(Str(148090917));
            Label lblFieldName = (Label)e.Item.FindControl(Str(1584525419));
            lblDisplayName.Text = CategoryAccess.TruncateWithEllipsis(field.DisplayName, 20);
            lblFieldName.Text = CategoryAccess.TruncateWithEllipsis(field.FieldName, 20);
            DnnImageButton btnDelete = (DnnImageButton)e.Item.FindControl(Str(547348347));
            HyperLink lnkEdit = (HyperLink)e.Item.FindControl(Str(1966399084));

            if (field.TypeId.ToString() != ctlPages.SelectedValue)
            {
                lnkEdit.Visible = false;
                btnDelete.Visible = false;
                return;
            }

            lnkEdit.Visible = true;
            btnDelete.Visible = true;
            btnDelete.CommandArgument = field.FieldDefinitionID.ToString();
            string returnUrl = ModuleContext.EditUrl(Str(1599751177), field.TypeId.ToString(), Str(520418403));
            lnkEdit.NavigateUrl = ModuleContext.EditUrl(Str(1942214655), field.FieldDefinitionID.ToString(), Str(43251237), new string[] { Str(825892961), Str(908124943) + returnUrl });
            btnDelete.Attributes.Add(Str(110080401), Str(992890894) + field.FieldName + Str(143255799));
        }

        private void LocalizeContextMenu()
        {
            RadTreeViewContextMenu menu = ctlPages.ContextMenus[0];
            menu.Items[0].Text = LocalizeString(Str(1882692559));
            menu.Items[1].Text = LocalizeString(Str(861020909));
            menu.Items[2].Text = LocalizeString(Str(297010539));
            menu.Items[3].Text = LocalizeString(Str(726684724));
            menu.Items[4].Text = LocalizeString(Str(1610827247));
            menu.Items[5].Text = LocalizeString(Str(992699473));
            menu.Items[6].Text = LocalizeString(Str(1756680507));
            menu.Items[7].Text = LocalizeString(Str(1857466966));
            menu.Items[8].Text = LocalizeString(Str(491421946));
            menu.Items[9].Text = LocalizeString(Str(2130844031));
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

        protected void BindTree()
        {
            ctlPages.Nodes.Clear();
            string cultureCode = PortalController.GetActivePortalLanguage(PortalId);
            RadTreeNode rootNode = new RadTreeNode();
            RadTreeNode binNode = new RadTreeNode();
            binNode.Text = Localization.GetString(Str(1861529546), LocalResourceFile);
            binNode.ImageUrl = IconBin;
            binNode.Value = Str(998455995);
            binNode.Expanded = false;
            binNode.AllowEdit = false;
            binNode.EnableContextMenu = true;
            binNode.Attributes.Add(Str(333746847), Str(63243502));
            SetNodeAttributes(ref binNode, null);

            string rootTypeId = Str(464454762);
            if (Settings[Str(553428560)] != null)
            {
                rootTypeId = Convert.ToString(Settings[Str(953017395)]);
            }

            string message = "";
            if (!ValidateArchiveUrl(HttpContext.Current.Request.Url, ref FunctionLevel, ref message))
            {
                ShowErrorMessage(message);
                return;
            }

            if (rootTypeId == Str(757692695))
            {
                rootNode.Text = PortalSettings.PortalName;
                rootNode.ImageUrl = IconPortal;
                rootNode.Value = Null.NullInteger.ToString();
                rootNode.Expanded = true;
                rootNode.AllowEdit = false;
                rootNode.EnableContextMenu = true;
                rootNode.Attributes.Add(Str(791544157), Str(403687186));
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
                if (!ContentTypePermissionController.CanViewContentType(contentType))
                {
                    continue;
                }

                if (contentType.IsDeleted)
                {
                    ContentTypeInfo parentType = ContentServices.ContentTypeController.GetContentType(contentType.ParentId, PortalId, cultureCode, false);
                    if (contentType.ParentId != -1 && parentType.IsDeleted)
                    {
                        continue;
                    }
                    RadTreeNode deletedNode = new RadTreeNode();
                    deletedNode.Text = string.Format(Str(1582171406), contentType.TypeName, GetPermissionIcon(contentType));
                    deletedNode.Value = contentType.TypeId.ToString();
                    deletedNode.AllowEdit = true;
                    deletedNode.ImageUrl = GetTypeIcon(contentType);
                    deletedNode.Attributes.Add(Str(1322454641), Str(1477057323));
                    deletedNode.AllowDrag = false;
                    SetNodeAttributes(ref deletedNode, contentType);
                    binNode.Nodes.Add(deletedNode);
                    AddChildNodes(deletedNode, true);
                }
                else if (rootTypeId == Str(758071506))
                {
                    if (contentType.Level != 0)
                    {
                        continue;
                    }
                    RadTreeNode typeNode = new RadTreeNode();
                    typeNode.Text = string.Format(Str(406837826), contentType.TypeName, GetPermissionIcon(contentType));
                    typeNode.Value = contentType.TypeId.ToString();
                    typeNode.AllowEdit = true;
                    typeNode.ImageUrl = GetTypeIcon(contentType);
                    SetNodeAttributes(ref typeNode, contentType);
                    AddChildNodes(typeNode, false);
                    rootNode.Nodes.Add(typeNode);
                }
                else
                {
                    RadTreeNode typeNode = new RadTreeNode();
                    typeNode.Text = string.Format(Str(217651274), contentType.TypeName, GetPermissionIcon(contentType));
                    typeNode.Value = contentType.TypeId.ToString();
                    typeNode.AllowEdit = true;
                    typeNode.ImageUrl = GetTypeIcon(contentType);
                    SetNodeAttributes(ref typeNode, contentType);
                    AddChildNodes(typeNode, false);
                    rootNode.Nodes.Add(typeNode);
                }
            }

            ddlBaseType.Items.Add(new ListItem(Localization.GetString(Str(1779533648)), Str(683586265)));
            ctlPages.Nodes.Add(rootNode);
            ctlPages.Nodes.Add(binNode);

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
                childNode.Text = string.Format(Str(1370236887), childType.TypeName, GetPermissionIcon(childType));
                childNode.Value = childType.TypeId.ToString();
                childNode.AllowEdit = true;
                childNode.ImageUrl = GetTypeIcon(childType);
                if (deleted)
                {
                    childNode.Attributes.Add(Str(1731693954), Str(1583573195));
                }
                SetNodeAttributes(ref childNode, childType);
                if (childType.ChildTypeCount > 0)
                {
                    AddChildNodes(childNode, deleted);
                }
                parentNode.Nodes.Add(childNode);
            }
        }

        private string GetTypeIcon(ContentTypeInfo contentType)
        {
            if (contentType.IconFile != "")
            {
                if (contentType.IconFile.StartsWith(Str(2035020027)))
                {
                    return DotNetNuke.Services.FileSystem.FileManager.Instance.GetUrl(DotNetNuke.Services.FileSystem.FileManager.Instance.GetFile(Convert.ToInt32(contentType.IconFile.Substring(7))));
                }
                return contentType.IconFile.Replace(Str(1172695591), "");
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

        private string GetPermissionIcon(ContentTypeInfo contentType)
        {
            if (contentType.TypeId == 0)
            {
                return Str(418672590) + IconHome + Str(811824457);
            }
            if (ContentManagerModuleBase.IsSecuredContentType(contentType))
            {
                if (IsAdminContentType(contentType))
                {
                    return Str(944749940) + AdminOnlyIcon + Str(1372855582);
                }
                if (IsRegisteredUserContentType(contentType))
                {
                    return Str(831215141) + RegisteredUsersIcon + Str(174348333);
                }
                return Str(697053813) + SecuredIcon + Str(1502889705);
            }
            return Str(1108661280) + AllUsersIcon + Str(1645204116);
        }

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

            if (node.Attributes[Str(1503931484)] != null && bool.Parse(node.Attributes[Str(860920991)]))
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
            else if (node.Attributes[Str(1276810602)] != null && bool.Parse(node.Attributes[Str(859010971)]))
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
            else if (node.Attributes[Str(777376047)] != null && bool.Parse(node.Attributes[Str(1693437005)]))
            {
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
            else if (node.Attributes[Str(1057398687)] != null && bool.Parse(node.Attributes[Str(658952626)]))
            {
                canView = false;
                canEdit = false;
                canAdd = false;
                canPurge = true;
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

            node.Attributes.Add(Str(929675164), restricted.ToString());
            node.Attributes.Add(Str(1666389269), canView.ToString());
            node.Attributes.Add(Str(1909830544), canEdit.ToString());
            node.Attributes.Add(Str(329697073), canAdd.ToString());
            node.Attributes.Add(Str(1208706389), canPurge.ToString());
            node.Attributes.Add(Str(1504030407), canMoveUp.ToString());
            node.Attributes.Add(Str(1180838233), canMoveDown.ToString());
            node.Attributes.Add(Str(1192913351), canHide.ToString());
            node.Attributes.Add(Str(935109407), canShow.ToString());
            node.Attributes.Add(Str(1663317218), canRestore.ToString());
            node.Attributes.Add(Str(708568040), canDelete.ToString());
            node.AllowEdit = canEdit;
        }

        private void HidePanelsForNode(RadTreeNode node)
        {
            if ((node.Attributes[Str(1891997268)] != null && bool.Parse(node.Attributes[Str(1051431768)]))
                || (node.Attributes[Str(885117593)] != null && bool.Parse(node.Attributes[Str(1658374321)])))
            {
                pnlDetails.Visible = false;
                pnlBulk.Visible = false;
            }
        }

        private void MoveNode(RadTreeViewDropPosition dropPosition, RadTreeNode sourceNode, RadTreeNode destNode)
        {
            string cultureCode = PortalController.GetActivePortalLanguage(PortalId);
            ContentTypeInfo sourceType = ContentServices.ContentTypeController.GetContentType(int.Parse(sourceNode.Value), PortalId, cultureCode, false);
            ContentTypeInfo destType = ContentServices.ContentTypeController.GetContentType(int.Parse(destNode.Value), PortalId, cultureCode, false);

            switch (dropPosition)
            {
                case RadTreeViewDropPosition.Over:
                    if (!sourceNode.IsAncestorOf(destNode) && MoveUnderParent(sourceType, destType))
                    {
                        sourceNode.Owner.Nodes.Remove(sourceNode);
                        destNode.Nodes.Add(sourceNode);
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

        private void ShiftLevels(IEnumerable<ContentTypeInfo> contentTypes, int levelDelta)
        {
            foreach (ContentTypeInfo contentType in contentTypes)
            {
                contentType.Level = contentType.Level + levelDelta;
                SaveTypeOrder(contentType, true);
            }
        }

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

        private void ShiftSortOrders(List<ContentTypeInfo> contentTypes, int startIndex, int endIndex, int delta)
        {
            for (int i = startIndex; i <= endIndex; i++)
            {
                ContentTypeInfo contentType = contentTypes[i];
                contentType.SortOrder += delta;
                SaveTypeOrder(contentType, false);
            }
        }

        private void SaveTypeOrder(ContentTypeInfo contentType, bool updatePath)
        {
            if (updatePath)
            {
                contentType.TypePath = ContentServices.ContentTypeController.BuildTypePath(contentType, contentType.CultureCode);
            }
            DataProvider.Instance().UpdateContentTypeOrder(contentType.TypeId, contentType.SortOrder, contentType.Level, contentType.ParentId, UserController.GetCurrentUserInfo().UserID);
            Cms.Auditing.AuditLogger.LogContentTypeEvent(Str(339398916), contentType, PortalController.GetCurrentPortalSettings(), UserController.GetCurrentUserInfo().UserID);
        }

        private static List<ContentTypeInfo> GetSiblingTypes(ContentTypeInfo contentType)
        {
            return ContentServices.ContentTypeController.GetContentTypeCollection(contentType.PortalID, contentType.CultureCode).ForCulture(contentType.CultureCode, true).GetChildTypes(contentType.ParentId);
        }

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

            contentType.SortOrder = -1;
            contentType.ParentId = parentType == null ? Null.NullInteger : parentType.TypeId;
            contentType.Level = parentType == null ? 0 : parentType.Level + 1;
            ContentServices.ContentTypeController.UpdateContentType(contentType, true);
            SaveTypeOrder(contentType, true);
            ShowSuccessMessage(string.Format(Localization.GetString(Str(1553310464), LocalResourceFile), contentType.TypeName));
            return true;
        }

        private bool MoveBeside(ContentTypeInfo contentType, ContentTypeInfo targetType, MoveOptions.DropPlacement placement)
        {
            if (!IsNameAvailable(contentType, ContentServices.ContentTypeController.BuildTypePath(targetType == null ? Null.NullInteger : targetType.TypeId, PortalId, contentType.CultureCode, contentType.TypeName)))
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
            ShowSuccessMessage(string.Format(Localization.GetString(Str(1960426402), LocalResourceFile), contentType.TypeName));
            return true;
        }
    }
}
