<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.Controls.SharePointRecycleBin" %>
<%@ Register TagPrefix="dnn" TagName="Label" Src="~/controls/LabelControl.ascx" %>
<%@ Register TagPrefix="dnn" Assembly="DotNetNuke" Namespace="DotNetNuke.Web.UI.WebControls" %>
<%@ Register TagPrefix="telerik" Assembly="Telerik.Web.UI" Namespace="Telerik.Web.UI" %>
<div id="divSharepoint" runat="server" class="dnnForm">
    <dnn:Label ID="lblSPRecycleBin" runat="server" Text="Recycle bin" />
    <dnn:DnnGrid ID="contentGrid" runat="server" AutoGenerateColumns="false">
        <MasterTableView>
            <Columns>
                <telerik:GridTemplateColumn UniqueName="Select">
                    <ItemTemplate>
                        <asp:CheckBox ID="cbSelectAllItems" runat="server" />
                        <asp:Label ID="lblSPRecycleBinItemID" runat="server" Visible="false" Text='<%# Eval("ItemID") %>' />
                        <asp:Image ID="lblSPFileIcon" runat="server" />
                    </ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridBoundColumn UniqueName="ItemTitle" DataField="ItemTitle" HeaderText="Name" />
                <telerik:GridBoundColumn UniqueName="ItemLocation" DataField="ItemLocation" HeaderText="Original location" />
                <telerik:GridBoundColumn UniqueName="DeletedDate" DataField="DeletedDate" HeaderText="Deleted" />
            </Columns>
        </MasterTableView>
    </dnn:DnnGrid>
    <ul class="dnnActions">
        <li><asp:LinkButton ID="cmdRestore" runat="server" CssClass="dnnPrimaryAction" Text="Restore" /></li>
        <li><asp:LinkButton ID="cmdDelete" runat="server" CssClass="dnnSecondaryAction" Text="Delete" /></li>
        <li><asp:HyperLink ID="hlCancel" runat="server" CssClass="dnnSecondaryAction" Text="Cancel" /></li>
    </ul>
</div>
