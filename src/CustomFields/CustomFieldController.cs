using System.Collections.Generic;
using DotNetNuke.Common.Utilities;
using GalvaRio.ContentManager;
using GalvaRio.ContentManager.Components.Business;

namespace CustomFields {
    /// <summary>
    /// CustomFieldController is a controller class for Custom Fields on Content Items.
    /// </summary>
    internal class CustomFieldController {
        
        /// <summary>
        /// Gets the custom fields.
        /// </summary>
        /// <param name="ArcID">The arc ID.</param>
        /// <param name="PortalID">The portal ID.</param>
        internal static Dictionary<int, CustomFieldInfo> GetCustomFieldsByArchiveId(int ArcID, int PortalID) {
            return CBO.FillDictionary<int, CustomFieldInfo>(
                "FieldDefinitionID",
                DataProvider.Instance().GetCustomFieldsByArcID(ArcID, PortalID));
        }

        /// <summary>
        /// Updates the custom field.
        /// </summary>
        /// <param name="CFI">The CFI.</param>
        internal static bool UpdateCustomField(CustomFieldInfo CFI) {
            return DataProvider.Instance().UpdateCustomField(
                CFI.ArchiveID,
                CFI.FieldDefinitionID,
                CFI.PortalId,
                CFI.FieldValue);
        }

        /// <summary>
        /// Updates the custom field.
        /// </summary>
        /// <param name="ArchiveId">The archive id.</param>
        /// <param name="FieldDefinitionId">The field definition id.</param>
        /// <param name="PortalId">The portal id.</param>
        /// <param name="FieldValue">The field value.</param>
        internal static bool UpdateCustomField3(int ArchiveId, int FieldDefinitionId, int PortalId, string FieldValue) {
            return DataProvider.Instance().UpdateCustomField(
                ArchiveId,
                FieldDefinitionId,
                PortalId,
                FieldValue);
        }

        /// <summary>
        /// Gets the custom fields.
        /// </summary>
        /// <param name="ArcID">The arc ID.</param>
        /// <param name="PortalID">The portal ID.</param>
        /// <param name="CultureCode">The culture code.</param>
        /// <param name="defaultCultureCode">The default culture code.</param>
        internal static Dictionary<int, CustomFieldInfo> GetCustomLocalizedFieldsByArchiveId(int ArcID, int PortalID, string CultureCode, string defaultCultureCode) {
            return CBO.FillDictionary<int, CustomFieldInfo>(
                "FieldDefinitionID",
                DataProvider.Instance().GetCustomLocalizedFieldsByArcID(ArcID, PortalID, CultureCode, defaultCultureCode));
        }

        /// <summary>
        /// Updates the custom field.
        /// </summary>
        /// <param name="CFI">The CFI.</param>
        /// <param name="DefaultLanguage">The default language.</param>
        internal static bool UpdateCustomLocalizedField(CustomFieldInfo CFI, string DefaultLanguage) {
            return DataProvider.Instance().UpdateCustomLocalizedField(
                CFI.ArchiveID,
                CFI.FieldDefinitionID,
                CFI.PortalId,
                CFI.FieldValue,
                CFI.CultureCode,
                DefaultLanguage);
        }

        /// <summary>
        /// Updates the custom field.
        /// </summary>
        /// <param name="ArchiveId">The archive id.</param>
        /// <param name="FieldDefinitionId">The field definition id.</param>
        /// <param name="PortalId">The portal id.</param>
        /// <param name="FieldValue">The field value.</param>
        /// <param name="CultureCode">The culture code.</param>
        /// <param name="DefaultLanguage">The default language.</param>
        internal static bool UpdateCustomLocalizedField2(
            int ArchiveId,
            int FieldDefinitionId,
            int PortalId,
            string FieldValue,
            string CultureCode,
            string DefaultLanguage) {
            return DataProvider.Instance().UpdateCustomLocalizedField(
                ArchiveId,
                FieldDefinitionId,
                PortalId,
                FieldValue,
                CultureCode,
                DefaultLanguage);
        }

        /// <summary>
        /// Syncronizes the field.
        /// </summary>
        /// <param name="CFI">The CFI.</param>
        /// <param name="DeleteDisabledLanguage">if set to <c>true</c> [delete disabled language].</param>
        internal static void SynchronizeCustomLocalizedField(CustomFieldInfo CFI, bool DeleteDisabledLanguage) {
            DataProvider.Instance().SyncronizeCustomLocalizedField(
                CFI.ArchiveID,
                CFI.FieldDefinitionID,
                CFI.PortalId,
                CFI.FieldValue,
                CFI.CultureCode,
                DeleteDisabledLanguage);
        }
    }
}
