<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.Controls.BatchOperation" %>
<div class="cmBatchPanel">
    <asp:Label ID="lblCommomSearch" runat="server" CssClass="NormalBold" />
    <div id="txtFields" runat="server">
        <asp:Panel ID="CategoryPanel" runat="server">
            <asp:Label ID="lblParentType" runat="server" />
            <asp:DropDownList ID="ddlCategories" runat="server" DataTextField="Text" DataValueField="Value" />
        </asp:Panel>
    </div>
    <div id="commonFields" runat="server">
        <div id="Div1" runat="server">
            <asp:Panel ID="PropertyPanel" runat="server">
                <asp:Label ID="lblProperty" runat="server" />
                <asp:CheckBoxList ID="cblProperty" runat="server" RepeatDirection="Horizontal" />
            </asp:Panel>
        </div>
    </div>
    <div id="dtFields" runat="server"><div id="Div3" runat="server"></div></div>
    <div id="numberFields" runat="server"></div>
    <asp:LinkButton ID="cmdOperate" runat="server" CssClass="dnnPrimaryAction" />
</div>
