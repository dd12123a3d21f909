<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.LicenceManage" %>
<%@ Register TagPrefix="dnn" TagName="Label" Src="~/controls/LabelControl.ascx" %>
<div class="cmLicence">
  <div class="cmActions">
    <asp:HyperLink ID="btnManageArchives" runat="server" Text="Articles" />
    <asp:HyperLink ID="btnManageCategories" runat="server" Text="Categories" />
    <asp:HyperLink ID="btnManageTypes" runat="server" Text="Types" />
    <asp:HyperLink ID="btnManageTemplates" runat="server" Text="Templates" />
    <asp:HyperLink ID="btnManageOptions" runat="server" Text="Options" />
    <asp:HyperLink ID="btnSyncronizeCulture" runat="server" Text="Culture" />
    <asp:HyperLink ID="btnManageLicence" runat="server" Text="Licence" />
  </div>
  <h2><dnn:Label ID="lblLicenceDetails" runat="server" Text="Licence details" /></h2>
  <table class="cmLicenceDetails">
    <tr><th><dnn:Label ID="lblStatusHdr" runat="server" Text="Status" ControlName="lblStatus" /></th><td><asp:Label ID="lblStatus" runat="server" /></td></tr>
    <tr id="trLicenceType" runat="server"><th><dnn:Label ID="lblLicenceTypeHdr" runat="server" Text="Licence type" ControlName="lblLicenceType" /></th><td><asp:Label ID="lblLicenceType" runat="server" /></td></tr>
    <tr id="trCustomerName" runat="server"><th><dnn:Label ID="lblCustomerNameHdr" runat="server" Text="Customer" ControlName="lblCustomerName" /></th><td><asp:Label ID="lblCustomerName" runat="server" /></td></tr>
    <tr id="trContactEmail" runat="server"><th><dnn:Label ID="lblContactEmailHdr" runat="server" Text="Contact email" ControlName="lblContactEmail" /></th><td><asp:Label ID="lblContactEmail" runat="server" /></td></tr>
    <tr id="trProductName" runat="server"><th><dnn:Label ID="lblProductNameHdr" runat="server" Text="Product" ControlName="lblProductName" /></th><td><asp:Label ID="lblProductName" runat="server" /></td></tr>
    <tr id="trLevel" runat="server"><th><dnn:Label ID="lblFunctionLevelHdr" runat="server" Text="Function level" ControlName="lblFunctionLevel" /></th><td><asp:Label ID="lblFunctionLevel" runat="server" /></td></tr>
    <tr id="trProductVersion" runat="server"><th><dnn:Label ID="lblProductVersionHdr" runat="server" Text="Version" ControlName="lblProductVersion" /></th><td><asp:Label ID="lblProductVersion" runat="server" /></td></tr>
    <tr id="trIsExpired" runat="server"><th><dnn:Label ID="lblIsExpiredHdr" runat="server" Text="Expired" ControlName="lblIsExpired" /></th><td><asp:Label ID="lblIsExpired" runat="server" /></td></tr>
    <tr id="trIsTrial" runat="server"><th><dnn:Label ID="lblIsTrialHdr" runat="server" Text="Trial" ControlName="lblIsTrial" /></th><td><asp:Label ID="lblIsTrial" runat="server" /></td></tr>
    <tr id="trExpiryDate" runat="server"><th><dnn:Label ID="lblExpiryDateHdr" runat="server" Text="Expiry date" ControlName="lblExpiryDate" /></th><td><asp:Label ID="lblExpiryDate" runat="server" /></td></tr>
    <tr id="trRecommended" runat="server">
      <th><dnn:Label ID="lblRecommendedHdr" runat="server" Text="Recommended licence" ControlName="lblRecommendations" /></th>
      <td>
        <asp:Label ID="lblRecommendations" runat="server" />
        <table class="cmLicenceTypes">
          <tr><th><asp:Label ID="lblLicenceNameHdr" runat="server" /></th><th><asp:Label ID="lblLicenceDetailHdr" runat="server" /></th></tr>
          <asp:Repeater ID="rptLicenceTypes" runat="server">
            <ItemTemplate>
              <tr id="trEditionWarning" runat="server">
                <td><asp:Image ID="imgRecommended" runat="server" /> <asp:Label ID="lblLevel" runat="server" /></td>
                <td><asp:Label ID="lblPortalAliases" runat="server" /> <asp:HyperLink ID="hlLicenceDetails" runat="server" /> <asp:HyperLink ID="hlLicenceWarnings" runat="server" /></td>
              </tr>
            </ItemTemplate>
          </asp:Repeater>
        </table>
      </td>
    </tr>
  </table>
  <h2><dnn:Label ID="lblPortalStatusHdr" runat="server" Text="Portal aliases" /></h2>
  <asp:Repeater ID="rptPortals" runat="server">
    <ItemTemplate>
      <h3><asp:Label ID="lblPortalName" runat="server" /></h3>
      <ul>
        <asp:Repeater ID="rptPortalLicenses" runat="server">
          <ItemTemplate><li><asp:Image ID="imgAliasStatus" runat="server" /> <asp:Label ID="lblAlias" runat="server" />: <asp:Label ID="lblAliasStatus" runat="server" /></li></ItemTemplate>
        </asp:Repeater>
      </ul>
    </ItemTemplate>
  </asp:Repeater>
  <div id="licenceLink" runat="server"></div>
  <p><asp:HyperLink ID="hlUpload" runat="server" /> <asp:HyperLink ID="hlFaqLink" runat="server" /> <asp:HyperLink ID="hlReturn" runat="server" /></p>
</div>
