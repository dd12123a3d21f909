<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.EditContentTypeField" %>
<%@ Register TagPrefix="dnn" TagName="Label" Src="~/controls/LabelControl.ascx" %>
<%@ Register TagPrefix="dnn" Assembly="DotNetNuke" Namespace="DotNetNuke.Web.UI.WebControls" %>
<%@ Register TagPrefix="dnnui" Assembly="DotNetNuke" Namespace="DotNetNuke.UI.WebControls" %>
<div class="dnnForm cmField">
    <div class="dnnFormItem"><dnn:Label ID="lblFieldType" runat="server" ControlName="ddlFieldType" Text="Field type" />
        <asp:DropDownList ID="ddlFieldType" runat="server" DataTextField="Text" DataValueField="Value" /></div>
    <div id="divField">
        <div class="dnnFormItem"><dnn:Label ID="labelDisplayName" runat="server" ControlName="txtDisplayName" Text="Display name" />
            <asp:TextBox ID="txtDisplayName" runat="server" MaxLength="100" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblFieldName" runat="server" ControlName="txtFieldName" Text="Field name" />
            <asp:TextBox ID="txtFieldName" runat="server" MaxLength="20" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblUserToken" runat="server" ControlName="txtUserToken" Text="Template token" />
            <asp:TextBox ID="txtUserToken" runat="server" ReadOnly="true" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblDefaultValue" runat="server" ControlName="txtDefaultValue" Text="Default value" />
            <asp:TextBox ID="txtDefaultValue" runat="server" />
            <span id="spanDate"><dnnui:DateEditControl ID="selDate" runat="server" /></span>
            <span id="spanTime"><dnnui:DateTimeEditControl ID="selTime" runat="server" /></span></div>
        <div class="dnnFormItem"><dnn:Label ID="lblFieldHelp" runat="server" ControlName="txtHelp" Text="Help" />
            <asp:TextBox ID="txtHelp" runat="server" TextMode="MultiLine" Rows="2" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblIsRequired" runat="server" ControlName="cbIsRequired" Text="Required" />
            <asp:CheckBox ID="cbIsRequired" runat="server" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblIsLocalizable" runat="server" ControlName="cbIsLocalizable" Text="Localizable" />
            <asp:CheckBox ID="cbIsLocalizable" runat="server" /></div>
        <div id="divSearchable" runat="server" class="dnnFormItem"><dnn:Label ID="lblIsSearchable" runat="server" ControlName="cbIsSearchable" Text="Searchable" />
            <asp:CheckBox ID="cbIsSearchable" runat="server" /></div>
        <div id="divSortable" runat="server" class="dnnFormItem"><dnn:Label ID="lblIsSortable" runat="server" ControlName="cbIsSortable" Text="Sortable" />
            <asp:CheckBox ID="cbIsSortable" runat="server" /></div>
        <div id="divOptions" class="dnnFormItem"><dnn:Label ID="lblOptions" runat="server" Text="Options" />
            <ul id="optionList"></ul>
            <input type="text" id="txtNewOption" /> <a href="javascript:addOption()">Add</a></div>
    </div>
    <div id="divTF">
        <div class="dnnFormItem"><dnn:Label ID="lblTFFieldName" runat="server" ControlName="txtTFFieldName" Text="Field name" />
            <asp:TextBox ID="txtTFFieldName" runat="server" MaxLength="20" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblQuestion" runat="server" ControlName="txtQuestion" Text="Question" />
            <textarea id="txtQuestion" runat="server" rows="2"></textarea></div>
        <div class="dnnFormItem"><dnn:Label ID="lblTFUserToken" runat="server" ControlName="txtTFUserToken" Text="Template token" />
            <asp:TextBox ID="txtTFUserToken" runat="server" ReadOnly="true" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblTFFieldHelp" runat="server" ControlName="txtTFHelp" Text="Help" />
            <asp:TextBox ID="txtTFHelp" runat="server" TextMode="MultiLine" Rows="2" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblSelected" runat="server" ControlName="cbSelected" Text="Default" />
            <asp:CheckBox ID="cbSelected" runat="server" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblTFIsLocalizable" runat="server" ControlName="cbTFIsLocalizable" Text="Localizable" />
            <asp:CheckBox ID="cbTFIsLocalizable" runat="server" /></div>
        <div id="divTFSearchable" runat="server" class="dnnFormItem"><dnn:Label ID="lblTFIsSearchable" runat="server" ControlName="cbTFIsSearchable" Text="Searchable" />
            <asp:CheckBox ID="cbTFIsSearchable" runat="server" /></div>
        <div id="divTFSortable" runat="server" class="dnnFormItem"><dnn:Label ID="lblTFIsSortable" runat="server" ControlName="cbTFIsSortable" Text="Sortable" />
            <asp:CheckBox ID="cbTFIsSortable" runat="server" /></div>
    </div>
    <input type="hidden" id="OptionValue" runat="server" />
    <input type="hidden" id="DeletedOption" runat="server" />
    <input type="hidden" id="FDID" runat="server" />
    <ul class="dnnActions">
        <li><asp:LinkButton ID="cmdUpdate" runat="server" CssClass="dnnPrimaryAction" Text="Update" /></li>
    </ul>
