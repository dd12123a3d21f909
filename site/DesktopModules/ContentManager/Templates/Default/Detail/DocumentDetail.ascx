<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.Components.Templates.DocumentDetailTemplate" %>
<div class="cmDetail cmDocument"><asp:HiddenField ID="hidCol" runat="server" Value="r2F1/" />
<asp:Literal ID="ArchiveDetail" runat="server"><h1 class="cmTitle">[archive:title]</h1>
<div class="cmContent">[archive:arccontent]</div>
<a class="cmDownload" href="{LocalDocumentSource}" onclick="new Image().src=document.getElementById('cmCountDownload').href;">Download</a></asp:Literal>
<ul class="cmMirrors"><asp:Repeater ID="repMirrorServerList" runat="server"><ItemTemplate><li><asp:Literal ID="LinkURLText" runat="server"><a href="[LinkUrl]">[LinkText]</a></asp:Literal><asp:Literal ID="litDObjectName" runat="server" /></li></ItemTemplate></asp:Repeater></ul>
<a id="cmCountDownload" href="<%= AddClickPath %>" style="display:none"></a>
<asp:HyperLink ID="lnkEditArchive" runat="server" /></div>
