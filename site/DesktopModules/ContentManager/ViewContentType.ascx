<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.ViewContentType" %>
<%@ Register TagPrefix="dnn" TagName="Label" Src="~/controls/LabelControl.ascx" %>
<%@ Register TagPrefix="dnn" TagName="Url" Src="~/controls/UrlControl.ascx" %>
<%@ Register TagPrefix="dnn" Assembly="DotNetNuke" Namespace="DotNetNuke.Web.UI.WebControls" %>
<%@ Register TagPrefix="telerik" Assembly="Telerik.Web.UI" Namespace="Telerik.Web.UI" %>
<%@ Register TagPrefix="cm" Assembly="GalvaRio.ContentManager" Namespace="GalvaRio.ContentManager.Controls" %>
<dnn:DnnScriptBlock ID="RadScriptBlock1" runat="server" />
<div class="dnnForm cmTypes">
    <ul class="cmToolbar">
        <li><asp:HyperLink ID="btnManageArchives" runat="server" Text="Content" /></li>
        <li><asp:HyperLink ID="btnManageCategories" runat="server" Text="Categories" /></li>
        <li><asp:HyperLink ID="btnManageTypes" runat="server" Text="Content types" /></li>
        <li><asp:HyperLink ID="btnManageTemplates" runat="server" Text="Templates" /></li>
        <li><asp:HyperLink ID="btnManageOptions" runat="server" Text="Options" /></li>
        <li><asp:HyperLink ID="btnSyncronizeCulture" runat="server" Text="Languages" /></li>
        <li><asp:HyperLink ID="btnManageLicence" runat="server" Text="Licence" /></li>
    </ul>
    <div class="cmTypeTree">
        <dnn:DnnTreeView ID="ctlPages" runat="server">
            <ContextMenus>
                <dnn:DnnTreeViewContextMenu ID="ctlContext" runat="server">
                    <Items>
                        <telerik:RadMenuItem Text="View" Value="view" />
                        <telerik:RadMenuItem Text="Edit" Value="edit" />
                        <telerik:RadMenuItem Text="Delete" Value="delete" />
                        <telerik:RadMenuItem Text="Move up" Value="moveup" />
                        <telerik:RadMenuItem Text="Move down" Value="movedown" />
                        <telerik:RadMenuItem Text="Add" Value="add" />
                        <telerik:RadMenuItem Text="Hide" Value="hide" />
                        <telerik:RadMenuItem Text="Show" Value="show" />
                        <telerik:RadMenuItem Text="Restore" Value="restore" />
                        <telerik:RadMenuItem Text="Purge" Value="purge" />
                    </Items>
                </dnn:DnnTreeViewContextMenu>
            </ContextMenus>
        </dnn:DnnTreeView>
    </div>
    <div id="pnlDetails" runat="server" class="cmTypeDetails" visible="false">
        <input type="hidden" id="ContentTypeId" runat="server" />
        <fieldset>
            <div class="dnnFormItem"><dnn:Label ID="lblName" runat="server" ControlName="txtName" Text="Name" />
                <asp:TextBox ID="txtName" runat="server" MaxLength="100" />
                <asp:RequiredFieldValidator ID="valName" runat="server" ControlToValidate="txtName" ValidationGroup="TypeDetails" Display="Dynamic" Text="*" /></div>
            <div class="dnnFormItem"><dnn:Label ID="lblDescription" runat="server" ControlName="txtDescription" Text="Description" />
                <asp:TextBox ID="txtDescription" runat="server" TextMode="MultiLine" Rows="3" /></div>
            <div class="dnnFormItem"><dnn:Label ID="lblIcon" runat="server" ControlName="ctlIcon" Text="Icon" />
                <dnn:Url ID="ctlIcon" runat="server" /></div>
        </fieldset>
        <h3>List fields</h3>
        <dnn:DnnGrid ID="ListFieldGrid" runat="server" AutoGenerateColumns="false">
            <MasterTableView DataKeyNames="FieldDefinitionID">
                <Columns>
                    <telerik:GridTemplateColumn UniqueName="Field">
                        <ItemTemplate>
                            <asp:Label ID="lblDisplayName" runat="server" CssClass="cmFieldDisplayName" />
                            <asp:Label ID="lblFieldName" runat="server" CssClass="cmFieldName" />
                            <asp:HyperLink ID="lnkEdit" runat="server" Text="Edit" />
                            <dnn:DnnImageButton ID="btnDelete" runat="server" CommandName="Delete" IconKey="Delete" AlternateText="Delete" />
                        </ItemTemplate>
                    </telerik:GridTemplateColumn>
                </Columns>
            </MasterTableView>
        </dnn:DnnGrid>
        <asp:HyperLink ID="btnAddField" runat="server" Text="Add a list field" />
        <h3>Detail fields</h3>
        <dnn:DnnGrid ID="DetailFieldGrid" runat="server" AutoGenerateColumns="false">
            <MasterTableView DataKeyNames="FieldDefinitionID">
                <Columns>
                    <telerik:GridTemplateColumn UniqueName="Field">
                        <ItemTemplate>
                            <asp:Label ID="lblDisplayName" runat="server" CssClass="cmFieldDisplayName" />
                            <asp:Label ID="lblFieldName" runat="server" CssClass="cmFieldName" />
                            <asp:HyperLink ID="lnkEdit" runat="server" Text="Edit" />
                            <dnn:DnnImageButton ID="btnDelete" runat="server" CommandName="Delete" IconKey="Delete" AlternateText="Delete" />
                        </ItemTemplate>
                    </telerik:GridTemplateColumn>
                </Columns>
            </MasterTableView>
        </dnn:DnnGrid>
        <asp:HyperLink ID="btnAddDField" runat="server" Text="Add a detail field" />
        <div id="divItemFileds" runat="server">
            <h3>Item fields</h3>
            <dnn:DnnGrid ID="ItemFieldGrid" runat="server" AutoGenerateColumns="false">
                <MasterTableView DataKeyNames="FieldDefinitionID">
                    <Columns>
                        <telerik:GridTemplateColumn UniqueName="Field">
                            <ItemTemplate>
                                <asp:Label ID="lblDisplayName" runat="server" CssClass="cmFieldDisplayName" />
                                <asp:Label ID="lblFieldName" runat="server" CssClass="cmFieldName" />
                                <asp:HyperLink ID="lnkEdit" runat="server" Text="Edit" />
                                <dnn:DnnImageButton ID="btnDelete" runat="server" CommandName="Delete" IconKey="Delete" AlternateText="Delete" />
                            </ItemTemplate>
                        </telerik:GridTemplateColumn>
                    </Columns>
                </MasterTableView>
            </dnn:DnnGrid>
            <asp:HyperLink ID="btnAddIField" runat="server" Text="Add an item field" />
        </div>
        <div id="PermissionsSection" runat="server">
            <h3>Permissions</h3>
            <cm:TypePermissionsGrid ID="dgPermissions" runat="server" />
        </div>
        <div id="TemplateSection" runat="server">
            <h3>Templates</h3>
            <div class="dnnFormItem"><dnn:Label ID="lblTemplateDirectory" runat="server" ControlName="ddlTemplateDirectory" Text="Template directory" />
                <asp:DropDownList ID="ddlTemplateDirectory" runat="server" AutoPostBack="true" /></div>
            <div class="dnnFormItem"><dnn:Label ID="lblListTab" runat="server" ControlName="ddlListTab" Text="List page" />
                <asp:DropDownList ID="ddlListTab" runat="server" /></div>
            <div class="dnnFormItem"><dnn:Label ID="lblListTemplate" runat="server" ControlName="ddlListTemplate" Text="List template" />
                <asp:DropDownList ID="ddlListTemplate" runat="server" /></div>
            <div class="dnnFormItem"><dnn:Label ID="lblUnauthorizedListTemplate" runat="server" ControlName="ddlUnauthorizedListTemplate" Text="Unauthorized list template" />
                <asp:DropDownList ID="ddlUnauthorizedListTemplate" runat="server" /></div>
            <div class="dnnFormItem"><dnn:Label ID="lblDetailTab" runat="server" ControlName="ddlDetailTab" Text="Detail page" />
                <asp:DropDownList ID="ddlDetailTab" runat="server" /></div>
            <div class="dnnFormItem"><dnn:Label ID="lblDetailTemplate" runat="server" ControlName="ddlDetailTemplate" Text="Detail template" />
                <asp:DropDownList ID="ddlDetailTemplate" runat="server" /></div>
            <div class="dnnFormItem"><dnn:Label ID="lblUnauthorizedDetailTemplate" runat="server" ControlName="ddlUnauthorizedDetailTemplate" Text="Unauthorized detail template" />
                <asp:DropDownList ID="ddlUnauthorizedDetailTemplate" runat="server" /></div>
            <div class="dnnFormItem"><dnn:Label ID="lblSpecialListTemplate" runat="server" ControlName="ddlSpecialListTemplate" Text="Special list template" />
                <asp:DropDownList ID="ddlSpecialListTemplate" runat="server" /></div>
        </div>
        <ul class="dnnActions">
            <li><asp:LinkButton ID="cmdUpdate" runat="server" CssClass="dnnPrimaryAction" Text="Update" ValidationGroup="TypeDetails" /></li>
        </ul>
    </div>
    <div id="pnlBulk" runat="server" class="cmTypeBulk" visible="false">
        <div class="dnnFormItem"><dnn:Label ID="lblBaseType" runat="server" ControlName="ddlBaseType" Text="Base type" />
            <asp:DropDownList ID="ddlBaseType" runat="server" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblTypeName" runat="server" ControlName="txtTypeName" Text="Type name" />
            <asp:TextBox ID="txtTypeName" runat="server" MaxLength="100" /></div>
        <ul class="dnnActions">
            <li><asp:LinkButton ID="btnBulkCreate" runat="server" CssClass="dnnPrimaryAction" Text="Create" /></li>
            <li><asp:HyperLink ID="hlCancel" runat="server" CssClass="dnnSecondaryAction" Text="Cancel" /></li>
        </ul>
    </div>
</div>
