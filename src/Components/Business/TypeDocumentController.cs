using System;
using System.Collections.Generic;
using DotNetNuke.Common.Utilities;
using GalvaRio.ContentManager.Components.Business;

namespace GalvaRio.ContentManager.Components.Business {
    /// <summary>
    /// Methodlogy for TypeDocument and DownloadLink.
    /// </summary>
    /// <remarks>
    /// TypeDocumentInfo and DownloadLinkInfo are just POCO objects where their properties are set in this class.
    /// </remarks>
    public class TypeDocumentController {

        /// <summary>
        /// Gets the type document by archive id.
        /// </summary>
        /// <param name="ArchiveId">The archive id.</param>
        /// <param name="PortalId">The portal id.</param>
        public static TypeDocumentInfo GetTypeDocumentByArchiveId(int ArchiveId, int PortalId) {
            return CBO.FillObject<TypeDocumentInfo>(DataProvider.Instance().GetTypeDocumentByArchiveId(ArchiveId, PortalId));
        }

        /// <summary>
        /// Adds the type document.
        /// </summary>
        /// <param name="TDI">The TDI.</param>
        public static int AddTypeDocument(TypeDocumentInfo TDI) {
            return AddTypeDocument(
                TDI.ArcID,
                TDI.PortalID,
                TDI.FileName,
                TDI.Size,
                TDI.FileType,
                TDI.Clicks,
                TDI.UploadTime,
                TDI.LastDownloadTime);
        }

        /// <summary>
        /// Adds the type document.
        /// </summary>
        /// <param name="ArcID">The arc ID.</param>
        /// <param name="PortalID">The portal ID.</param>
        /// <param name="FileName">Name of the file.</param>
        /// <param name="Size">The size.</param>
        /// <param name="FileType">Type of the file.</param>
        /// <param name="Clicks">The clicks.</param>
        /// <param name="UploadTime">The upload time.</param>
        /// <param name="LastDownloadTime">The last download time.</param>
        public static int AddTypeDocument(
            int ArcID,
            int PortalID,
            string FileName,
            string Size,
            string FileType,
            int Clicks,
            DateTime UploadTime,
            DateTime LastDownloadTime) { return DataProvider.Instance().AddTypeDocument(
                ArcID,
                PortalID,
                FileName,
                Size,
                FileType,
                Clicks,
                UploadTime,
                LastDownloadTime);
        }

        /// <summary>
        /// Updates the type document.
        /// </summary>
        /// <param name="TDI">The TDI.</param>
        public static void UpdateTypeDocument(TypeDocumentInfo TDI) {
            UpdateTypeDocument(
                TDI.DocumentID,
                TDI.ArcID,
                TDI.PortalID,
                TDI.FileName,
                TDI.Size,
                TDI.FileType,
                TDI.Clicks,
                TDI.UploadTime,
                TDI.LastDownloadTime);
        }

        /// <summary>
        /// Updates the type document.
        /// </summary>
        /// <param name="DocumentID">The document ID.</param>
        /// <param name="ArcID">The arc ID.</param>
        /// <param name="PortalID">The portal ID.</param>
        /// <param name="FileName">Name of the file.</param>
        /// <param name="Size">The size.</param>
        /// <param name="FileType">Type of the file.</param>
        /// <param name="Clicks">The clicks.</param>
        /// <param name="UploadTime">The upload time.</param>
        /// <param name="LastDownloadTime">The last download time.</param>
        public static void UpdateTypeDocument(
            int DocumentID,
            int ArcID,
            int PortalID,
            string FileName,
            string Size,
            string FileType,
            int Clicks,
            DateTime UploadTime,
            DateTime LastDownloadTime) {

            DataProvider.Instance().UpdateTypeDocument(
                DocumentID,
                ArcID,
                PortalID,
                FileName,
                Size,
                FileType,
                Clicks,
                UploadTime,
                LastDownloadTime);
        }

        /// <summary>
        /// Gets the download link by link id.
        /// </summary>
        /// <param name="LinkID">The link ID.</param>
        /// <param name="CultureCode">The culture code.</param>
        /// <param name="PortalID">The portal id.</param>
        public static DownloadLinkInfo GetDownloadLinkByLinkId(int LinkID, string CultureCode, int PortalID) {
            return CBO.FillObject<DownloadLinkInfo>(DataProvider.Instance().GetDownloadLinkByLinkId(LinkID, CultureCode, PortalID));
        }

