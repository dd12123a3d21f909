<%@ Page Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.BannerClickStatics" %>
<!DOCTYPE html>
<html>
<head><title>Banner</title></head>
<body><form id="form1" runat="server"></form></body>
</html>
