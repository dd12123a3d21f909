<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.ViewCategories" %>
<%@ Register TagPrefix="dnn" Assembly="DotNetNuke" Namespace="DotNetNuke.Web.UI.WebControls" %>
<%@ Register TagPrefix="telerik" Assembly="Telerik.Web.UI" Namespace="Telerik.Web.UI" %>
<%@ Register TagPrefix="cm" Assembly="GalvaRio.ContentManager" Namespace="GalvaRio.ContentManager.Controls" %>
<%@ Register TagPrefix="cm" TagName="AdvanceSearch" Src="~/DesktopModules/ContentManager/Controls/AdvanceSearch.ascx" %>
<%@ Register TagPrefix="cm" TagName="SortPanel" Src="~/DesktopModules/ContentManager/Controls/SortPanel.ascx" %>
<%@ Register TagPrefix="cm" TagName="BatchOperation" Src="~/DesktopModules/ContentManager/Controls/BatchOperation.ascx" %>
<dnn:DnnScriptBlock ID="RadScriptBlock1" runat="server">
<script type="text/javascript">
    var cmCopyArchiveUrl = '<%= HttpUtility.JavaScriptStringEncode(CopyArchiveUrl) %>', cmMoveArchiveUrl = '<%= HttpUtility.JavaScriptStringEncode(MoveArchiveUrl) %>', cmArcIdDictionary = '<%= arcIdDictionary.ClientID %>';
</script>
</dnn:DnnScriptBlock>
<div id="adminPanel" runat="server" class="cmAdminLinks">
    <asp:HyperLink ID="btnManageArchives" runat="server" Text="Contents" />
    <asp:HyperLink ID="btnManageCategories" runat="server" Text="Categories" />
    <asp:HyperLink ID="btnManageTypes" runat="server" Text="Content types" Visible="false" />
    <asp:HyperLink ID="btnManageTemplates" runat="server" Text="Templates" Visible="false" />
    <asp:HyperLink ID="btnManageOptions" runat="server" Text="Options" Visible="false" />
    <asp:HyperLink ID="btnSyncronizeCulture" runat="server" Text="Languages" Visible="false" />
    <asp:HyperLink ID="btnManageLicence" runat="server" Text="Licence" Visible="false" />
</div>
<div class="cmTree">
    <asp:LinkButton ID="cmdExpandTree" runat="server" CommandName="showall" />
    <dnn:DnnTreeView ID="ctlPages" runat="server">
        <ContextMenus>
            <dnn:DnnTreeViewContextMenu ID="ctlContext" runat="server">
                <Items>
                    <telerik:RadMenuItem Text="Edit" Value="edit" />
                    <telerik:RadMenuItem Text="Show all content" Value="showall" />
                    <telerik:RadMenuItem Text="Move to recycle bin" Value="movetoarchive" />
                    <telerik:RadMenuItem Text="Move up" Value="moveup" />
                    <telerik:RadMenuItem Text="Move down" Value="movedown" />
                    <telerik:RadMenuItem Text="Hide" Value="changeview" />
                    <telerik:RadMenuItem Text="Show" Value="toggleonmenu" />
                    <telerik:RadMenuItem Text="Delete" Value="remove" />
                    <telerik:RadMenuItem Text="Delete in all languages" Value="removealllanguages" />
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
    <img id="Img9" runat="server" alt="" src="Images/deletedfiles.png" /><asp:Literal ID="lblDeletedFiles" runat="server" />
