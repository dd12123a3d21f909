<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.EditArchive" %>
<%@ Register TagPrefix="dnn" TagName="Label" Src="~/controls/LabelControl.ascx" %>
<%@ Register TagPrefix="dnn" TagName="TextEditor" Src="~/controls/TextEditor.ascx" %>
<%@ Register TagPrefix="dnn" Namespace="DotNetNuke.UI.WebControls" Assembly="DotNetNuke" %>
<%@ Register TagPrefix="dnn" Namespace="DotNetNuke.Web.UI.WebControls" Assembly="DotNetNuke" %>
<%@ Register TagPrefix="telerik" Namespace="Telerik.Web.UI" Assembly="Telerik.Web.UI" %>
<%@ Register TagPrefix="cm" Namespace="GalvaRio.ContentManager.Controls" Assembly="GalvaRio.ContentManager" %>
<%@ Register TagPrefix="cm" TagName="AdvanceSearch" Src="~/DesktopModules/ContentManager/Controls/AdvanceSearch.ascx" %>
<div class="dnnForm dnnEditArchive">
    <ul id="tabList" runat="server" class="dnnAdminTabNav">
        <li><a href="#divContent">Content</a></li>
        <li id="imagesTab" runat="server"><a href="#divImages">Images</a></li>
        <li id="videosTab" runat="server"><a href="#divVideo">Video</a></li>
        <li id="linksTab" runat="server"><a href="#divLinks">Document</a></li>
        <li id="SEOTab" runat="server"><a href="#divSEO">SEO</a></li>
        <li id="versionsTab" runat="server"><a href="#divVersions">Versions</a></li>
        <li id="permissionsTab" runat="server"><a href="#divPermissions">Permissions</a></li>
        <li id="viceCategoriesTab" runat="server"><a href="#divViceCategories">Other categories</a></li>
        <li id="relatedTab" runat="server"><a href="#divRelated">Related articles</a></li>
        <li id="contentTypeTab" runat="server"><a href="#divContentType">Display</a></li>
    </ul>
    <div id="divContent">
        <div class="dnnFormItem"><dnn:Label ID="lblTitle" runat="server" ResourceKey="Title" Text="Title" ControlName="arcTitle" />
            <asp:TextBox ID="arcTitle" runat="server" MaxLength="250" />
            <asp:RequiredFieldValidator ID="titleRequiredValidator" runat="server" ControlToValidate="arcTitle" Display="Dynamic" CssClass="dnnFormMessage dnnFormError" Text="*" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblShortTitle" runat="server" ResourceKey="ShortTitle" Text="Short title" ControlName="arcShortTitle" />
            <asp:TextBox ID="arcShortTitle" runat="server" MaxLength="100" /></div>
        <div class="dnnFormItem"><dnn:Label ID="plParentType" runat="server" ResourceKey="Category" Text="Category" ControlName="ddlCategories" />
            <asp:DropDownList ID="ddlCategories" runat="server" AutoPostBack="true" DataTextField="Text" DataValueField="Value" /></div>
        <div class="dnnFormItem"><dnn:Label ID="LblMoney" runat="server" ResourceKey="Money" Text="Price" ControlName="arcMoney" />
            <asp:TextBox ID="arcMoney" runat="server" />
            <asp:RequiredFieldValidator ID="moneyRequiredValidator" runat="server" ControlToValidate="arcMoney" Display="Dynamic" CssClass="dnnFormMessage dnnFormError" Text="*" />
            <asp:RegularExpressionValidator ID="moneyValidator" runat="server" ControlToValidate="arcMoney" Display="Dynamic" CssClass="dnnFormMessage dnnFormError" Text="*" /></div>
        <div class="dnnFormItem"><dnn:Label ID="LblCreator" runat="server" ResourceKey="Creator" Text="Created by" ControlName="arcCreator" />
            <asp:TextBox ID="arcCreator" runat="server" ReadOnly="true" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblClick" runat="server" ResourceKey="Click" Text="Clicks" ControlName="txtClick" />
            <asp:TextBox ID="txtClick" runat="server" />
            <asp:RequiredFieldValidator ID="clickRequiredValidator" runat="server" ControlToValidate="txtClick" Display="Dynamic" CssClass="dnnFormMessage dnnFormError" Text="*" />
            <asp:RegularExpressionValidator ID="clickValidator" runat="server" ControlToValidate="txtClick" Display="Dynamic" CssClass="dnnFormMessage dnnFormError" Text="*" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblStartDate" runat="server" ResourceKey="StartDate" Text="Start date" ControlName="arcStartDate" />
            <dnn:DateEditControl ID="arcStartDate" runat="server" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblEndDate" runat="server" ResourceKey="EndDate" Text="End date" ControlName="arcEndDate" />
            <dnn:DateEditControl ID="arcEndDate" runat="server" /></div>
        <div class="dnnFormItem"><dnn:Label ID="LblProperty" runat="server" ResourceKey="Property" Text="Properties" ControlName="cblProperty" />
            <asp:CheckBoxList ID="cblProperty" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow" /></div>
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate>
            <div class="dnnFormItem"><dnn:Label ID="LblLitpic" runat="server" ResourceKey="Litpic" Text="List picture" ControlName="arcLitPic" />
                <dnn:DnnFilePicker ID="arcLitPic" runat="server" FileFilter="jpg,jpeg,gif,png,bmp" /></div>
        </ContentTemplate></asp:UpdatePanel>
        <div class="dnnFormItem"><dnn:Label ID="lblSummary" runat="server" ResourceKey="Summary" Text="Summary" ControlName="txtSummary" />
            <asp:UpdatePanel ID="UpdatePanel2" runat="server"><ContentTemplate>
                <dnn:TextEditor ID="txtSummary" runat="server" Width="100%" Height="150" />
            </ContentTemplate></asp:UpdatePanel></div>
        <div class="dnnFormItem"><dnn:Label ID="lblContent" runat="server" ResourceKey="Content" Text="Content" ControlName="txtContent" />
            <asp:UpdatePanel ID="UpdatePanel3" runat="server"><ContentTemplate>
                <dnn:TextEditor ID="txtContent" runat="server" Width="100%" Height="400" />
            </ContentTemplate></asp:UpdatePanel></div>
        <div id="divSubmittedContent" runat="server" visible="false" class="dnnFormItem">
            <div id="Div3" runat="server" class="dnnSubmittedContent"><asp:Literal ID="litCurrentContentPreview" runat="server" /></div>
        </div>
        <div class="dnnFormItem"><dnn:Label ID="lblTags" runat="server" ResourceKey="Tags" Text="Tags" ControlName="tbTags" />
            <asp:TextBox ID="tbTags" runat="server" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblAllowComments" runat="server" ResourceKey="AllowComments" Text="Allow comments" ControlName="chkAllowComments" />
            <asp:CheckBox ID="chkAllowComments" runat="server" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblCommentCount" runat="server" ResourceKey="CommentCount" Text="Comments" ControlName="txtCommentCount" />
            <asp:TextBox ID="txtCommentCount" runat="server" /></div>
        <div id="divCurrentVersion" runat="server" class="dnnFormItem">
            <dnn:Label ID="plCurrentWorkVersion" runat="server" ResourceKey="CurrentVersion" Text="Version" /><asp:Label ID="lblCurrentVersion" runat="server" />
            <dnn:Label ID="plCurrentWorkflowInUse" runat="server" ResourceKey="CurrentWorkflow" Text="Workflow" /><asp:Label ID="lblCurrentWorkflowInUse" runat="server" />
        </div>
        <div id="divCurrentWorkflowState" runat="server" class="dnnFormItem">
            <dnn:Label ID="plCurrentWorkflowState" runat="server" ResourceKey="CurrentState" Text="State" /><asp:Label ID="lblCurrentWorkflowState" runat="server" />
        </div>
        <div id="divPublish" runat="server" class="dnnFormItem">
            <dnn:Label ID="plActionOnSave" runat="server" ResourceKey="Publish" Text="Publish" ControlName="chkPublish" /><asp:CheckBox ID="chkPublish" runat="server" />
        </div>
        <div id="TypeFields" runat="server" class="dnnTypeFields"></div>
    </div>
    <div id="divSEO">
        <fieldset id="Fieldset1" runat="server">
            <div class="dnnFormItem"><dnn:Label ID="lblSEOTitle" runat="server" ResourceKey="SEOTitle" Text="SEO title" ControlName="txtSEOTitle" />
                <asp:TextBox ID="txtSEOTitle" runat="server" />
                <asp:RequiredFieldValidator ID="seotitleRequiredValidator" runat="server" ControlToValidate="txtSEOTitle" Display="Dynamic" CssClass="dnnFormMessage dnnFormError" Text="*" /></div>
            <div class="dnnFormItem"><dnn:Label ID="lblKeyword" runat="server" ResourceKey="Keywords" Text="Keywords" ControlName="arcKeyword" />
                <textarea id="arcKeyword" runat="server" rows="2" cols="60"></textarea></div>
            <div class="dnnFormItem"><dnn:Label ID="lblDescription" runat="server" ResourceKey="Description" Text="Description" ControlName="arcDescription" />
                <textarea id="arcDescription" runat="server" rows="3" cols="60"></textarea></div>
            <div class="dnnFormItem"><dnn:Label ID="lblPermaLink" runat="server" ResourceKey="PermaLink" Text="Link" ControlName="txtPermaLink" />
                <asp:TextBox ID="txtPermaLink" runat="server" ReadOnly="true" /></div>
        </fieldset>
    </div>
    <div id="divImages">
        <asp:UpdatePanel ID="AddImagePanel" runat="server"><ContentTemplate>
            <dnn:DnnGrid ID="imagesGrid" runat="server" Visible="false">
                <MasterTableView DataKeyNames="ImageID">
                    <Columns>
                        <telerik:GridTemplateColumn UniqueName="Thumbnail" HeaderText="Picture"><ItemTemplate><asp:Image ID="ThumbnailImage" runat="server" /></ItemTemplate></telerik:GridTemplateColumn>
                        <telerik:GridTemplateColumn UniqueName="Title" HeaderText="Title"><ItemTemplate><asp:Label ID="ImageTitle" runat="server" /></ItemTemplate></telerik:GridTemplateColumn>
                        <telerik:GridTemplateColumn UniqueName="Caption" HeaderText="Caption"><ItemTemplate><asp:Label ID="ImageCaption" runat="server" /></ItemTemplate></telerik:GridTemplateColumn>
                        <telerik:GridTemplateColumn UniqueName="Actions">
                            <ItemTemplate>
                                <dnn:DnnImageButton ID="btnEdit" runat="server" CommandName="Edit" CommandArgument='<%# Eval("ImageID") %>' IconKey="Edit" AlternateText="Edit" />
                                <dnn:DnnImageButton ID="btnMoveUp" runat="server" CommandName="MoveUp" CommandArgument='<%# Eval("ImageID") %>' IconKey="Up" AlternateText="Up" />
                                <dnn:DnnImageButton ID="btnMoveDown" runat="server" CommandName="MoveDown" CommandArgument='<%# Eval("ImageID") %>' IconKey="Dn" AlternateText="Down" />
                                <dnn:DnnImageButton ID="btnDefaultImage" runat="server" CommandName="DefaultImage" CommandArgument='<%# Eval("ImageID") %>' IconKey="Unchecked" AlternateText="Default" />
                                <dnn:DnnImageButton ID="btnDelete" runat="server" CommandName="Delete" CommandArgument='<%# Eval("ImageID") %>' IconKey="Delete" AlternateText="Delete" />
                            </ItemTemplate>
                        </telerik:GridTemplateColumn>
                    </Columns>
                </MasterTableView>
            </dnn:DnnGrid>
        </ContentTemplate></asp:UpdatePanel>
    </div>
    <div id="divLinks">
        <asp:UpdatePanel ID="documentPanel" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:UpdatePanel ID="AddLinkPanel" runat="server"><ContentTemplate>
            <dnn:DnnGrid ID="linksGrid" runat="server" Visible="false">
                <MasterTableView DataKeyNames="LinkID">
                    <Columns>
                        <telerik:GridTemplateColumn UniqueName="LinkText" HeaderText="Text"><ItemTemplate><asp:Label ID="lbLinkText" runat="server" /></ItemTemplate></telerik:GridTemplateColumn>
                        <telerik:GridTemplateColumn UniqueName="LinkUrl" HeaderText="Address"><ItemTemplate><asp:Label ID="lbLinkUrl" runat="server" /></ItemTemplate></telerik:GridTemplateColumn>
                        <telerik:GridTemplateColumn UniqueName="Actions">
                            <ItemTemplate>
                                <dnn:DnnImageButton ID="btnEdit" runat="server" CommandName="Edit" CommandArgument='<%# Eval("LinkID") %>' IconKey="Edit" AlternateText="Edit" />
                                <dnn:DnnImageButton ID="btnMoveUp" runat="server" CommandName="MoveUp" CommandArgument='<%# Eval("LinkID") %>' IconKey="Up" AlternateText="Up" />
                                <dnn:DnnImageButton ID="btnMoveDown" runat="server" CommandName="MoveDown" CommandArgument='<%# Eval("LinkID") %>' IconKey="Dn" AlternateText="Down" />
                                <dnn:DnnImageButton ID="ibtnDel" runat="server" CommandName="Del" CommandArgument='<%# Eval("LinkID") %>' IconKey="Delete" AlternateText="Delete" />
                            </ItemTemplate>
                        </telerik:GridTemplateColumn>
                    </Columns>
                </MasterTableView>
            </dnn:DnnGrid>
        </ContentTemplate></asp:UpdatePanel>
    </div>
    <div id="divVideo">
        <asp:UpdatePanel ID="AddVideoPanel" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    </div>
    <div id="divVersions">
        <div id="divPreviewVersion" runat="server" class="dnnFormItem"><dnn:Label ID="plPreviewVersion" runat="server" ResourceKey="PreviewVersion" Text="Version" /><asp:Label ID="lblPreviewVersion" runat="server" /></div>
        <div id="divPreviewWorlflow" runat="server" class="dnnFormItem"><dnn:Label ID="plPreviewWorkflowInUse" runat="server" ResourceKey="PreviewWorkflow" Text="Workflow" /><asp:Label ID="lblPreviewWorkflowInUse" runat="server" /></div>
        <div id="divPreviewWorkflowState" runat="server" class="dnnFormItem"><dnn:Label ID="plPreviewWorkflowState" runat="server" ResourceKey="PreviewState" Text="State" /><asp:Label ID="lblPreviewWorkflowState" runat="server" /></div>
        <div id="Div1" runat="server" class="dnnPreview"><asp:Literal ID="litPreview" runat="server" /></div>
        <ul class="dnnActions"><li><asp:LinkButton ID="cmdPreview" runat="server" CssClass="dnnSecondaryAction" OnClick="OnPreviewClick" CausesValidation="false" Text="Preview" /></li></ul>
        <h2 id="dnnSitePanelEditHTMLHistory" runat="server" class="dnnFormSectionHead">History</h2>
        <fieldset id="fsEditHtmlHistory" runat="server">
            <dnn:DnnGrid ID="dgHistory" runat="server">
                <MasterTableView>
                    <Columns>
                        <telerik:GridBoundColumn DataField="StateName" HeaderText="State" UniqueName="State" />
                        <telerik:GridBoundColumn DataField="Approved" HeaderText="Approved" UniqueName="Approved" />
                        <telerik:GridBoundColumn DataField="CreatedOnDate" HeaderText="Date" UniqueName="Date" />
                        <telerik:GridBoundColumn DataField="Comment" HeaderText="Comment" UniqueName="Comment" />
                    </Columns>
                </MasterTableView>
            </dnn:DnnGrid>
        </fieldset>
        <div id="dnnVersions" runat="server">
            <div class="dnnFormItem"><dnn:Label ID="plMaxVersions" runat="server" ResourceKey="MaxVersions" Text="Versions kept" /><asp:Label ID="lblMaxVersions" runat="server" /></div>
            <dnn:DnnGrid ID="dgVersions" runat="server" AllowPaging="true">
                <MasterTableView DataKeyNames="ItemId">
                    <Columns>
                        <telerik:GridBoundColumn DataField="Version" HeaderText="Version" UniqueName="Version" />
                        <telerik:GridBoundColumn DataField="ModifyOnDate" HeaderText="Date" UniqueName="Date" />
                        <telerik:GridBoundColumn DataField="StateID" HeaderText="State" UniqueName="State" />
                        <telerik:GridTemplateColumn UniqueName="Actions">
                            <ItemTemplate>
                                <asp:ImageButton ID="btnPreview" runat="server" CommandName="preview" AlternateText="Preview" />
                                <asp:ImageButton ID="btnRollback" runat="server" CommandName="rollback" AlternateText="Rollback" />
                                <asp:ImageButton ID="btnRemove" runat="server" CommandName="remove" AlternateText="Remove" />
                            </ItemTemplate>
                        </telerik:GridTemplateColumn>
                    </Columns>
                </MasterTableView>
            </dnn:DnnGrid>
        </div>
    </div>
    <div id="divPermissions">
        <div class="dnnFormItem"><dnn:Label ID="lblPermissionControl" runat="server" ResourceKey="PermissionControl" Text="Own permissions" ControlName="cbPermissionControl" />
            <asp:CheckBox ID="cbPermissionControl" runat="server" /></div>
        <div id="permissionRow" runat="server"><cm:ArchivePermissionsGrid ID="dgPermissions" runat="server" /></div>
    </div>
    <div id="divViceCategories">
        <asp:UpdatePanel ID="viceCategoriesPanel" runat="server"><ContentTemplate>
            <dnn:Label ID="plContentCategories" runat="server" ResourceKey="ContentCategories" Text="Other categories" />
            <dnn:DualListBox ID="ctlContentCategories" runat="server" DataTextField="CategoryName" DataValueField="CategoryId" />
            <input id="selectedCategoryList" runat="server" type="hidden" />
            <input id="originalSelectedCategoryList" runat="server" type="hidden" />
        </ContentTemplate></asp:UpdatePanel>
    </div>
    <div id="divRelated">
        <dnn:Label ID="lblSearchArchives" runat="server" ResourceKey="SearchArchives" Text="Find articles" />
        <asp:Panel ID="SearchControlPanel" runat="server">
            <dnn:Label ID="panelMenus" runat="server" ResourceKey="SearchTarget" Text="Add to" />
            <div id="BodyPanel" runat="server">
                <asp:Panel ID="OneWayAdvanceSearchPanel" runat="server">
                    <asp:RadioButtonList ID="searchTarget" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow" />
                    <cm:AdvanceSearch ID="searchModule" runat="server" />
                </asp:Panel>
            </div>
        </asp:Panel>
        <asp:UpdatePanel ID="relatedArchivePanel" runat="server"><ContentTemplate>
            <dnn:Label ID="plOneWayRelatedArchives" runat="server" ResourceKey="OneWayRelated" Text="Related articles (one way)" />
            <dnn:DualListBox ID="ctlOneWayRelatedArchives" runat="server" DataTextField="Title" DataValueField="RelatedArcId" />
            <input id="availableOneWayArchiveList" runat="server" type="hidden" />
            <input id="originalSelectedOneWayArchiveList" runat="server" type="hidden" />
            <input id="selectedOneWayArchiveList" runat="server" type="hidden" />
            <dnn:Label ID="plTwoWayRelatedArchives" runat="server" ResourceKey="TwoWayRelated" Text="Related articles (both ways)" />
            <dnn:DualListBox ID="ctlTwoWayRelatedArchives" runat="server" DataTextField="Title" DataValueField="RelatedArcId" />
            <input id="availableTwoWayArchiveList" runat="server" type="hidden" />
            <input id="originalSelectedTwoWayArchiveList" runat="server" type="hidden" />
            <input id="selectedTwoWayArchiveList" runat="server" type="hidden" />
        </ContentTemplate></asp:UpdatePanel>
    </div>
    <div id="divContentType">
        <div id="localizationPanel" runat="server">
            <div class="dnnFormItem"><dnn:Label ID="lblContentType" runat="server" ResourceKey="ContentType" Text="Content type" ControlName="ddlContentType" /><asp:DropDownList ID="ddlContentType" runat="server" /></div>
            <div class="dnnFormItem"><dnn:Label ID="lblDetailTabId" runat="server" ResourceKey="DetailTab" Text="Detail page" ControlName="ddlDetailTab" /><asp:DropDownList ID="ddlDetailTab" runat="server" /></div>
            <div class="dnnFormItem"><dnn:Label ID="lblDetailTemplate" runat="server" ResourceKey="DetailTemplate" Text="Detail template" ControlName="ddlDetailTemplate" /><asp:DropDownList ID="ddlDetailTemplate" runat="server" /></div>
            <div class="dnnFormItem"><dnn:Label ID="lblUnauthorizedDetailTemplate" runat="server" ResourceKey="UnauthorizedDetailTemplate" Text="Template for visitors without access" ControlName="ddlUnauthorizedDetailTemplate" /><asp:DropDownList ID="ddlUnauthorizedDetailTemplate" runat="server" /></div>
            <div class="dnnFormItem"><dnn:Label ID="lblSpecialListTemplate" runat="server" ResourceKey="SpecialListTemplate" Text="Special list template" ControlName="ddlSpecialListTemplate" /><asp:DropDownList ID="ddlSpecialListTemplate" runat="server" /></div>
        </div>
        <div class="dnnFormItem"><dnn:Label ID="lblSource" runat="server" ResourceKey="Source" Text="Source" ControlName="arcSource" /><asp:TextBox ID="arcSource" runat="server" /></div>
        <div class="dnnFormItem"><dnn:Label ID="LblAuthor" runat="server" ResourceKey="Author" Text="Author" ControlName="arcAuthor" /><asp:TextBox ID="arcAuthor" runat="server" /></div>
        <div class="dnnFormItem"><dnn:Label ID="LblPubDate" runat="server" ResourceKey="PubDate" Text="Publish date" ControlName="arcPubDate" /><dnn:DateEditControl ID="arcPubDate" runat="server" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblDisplayCopyright" runat="server" ResourceKey="DisplayCopyright" Text="Show copyright" ControlName="chkDisplayCopyright" /><asp:CheckBox ID="chkDisplayCopyright" runat="server" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblCopyright" runat="server" ResourceKey="Copyright" Text="Copyright" ControlName="txtCopyright" /><asp:TextBox ID="txtCopyright" runat="server" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblDownloadImage" runat="server" ResourceKey="DownloadImage" Text="Copy external pictures" ControlName="chkDownloadImage" /><asp:CheckBox ID="chkDownloadImage" runat="server" /></div>
    </div>
    <asp:ValidationSummary ID="ValidationSummary1" runat="server" ShowSummary="true" CssClass="dnnFormMessage dnnFormValidationSummary" />
    <ul class="dnnActions">
        <li><asp:LinkButton ID="cmdSave" runat="server" CssClass="dnnPrimaryAction" Text="Save" /></li>
        <li><asp:HyperLink ID="hlCancel" runat="server" CssClass="dnnSecondaryAction" Text="Cancel" /></li>
    </ul>
</div>
