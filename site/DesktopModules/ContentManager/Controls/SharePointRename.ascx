<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.Controls.SharePointRename" %>
<%@ Register TagPrefix="dnn" TagName="Label" Src="~/controls/LabelControl.ascx" %>
<div id="divSharepoint" runat="server" class="dnnForm">
    <div class="dnnFormItem"><dnn:Label ID="lblFileName" runat="server" ControlName="txtFileName" Text="File name" /><asp:TextBox ID="txtFileName" runat="server" /></div>
    <ul class="dnnActions">
        <li><asp:LinkButton ID="cmdRename" runat="server" CssClass="dnnPrimaryAction" Text="Rename" /></li>
        <li><asp:HyperLink ID="hlCancel" runat="server" CssClass="dnnSecondaryAction" Text="Cancel" /></li>
    </ul>
</div>
