<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.SpecialListSettings" %>
<%@ Register TagPrefix="dnn" TagName="Label" Src="~/controls/LabelControl.ascx" %>
<%@ Register TagPrefix="dnn" Namespace="DotNetNuke.Web.UI.WebControls" Assembly="DotNetNuke" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<div class="dnnForm"><asp:HiddenField ID="TabSettings" runat="server" /><asp:HiddenField ID="EditedOrderIndex" runat="server" />
<div><dnn:Label ID="lblTabList" runat="server" Text="Tabs" />
<dnn:DnnGrid ID="tabsGrid" runat="server" AutoGenerateColumns="false"><MasterTableView DataKeyNames="OrderIndex"><Columns>
<telerik:GridBoundColumn DataField="TabName" HeaderText="Tab" UniqueName="TabName" />
<telerik:GridBoundColumn DataField="ListCount" HeaderText="Count" UniqueName="ListCount" />
<telerik:GridTemplateColumn UniqueName="Commands"><ItemTemplate>
<asp:LinkButton ID="imgEdit" runat="server" CommandName="Edit" CommandArgument='<%# Eval("OrderIndex") %>' Text="Edit" />
<asp:LinkButton ID="imgUp" runat="server" CommandName="Up" CommandArgument='<%# Eval("OrderIndex") %>' Text="Up" />
<asp:LinkButton ID="imgDown" runat="server" CommandName="Down" CommandArgument='<%# Eval("OrderIndex") %>' Text="Down" />
<asp:LinkButton ID="imgDelete" runat="server" CommandName="AddRow" CommandArgument='<%# Eval("OrderIndex") %>' Text="Delete" />
</ItemTemplate></telerik:GridTemplateColumn>
</Columns></MasterTableView></dnn:DnnGrid></div>
<div><dnn:Label ID="lblTabName" runat="server" Text="Tab name" /><asp:TextBox ID="txtTabName" runat="server" /><asp:RequiredFieldValidator ID="rfvTabName" runat="server" ControlToValidate="txtTabName" EnableClientScript="false" /></div>
<div><dnn:Label ID="lblListCount" runat="server" Text="Count" /><asp:TextBox ID="txtListCount" runat="server" Text="20" /><asp:RequiredFieldValidator ID="rfvListCount" runat="server" ControlToValidate="txtListCount" EnableClientScript="false" /></div>
<div><dnn:Label ID="lblOrder" runat="server" Text="Order" /><asp:DropDownList ID="ddlFrontOrderField" runat="server" /><asp:DropDownList ID="ddlFrontOrderMethod" runat="server" /></div>
<div><dnn:Label ID="lblFlag" runat="server" Text="Flags" /><asp:CheckBoxList ID="cblProperty" runat="server" /></div>
<div><dnn:Label ID="lblSelectCategory" runat="server" Text="Category" /><asp:DropDownList ID="ddlType" runat="server" DataTextField="Text" DataValueField="Value" /></div>
<div><dnn:Label ID="lblNewWindow" runat="server" Text="New window" /><asp:CheckBox ID="chkNewWindow" runat="server" /></div>
<div><dnn:Label ID="lblTemplateDirectory" runat="server" Text="Template folder" /><asp:DropDownList ID="ddlTemplateDirectory" runat="server" AutoPostBack="true" /></div>
<div><dnn:Label ID="lblTemplate" runat="server" Text="Template" /><asp:DropDownList ID="ddlTemplate" runat="server" /><asp:RequiredFieldValidator ID="rfvTemplate" runat="server" ControlToValidate="ddlTemplate" EnableClientScript="false" /></div>
<div><dnn:Label ID="lblTimeZone" runat="server" Text="Time zone" /><asp:DropDownList ID="cboTimeZone" runat="server" AutoPostBack="true" /></div>
<div><dnn:Label ID="lblCulture" runat="server" Text="Culture" /><asp:DropDownList ID="cboCulture" runat="server" AutoPostBack="true" /></div>
<div><dnn:Label ID="lblDateFormat" runat="server" Text="Date format" /><asp:DropDownList ID="cboDateFormat" runat="server" /></div>
<div><dnn:Label ID="lblTemplateStyle" runat="server" Text="Style" /><asp:TextBox ID="txtStyleSheet" runat="server" TextMode="MultiLine" /></div>
<asp:LinkButton ID="btnAddTab" runat="server" CausesValidation="false" />
</div>
