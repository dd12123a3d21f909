<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.SharePointPanel" %>
<%@ Register TagPrefix="dnn" TagName="Label" Src="~/controls/LabelControl.ascx" %>
<div id="divSharepoint" runat="server" class="dnnForm">
    <div class="dnnFormItem"><dnn:Label ID="lblSPSite" runat="server" ControlName="txtSPSite" ResourceKey="GlobalSite" Text="Site" /><asp:TextBox ID="txtSPSite" runat="server" /></div>
    <div class="dnnFormItem"><dnn:Label ID="lblSPUserName" runat="server" ControlName="txtSPUserName" Text="User name" /><asp:TextBox ID="txtSPUserName" runat="server" /></div>
    <div class="dnnFormItem"><dnn:Label ID="lblSPPassword" runat="server" ControlName="txtSPPassword" Text="Password" /><asp:TextBox ID="txtSPPassword" runat="server" TextMode="Password" /></div>
    <ul class="dnnActions"><li><asp:LinkButton ID="cmdGetSubSite" runat="server" CssClass="dnnSecondaryAction" Text="Get sub-sites" /></li></ul>
    <div class="dnnFormItem"><dnn:Label ID="lblSPSubSite" runat="server" ControlName="ddlSPSubSite" Text="Sub-site" /><asp:DropDownList ID="ddlSPSubSite" runat="server" /></div>
    <ul class="dnnActions">
        <li><asp:LinkButton ID="cmdUpdate" runat="server" CssClass="dnnPrimaryAction" Text="Update" /></li>
        <li><asp:HyperLink ID="hlCancel" runat="server" CssClass="dnnSecondaryAction" Text="Cancel" /></li>
    </ul>
</div>
