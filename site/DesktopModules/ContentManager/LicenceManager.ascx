<%@ Control Language="C#" AutoEventWireup="false" Inherits="GalvaRio.LicenceManager.LicenceStatusControl2" %>
