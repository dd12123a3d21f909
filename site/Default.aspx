<%@ Page Language="C#" AutoEventWireup="true" Inherits="DotNetNuke.Framework.DefaultPage" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>GalvaRio</title></head>
<body>
<form id="Form" runat="server" enctype="multipart/form-data">
<asp:ScriptManager ID="ScriptManager" runat="server" EnablePartialRendering="true" />
<div id="ContentPane" runat="server"></div>
</form>
</body>
</html>
