<%@ Application Language="C#" Inherits="DotNetNuke.Web.Common.Internal.DotNetNukeHttpApplication" %>
