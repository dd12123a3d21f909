<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.Components.Templates.ImageDetailTemplate" %>
<div class="cmDetail cmGallery"><asp:Literal ID="ArchiveDetail" runat="server"><h1 class="cmTitle">[archive:title]</h1>
<div class="cmContent">[archive:arccontent]</div></asp:Literal>
<asp:HyperLink ID="DefaultImageLink" runat="server" />
<asp:Repeater ID="ImageList" runat="server"><ItemTemplate><asp:HyperLink ID="ImageLink" runat="server"><asp:Image ID="DisplayImage" runat="server" /></asp:HyperLink></ItemTemplate></asp:Repeater>
<asp:Panel ID="ImageDescPanel" runat="server" CssClass="cmImageDescriptions" />
<asp:Literal ID="ImageDescriptionDetail" runat="server"><span class="cmImageTitle">[imageinfo:title]</span> <span class="cmImageCaption">[imageinfo:caption]</span></asp:Literal>
<asp:HyperLink ID="lnkEditArchive" runat="server" /></div>
