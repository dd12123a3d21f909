<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.EditCategories" %>
<%@ Register TagPrefix="dnn" Assembly="DotNetNuke" Namespace="DotNetNuke.Web.UI.WebControls" %>
<%@ Register TagPrefix="telerik" Assembly="Telerik.Web.UI" Namespace="Telerik.Web.UI" %>
<%@ Register TagPrefix="cm" Assembly="GalvaRio.ContentManager" Namespace="GalvaRio.ContentManager.Controls" %>
<%@ Register TagPrefix="dnn" TagName="Label" Src="~/controls/LabelControl.ascx" %>
<%@ Register TagPrefix="dnn" TagName="URL" Src="~/controls/UrlControl.ascx" %>
<dnn:DnnScriptBlock ID="RadScriptBlock1" runat="server" />
<div id="adminPanel" runat="server" class="cmAdminLinks">
    <asp:HyperLink ID="btnManageArchives" runat="server" Text="Contents" />
    <asp:HyperLink ID="btnManageCategories" runat="server" Text="Categories" />
    <asp:HyperLink ID="btnManageTypes" runat="server" Text="Content types" />
    <asp:HyperLink ID="btnManageTemplates" runat="server" Text="Templates" />
    <asp:HyperLink ID="btnManageOptions" runat="server" Text="Options" />
    <asp:HyperLink ID="btnSyncronizeCulture" runat="server" Text="Languages" />
    <asp:HyperLink ID="btnManageLicence" runat="server" Text="Licence" />
</div>
<div class="cmTree">
    <asp:LinkButton ID="cmdExpandTree" runat="server" CommandName="expandTree" CausesValidation="false" />
    <dnn:DnnTreeView ID="ctlPages" runat="server">
        <ContextMenus>
            <dnn:DnnTreeViewContextMenu>
                <Items>
                    <telerik:RadMenuItem Value="view" />
                    <telerik:RadMenuItem Value="edit" />
                    <telerik:RadMenuItem Value="delete" />
                    <telerik:RadMenuItem Value="moveup" />
                    <telerik:RadMenuItem Value="movedown" />
                    <telerik:RadMenuItem Value="add" />
                    <telerik:RadMenuItem Value="hide" />
                    <telerik:RadMenuItem Value="show" />
                    <telerik:RadMenuItem Value="restore" />
                    <telerik:RadMenuItem Value="purge" />
                </Items>
            </dnn:DnnTreeViewContextMenu>
        </ContextMenus>
    </dnn:DnnTreeView>
    <asp:Label ID="lblLegend" runat="server" CssClass="NormalBold" Text="Legend" />
    <img id="Img2" runat="server" alt="" src="Images/allusers.png" /><asp:Literal ID="lblEveryone" runat="server" />
    <img id="Img3" runat="server" alt="" src="Images/registeredusers.png" /><asp:Literal ID="lblRegistered" runat="server" />
    <img id="Img4" runat="server" alt="" src="Images/secured.png" /><asp:Literal ID="lblSecure" runat="server" />
    <img id="Img5" runat="server" alt="" src="Images/adminonly.png" /><asp:Literal ID="lblAdminOnly" runat="server" />
    <img id="Img6" runat="server" alt="" src="Images/hidden.png" /><asp:Literal ID="lblHidden" runat="server" />
    <img id="Img8" runat="server" alt="" src="Images/bin.png" /><asp:Literal ID="lblBin" runat="server" />
