<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.Controls.EditTypeDocument" %>
<%@ Register TagPrefix="dnn" TagName="Label" Src="~/controls/LabelControl.ascx" %>
<%@ Register TagPrefix="dnn" Namespace="DotNetNuke.Web.UI.WebControls" Assembly="DotNetNuke" %>
<div class="dnnForm cmEditTypeDocument">
    <div class="dnnFormItem"><dnn:Label ID="lblDocument" runat="server" ResourceKey="Document" Text="Document" ControlName="documentPicker" />
        <dnn:DnnFilePicker ID="documentPicker" runat="server" /></div>
    <div class="dnnFormItem"><dnn:Label ID="lblSize" runat="server" ResourceKey="Size" Text="Size" ControlName="txtSize" />
        <asp:TextBox ID="txtSize" runat="server" />
        <asp:DropDownList ID="ddlSizeUnit" runat="server"><asp:ListItem Value="KB" Text="KB" /><asp:ListItem Value="MB" Text="MB" /><asp:ListItem Value="GB" Text="GB" /></asp:DropDownList></div>
    <div class="dnnFormItem"><dnn:Label ID="lblDocumentType" runat="server" ResourceKey="DocumentType" Text="Type" ControlName="ddlDocumentType" />
        <asp:DropDownList ID="ddlDocumentType" runat="server">
            <asp:ListItem Value="" Text="" /><asp:ListItem Value="pdf" Text="PDF" /><asp:ListItem Value="doc" Text="Word" /><asp:ListItem Value="docx" Text="Word (docx)" />
            <asp:ListItem Value="xls" Text="Excel" /><asp:ListItem Value="xlsx" Text="Excel (xlsx)" /><asp:ListItem Value="ppt" Text="PowerPoint" /><asp:ListItem Value="pptx" Text="PowerPoint (pptx)" />
            <asp:ListItem Value="txt" Text="Text" /><asp:ListItem Value="zip" Text="Zip" /><asp:ListItem Value="rar" Text="Rar" />
        </asp:DropDownList></div>
    <div class="dnnFormItem"><dnn:Label ID="lblClicks" runat="server" ResourceKey="Clicks" Text="Downloads" ControlName="txtClicks" />
        <asp:TextBox ID="txtClicks" runat="server" Text="0" /></div>
    <div class="dnnFormItem"><dnn:Label ID="lblLastDownloadTime" runat="server" ResourceKey="LastDownloadTime" Text="Last download" ControlName="txtLastDownloadTime" />
        <asp:TextBox ID="txtLastDownloadTime" runat="server" /></div>
    <input id="hidArchiveId" runat="server" type="hidden" />
    <input id="hidDocumentId" runat="server" type="hidden" />
</div>
