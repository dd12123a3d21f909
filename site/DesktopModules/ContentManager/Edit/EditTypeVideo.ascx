<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.Controls.EditTypeVideo" %>
<%@ Register TagPrefix="dnn" TagName="Label" Src="~/controls/LabelControl.ascx" %>
<%@ Register TagPrefix="dnn" Namespace="DotNetNuke.Web.UI.WebControls" Assembly="DotNetNuke" %>
<div class="dnnForm cmEditTypeVideo">
    <div class="dnnFormItem"><dnn:Label ID="lblVideoType" runat="server" ResourceKey="VideoType" Text="Video" ControlName="videoTypeList" />
        <asp:RadioButtonList ID="videoTypeList" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow" /></div>
    <div id="divVideoFile" runat="server" visible="false">
        <div class="dnnFormItem"><dnn:Label ID="lblVideoFile" runat="server" ResourceKey="VideoFile" Text="Video file" ControlName="VideoFile" />
            <dnn:DnnFilePicker ID="VideoFile" runat="server" FileFilter="flv,mp4,webm,ogv,swf" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblVideoCover" runat="server" ResourceKey="VideoCover" Text="Cover picture" ControlName="VideoCover" />
            <dnn:DnnFilePicker ID="VideoCover" runat="server" FileFilter="jpg,jpeg,gif,png,bmp" /></div>
    </div>
    <div id="divVideoUrl" runat="server" visible="false" class="dnnFormItem"><dnn:Label ID="lblVideoUrl" runat="server" ResourceKey="VideoUrl" Text="Video address" ControlName="txtVideoUrl" />
        <asp:TextBox ID="txtVideoUrl" runat="server" /></div>
    <div id="divVideoEmbedCode" runat="server" visible="false" class="dnnFormItem"><dnn:Label ID="lblVideoEmbedCode" runat="server" ResourceKey="VideoEmbedCode" Text="Embed code" ControlName="txtVideoEmbedCode" />
        <asp:TextBox ID="txtVideoEmbedCode" runat="server" TextMode="MultiLine" Rows="4" /></div>
    <div id="divVideoSettings" runat="server">
        <div class="dnnFormItem"><dnn:Label ID="lblVideoWidth" runat="server" ResourceKey="VideoWidth" Text="Width" ControlName="txtVideoWidth" /><asp:TextBox ID="txtVideoWidth" runat="server" /></div>
        <div class="dnnFormItem"><dnn:Label ID="lblVideoHeight" runat="server" ResourceKey="VideoHeight" Text="Height" ControlName="txtVideoHeight" /><asp:TextBox ID="txtVideoHeight" runat="server" /></div>
    </div>
    <input id="hidArchiveId" runat="server" type="hidden" />
    <input id="hidImageId" runat="server" type="hidden" />
    <input id="hidOrderIndex" runat="server" type="hidden" />
    <input id="hidIsDefaultImage" runat="server" type="hidden" />
</div>
