/*
 * Writes admin-alert entries to the DotNetNuke event log for actions on archives, categories and
 * content types. A caller passes an action label as pEvent, along with the affected business
 * object, the portal settings and the acting user's id. Each log method creates a new
 * EventLogController and hands it exactly one entry. The archive method builds its message from
 * two fields joined by interned strings from Lookup.StringDecoder.Decode, while the category and
 * content-type methods log a single name. No state is shared between calls, so they can be made in
 * any order.
 */
using System.Runtime.CompilerServices;
using DotNetNuke.Services.Log.EventLog;
using GalvaRio.ContentManager;
using DotNetNuke.Entities.Portals;
using GalvaRio.ContentManager.Components.Business;

namespace Cms.Auditing {
    /// <summary>
    /// Holds only constants and static methods, so it is used without creating an instance.
    /// </summary>
    internal class AuditLogger {
        //ARCHIVE
        internal const string CreateArchiveAction = "Create Archive";

        /// <summary>
        /// Each action constant is a fixed label that callers can pass as pEvent, which becomes the
        /// first argument of AddLog unchanged.
        /// </summary>
        internal const string DeleteArchiveAction = "Delete Archive";

        internal const string EditArchiveAction = "Edit Archive";

        internal const string RemoveArchiveToRecycleBinAction = "Remove Archive to Recycle Bin";

        internal const string RestoreArchiveFromRecycleBinAction = "Restore Archive from Recycle Bin";

        internal const string UpdateArchivePermissionAction = "Update Archive Permission";

        internal const string DeleteArchivePermissionAction = "Delete Archive Permission";

        //CATEGORY
        internal const string CreateCategoryAction = "Create Category";

        /// <summary>
        /// With Create above it, the category labels repeat the archive set and add Update Category
        /// and Update Category Order, which the archive set lacks.
        /// </summary>
        internal const string DeleteCategoryAction = "Delete Category";

        internal const string EditCategoryAction = "Edit Category";

        internal const string UpdateCategoryAction = "Update Category";

        internal const string RemoveCategoryToRecycleBinAction = "Remove Category to Recycle Bin";

        internal const string RestoreCategoryFromRecycleBinAction = "Restore Category from Recycle Bin";

        internal const string UpdateCategoryOrderAction = "Update Category Order";

        internal const string UpdateCategoryPermissionAction = "Update Category Permission";

        internal const string DeleteCategoryPermissionAction = "Delete Category Permission";

        //ContenType
        internal const string CreateContentTypeAction = "Create ContentType";

        /// <summary>
        /// Content-type labels follow the same pattern as the category labels, including an order
        /// update.
        /// </summary>
        internal const string DeleteContentTypeAction = "Delete ContentType";

        internal const string EditContentTypeAction = "Edit ContentType";

        internal const string UpdateContentTypeAction = "Update ContentType";

        internal const string RestoreContentTypeFromRecycleBinAction = "Restore ContentType from Recycle Bin";

        internal const string RemoveContentTypeToRecycleBinAction = "Remove ContentType to Recycle Bin";

        internal const string UpdateContentTypeOrderAction = "Update ContentType Order";

        internal const string UpdateContentTypePermissionAction = "Update ContentType Permission";

        internal const string DeleteContentTypePermissionAction = "Delete ContentType Permission";

        /// <summary>
        /// NoInlining keeps each log method as its own stack frame, so it stays visible in stack
        /// traces.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]

        internal static void LogArchiveEvent(string pEvent, ArchiveInfo pInfo, PortalSettings pSettings, int pUserId) {
            // A new controller on every call; nothing is kept between log writes.
            EventLogController eventLog = new EventLogController();
            // The message is one Decode string, then CategoryName, then another Decode string,
            // then Title. Concatenation treats a null CategoryName or Title as empty, but a null
            // pInfo throws NullReferenceException before anything is logged.
            eventLog.AddLog(pEvent, string.Intern(Lookup.StringDecoder.Decode("", 1567953078)) + pInfo.CategoryName + string.Intern(Lookup.StringDecoder.Decode("", 978279032)) + pInfo.Title, pSettings, pUserId, EventLogController.EventLogType.ADMIN_ALERT);
        }

        /// <summary>
        ///   Records an event to the system event log.
        /// </summary>
        /// <param name="pEvent">The parm event.</param>
        /// <param name="pInfo">The parm info.</param>
        /// <param name="pSettings">The parm settings.</param>
        /// <param name="pUserId">The parm user id.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]

        internal static void LogCategoryEvent(string pEvent, CategoryInfo pInfo, PortalSettings pSettings, int pUserId) {
            EventLogController eventLog = new EventLogController();
            // Only CategoryName is logged, so two categories with the same name produce identical
            // entries; a null pInfo throws before AddLog runs.
            eventLog.AddLog(pEvent, pInfo.CategoryName, pSettings, pUserId, EventLogController.EventLogType.ADMIN_ALERT);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]

        internal static void LogContentTypeEvent(string pEvent, ContentTypeInfo pInfo, PortalSettings pSettings, int pUserId) {
            EventLogController eventLog = new EventLogController();
            // Logs TypeName alone, under the same ADMIN_ALERT type the other two methods use.
            eventLog.AddLog(pEvent, pInfo.TypeName, pSettings, pUserId, EventLogController.EventLogType.ADMIN_ALERT);
        }
    }
}
