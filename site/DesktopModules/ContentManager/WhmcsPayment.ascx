<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.LicenceManager.LicenceRequestPage" %>
<%@ Register TagPrefix="dnn" TagName="Label" Src="~/controls/LabelControl.ascx" %>
<script type="text/javascript">
  // the licence type is the number of modules: one module code (and its version ids) per module
  function setProductVersions() {
    var count = parseInt(document.getElementById('<%= LicenceTypeList.ClientID %>').value, 10) || 1;
    var monthly = document.getElementById('<%= PaymentMethodList.ClientID %>').value == 'Month';
    document.getElementById('<%= QuantityBox.ClientID %>').value = count;
    document.getElementById('<%= PriceBox.ClientID %>').value = 'CAD ' + count * (monthly ? 50 : 200);
  }
  // the module codes (comma separated) and their version ids (one group per module, ';' between groups) go to the hidden fields
  function WhmcsPayment_setValues() {
    var codes = document.getElementById('<%= ModulesBox.ClientID %>').value.split(',');
    for (var i = 0; i < codes.length; i++) codes[i] = codes[i].replace(/^\s+|\s+$/g, '');
    document.getElementById('<%= ModuleListInput.ClientID %>').value = codes.join(';');
    document.getElementById('<%= ModuleVersionInput.ClientID %>').value = document.getElementById('<%= ExtraModulesBox.ClientID %>').value;
  }
</script>
<h2><dnn:Label ID="HeaderControl" runat="server" Text="Request a licence" /></h2>
<table class="lmRequest">
  <tr><th><dnn:Label ID="ProductControl" runat="server" Text="Package" ControlName="ProductList" /></th><td><asp:DropDownList ID="ProductList" runat="server"><asp:ListItem Value="1" Text="Content Manager" /></asp:DropDownList></td></tr>
  <tr><th><dnn:Label ID="VersionControl" runat="server" Text="Version" ControlName="VersionList" /></th><td><asp:DropDownList ID="VersionList" runat="server" /></td></tr>
  <tr><th><dnn:Label ID="PaymentMethodControl" runat="server" Text="Billing" ControlName="PaymentMethodList" /></th><td><asp:DropDownList ID="PaymentMethodList" runat="server" onchange="setProductVersions();" /></td></tr>
  <tr><th><dnn:Label ID="LicenceTypeControl" runat="server" Text="Modules" ControlName="LicenceTypeList" /></th><td><asp:DropDownList ID="LicenceTypeList" runat="server" /> <asp:TextBox ID="QuantityBox" runat="server" Columns="3" /> <asp:TextBox ID="PriceBox" runat="server" Columns="10" /></td></tr>
  <tr><th><dnn:Label ID="ModulesControl" runat="server" Text="Module codes" ControlName="ModulesBox" /></th><td><asp:TextBox ID="ModulesBox" runat="server" Columns="60" /></td></tr>
  <tr><th><dnn:Label ID="QuantityControl" runat="server" Text="Module version ids" ControlName="ExtraModulesBox" /></th><td><asp:TextBox ID="ExtraModulesBox" runat="server" Columns="60" /></td></tr>
  <tr><th><dnn:Label ID="CompanyControl" runat="server" Text="Company" ControlName="CompanyTextBox" /></th><td><asp:TextBox ID="CompanyTextBox" runat="server" /></td></tr>
  <tr><th><dnn:Label ID="EmailControl" runat="server" Text="Email" ControlName="EmailTextBox" /></th><td><asp:TextBox ID="EmailTextBox" runat="server" /></td></tr>
  <tr id="LicenceRow" runat="server"><th><dnn:Label ID="DomainControl" runat="server" Text="Domain" ControlName="DomainTextBox" /></th><td><asp:TextBox ID="DomainTextBox" runat="server" /></td></tr>
  <tr><th><dnn:Label ID="YearsControl" runat="server" Text="Expiry" ControlName="YearsList" /></th><td><asp:Label ID="ExpiryLabel" runat="server" />
    <asp:DropDownList ID="YearsList" runat="server">
      <asp:ListItem Value="Expiry Period" Text="Never" />
      <asp:ListItem Value="1" Text="1 year" />
      <asp:ListItem Value="2" Text="2 years" />
      <asp:ListItem Value="3" Text="3 years" />
    </asp:DropDownList></td></tr>
  <tr><th><dnn:Label ID="RowControl" runat="server" Text="Description" ControlName="DescriptionBox" /></th><td><asp:TextBox ID="DescriptionBox" runat="server" /></td></tr>
  <tr><th><dnn:Label ID="NoteControl" runat="server" Text="Notes" ControlName="NoteBox" /></th><td><asp:TextBox ID="NoteBox" runat="server" TextMode="MultiLine" /></td></tr>
  <tr><th><dnn:Label ID="PostcodeControl" runat="server" Text="Address" ControlName="AddressBox" /></th><td><asp:TextBox ID="AddressBox" runat="server" /> <asp:TextBox ID="PostcodeBox" runat="server" Columns="8" /> <asp:TextBox ID="TownBox" runat="server" /></td></tr>
  <tr><th><dnn:Label ID="CountryControl" runat="server" Text="Country" ControlName="CountryBox" /></th><td><asp:TextBox ID="CountryBox" runat="server" /></td></tr>
  <tr><th><dnn:Label ID="PhoneControl" runat="server" Text="Contact" ControlName="ContactBox" /></th><td><asp:TextBox ID="ContactBox" runat="server" /> <asp:TextBox ID="PhoneBox" runat="server" /></td></tr>
</table>
<input type="hidden" id="ModuleListInput" runat="server" />
<input type="hidden" id="ModuleVersionInput" runat="server" />
<p>
  <asp:Button ID="GenerateButton" runat="server" Text="Generate licence" />
  <asp:Button ID="PayPalButton" runat="server" Text="Pay with PayPal" />
  <asp:HyperLink ID="DownloadLink" runat="server" Text="Download the licence file" />
</p>
