<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.SpecialListView" %>
<div class="cmSpecialList">
<div id="TabTitle" runat="server" class="tabTitle"><asp:Literal ID="LitTabTitle" runat="server" /></div>
<div id="TabContent" runat="server" class="tabContent"></div>
<asp:Panel ID="specialListPanel" runat="server" />
</div>
