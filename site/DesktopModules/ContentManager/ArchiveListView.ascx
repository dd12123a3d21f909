<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.ArchiveListView" %>
<asp:Label ID="InfoEntry" runat="server" Visible="false" CssClass="NormalRed" />
<asp:Panel ID="archiveListPanel" runat="server" />
<asp:Panel ID="searchListPanel" runat="server" />
<asp:Panel ID="pnlBlogRss" runat="server"><asp:HyperLink ID="lnkRecentRss" runat="server" Text="RSS"><asp:Image ID="lnkRecentRssIcon" runat="server" AlternateText="RSS" /></asp:HyperLink></asp:Panel>
