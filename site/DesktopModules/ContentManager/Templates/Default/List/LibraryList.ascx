<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.Components.Templates.ArchiveListTemplate" %>
<%@ Register TagPrefix="cm" Namespace="GalvaRio.ContentManager.Controls" Assembly="GalvaRio.ContentManager" %>
<div class="cmList cmLibrary"><asp:HiddenField ID="hidCol" runat="server" Value="[1]" />
<asp:Repeater ID="ArchiveList" runat="server" OnItemDataBound="ArchiveList_ItemDataBound" OnItemCommand="lstBlogView_ItemCommand"><ItemTemplate>
<div class="cmListItem"><asp:Literal ID="litContents" runat="server"><img src="[archive:litpic]" alt="" /> [archive:title] <span class="cmInfo">[archive:author] | [archive:categoryname]</span></asp:Literal>
<asp:HyperLink ID="lnkDownload" runat="server" Text="Download" NavigateUrl='<%# DotNetNuke.Common.Globals.NavigateURL(PortalSettings.ActiveTab.TabID, "", "mode=download", "CategoryId=" + Request.Params["CategoryId"], "FilePath=" + HttpUtility.UrlEncode((string)Eval("PermaLink"))) %>' />
<asp:HyperLink ID="hypAddComment" runat="server" Visible="false" /> <asp:HyperLink ID="hypEditArchive" runat="server" Visible="false" /></div>
<asp:Literal ID="litBreakDiv" runat="server" />
</ItemTemplate></asp:Repeater>
<asp:Literal ID="litColSeperator" runat="server" />
<cm:CMSPagingControl ID="ctlPagingControl" runat="server" /></div>
