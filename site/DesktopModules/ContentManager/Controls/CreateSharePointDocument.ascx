<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.Controls.CreateSharePointDocument" %>
<%@ Register TagPrefix="dnn" TagName="Label" Src="~/controls/LabelControl.ascx" %>
<div id="divSharepoint" runat="server" class="dnnForm">
    <div class="dnnFormItem"><dnn:Label ID="lblLibrary" runat="server" ControlName="ddlLibrary" Text="Folder" /><asp:DropDownList ID="ddlLibrary" runat="server" AutoPostBack="true" /></div>
    <div class="dnnFormItem"><dnn:Label ID="lblTemplates" runat="server" ControlName="ddlTemplates" Text="Template" /><asp:DropDownList ID="ddlTemplates" runat="server" /></div>
    <ul class="dnnActions">
        <li><asp:LinkButton ID="cmdCreate" runat="server" CssClass="dnnPrimaryAction" Text="Create" /></li>
        <li><asp:HyperLink ID="hlCancel" runat="server" CssClass="dnnSecondaryAction" Text="Cancel" /></li>
    </ul>
</div>
<script type="text/javascript">
    // Opens the chosen template in the Office client to save the new document into the folder where the
    // browser offers it (SharePoint's OpenDocuments control); elsewhere the server makes the document.
    function yfl_Document_OnNavigateCreateNew() {
        var templates = document.getElementById('<%= ddlTemplates.ClientID %>');
        if (!templates || templates.value === '') return false;
        try {
            var office = new ActiveXObject('SharePoint.OpenDocuments');
            office.CreateNewDocument2(window, '<%= SharePointSite %>' + templates.value, '<%= SharePointSite + ServerRelativeUrl %>');
            return false;
        } catch (e) {
            return true;
        }
    }
</script>
