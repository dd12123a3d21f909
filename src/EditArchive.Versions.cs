using System;
using System.Collections;
using System.Linq;
using System.Web.UI.WebControls;
using DotNetNuke.Security;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.Localization;
using Telerik.Web.UI;

namespace GalvaRio.ContentManager
{
    /// <summary>The editor's members its other pieces use and none of them declares: keys, the search's parameters, the action
    /// controls and the versions grid (as DNN's HTML module edits its versions).</summary>
    public partial class EditArchive
    {
        private const string SETTING_KEY_SPECIAL_LIST_TAB = "SpecialListTabId";
        private const string STATE_SAVED_ACTION = "SavedAction";
        private const string STATE_EDITOR_STATUS = "EditorStatus";

        /// <summary>The parameters BuildFilterClause collects from the related-article search.</summary>
        private Hashtable searchParameters = new Hashtable();

        private void LoadActionControls()
        {
            cmdSave.Text = Localization.GetString("cmdSave", LocalResourceFile);
            hlCancel.Text = Localization.GetString("cmdCancel", LocalResourceFile);
        }

        private ArchiveInfo GetVersion(GridCommandEventArgs e)
        {
            int itemId;
            if (!int.TryParse(Convert.ToString(e.CommandArgument), out itemId))
                return null;
            return archiveController.GetArchives(PortalId, GetArchiveIdFromRequest(), GetActiveLanguage()).FirstOrDefault(a => a.ItemId == itemId);
        }

        private void OnVersionsGridItemCommand(object sender, GridCommandEventArgs e)
        {
            try
            {
                ArchiveInfo version = GetVersion(e);
                if (version == null)
                    return;
                switch (e.CommandName.ToLower())
                {
                    case "remove":
                        DataProvider.Instance().DeleteArchiveByItemId(version.ArcId, version.ItemId);
                        break;
                    case "rollback":
                        version.StateID = workflowStateController.GetFirstWorkflowStateID(GetOrCreateInstanceId());
                        archiveController.UpdateArchive(version, archiveController.GetMaxVersions(PortalId), true);
                        break;
                    case "preview":
                        ShowArchivePreview(version);
                        return;
                }
                cachedArchive = null;
                BindVersions(GetArchiveIdFromRequest(), GetActiveLanguage());
                if (Archive != null)
                    ShowArchivePreview(Archive);
            }
            catch (Exception exc)
            {
                Exceptions.ProcessModuleLoadException(this, exc);
            }
        }

        private void OnVersionsGridItemDataBound(object sender, GridItemEventArgs e)
        {
            if (e.Item.ItemType != GridItemType.Item && e.Item.ItemType != GridItemType.AlternatingItem)
                return;
            var version = (ArchiveInfo)e.Item.DataItem;
            foreach (TableCell cell in e.Item.Cells)
            {
                foreach (var button in cell.Controls.OfType<ImageButton>())
                {
                    button.CommandArgument = version.ItemId.ToString();
                    switch (button.CommandName.ToLower())
                    {
                        case "rollback":
                            // the newest version is the current one
                            button.Visible = !(dgVersions.CurrentPageIndex == 0 && e.Item.ItemIndex == 0);
                            break;
                        case "remove":
                            button.OnClientClick = "return confirm(\"" + Localization.GetString("DeleteVersion.Confirm", LocalResourceFile)
                                .Replace("[VERSION]", version.Version.ToString()).Replace("[STATE]", version.StateName) + "\");";
                            button.Visible = UserInfo.IsSuperUser || PortalSecurity.IsInRole(PortalSettings.AdministratorRoleName) || !version.IsPublished;
                            break;
                    }
                }
            }
        }

        private void OnVersionsGridPageIndexChanged(object sender, GridPageChangedEventArgs e)
        {
            BindVersions(GetArchiveIdFromRequest(), GetActiveLanguage());
        }
    }
}