        /// <summary>
        /// Gets the download links by archive id.
        /// </summary>
        /// <param name="ArcID">The arc ID.</param>
        /// <param name="CultureCode">The culture code.</param>
        /// <param name="PortalID">The portal ID.</param>
        public static List<DownloadLinkInfo> GetDownloadLinksByArchiveId(int ArcID, string CultureCode, int PortalID) {
            return CBO.FillCollection<DownloadLinkInfo>(DataProvider.Instance().GetDownloadLinksByArchiveId(ArcID, CultureCode, PortalID));
        }

        /// <summary>
        /// Adds the download link.
        /// </summary>
        /// <param name="DLI">The DLI.</param>
        public static int AddDownloadLink(DownloadLinkInfo DLI) {
            return AddDownloadLink(
                DLI.ArcID,
                DLI.PortalID,
                DLI.LinkText,
                DLI.LinkUrl,
                DLI.OrderIndex,
                DLI.DefaultCultureCode,
                DLI.CultureCode);
        }

        /// <summary>
        /// Adds the download link.
        /// </summary>
        /// <param name="ArcID">The arc ID.</param>
        /// <param name="PortalID">The portal ID.</param>
        /// <param name="LinkText">The link text.</param>
        /// <param name="LinkUrl">The link URL.</param>
        /// <param name="OrderIndex">Index of the order.</param>
        /// <param name="DefaultCultureCode">The default culture code.</param>
        /// <param name="CultureCode">The culture code.</param>
        public static int AddDownloadLink(
            int ArcID,
            int PortalID,
            string LinkText,
            string LinkUrl,
            int OrderIndex,
            string DefaultCultureCode,
            string CultureCode) { return DataProvider.Instance().AddDownloadLink(
                ArcID,
                PortalID,
                LinkText,
                LinkUrl,
                OrderIndex,
                DefaultCultureCode,
                CultureCode);
        }

        /// <summary>
        /// Updates the download link.
        /// </summary>
        /// <param name="DLI">The DLI.</param>
        public static void UpdateDownloadLink(DownloadLinkInfo DLI) {

            UpdateDownloadLink(
                DLI.LinkID,
                DLI.ArcID,
                DLI.PortalID,
                DLI.LinkText,
                DLI.LinkUrl,
                DLI.OrderIndex,
                DLI.DefaultCultureCode,
                DLI.CultureCode);
        }

        /// <summary>
        /// Updates the download link.
        /// </summary>
        /// <param name="LinkID">The link ID.</param>
        /// <param name="ArcID">The arc ID.</param>
        /// <param name="PortalID">The portal ID.</param>
        /// <param name="LinkText">The link text.</param>
        /// <param name="LinkUrl">The link URL.</param>
        /// <param name="OrderIndex">Index of the order.</param>
        /// <param name="DefaultCultureCode">The default culture code.</param>
        /// <param name="CultureCode">The culture code.</param>
        public static void UpdateDownloadLink(
            int LinkID,
            int ArcID,
            int PortalID,
            string LinkText,
            string LinkUrl,
            int OrderIndex,
            string DefaultCultureCode,
            string CultureCode) {

            DataProvider.Instance().UpdateDownloadLink(
                LinkID,
                ArcID,
                PortalID,
                LinkText,
                LinkUrl,
                OrderIndex,
                DefaultCultureCode,
                CultureCode);
        }

        /// <summary>
        /// Syncronizes the download link.
        /// </summary>
        /// <param name="DLI">The DLI.</param>
        /// <param name="DeleteDisabledLanguage">if set to <c>true</c> [delete disabled language].</param>
        public static void SyncronizeDownloadLink(DownloadLinkInfo DLI, bool DeleteDisabledLanguage) {
            DataProvider.Instance().SyncronizeDownloadLink(DLI.LinkID,
                DLI.ArcID, DLI.PortalID,
                DLI.LinkText,
                DLI.LinkUrl,
                DLI.OrderIndex,
                DLI.DefaultCultureCode,
                DLI.CultureCode,
                DeleteDisabledLanguage);
        }

        /// <summary>
        /// Deletes the download link.
        /// </summary>
        /// <param name="LinkID">The link ID.</param>
        public static void DeleteDownloadLink(int LinkID) {
            DataProvider.Instance().DeleteDownloadLink(LinkID);
        }

    }
}