</div>
<div id="pnlDetails" runat="server" visible="false" class="dnnForm cmCategoryDetails">
        <div class="dnnFormItem"><dnn:Label ID="lblName" runat="server" Text="Name" /><asp:TextBox ID="txtName" runat="server" /><asp:RequiredFieldValidator ID="rfvName" runat="server" ControlToValidate="txtName" Display="Dynamic" EnableClientScript="false" ValidationGroup="Category" CssClass="dnnFormMessage dnnFormError" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblVisible" runat="server" Text="Visible" /><asp:CheckBox ID="chkVisible" runat="server" /></div>
    <div id="divSharepoint" runat="server" visible="false">
        <div class="dnnFormItem"><dnn:Label ID="lblSPSite" runat="server" Text="SharePoint site" /><asp:TextBox ID="txtSPSite" runat="server" ReadOnly="true" /><asp:LinkButton ID="cmdGetSubSite" runat="server" Text="Choose" CausesValidation="false" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblCmdRefreshLibrariesAndFolders" runat="server" Text="Libraries and folders" /><asp:LinkButton ID="cmdRefreshLibrariesAndFolders" runat="server" Text="Refresh" CausesValidation="false" /></div>
    </div>
    <div id="PermissionsSection" runat="server">
        <cm:CategoryPermissionsGrid ID="dgPermissions" runat="server" />
        <div class="dnnFormItem"><dnn:Label ID="lblApplyToDecendants" runat="server" Text="Apply to descendants" /><asp:CheckBox ID="cbDecendants" runat="server" /></div>
    </div>
    <div id="divSEOSettings" runat="server">
        <div class="dnnFormItem"><dnn:Label ID="lblParentTab" runat="server" Text="Menu parent page" /><dnn:DnnComboBox ID="cboParentTab" runat="server" DataTextField="Text" DataValueField="Value" /></div>
        <div id="insertPositionRow" runat="server">
        <div class="dnnFormItem"><dnn:Label ID="lblInsertPosition" runat="server" Text="Insert position" /><asp:RadioButtonList ID="rbInsertPosition" runat="server" RepeatDirection="Horizontal" /><dnn:DnnComboBox ID="cboPositionTab" runat="server" DataTextField="Text" DataValueField="Value" /></div>
        </div>
        <div class="dnnFormItem"><dnn:Label ID="lblSitemapPriority" runat="server" Text="Sitemap priority" /><asp:TextBox ID="txtSitemapPriority" runat="server" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblCategorySEOPath" runat="server" Text="SEO path" /><asp:TextBox ID="txtCategorySEOPath" runat="server" /><asp:RequiredFieldValidator ID="rfvCategorySEOPath" runat="server" ControlToValidate="txtCategorySEOPath" Display="Dynamic" EnableClientScript="false" ValidationGroup="Category" CssClass="dnnFormMessage dnnFormError" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblTitle" runat="server" Text="Title" /><asp:TextBox ID="txtTitle" runat="server" /><asp:RequiredFieldValidator ID="rfvTitle" runat="server" ControlToValidate="txtTitle" Display="Dynamic" EnableClientScript="false" ValidationGroup="Category" CssClass="dnnFormMessage dnnFormError" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblArchiveTitle" runat="server" Text="Article title" /><asp:TextBox ID="txtArchiveTitle" runat="server" /><asp:RequiredFieldValidator ID="rfvArchiveTitle" runat="server" ControlToValidate="txtArchiveTitle" Display="Dynamic" EnableClientScript="false" ValidationGroup="Category" CssClass="dnnFormMessage dnnFormError" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblCategorySEOLink" runat="server" Text="Category link pattern" /><asp:TextBox ID="txtCategorySEOLink" runat="server" /><asp:RequiredFieldValidator ID="rfvCategorySEOLink" runat="server" ControlToValidate="txtCategorySEOLink" Display="Dynamic" EnableClientScript="false" ValidationGroup="Category" CssClass="dnnFormMessage dnnFormError" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblRegenerateCategoryLinks" runat="server" Text="Category links" /><asp:LinkButton ID="cmdGenerateCategoryLinks" runat="server" Text="Regenerate" CausesValidation="false" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblArchiveSEOLink" runat="server" Text="Article link pattern" /><asp:TextBox ID="txtArchiveSEOLink" runat="server" /><asp:RequiredFieldValidator ID="rfvArchiveSEOLink" runat="server" ControlToValidate="txtArchiveSEOLink" Display="Dynamic" EnableClientScript="false" ValidationGroup="Category" CssClass="dnnFormMessage dnnFormError" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblRegenerateArchiveLinks" runat="server" Text="Article links" /><asp:LinkButton ID="cmdGenerateArchiveLinks" runat="server" Text="Regenerate" CausesValidation="false" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblDescription" runat="server" Text="Description" /><asp:TextBox ID="txtDescription" runat="server" TextMode="MultiLine" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblKeywords" runat="server" Text="Keywords" /><asp:TextBox ID="txtKeywords" runat="server" /></div>
    </div>
    <div id="divTypeSettings" runat="server">
        <div class="dnnFormItem"><dnn:Label ID="lblContentType" runat="server" Text="Content type" /><asp:DropDownList ID="ddlContentType" runat="server" AutoPostBack="true" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblListTabId" runat="server" Text="List page" /><asp:DropDownList ID="ddlListTab" runat="server" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblListTemplate" runat="server" Text="List template" /><asp:DropDownList ID="ddlListTemplate" runat="server" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblUnauthorizedListTemplate" runat="server" Text="Unauthorized list template" /><asp:DropDownList ID="ddlUnauthorizedListTemplate" runat="server" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblDetailTabId" runat="server" Text="Detail page" /><asp:DropDownList ID="ddlDetailTab" runat="server" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblDetailTemplate" runat="server" Text="Detail template" /><asp:DropDownList ID="ddlDetailTemplate" runat="server" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblUnauthorizedDetailTemplate" runat="server" Text="Unauthorized detail template" /><asp:DropDownList ID="ddlUnauthorizedDetailTemplate" runat="server" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblSpecialListTemplate" runat="server" Text="Special list template" /><asp:DropDownList ID="ddlSpecialListTemplate" runat="server" /></div>
    </div>
        <div class="dnnFormItem"><dnn:Label ID="lblIconLarge" runat="server" Text="Large icon" /><dnn:URL ID="ctlIconLarge" runat="server" ShowNone="true" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblIconSmall" runat="server" Text="Small icon" /><dnn:URL ID="ctlIcon" runat="server" ShowNone="true" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblUrl" runat="server" Text="Redirect to" /><dnn:URL ID="ctlURL" runat="server" ShowNone="true" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblPermanentRedirect" runat="server" Text="Permanent redirect" /><asp:CheckBox ID="chkPermanentRedirect" runat="server" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblUsersComments" runat="server" Text="Users' comments" /><asp:RadioButtonList ID="rdoUsersComments" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="AllowComment" Text="After approval" /><asp:ListItem Value="DirectAllowComment" Text="Yes" /><asp:ListItem Value="NotAllowComment" Text="No" /></asp:RadioButtonList><asp:CheckBox ID="chkEmailNotification" runat="server" Text="E-mail notification" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblAnonymousComments" runat="server" Text="Anonymous comments" /><asp:RadioButtonList ID="rdoAnonymousComments" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="AllowComment" Text="After approval" /><asp:ListItem Value="DirectAllowComment" Text="Yes" /><asp:ListItem Value="NotAllowComment" Text="No" /></asp:RadioButtonList></div>
        <div class="dnnFormItem"><dnn:Label ID="lblSyndicated" runat="server" Text="Syndicated" /><asp:CheckBox ID="chkSyndicated" runat="server" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblSyndicateIndependant" runat="server" Text="Syndicate independently" /><asp:CheckBox ID="chkSyndicateIndependant" runat="server" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblSyndicationEmail" runat="server" Text="Syndication e-mail" /><asp:TextBox ID="txtSyndicationEmail" runat="server" /></div>
    <ul class="dnnActions">
        <li><asp:LinkButton ID="cmdUpdate" runat="server" CssClass="dnnPrimaryAction" Text="Update" ValidationGroup="Category" /></li>
        <li><asp:HyperLink ID="hlCancel" runat="server" CssClass="dnnSecondaryAction" Text="Cancel" /></li>
    </ul>
</div>
<div id="pnlBulk" runat="server" visible="false" class="dnnForm cmBulk">
        <div class="dnnFormItem"><dnn:Label ID="lblBaseType" runat="server" Text="Content type" /><asp:DropDownList ID="ddlBaseType" runat="server" /></div>
    <asp:Literal ID="lblBulkIntro" runat="server" />
        <div class="dnnFormItem"><dnn:Label ID="bulkPagesLabel" runat="server" Text="Categories" /><asp:TextBox ID="txtBulk" runat="server" TextMode="MultiLine" /></div>
    <asp:LinkButton ID="btnBulkCreate" runat="server" CssClass="dnnPrimaryAction" CausesValidation="false" />
</div>
