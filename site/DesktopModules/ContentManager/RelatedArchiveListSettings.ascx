<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.RelatedArchiveListSettings" %>
<%@ Register TagPrefix="dnn" TagName="Label" Src="~/controls/LabelControl.ascx" %>
<div class="dnnForm"><asp:HiddenField ID="TabSettings" runat="server" />
<div><dnn:Label ID="lblListCount" runat="server" Text="Count" /><asp:TextBox ID="txtListCount" runat="server" Text="20" /><asp:RequiredFieldValidator ID="rfvListCount" runat="server" ControlToValidate="txtListCount" EnableClientScript="false" /></div>
<div><dnn:Label ID="lblOrder" runat="server" Text="Order" /><asp:DropDownList ID="ddlFrontOrderField" runat="server" /><asp:DropDownList ID="ddlFrontOrderMethod" runat="server" /></div>
<div><dnn:Label ID="lblNewWindow" runat="server" Text="New window" /><asp:CheckBox ID="chkNewWindow" runat="server" /></div>
<div><dnn:Label ID="lblTemplateDirectory" runat="server" Text="Template folder" /><asp:DropDownList ID="ddlTemplateDirectory" runat="server" AutoPostBack="true" /></div>
<div><dnn:Label ID="lblTemplate" runat="server" Text="Template" /><asp:DropDownList ID="ddlTemplate" runat="server" /><asp:RequiredFieldValidator ID="rfvTemplate" runat="server" ControlToValidate="ddlTemplate" EnableClientScript="false" /></div>
<div><dnn:Label ID="lblTimeZone" runat="server" Text="Time zone" /><asp:DropDownList ID="cboTimeZone" runat="server" AutoPostBack="true" /></div>
<div><dnn:Label ID="lblCulture" runat="server" Text="Culture" /><asp:DropDownList ID="cboCulture" runat="server" AutoPostBack="true" /></div>
<div><dnn:Label ID="lblDateFormat" runat="server" Text="Date format" /><asp:DropDownList ID="cboDateFormat" runat="server" /></div>
<div><dnn:Label ID="lblTemplateStyle" runat="server" Text="Style" /><asp:TextBox ID="txtStyleSheet" runat="server" TextMode="MultiLine" /></div>
</div>
