<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.ArchiveSettings" %>
<%@ Register TagPrefix="dnn" TagName="Label" Src="~/controls/LabelControl.ascx" %>
<div class="dnnForm">
<div><dnn:Label ID="lblTimeZone" runat="server" Text="Time zone" /><asp:DropDownList ID="cboTimeZone" runat="server" AutoPostBack="true" /></div>
<div><dnn:Label ID="lblCulture" runat="server" Text="Culture" /><asp:DropDownList ID="cboCulture" runat="server" AutoPostBack="true" /></div>
<div><dnn:Label ID="lblDateFormat" runat="server" Text="Date format" /><asp:DropDownList ID="cboDateFormat" runat="server" /></div>
<div><dnn:Label ID="lblTemplateDirectory" runat="server" Text="Template folder" /><asp:DropDownList ID="ddlTemplateDirectory" runat="server" AutoPostBack="true" /></div>
<div><dnn:Label ID="lblTemplate" runat="server" Text="Template" /><asp:DropDownList ID="ddlTemplate" runat="server" /></div>
</div>
