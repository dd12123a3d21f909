<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.Controls.SharePointMove" %>
<%@ Register TagPrefix="dnn" TagName="Label" Src="~/controls/LabelControl.ascx" %>
<div id="divSharepoint" runat="server" class="dnnForm">
    <div class="dnnFormItem"><dnn:Label ID="lblDestinationLocation" runat="server" ControlName="ddlLibrary" ResourceKey="DestinationLocation" Text="Destination" /><asp:DropDownList ID="ddlLibrary" runat="server" /></div>
    <ul class="dnnActions">
        <li><asp:LinkButton ID="cmdMove" runat="server" CssClass="dnnPrimaryAction" Text="Move" /></li>
        <li><asp:HyperLink ID="hlCancel" runat="server" CssClass="dnnSecondaryAction" Text="Cancel" /></li>
    </ul>
</div>
