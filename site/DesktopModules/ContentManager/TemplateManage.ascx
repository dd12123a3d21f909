<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.TemplateManage" %>
<%@ Register TagPrefix="dnn" TagName="Label" Src="~/controls/LabelControl.ascx" %>
<%@ Register TagPrefix="dnn" TagName="TextEditor" Src="~/controls/TextEditor.ascx" %>
<%@ Register TagPrefix="dnn" Assembly="DotNetNuke" Namespace="DotNetNuke.Web.UI.WebControls" %>
<dnn:DnnScriptBlock ID="RadScriptBlock1" runat="server" />
<div class="dnnForm cmTemplates">
    <ul class="cmToolbar">
        <li><asp:HyperLink ID="btnManageArchives" runat="server" Text="Content" /></li>
        <li><asp:HyperLink ID="btnManageCategories" runat="server" Text="Categories" /></li>
        <li><asp:HyperLink ID="btnManageTypes" runat="server" Text="Content types" /></li>
        <li><asp:HyperLink ID="btnManageTemplates" runat="server" Text="Templates" /></li>
        <li><asp:HyperLink ID="btnManageOptions" runat="server" Text="Options" /></li>
        <li><asp:HyperLink ID="btnSyncronizeCulture" runat="server" Text="Languages" /></li>
        <li><asp:HyperLink ID="btnManageLicence" runat="server" Text="Licence" /></li>
    </ul>
    <div class="dnnFormItem"><dnn:Label ID="lblTemplateDirectory" runat="server" ControlName="ddlTemplateDirectory" Text="Template directory" />
        <asp:DropDownList ID="ddlTemplateDirectory" runat="server" AutoPostBack="true" /></div>
    <div class="dnnFormItem"><dnn:Label ID="lblTemplateSubDirectory" runat="server" ControlName="ddlTemplateSubDirectory" Text="Sub-directory" />
        <asp:DropDownList ID="ddlTemplateSubDirectory" runat="server" AutoPostBack="true" /></div>
    <div class="dnnFormItem"><dnn:Label ID="lblTemplate" runat="server" ControlName="ddlTemplate" Text="Template" />
        <asp:DropDownList ID="ddlTemplate" runat="server" AutoPostBack="true" />
        <asp:LinkButton ID="cmdDeleteTemplate" runat="server" CssClass="dnnSecondaryAction" Text="Delete" CausesValidation="false" /></div>
    <div class="dnnFormItem"><dnn:Label ID="lblTemplateName" runat="server" ControlName="txtTemplateName" Text="New template name" />
        <asp:TextBox ID="txtTemplateName" runat="server" />
        <asp:LinkButton ID="cmdAddTemplate" runat="server" CssClass="dnnSecondaryAction" Text="Add" CausesValidation="false" /></div>
    <div class="dnnFormItem"><dnn:Label ID="lblArchiveTemplate" runat="server" ControlName="txtArchiveTemplate" Text="Content section" />
        <asp:DropDownList ID="ddlContentType" runat="server" AutoPostBack="true" />
        <div id="archiveTemplateToken" runat="server" class="cmTokens"></div>
        <dnn:TextEditor ID="txtArchiveTemplate" runat="server" Width="600" Height="300" /></div>
    <div id="divColNum" runat="server" class="dnnFormItem" visible="false"><dnn:Label ID="lblColNum" runat="server" ControlName="txtColNum" Text="Columns" />
        <asp:TextBox ID="txtColNum" runat="server" />
        <asp:RequiredFieldValidator ID="rfvColNum" runat="server" ControlToValidate="txtColNum" ValidationGroup="TemplateColumns" Display="Dynamic" Text="*" /></div>
    <div class="dnnFormItem"><dnn:Label ID="lblItemTemplate" runat="server" ControlName="txtItemTemplate" Text="Item section" />
        <div id="itemTemplateToken" runat="server" class="cmTokens"></div>
        <dnn:TextEditor ID="txtItemTemplate" runat="server" Width="600" Height="200" /></div>
    <div class="dnnFormItem"><dnn:Label ID="lblTemplateStyle" runat="server" ControlName="txtStyleSheet" Text="Style section" />
        <asp:TextBox ID="txtStyleSheet" runat="server" TextMode="MultiLine" Rows="8" Columns="80" /></div>
    <ul class="dnnActions">
        <li><asp:LinkButton ID="cmdSave" runat="server" CssClass="dnnPrimaryAction" Text="Save" CausesValidation="false" /></li>
    </ul>
</div>
