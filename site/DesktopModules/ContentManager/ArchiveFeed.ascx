<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.ContentManager.ArchiveFeed" %>
