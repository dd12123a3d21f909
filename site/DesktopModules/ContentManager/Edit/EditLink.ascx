<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.Controls.EditDownloadLink" %>
<%@ Register TagPrefix="dnn" TagName="Label" Src="~/controls/LabelControl.ascx" %>
<div class="dnnForm cmEditLink">
    <div class="dnnFormItem"><dnn:Label ID="lblLinkText" runat="server" ControlName="txtLinkText" />
        <asp:TextBox ID="txtLinkText" runat="server" />
        <asp:RequiredFieldValidator ID="reqLinkTextValidator" runat="server" ControlToValidate="txtLinkText" ValidationGroup="saveLink" Display="Dynamic" CssClass="NormalRed" Text="*" /></div>
    <div class="dnnFormItem"><dnn:Label ID="lblLinkUrl" runat="server" ControlName="txtLinkUrl" />
        <asp:TextBox ID="txtLinkUrl" runat="server" />
        <asp:RequiredFieldValidator ID="reqLinkUrlValidator" runat="server" ControlToValidate="txtLinkUrl" ValidationGroup="saveLink" Display="Dynamic" CssClass="NormalRed" Text="*" /></div>
    <input id="hidArchiveId" runat="server" type="hidden" />
    <input id="hidLinkId" runat="server" type="hidden" />
    <input id="hidOrderIndex" runat="server" type="hidden" />
    <div id="TypeFields" runat="server" class="dnnTypeFields"></div>
    <asp:ValidationSummary ID="ValidationSummary1" runat="server" ValidationGroup="saveLink" CssClass="dnnFormMessage dnnFormValidationSummary" />
    <ul class="dnnActions"><li><asp:LinkButton ID="cmdSave" runat="server" CssClass="dnnPrimaryAction" /></li></ul>
</div>
