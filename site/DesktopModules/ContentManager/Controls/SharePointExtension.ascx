<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.Controls.SharePointExtension" %>
<%@ Register TagPrefix="dnn" TagName="Label" Src="~/controls/LabelControl.ascx" %>
<div id="divSharepoint" runat="server" class="dnnForm">
    <div class="dnnFormItem"><dnn:Label ID="lblSPExtension" runat="server" ControlName="txtSPExtension" Text="Extension" /><asp:TextBox ID="txtSPExtension" runat="server" /></div>
    <div class="dnnFormItem"><dnn:Label ID="lblSPExtDesc" runat="server" ControlName="txtSPExtDesc" Text="Description" /><asp:TextBox ID="txtSPExtDesc" runat="server" /></div>
    <div class="dnnFormItem"><dnn:Label ID="lblSPIcon" runat="server" ControlName="imSPIcon" Text="Icon" /><asp:Image ID="imSPIcon" runat="server" /></div>
    <div class="dnnFormItem"><dnn:Label ID="lblSelectIcon" runat="server" ControlName="fuSelectFile" Text="New icon" /><asp:FileUpload ID="fuSelectFile" runat="server" /></div>
    <ul class="dnnActions">
        <li><asp:LinkButton ID="cmdSave" runat="server" CssClass="dnnPrimaryAction" Text="Save" /></li>
        <li><asp:HyperLink ID="hlCancel" runat="server" CssClass="dnnSecondaryAction" Text="Cancel" /></li>
    </ul>
</div>
