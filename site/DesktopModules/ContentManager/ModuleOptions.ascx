<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.ModuleOptions" %>
<%@ Register TagPrefix="dnn" TagName="Label" Src="~/controls/LabelControl.ascx" %>
<%@ Register TagPrefix="dnn" Namespace="DotNetNuke.Web.UI.WebControls" Assembly="DotNetNuke" %>
<div class="dnnForm cmModuleOptions">
  <asp:Panel ID="pnlSummaryOptions" runat="server">
  <h2>Lists and pictures</h2>
  <table id="tblSummaryOptions" runat="server" class="cmOptions">
    <tr><td><dnn:Label ID="lblFrontPageSize" runat="server" ControlName="txtFrontPageSize" Text="Articles per page (site)" /></td><td><asp:TextBox ID="txtFrontPageSize" runat="server" /></td></tr>
    <tr><td><dnn:Label ID="lblBackPageSize" runat="server" ControlName="txtBackPageSize" Text="Articles per page (manager)" /></td><td><asp:TextBox ID="txtBackPageSize" runat="server" /></td></tr>
    <tr><td><dnn:Label ID="lblLittleImageWidth" runat="server" ControlName="txtLittleImageWidth" Text="Thumbnail width" /></td><td><asp:TextBox ID="txtLittleImageWidth" runat="server" /></td></tr>
    <tr><td><dnn:Label ID="lblLittleImageHeight" runat="server" ControlName="txtLittleImageHeight" Text="Thumbnail height" /></td><td><asp:TextBox ID="txtLittleImageHeight" runat="server" /></td></tr>
    <tr><td><dnn:Label ID="lblDefaultLittlePicture" runat="server" ControlName="arcDefaultLitPic" Text="Default thumbnail" /></td><td><dnn:DnnFilePicker ID="arcDefaultLitPic" runat="server" FileFilter="jpg,jpeg,gif,png" /></td></tr>
    <tr><td><dnn:Label ID="lblTimeZone" runat="server" ControlName="cboTimeZone" Text="Time zone" /></td><td><asp:DropDownList ID="cboTimeZone" runat="server" AutoPostBack="true" /></td></tr>
    <tr><td><dnn:Label ID="lblCulture" runat="server" ControlName="cboCulture" Text="Culture" /></td><td><asp:DropDownList ID="cboCulture" runat="server" AutoPostBack="true" /></td></tr>
    <tr><td><dnn:Label ID="lblDateFormat" runat="server" ControlName="cboDateFormat" Text="Date format" /></td><td><asp:DropDownList ID="cboDateFormat" runat="server" /></td></tr>
    <tr><td><dnn:Label ID="lblDefaultListPage" runat="server" ControlName="ddlDefaultListPage" Text="Default list page" /></td><td><asp:DropDownList ID="ddlDefaultListPage" runat="server" DataTextField="Text" DataValueField="Value" /></td></tr>
    <tr><td><dnn:Label ID="lblDefaultDetailPage" runat="server" ControlName="ddlDefaultDetailPage" Text="Default article page" /></td><td><asp:DropDownList ID="ddlDefaultDetailPage" runat="server" DataTextField="Text" DataValueField="Value" /></td></tr>
    <tr><td><dnn:Label ID="lblDefaultTagPage" runat="server" ControlName="ddlDefaultTagPage" Text="Default tag page" /></td><td><asp:DropDownList ID="ddlDefaultTagPage" runat="server" DataTextField="Text" DataValueField="Value" /></td></tr>
    <tr><td><dnn:Label ID="lblDefaultRssPage" runat="server" ControlName="ddlDefaultRssPage" Text="Default RSS page" /></td><td><asp:DropDownList ID="ddlDefaultRssPage" runat="server" DataTextField="Text" DataValueField="Value" /></td></tr>
    <tr><td><dnn:Label ID="lblDefaultSearchPage" runat="server" ControlName="ddlDefaultSearchPage" Text="Default search page" /></td><td><asp:DropDownList ID="ddlDefaultSearchPage" runat="server" DataTextField="Text" DataValueField="Value" /></td></tr>
    <tr><td><dnn:Label ID="lblSearchTemplate" runat="server" ControlName="ddlSearchTemplate" Text="Search results template" /></td><td><asp:DropDownList ID="ddlSearchTemplate" runat="server" /></td></tr>
    <tr><td><dnn:Label ID="lblCategoryTemplate" runat="server" ControlName="ddlCategoryTemplate" Text="Category template" /></td><td><asp:DropDownList ID="ddlCategoryTemplate" runat="server" /></td></tr>
  </table>
  </asp:Panel>
  <h2>Articles</h2>
  <table id="tblEntryOptions" runat="server" class="cmOptions">
    <tr><td><dnn:Label ID="plWorkflow" runat="server" ControlName="ddlWorkflow" Text="Workflow" /></td><td><asp:DropDownList ID="ddlWorkflow" runat="server" AutoPostBack="true" DataTextField="WorkflowName" DataValueField="WorkflowID" /><br /><asp:Label ID="lblDescription" runat="server" /></td></tr>
    <tr><td><dnn:Label ID="lblGenerateVersion" runat="server" ControlName="cbGenerateVersion" Text="Keep versions" /></td><td><asp:CheckBox ID="cbGenerateVersion" runat="server" /></td></tr>
    <tr><td><dnn:Label ID="lblMaxVersion" runat="server" ControlName="txtMaxVersion" Text="Versions kept" /></td><td><asp:TextBox ID="txtMaxVersion" runat="server" /></td></tr>
    <tr><td><dnn:Label ID="lblAutoDownloadImage" runat="server" ControlName="cbAutoDownloadImage" Text="Copy outside pictures into the portal" /></td><td><asp:CheckBox ID="cbAutoDownloadImage" runat="server" /></td></tr>
    <tr><td><dnn:Label ID="lblShowUniqueTitle" runat="server" ControlName="chkShowUniqueTitle" Text="Unique titles" /></td><td><asp:CheckBox ID="chkShowUniqueTitle" runat="server" /></td></tr>
    <tr><td><dnn:Label ID="lblUseCaptcha" runat="server" ControlName="chkUseCaptcha" Text="Captcha" /></td><td><asp:CheckBox ID="chkUseCaptcha" runat="server" /></td></tr>
  </table>
  <div id="dnnSEO" runat="server">
    <h2>Search engine friendly links</h2>
    <div class="dnnFormItem"><dnn:Label ID="lblShowSeoFriendlyUrl" runat="server" ControlName="chkShowSeoFriendlyUrl" Text="Friendly links" /><asp:CheckBox ID="chkShowSeoFriendlyUrl" runat="server" /></div>
    <div class="dnnFormItem"><dnn:Label ID="lblRegenerateLinks" runat="server" ControlName="ddlType" Text="Regenerate the links of a category" /><asp:DropDownList ID="ddlType" runat="server" DataTextField="Text" DataValueField="Value" /> <asp:LinkButton ID="cmdGenerateLinks" runat="server" Text="Regenerate" /></div>
  </div>
  <div id="dnnComment" runat="server">
    <h2>Comments</h2>
    <div class="dnnFormItem"><dnn:Label ID="lblGravatarImageWidth" runat="server" ControlName="txtGravatarImageWidth" Text="Gravatar width" /><asp:TextBox ID="txtGravatarImageWidth" runat="server" /></div>
    <div class="dnnFormItem"><dnn:Label ID="lblGravatarDefaultImageCustomURL" runat="server" ControlName="fpGravatarDefaultImage" Text="Default gravatar" /><dnn:DnnFilePicker ID="fpGravatarDefaultImage" runat="server" FileFilter="jpg,jpeg,gif,png" /></div>
    <div class="dnnFormItem"><dnn:Label ID="lblShowWebsite" runat="server" ControlName="chkShowWebsite" Text="Show the commenter's website" /><asp:CheckBox ID="chkShowWebsite" runat="server" /></div>
    <div class="dnnFormItem"><dnn:Label ID="lblShowTitle" runat="server" ControlName="chkShowCommentTitle" Text="Comment titles" /><asp:CheckBox ID="chkShowCommentTitle" runat="server" /></div>
    <div class="dnnFormItem"><dnn:Label ID="lblAllowCommentAnchors" runat="server" ControlName="chkAllowCommentAnchors" Text="Links in comments" /><asp:CheckBox ID="chkAllowCommentAnchors" runat="server" /></div>
    <div class="dnnFormItem"><dnn:Label ID="lblAllowCommentImages" runat="server" ControlName="chkAllowCommentImages" Text="Pictures in comments" /><asp:CheckBox ID="chkAllowCommentImages" runat="server" /></div>
    <div class="dnnFormItem"><dnn:Label ID="lblAllowCommentFormatting" runat="server" ControlName="chkAllowCommentFormatting" Text="Formatting in comments" /><asp:CheckBox ID="chkAllowCommentFormatting" runat="server" /></div>
  </div>
  <div id="dnnRSS" runat="server">
    <h2>RSS and Windows Live Writer</h2>
    <div class="dnnFormItem"><dnn:Label ID="lblIncludeBody" runat="server" ControlName="chkIncludeBody" Text="Include the body" /><asp:CheckBox ID="chkIncludeBody" runat="server" /></div>
    <div class="dnnFormItem"><dnn:Label ID="lblIncludeCategoriesInDescription" runat="server" ControlName="chkIncludeCategoriesInDescription" Text="Categories in the description" /><asp:CheckBox ID="chkIncludeCategoriesInDescription" runat="server" /></div>
    <div class="dnnFormItem"><dnn:Label ID="lblIncludeTagsInDescription" runat="server" ControlName="chkIncludeTagsInDescription" Text="Tags in the description" /><asp:CheckBox ID="chkIncludeTagsInDescription" runat="server" /></div>
    <div class="dnnFormItem"><dnn:Label ID="lblFeedCacheTime" runat="server" ControlName="txtFeedCacheTime" Text="Feed cache (minutes)" /><asp:TextBox ID="txtFeedCacheTime" runat="server" /></div>
    <div class="dnnFormItem"><dnn:Label ID="lblAllowWLW" runat="server" ControlName="chkAllowWLW" Text="Allow Windows Live Writer" /><asp:CheckBox ID="chkAllowWLW" runat="server" /></div>
    <div class="dnnFormItem"><dnn:Label ID="lblUseWLWExcerpt" runat="server" ControlName="chkUseWLWExcerpt" Text="Use the Live Writer excerpt" /><asp:CheckBox ID="chkUseWLWExcerpt" runat="server" /></div>
  </div>
  <h2>Scripts and templates</h2>
  <div class="dnnFormItem"><dnn:Label ID="lblAddJQuery" runat="server" ControlName="chkAddJQuery" Text="Add jQuery" /><asp:CheckBox ID="chkAddJQuery" runat="server" /></div>
  <div class="dnnFormItem"><dnn:Label ID="lblHostFiles" runat="server" ControlName="cblHostFiles" Text="Upload scripts" /><asp:CheckBoxList ID="cblHostFiles" runat="server" /></div>
  <div class="dnnFormItem"><dnn:Label ID="lblPortalFiles" runat="server" ControlName="cblPortalFiles" Text="Confirm scripts" /><asp:CheckBoxList ID="cblPortalFiles" runat="server" /></div>
  <div class="dnnFormItem"><dnn:Label ID="lblFileExtension" runat="server" ControlName="ddlFileExtension" Text="Template editor languages" /><asp:DropDownList ID="ddlFileExtension" runat="server" AutoPostBack="true" />
    <asp:LinkButton ID="lbNewExtension" runat="server" Text="New" /> <asp:LinkButton ID="lbEditExtension" runat="server" Text="Edit" /> <asp:LinkButton ID="lbDeleteExtension" runat="server" Text="Delete" /></div>
  <div class="dnnFormItem"><dnn:Label ID="lblSharepointIcon" runat="server" Text="SharePoint icons" /><asp:DropDownList ID="DropDownList1" runat="server" /></div>
  <ul class="dnnActions">
    <li><asp:LinkButton ID="LinkButton1" runat="server" CssClass="dnnPrimaryAction" OnClick="cmdUpdateOptions_Click" Text="Update" /></li>
    <li><asp:LinkButton ID="cmdCancelOptions" runat="server" CssClass="dnnSecondaryAction" Text="Cancel" /></li>
  </ul>
</div>
