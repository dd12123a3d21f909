<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.ViewTags" %>
<div class="cmTags"><asp:PlaceHolder ID="phTags" runat="server" /></div>
