<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.FlashBannerSettings" %>
<%@ Register TagPrefix="dnn" TagName="Label" Src="~/controls/LabelControl.ascx" %>
<%@ Register TagPrefix="dnn" Namespace="DotNetNuke.Web.UI.WebControls" Assembly="DotNetNuke" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<%@ Register TagPrefix="cm" TagName="EditFlashImage" Src="~/DesktopModules/ContentManager/Controls/EditFlashImage.ascx" %>
<div class="dnnForm cmFlashBannerSettings">
  <fieldset>
    <div class="dnnFormItem"><dnn:Label ID="lblWidth" runat="server" ControlName="txtWidth" Text="Width" /><asp:TextBox ID="txtWidth" runat="server" /></div>
    <div class="dnnFormItem"><dnn:Label ID="lblHeight" runat="server" ControlName="txtHeight" Text="Height" /><asp:TextBox ID="txtHeight" runat="server" /></div>
    <div class="dnnFormItem"><dnn:Label ID="lblSwitchStyle" runat="server" ControlName="ddlSwitchStyle" Text="Switch effect" /><asp:DropDownList ID="ddlSwitchStyle" runat="server" /></div>
  </fieldset>
  <dnn:DnnGrid ID="imagesGrid" runat="server" AutoGenerateColumns="false">
    <MasterTableView DataKeyNames="ImageID">
      <Columns>
        <telerik:GridTemplateColumn HeaderText="Image" UniqueName="Image"><ItemTemplate><asp:Image ID="iiimg" runat="server" Width="80" /></ItemTemplate></telerik:GridTemplateColumn>
        <telerik:GridTemplateColumn HeaderText="Title" UniqueName="Title"><ItemTemplate><asp:Label ID="ttitles" runat="server" /></ItemTemplate></telerik:GridTemplateColumn>
        <telerik:GridTemplateColumn HeaderText="Link" UniqueName="Link"><ItemTemplate><asp:Label ID="urlll" runat="server" /></ItemTemplate></telerik:GridTemplateColumn>
        <telerik:GridTemplateColumn HeaderText="Start" UniqueName="Start"><ItemTemplate><asp:Label ID="ssda" runat="server" /></ItemTemplate></telerik:GridTemplateColumn>
        <telerik:GridTemplateColumn HeaderText="End" UniqueName="End"><ItemTemplate><asp:Label ID="eedd" runat="server" /></ItemTemplate></telerik:GridTemplateColumn>
        <telerik:GridBoundColumn HeaderText="Clicks" DataField="Clicks" UniqueName="Clicks" />
        <telerik:GridTemplateColumn UniqueName="Actions">
          <ItemTemplate>
            <asp:LinkButton ID="btnEdit" runat="server" CommandName="Edit" CommandArgument='<%# Eval("ImageID") %>' Text="Edit" />
            <dnn:DnnImageButton ID="btnDelete" runat="server" CommandName="Delete" CommandArgument='<%# Eval("ImageID") %>' IconKey="Delete" AlternateText="Delete" />
            <asp:LinkButton ID="btnMoveUp" runat="server" CommandName="MoveUp" CommandArgument='<%# Eval("ImageID") %>' Text="Up" />
            <asp:LinkButton ID="btnMoveDown" runat="server" CommandName="MoveDown" CommandArgument='<%# Eval("ImageID") %>' Text="Down" />
          </ItemTemplate>
        </telerik:GridTemplateColumn>
      </Columns>
    </MasterTableView>
  </dnn:DnnGrid>
  <cm:EditFlashImage ID="editFlashImage" runat="server" />
</div>
