<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.SyncronizeCulture" %>
<%@ Register TagPrefix="dnn" Namespace="DotNetNuke.Web.UI.WebControls" Assembly="DotNetNuke" %>
<div id="cultureSyncTypePanel" runat="server" class="dnnForm cmSyncronizeCulture">
  <p>Copies the content types, categories and articles of the current language to every enabled language that has no copy of them yet.</p>
  <ul class="dnnActions">
    <li><asp:LinkButton ID="btnSyncTypes" runat="server" CssClass="dnnPrimaryAction" Text="Synchronize content types" /></li>
    <li><asp:LinkButton ID="btnSyncCategories" runat="server" CssClass="dnnPrimaryAction" Text="Synchronize categories" /></li>
    <li><asp:LinkButton ID="btnSyncArchives" runat="server" CssClass="dnnPrimaryAction" Text="Synchronize articles" /></li>
  </ul>
  <dnn:DnnProgressManager ID="progressManager" runat="server" />
  <dnn:DnnProgressArea ID="cultureSyncProgressArea" runat="server" />
</div>
