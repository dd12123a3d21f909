<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.Components.Templates.ArchiveDetailUnauthorizedTemplate" %>
<div class="cmDetail cmPreview"><asp:Literal ID="ArchiveDetail" runat="server"><h1 class="cmTitle">[archive:title]</h1>
<div class="cmSummary">[archive:description]</div>
<div class="cmSignIn">Sign in to read the whole article.</div></asp:Literal>
<asp:HyperLink ID="lnkEditArchive" runat="server" /></div>
