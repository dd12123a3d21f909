<%@ WebHandler Language="C#" Class="GalvaRio.ContentManager.AjaxService, GalvaRio.ContentManager" %>
