<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.Controls.AdvanceSearch" %>
<%@ Register TagPrefix="dnn" Assembly="DotNetNuke" Namespace="DotNetNuke.Web.UI.WebControls" %>
<%@ Register TagPrefix="dnnui" Assembly="DotNetNuke" Namespace="DotNetNuke.UI.WebControls" %>
<dnn:DnnScriptBlock ID="RadScriptBlock1" runat="server">
<script type="text/javascript">
    function catSelected(id) { document.getElementById('<%= SelectedManaul.ClientID %>').value = document.getElementById(id).value; }
</script>
</dnn:DnnScriptBlock>
<div class="cmSearchPanel">
    <asp:Label ID="Label1" runat="server" CssClass="NormalBold" />
    <div id="txtFields" runat="server">
        <asp:Panel ID="ContentTypePanel" runat="server">
            <asp:Label ID="lblContentType" runat="server" />
            <asp:DropDownList ID="ddlContentType" runat="server" AutoPostBack="true" />
        </asp:Panel>
        <asp:Panel ID="CategoryPanel" runat="server">
            <asp:Label ID="lblParentType" runat="server" />
            <asp:DropDownList ID="ddlCategories" runat="server" DataTextField="Text" DataValueField="Value" />
            <input type="hidden" id="SelectedManaul" runat="server" />
        </asp:Panel>
        <asp:Panel ID="KeywordPanel" runat="server">
            <asp:Label ID="lblKeyword" runat="server" />
            <asp:TextBox ID="txtKeyword" runat="server" />
        </asp:Panel>
        <asp:Panel ID="ClickPanel" runat="server">
            <asp:Label ID="lblClick" runat="server" />
            <asp:TextBox ID="txtClick" runat="server" />
            <asp:RegularExpressionValidator ID="revClick" runat="server" ControlToValidate="txtClick" ValidationExpression="^\d*$" ErrorMessage="*" Display="Dynamic" />
        </asp:Panel>
    </div>
    <div id="commonFields" runat="server"></div>
    <asp:Panel ID="PropertyPanel" runat="server">
        <asp:Label ID="lblProperty" runat="server" />
        <asp:CheckBoxList ID="cblProperty" runat="server" RepeatDirection="Horizontal" />
    </asp:Panel>
    <asp:Label ID="lblCreatedDate" runat="server" />
    <asp:Panel ID="CreatedStartDatePanel" runat="server"><asp:Label ID="lblCreatedDateLater" runat="server" /><dnnui:DateEditControl ID="CreatedDateStart" runat="server" /></asp:Panel>
    <asp:Panel ID="CreatedEndDatePanel" runat="server"><asp:Label ID="lblCreatedDateEalier" runat="server" /><dnnui:DateEditControl ID="CreatedDateEnd" runat="server" /></asp:Panel>
    <asp:Label ID="lblPublishedDate" runat="server" />
    <asp:Panel ID="PublishedStartDatePanel" runat="server"><asp:Label ID="lblPublishedDateLater" runat="server" /><dnnui:DateEditControl ID="PublishedDateStart" runat="server" /></asp:Panel>
    <asp:Panel ID="PublishedEndDatePanel" runat="server"><asp:Label ID="lblPublishedDateEalier" runat="server" /><dnnui:DateEditControl ID="PublishedDateEnd" runat="server" /></asp:Panel>
    <div id="dtFields" runat="server"></div>
    <div id="numberFields" runat="server"></div>
    <asp:LinkButton ID="cmdSearch" runat="server" CssClass="dnnPrimaryAction" />
</div>
