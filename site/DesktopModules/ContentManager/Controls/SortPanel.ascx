<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.Controls.SortPanel" %>
<div class="cmSortPanel">
    <asp:Label ID="lblSortFields" runat="server" CssClass="NormalBold" />
    <div id="txtFields" runat="server">
        <asp:Label ID="lblSortOne" runat="server" />
        <asp:DropDownList ID="ddlSortOne" runat="server" />
        <asp:DropDownList ID="ddlMethodOne" runat="server" />
    </div>
    <div id="Div1" runat="server">
        <asp:Label ID="lblSortTwo" runat="server" />
        <asp:DropDownList ID="ddlSortTwo" runat="server" />
        <asp:DropDownList ID="ddlMethodTwo" runat="server" />
    </div>
    <div id="Div2" runat="server">
        <asp:Label ID="lblSortThree" runat="server" />
        <asp:DropDownList ID="ddlSortThree" runat="server" />
        <asp:DropDownList ID="ddlMethodThree" runat="server" />
    </div>
    <asp:LinkButton ID="cmdSort" runat="server" CssClass="dnnSecondaryAction" />
</div>