</div>
<div id="pnlContent" runat="server" visible="false" class="cmContent">
    <asp:Panel ID="SearchControlPanel" runat="server">
        <div id="divMenu" runat="server">
            <div id="BodyPanel" runat="server">
                <asp:Panel ID="AdvanceSearchPanel" runat="server"><cm:AdvanceSearch ID="searchModule" runat="server" /></asp:Panel>
                <asp:Panel ID="fysSortPanel" runat="server"><cm:SortPanel ID="sortModule" runat="server" /></asp:Panel>
                <asp:Panel ID="fysBatchPanel" runat="server"><cm:BatchOperation ID="batchModule" runat="server" /></asp:Panel>
            </div>
        </div>
    </asp:Panel>
    <asp:HiddenField ID="arcIdDictionary" runat="server" />
    <div class="cmContentActions">
        <asp:HyperLink ID="addArchiveLink" runat="server" Text="Add" />
        <asp:LinkButton ID="uploadArchive" runat="server" Text="Upload" Visible="false" />
        <asp:LinkButton ID="removeArchiveLink" runat="server" Text="Recycle" />
        <asp:LinkButton ID="restoreArchiveLink" runat="server" Text="Restore" Visible="false" />
        <asp:LinkButton ID="delArchiveLink" runat="server" Text="Delete" Visible="false" />
        <asp:LinkButton ID="allSelArchiveLink" runat="server" Text="Select all" OnClientClick="return false;" />
        <asp:LinkButton ID="invertSelArchiveLink" runat="server" Text="Invert selection" OnClientClick="return false;" />
        <asp:HyperLink ID="moveArchiveLink" runat="server" Text="Move" Visible="false" />
        <asp:HyperLink ID="copyArchiveLink" runat="server" Text="Copy" Visible="false" />
        <asp:LinkButton ID="remoteRecycleBinLink" runat="server" Text="Recycle bin" Visible="false" />
    </div>
    <dnn:DnnGrid ID="contentGrid" runat="server" AutoGenerateColumns="false">
        <MasterTableView DataKeyNames="ArcId">
            <Columns>
                <telerik:GridTemplateColumn UniqueName="Id" HeaderText="#">
                    <ItemTemplate>
                        <asp:Label ID="lblContentId" runat="server" Text='<%# Eval("ArcId") %>' />
                    </ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridTemplateColumn UniqueName="Select">
                    <ItemTemplate>
                        <dnn:DnnCheckBox ID="chkSelection" runat="server" />
                    </ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridTemplateColumn UniqueName="Title" HeaderText="Title">
                    <ItemTemplate>
                        <asp:Label ID="lblTitle" runat="server" />
                        <asp:Label ID="lblCategories" runat="server" CssClass="cmProperty" />
                        <asp:Label ID="ctlManageSubType" runat="server" Visible="false" Text='<%# Eval("PermaLink") %>' />
                    </ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridTemplateColumn UniqueName="Category" HeaderText="Category">
                    <ItemTemplate><asp:Label ID="lblCategoryName" runat="server" /></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridTemplateColumn UniqueName="Created" HeaderText="Created">
                    <ItemTemplate><asp:Label ID="lblCreatedDate" runat="server" /></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridTemplateColumn UniqueName="Actions">
                    <ItemTemplate>
                        <asp:HyperLink ID="lnkHistory" runat="server" Text="Edit" />
                        <asp:HyperLink ID="hplCategoryInfo" runat="server" Text="View" NavigateUrl='<%# Eval("PermaLink") %>' />
                        <dnn:DnnImageButton ID="lnkEdit" runat="server" CommandName="Download" CommandArgument='<%# Eval("ArcId") %>' AlternateText="Download" />
                        <dnn:DnnImageButton ID="lnkRecycle" runat="server" CommandName="DeleteByList" CommandArgument='<%# Eval("ArcId") %>' AlternateText="Recycle" />
                        <dnn:DnnImageButton ID="lnkMove" runat="server" CommandName="DeleteByList" CommandArgument='<%# Eval("ArcId") %>' AlternateText="Remove" />
                        <dnn:DnnImageButton ID="lnkRestore" runat="server" CommandName="RestoreByList" CommandArgument='<%# Eval("ArcId") %>' AlternateText="Restore" />
                    </ItemTemplate>
                </telerik:GridTemplateColumn>
            </Columns>
        </MasterTableView>
    </dnn:DnnGrid>
    <cm:CMSPagingControl ID="ctlPagingControl" runat="server" />
</div>
