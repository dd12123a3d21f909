<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.LicenceUpload" %>
<div class="cmLicence">
  <h2>Install a licence</h2>
  <p><asp:FileUpload ID="uplLicenseFile" runat="server" /> <asp:Button ID="btnUpload" runat="server" Text="Upload" /></p>
  <p><asp:Label ID="lblStatus" runat="server" /></p>
  <table class="cmLicenceDetails">
    <tr id="trLicenceType" runat="server"><th>Licence type</th><td><asp:Label ID="lblLicenceType" runat="server" /></td></tr>
    <tr id="trCustomerName" runat="server"><th>Customer</th><td><asp:Label ID="lblCustomerName" runat="server" /></td></tr>
    <tr id="trContactEmail" runat="server"><th>Contact email</th><td><asp:Label ID="lblContactEmail" runat="server" /></td></tr>
    <tr id="trProductName" runat="server"><th>Product</th><td><asp:Label ID="lblProductName" runat="server" /></td></tr>
    <tr id="trProductVersion" runat="server"><th>Version</th><td><asp:Label ID="lblProductVersion" runat="server" /></td></tr>
    <tr id="trIsExpired" runat="server"><th>Expired</th><td><asp:Label ID="lblIsExpired" runat="server" /></td></tr>
    <tr id="trIsTrial" runat="server"><th>Trial</th><td><asp:Label ID="lblIsTrial" runat="server" /></td></tr>
    <tr id="trExpiryDate" runat="server"><th>Expiry date</th><td><asp:Label ID="lblExpiryDate" runat="server" /></td></tr>
  </table>
  <asp:Repeater ID="rptPortals" runat="server">
    <ItemTemplate>
      <h3><asp:Label ID="lblPortalName" runat="server" /></h3>
      <asp:Repeater ID="rptLicenceInfo" runat="server">
        <ItemTemplate><p><asp:Image ID="imgLicenceIcon" runat="server" /> <asp:Label ID="lblLicenceType" runat="server" /><br /><asp:Label ID="lblLicenceResult" runat="server" /></p></ItemTemplate>
      </asp:Repeater>
    </ItemTemplate>
  </asp:Repeater>
  <div id="licenceLink" runat="server"></div>
  <p><asp:HyperLink ID="hlLicensingLink" runat="server" /> <asp:HyperLink ID="hlDetails" runat="server" Text="Licence details" /> <asp:HyperLink ID="hlReturn" runat="server" Text="Return" /></p>
</div>
