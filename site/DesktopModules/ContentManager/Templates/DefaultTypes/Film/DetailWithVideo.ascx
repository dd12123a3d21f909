<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.Components.Templates.VideoDetailTemplate" %>
<div class="cmDetail cmVideo"><asp:Literal ID="ArchiveDetail" runat="server"><h1 class="cmTitle">[archive:title]</h1>
<div class="cmPlayer">[PLAYER]</div>
<div class="cmContent">[archive:arccontent]</div></asp:Literal>
<asp:HyperLink ID="lnkEditArchive" runat="server" /></div>
