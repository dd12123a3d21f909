<%@ Page Language="C#" AutoEventWireup="true" Inherits="DotNetNuke.Framework.DefaultPage" %>
<%@ Register TagPrefix="ddr" Namespace="DotNetNuke.Web.DDRMenu" Assembly="DotNetNuke" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta http-equiv="Content-Type" content="text/html; charset=UTF-8" /><title>GalvaRio</title></head>
<body>
<!-- the skin's menu: the portal's pages, with the content manager's categories put in by its node manipulator -->
<ddr:SkinObject ID="dnnMenu" runat="server" CssClass="dnnMenu" NodeManipulator="GalvaRio.ContentManager.CategoryMenu, GalvaRio.ContentManager" />
<form id="Form" runat="server" enctype="multipart/form-data">
<asp:ScriptManager ID="ScriptManager" runat="server" EnablePartialRendering="true" />
<div id="ContentPane" runat="server"></div>
</form>
</body>
</html>
