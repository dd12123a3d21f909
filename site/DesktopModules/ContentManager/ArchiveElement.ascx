<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.ArchiveElement" %>
<asp:Label ID="InfoEntry" runat="server" Visible="false" CssClass="NormalRed" />
<div id="archiveBody" runat="server"><asp:Panel ID="archivePanel" runat="server" /></div>
<div id="jiathis" runat="server" visible="false"></div>
<table><tr id="AuthorRow" runat="server" visible="false"><td><asp:Image ID="imgGravatar" runat="server" /><asp:CheckBox ID="cbUseGravatar" runat="server" /><asp:LinkButton ID="lnkCheckGravatar" runat="server" /></td></tr></table>
<div id="divArchiveComment" runat="server"></div>
