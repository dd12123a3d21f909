<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.UploadSPFile" %>
<%@ Register TagPrefix="dnn" TagName="Label" Src="~/controls/LabelControl.ascx" %>
<div id="divSharepoint" runat="server" class="dnnForm">
    <div class="dnnFormItem"><dnn:Label ID="lblLibrary" runat="server" ControlName="ddlLibrary" Text="Folder" /><asp:DropDownList ID="ddlLibrary" runat="server" /></div>
    <div class="dnnFormItem"><dnn:Label ID="lblSelectFile" runat="server" ControlName="fuSelectFile" Text="File" /><asp:FileUpload ID="fuSelectFile" runat="server" /></div>
    <ul class="dnnActions">
        <li><asp:LinkButton ID="cmdUpload" runat="server" CssClass="dnnPrimaryAction" Text="Upload" /></li>
        <li><asp:HyperLink ID="hlCancel" runat="server" CssClass="dnnSecondaryAction" Text="Cancel" /></li>
    </ul>
</div>
