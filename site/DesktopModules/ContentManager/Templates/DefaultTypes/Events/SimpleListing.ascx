<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.Components.Templates.ArchiveListUnauthorizedTemplate" %>
<%@ Register TagPrefix="dnn" Namespace="DotNetNuke.UI.WebControls" Assembly="DotNetNuke" %>
<div class="cmList cmPreview"><asp:HiddenField ID="hidCol" runat="server" Value="[1]" />
<asp:Literal ID="ArchiveListInfo" runat="server"><h2>[category:title]</h2><div class="cmSignIn">Sign in to see the articles of this category.</div></asp:Literal>
<asp:Literal ID="litTwoColSeperator" runat="server" />
<dnn:PagingControl ID="ctlPagingControl" runat="server" Visible="false" /></div>
