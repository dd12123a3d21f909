<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.Components.Templates.ArchiveDetailTemplate" %>
<%@ Register TagPrefix="cm" Namespace="GalvaRio.ContentManager.Controls" Assembly="GalvaRio.ContentManager" %>
<div class="cmDetail"><asp:Literal ID="ArchiveDetail" runat="server"><h1 class="cmTitle">[archive:title]</h1>
<div class="cmInfo">[archive:categoryname] | [archive:author] | [archive:pubdate]</div>
<div class="cmContent">[archive:arccontent]</div></asp:Literal>
<cm:CMSPagingControl ID="ctlPagingControl" runat="server" />
<asp:HyperLink ID="lnkEditArchive" runat="server" /></div>
