<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.Controls.EditFlashImage" %>
<%@ Register TagPrefix="dnn" TagName="Label" Src="~/controls/LabelControl.ascx" %>
<%@ Register TagPrefix="dnn" TagName="TextEditor" Src="~/controls/TextEditor.ascx" %>
<%@ Register TagPrefix="dnn" Namespace="DotNetNuke.Web.UI.WebControls" Assembly="DotNetNuke" %>
<%@ Register TagPrefix="dnnui" Namespace="DotNetNuke.UI.WebControls" Assembly="DotNetNuke" %>
<div class="dnnForm cmEditFlashImage">
  <div class="dnnFormItem"><dnn:Label ID="lblLinkType" runat="server" ControlName="rbLinkArchiveID" Text="Images link to" /><asp:RadioButtonList ID="rbLinkArchiveID" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow" /></div>
  <div id="divSearchArchive" runat="server">
    <div class="dnnFormItem"><dnn:Label ID="lblListCount" runat="server" ControlName="txtListCount" Text="Articles listed" /><asp:TextBox ID="txtListCount" runat="server" /></div>
    <div class="dnnFormItem"><dnn:Label ID="lblOrder" runat="server" ControlName="ddlFrontOrderField" Text="Order" /><asp:DropDownList ID="ddlFrontOrderField" runat="server" /> <asp:DropDownList ID="ddlFrontOrderMethod" runat="server" /></div>
    <div class="dnnFormItem"><dnn:Label ID="lblFlag" runat="server" ControlName="cblProperty" Text="Flags" /><asp:CheckBoxList ID="cblProperty" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow" /></div>
    <div class="dnnFormItem"><dnn:Label ID="lblSelectCategory" runat="server" ControlName="ddlCategory" Text="Category" /><asp:DropDownList ID="ddlCategory" runat="server" DataTextField="Text" DataValueField="Value" /> <asp:LinkButton ID="cmdSearch" runat="server" /></div>
    <div class="dnnFormItem"><dnn:Label ID="lblAvailableArchive" runat="server" ControlName="ddlAvailableArchive" Text="Article" /><asp:DropDownList ID="ddlAvailableArchive" runat="server" /></div>
  </div>
  <div id="divUrl" runat="server">
    <div class="dnnFormItem"><dnn:Label ID="lblLinkUrl" runat="server" ControlName="txtLinkUrl" Text="Link" /><asp:TextBox ID="txtLinkUrl" runat="server" /></div>
  </div>
  <div id="divFlashArchive" runat="server">
    <div class="dnnFormItem"><dnn:Label ID="lblFlashCount" runat="server" ControlName="txtFlashCount" Text="Articles shown" /><asp:TextBox ID="txtFlashCount" runat="server" /></div>
    <div class="dnnFormItem"><dnn:Label ID="lblSelectFlashCategory" runat="server" ControlName="ddlFlashCategory" Text="Category" /><asp:DropDownList ID="ddlFlashCategory" runat="server" DataTextField="Text" DataValueField="Value" /></div>
  </div>
  <div id="divArchiveItem" runat="server"></div>
  <div class="dnnFormItem"><dnn:Label ID="lblImageTitle" runat="server" ControlName="txtTitle" Text="Title" /><asp:TextBox ID="txtTitle" runat="server" /></div>
  <div class="dnnFormItem"><dnn:Label ID="lblPicture" runat="server" ControlName="Picture" Text="Picture" /><dnn:DnnFilePicker ID="Picture" runat="server" FileFilter="jpg,jpeg,gif,png" /></div>
  <div class="dnnFormItem"><dnn:Label ID="lblStartDate" runat="server" ControlName="startDate" Text="Start date" /><dnnui:DateEditControl ID="startDate" runat="server" /></div>
  <div class="dnnFormItem"><dnn:Label ID="lblEndDate" runat="server" ControlName="endDate" Text="End date" /><dnnui:DateEditControl ID="endDate" runat="server" /></div>
  <div class="dnnFormItem"><dnn:Label ID="lblCaption" runat="server" ControlName="txtCaption" Text="Caption" /><dnn:TextEditor ID="txtCaption" runat="server" /></div>
  <input type="hidden" id="hidTabModuleId" runat="server" />
  <input type="hidden" id="hidImageId" runat="server" />
  <input type="hidden" id="hidOrderIndex" runat="server" />
  <input type="hidden" id="hidArcId" runat="server" />
  <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
  <ul class="dnnActions">
    <li><asp:LinkButton ID="cmdAdd" runat="server" CssClass="dnnPrimaryAction" Text="Add image" /></li>
    <li><asp:LinkButton ID="cmdCancel" runat="server" CssClass="dnnSecondaryAction" Text="Cancel" /></li>
  </ul>
</div>
<script type="text/javascript">
  function cmShow(id, show) { var e = document.getElementById(id); if (e) e.style.display = show ? "" : "none"; }
  function EventClickRBArchiveID(kind) {
    cmShow("<%= divSearchArchive.ClientID %>", kind == "Archive");
    cmShow("<%= divArchiveItem.ClientID %>", kind == "Archive");
    cmShow("<%= divUrl.ClientID %>", kind == "Url");
    cmShow("<%= divFlashArchive.ClientID %>", kind == "Flag");
  }
  function EventChangeDDLAll() {
    var list = document.getElementById("<%= ddlAvailableArchive.ClientID %>");
    document.getElementById("<%= hidArcId.ClientID %>").value = list.value;
  }
  function FormValidation() {
    if (document.getElementById("<%= txtTitle.ClientID %>").value.replace(/\s/g, "") != "") return true;
    alert("<%= LocalizeString("err_Title.Text") + LocalizeString("err_NoTitle.Text") %>");
    return false;
  }
  (function () { var l = document.getElementById("<%= ddlAvailableArchive.ClientID %>"); if (l && l.options.length > 1) l.style.display = ""; })();
</script>
