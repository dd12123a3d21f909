<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.CategoryList" %>
<asp:DataList ID="lstTypes" runat="server" CssClass="cmCategoryList">
    <ItemTemplate>
        <asp:Image ID="Img1" runat="server" ImageUrl="images/bbox.gif" />
        <asp:HyperLink ID="lnkTypeName" runat="server" CssClass="cmCategoryLink" />
        <asp:HyperLink ID="lblCount" runat="server" Visible="false" Text="RSS" CssClass="cmRss" />
        <asp:Table ID="tblChild" runat="server">
            <asp:TableRow ID="tr" runat="server" Visible="false">
                <asp:TableCell ID="td" runat="server">
                    <asp:DataList ID="lstTypes" runat="server" Visible="false">
                        <ItemTemplate>
                            <asp:Image ID="Img1" runat="server" />
                            <asp:HyperLink ID="lnkTypeName" runat="server" CssClass="cmCategoryLink" />
                            <asp:HyperLink ID="lblCount" runat="server" Visible="false" Text="RSS" CssClass="cmRss" />
                            <asp:Table ID="tblChild" runat="server" />
                        </ItemTemplate>
                    </asp:DataList>
                </asp:TableCell>
            </asp:TableRow>
        </asp:Table>
    </ItemTemplate>
    <FooterTemplate><asp:Label ID="lblMessage" runat="server" CssClass="Normal" /></FooterTemplate>
</asp:DataList>
