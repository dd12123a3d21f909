<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.LicenceManager.LicenceStatusControl" %>
<div class="cmLicence">
  <h2>Licence details</h2>
  <p><asp:Label ID="MessageLabel" runat="server" /></p>
  <table class="cmLicenceDetails">
    <tr id="ErrorRow" runat="server"><th>Licence type</th><td><asp:Label ID="StatusLabel" runat="server" /></td></tr>
    <tr id="ExpiryRow" runat="server"><th>Customer</th><td><asp:Label ID="VersionLabel" runat="server" /></td></tr>
    <tr id="DetailsRow" runat="server"><th>Contact email</th><td><asp:Label ID="ProductNameLabel" runat="server" /></td></tr>
    <tr id="ProductRow" runat="server"><th>Product</th><td><asp:Label ID="PortalCountLabel" runat="server" /></td></tr>
    <tr id="VersionRow" runat="server"><th>Version</th><td><asp:Label ID="ExpiryNoteLabel" runat="server" /></td></tr>
    <tr id="DaysRow" runat="server"><th>Expired</th><td><asp:Label ID="ActivationLabel" runat="server" /></td></tr>
    <tr id="RenewalRow" runat="server"><th>Trial</th><td><asp:Label ID="RenewalLabel" runat="server" /></td></tr>
    <tr id="ValidityRow" runat="server"><th>Expiry date</th><td><asp:Label ID="ExpiryDateLabel" runat="server" /></td></tr>
    <tr id="PortalsRow" runat="server">
      <th>Recommended licence</th>
      <td>
        <asp:Label ID="DaysLeftLabel" runat="server" />
        <table class="cmLicenceTypes">
          <tr><th><asp:Label ID="TitleLabel" runat="server" /></th><th><asp:Label ID="SubtitleLabel" runat="server" /></th></tr>
          <asp:Repeater ID="AliasRepeater" runat="server">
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
  <h2>Portal aliases</h2>
  <asp:Repeater ID="PortalRepeater" runat="server">
    <ItemTemplate>
      <h3><asp:Label ID="lblPortalName" runat="server" /></h3>
      <ul>
        <asp:Repeater ID="rptPortalLicenses" runat="server">
          <ItemTemplate><li><asp:Image ID="imgAliasStatus" runat="server" /> <asp:Label ID="lblAlias" runat="server" />: <asp:Label ID="lblAliasStatus" runat="server" /></li></ItemTemplate>
        </asp:Repeater>
      </ul>
    </ItemTemplate>
  </asp:Repeater>
  <div id="LicenceHtml" runat="server"></div>
  <p><asp:HyperLink ID="EditLink" runat="server" /> <asp:HyperLink ID="HelpLink" runat="server" /> <asp:HyperLink ID="HomeLink" runat="server" /></p>
</div>
