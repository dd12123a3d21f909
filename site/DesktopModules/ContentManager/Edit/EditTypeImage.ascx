<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.Controls.EditTypeImage" %>
<%@ Register TagPrefix="dnn" TagName="Label" Src="~/controls/LabelControl.ascx" %>
<%@ Register TagPrefix="dnn" TagName="TextEditor" Src="~/controls/TextEditor.ascx" %>
<%@ Register TagPrefix="dnn" Namespace="DotNetNuke.Web.UI.WebControls" Assembly="DotNetNuke" %>
<div class="dnnForm cmEditTypeImage">
    <div class="dnnFormItem"><dnn:Label ID="lblImageTitle" runat="server" ControlName="txtTitle" />
        <asp:TextBox ID="txtTitle" runat="server" />
        <asp:RequiredFieldValidator ID="reqTitleValidator" runat="server" ControlToValidate="txtTitle" Display="Dynamic" CssClass="NormalRed" Text="*" /></div>
    <div class="dnnFormItem"><dnn:Label ID="lblPicture" runat="server" ControlName="Picture" />
        <dnn:DnnFilePicker ID="Picture" runat="server" FileFilter="jpg,jpeg,gif,png,bmp" /></div>
    <div class="dnnFormItem"><dnn:Label ID="lblCaption" runat="server" ControlName="txtCaption" />
        <dnn:TextEditor ID="txtCaption" runat="server" Width="100%" Height="150" /></div>
    <input id="hidArchiveId" runat="server" type="hidden" />
    <input id="hidImageId" runat="server" type="hidden" />
    <input id="hidOrderIndex" runat="server" type="hidden" />
    <input id="hidIsDefaultImage" runat="server" type="hidden" />
    <div id="TypeFields" runat="server" class="dnnTypeFields"></div>
    <asp:ValidationSummary ID="ValidationSummary1" runat="server" ValidationGroup="SaveImage" CssClass="dnnFormMessage dnnFormValidationSummary" />
    <ul class="dnnActions"><li><asp:LinkButton ID="cmdSave" runat="server" CssClass="dnnPrimaryAction" resourcekey="cmdSave" Text="Save picture" /></li></ul>
</div>
