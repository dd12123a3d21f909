<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.Controls.ArchiveComment" %>
<div class="cmComments"><a name="archiveNum"></a>
<asp:Repeater ID="rptComments" runat="server"><ItemTemplate>
<div class="cmComment"><strong><%# Server.HtmlEncode(Convert.ToString(Eval("Author"))) %></strong> <span><%# Eval("AddedDate", "{0:yyyy-MM-dd HH:mm}") %></span><p><%# Server.HtmlEncode(Convert.ToString(Eval("Comment"))) %></p></div>
</ItemTemplate></asp:Repeater>
<asp:Panel ID="pnlAddComment" runat="server">
<asp:TextBox ID="txtAuthor" runat="server" /> <asp:TextBox ID="txtComment" runat="server" TextMode="MultiLine" />
<asp:Button ID="btnAddComment" runat="server" Text="Add comment" /> <asp:Label ID="lblMessage" runat="server" />
</asp:Panel></div>
