<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.Components.Templates.ArchiveListTemplate" %>
<%@ Register TagPrefix="cm" Namespace="GalvaRio.ContentManager.Controls" Assembly="GalvaRio.ContentManager" %>
<div class="cmList"><asp:HiddenField ID="hidCol" runat="server" Value="[1]" />
<asp:Repeater ID="ArchiveList" runat="server" OnItemDataBound="ArchiveList_ItemDataBound" OnItemCommand="lstBlogView_ItemCommand"><ItemTemplate>
<div class="cmListItem"><asp:Literal ID="litContents" runat="server"><h3><a href="[archive:permalink]">[archive:title]</a></h3><div class="cmSummary">[archive:description]</div><div class="cmInfo">[archive:pubdate] | [archive:click]</div></asp:Literal>
<asp:HyperLink ID="hypAddComment" runat="server" /> <asp:HyperLink ID="hypEditArchive" runat="server" Text="Edit" Visible="false" /></div>
<asp:Literal ID="litBreakDiv" runat="server" />
</ItemTemplate></asp:Repeater>
<asp:Literal ID="litColSeperator" runat="server" />
<cm:CMSPagingControl ID="ctlPagingControl" runat="server" /></div>