</div>
<dnn:DnnScriptBlock ID="RadScriptBlock1" runat="server">
<script type="text/javascript">
    // the field types as ContentTypeFieldDefController names them
    var optionTypes = ["RadioButtons", "CheckBoxes", "DropDown"];
    function el(id) { return document.getElementById(id); }
    function fieldType() { return el('<%= ddlFieldType.ClientID %>').value; }
    function onDDLChange() {
        var type = fieldType(), tf = type == "TrueFalse";
        el('divField').style.display = tf ? "none" : "";
        el('divTF').style.display = tf ? "" : "none";
        el('<%= txtDefaultValue.ClientID %>').style.display = (type == "Date" || type == "Time") ? "none" : "";
        el('spanDate').style.display = type == "Date" ? "" : "none";
        el('spanTime').style.display = type == "Time" ? "" : "none";
        el('divOptions').style.display = optionTypes.indexOf(type) >= 0 ? "" : "none";
    }
    // options kept in OptionValue as "selected:optionId;text," items, removed ids in DeletedOption
    function options() {
        var value = el('<%= OptionValue.ClientID %>').value, list = [];
        value.split(",").forEach(function (item) {
            if (item.length == 0) return;
            var colon = item.indexOf(":"), semi = item.indexOf(";");
            list.push({ selected: item.substring(0, colon), id: item.substring(colon + 1, semi), text: item.substring(semi + 1) });
        });
        return list;
    }
    function saveOptions(list) {
        el('<%= OptionValue.ClientID %>').value = list.map(function (o) { return o.selected + ":" + o.id + ";" + o.text; }).join(",");
        showOptions();
    }
    function showOptions() {
        var ul = el('optionList');
        ul.innerHTML = "";
        options().forEach(function (o, i) {
            var li = document.createElement("li");
            li.appendChild(document.createTextNode(o.text + " "));
            var a = document.createElement("a");
            a.href = "javascript:removeOption(" + i + ")";
            a.appendChild(document.createTextNode("x"));
            li.appendChild(a);
            ul.appendChild(li);
        });
    }
    function addOption() {
        var text = el('txtNewOption').value.replace(/[,;:]/g, " ").trim();
        if (text.length == 0) return;
        var list = options();
        list.push({ selected: "0", id: "0", text: text });
        el('txtNewOption').value = "";
        saveOptions(list);
    }
    function removeOption(i) {
        var list = options(), removed = list.splice(i, 1)[0];
        if (removed.id != "0") el('<%= DeletedOption.ClientID %>').value += removed.id + ",";
        saveOptions(list);
    }
    if (typeof radconfirm == "undefined") {
        window.radconfirm = function (text, callback) { callback(confirm(text)); };
    }
    // asks the server to verify the field (mode=verify), then saves it
    function callBackFunction(confirmed) {
        if (!confirmed) return;
        var tf = fieldType() == "TrueFalse";
        var field = {
            FieldDefinitionID: parseInt(el('<%= FDID.ClientID %>').value || "0"),
            SystemName: fieldType(),
            FieldName: el(tf ? '<%= txtTFFieldName.ClientID %>' : '<%= txtFieldName.ClientID %>').value,
            DefaultValue: tf ? "" : el('<%= txtDefaultValue.ClientID %>').value
        };
        var request = new XMLHttpRequest();
        request.open("POST", "<%= VerifyFieldInfoPath %>", true);
        request.setRequestHeader("Content-Type", "text/plain; charset=utf-8");
        request.onload = function () {
            var result = JSON.parse(request.responseText);
            if (result.VerifyResult == "OK") __doPostBack('<%= cmdUpdate.UniqueID %>', '');
            else alert(result.VerifyMsg);
        };
        request.send(JSON.stringify(field));
    }
    onDDLChange();
    showOptions();
</script>
</dnn:DnnScriptBlock>
