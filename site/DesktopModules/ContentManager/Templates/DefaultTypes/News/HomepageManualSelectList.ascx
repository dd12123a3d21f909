<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.Components.Templates.SpecialListTemplate" %>
<asp:HiddenField ID="hidCol" runat="server" Value="x1;" />
<table class="cmSpecial"><tr><asp:Repeater ID="ArchiveList" runat="server" OnItemDataBound="ArchiveList_ItemDataBound" OnItemCommand="lstBlogView_ItemCommand"><ItemTemplate>
<td><asp:HyperLink ID="lnkPermanentThumbnail" runat="server" /><asp:HyperLink ID="lnkPermanentLink" runat="server" /><asp:Literal ID="lblTitle" runat="server"><a href="[archive:permalink]">[archive:title]</a></asp:Literal></td>
<asp:Literal ID="lblSplitter" runat="server" />
</ItemTemplate></asp:Repeater></tr></table>
