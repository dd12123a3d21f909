/*
 * Saves the category picked in the page tree when the update button is clicked. On first use it
 * seeds the module's enabled-locale list, then loads the category and checks edit permission. It
 * copies the form into the category; tab, SEO, title, template and permission fields are copied
 * only for Administrators. After validation it saves, and in one URL mode it rebuilds the
 * permalinks for every portal locale. It then records the URL settings, reloads the tree and
 * reselects the edited node. Any validation failure returns before the save, so the changes made
 * in memory are dropped.
 */
using System;
using System.Text;
using System.Web.UI;

using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DotNetNuke;
using DotNetNuke.Common;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Entities.Users;
using DotNetNuke.Framework.Providers;
using DotNetNuke.Security;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.Localization;
using DotNetNuke.Security.Roles;
using DotNetNuke.Framework;
using DotNetNuke.Framework.ServiceLocations;
using DotNetNuke.Web.UI.WebControls;
using DotNetNuke.Entities.Icons;
using DotNetNuke.ComponentModel;
using GalvaRio.ContentManager.Controls;
using DotNetNuke.Web.Client.ClientResourceManagement;


using DotNetNuke.Services.FileSystem;
using ICSharpCode.SharpZipLib.Zip;
using GalvaRio.ContentManager.Components.Data;
using GalvaRio.ContentManager.Components.Business;
using PayPal;

namespace GalvaRio.ContentManager
{
    /// <summary>
    /// Summary description for EditCategories.
    /// </summary>
    public partial class EditCategories : ContentManagerModuleBase
    {
        #region Event Handlers

        /// <summary>
        /// Runs only when a tree node is selected; with no selection the handler does nothing, not
        /// even restore the tree selection.
        /// </summary>
        protected void CmdUpdateClick(Object sender, EventArgs e)
        {
            #region Process cat

            if (ctlPages.SelectedNode != null)
            {
                // An empty enabled-locale setting is treated as first use, and every portal locale
                // is then switched on before the category is touched.
                if (GetModuleSettings().GetEnabledLocales() == "")
                {
                    //first time 
                    string sLocale = "";

                    // Joins the locale codes with a trailing comma, e.g. "en-US," then
                    // "en-US,de-DE,", and the Substring below removes the last comma, giving
                    // "en-US,de-DE".
                    foreach (Locale li in LocaleController.Instance.GetLocales(PortalId).Values)
                    {
                        sLocale += li.Code + ",";
                    }
                    sLocale = sLocale.Substring(0, sLocale.Length - 1);
                    GetModuleSettings().SetEnabledLocales(sLocale);
                    // The default locale is taken from the portal's active language, and
                    // UpdateSettings below persists both values.
                    GetModuleSettings().SetDefaultLocale(PortalController.GetActivePortalLanguage(PortalId));
                    GetModuleSettings().UpdateSettings();
                }

                string strMessage = "";
                // The tree node's Value holds the category ID as text, so Convert.ToInt32 throws
                // if a node carries a non-numeric value.
                int intID = Convert.ToInt32(ctlPages.SelectedNode.Value);
                CategoryData.CategoryController objCategoryController = new CategoryData.CategoryController();
                CategoryInfo objCategory = objCategoryController.GetCategory(intID, PortalId, true, "");
                // A missing category and a category without edit permission both end in the same
                // message; when the category is null, an empty string fills the name placeholder.
                if (objCategory == null || !CategoryPermissionController.HasEditPermission(objCategory))
                {
                    strMessage = string.Format(Localization.GetString("ContentNotConfigued", LocalResourceFile), objCategory == null ? string.Empty : objCategory.CategoryName);
                    ShowErrorMessage(strMessage);
                }
                else
                {
                    // The name is required for every user, and an empty name returns before
                    // anything is saved.
                    if (txtName.Text.Trim().Length > 0)
                    {
                        string strNewCat = portalSecurity.InputFilter(txtName.Text.Trim(),
                                                PortalSecurity.FilterFlag.NoScripting | PortalSecurity.FilterFlag.NoSQL);

                        // The SharePoint step runs only when the filtered name differs from the
                        // stored one, so re-saving with the same name sends nothing to SharePoint.
                        if (objCategory.CategoryName != strNewCat)
                        {
                            objCategory.CategoryName = strNewCat;
                            // This compares the content type already stored on the category, since
                            // the content-type dropdown is applied further down.
                            if (objCategory.ContentTypeId == GetModuleSettings().GetSharePointContentTypeId())
                            {
                                SharePointController spController = new SharePointController();
                                string spUserName = "", spPassword = "";
                                // The credentials are filled through the ref parameters and start
                                // as empty strings.
                                GetSPNameAndPassword(ref spUserName, ref spPassword);

                                CategoryInfo sourceCategory = SharePointController.GetRootCategory(objCategory);

                                // Clones the SharePoint web under the new name, using the SPId of
                                // the root category found above as the source.
                                CategoryInfo destinationCategory = spController.CloneSPWeb(objCategory.SharePointSubSite, sourceCategory.SPId, objCategory.ServerRelativeUrl, strNewCat, spUserName, spPassword);

                                // A null result means the clone failed; the handler returns, and
                                // the renamed category is not saved.
                                if (destinationCategory == null)
                                {
                                    ShowErrorMessage(Localization.GetString("SPAlbumCreationError", LocalResourceFile));
                                    return;

                                }
                                else
                                {
                                    // The name, SPId and server-relative URL are taken from the
                                    // returned category, so the saved name can differ from what
                                    // was typed.
                                    objCategory.CategoryName = destinationCategory.CategoryName;
                                    objCategory.SPId = destinationCategory.SPId;
                                    objCategory.ServerRelativeUrl = destinationCategory.ServerRelativeUrl;
                                }
                            }
                        }
                    }
                    else
                    {
                        strMessage = string.Format(Localization.GetString("RequiredField", SharedResourceFilePath()), Localization.GetString("Name.Text", LocalResourceFile));
                        ShowErrorMessage(strMessage);
                        return;
                    }

                    // Only members of the Administrators role reach the tab, SEO, title, template
                    // and permission fields; other users go straight to the SEO-name check below.
                    if (PortalSecurity.IsInRole("Administrators"))
                    {
                        // Both dropdown values go through Convert.ToInt32, so an empty or
                        // non-numeric value would throw here.
                        objCategory.ParentTabId = Convert.ToInt32(cboParentTab.SelectedValue);
                        objCategory.PositionTabId = Convert.ToInt32(cboPositionTab.SelectedValue);

                        objCategory.InsertPosition = rbInsertPosition.SelectedValue;

                        // The current priority is the fallback, so unparsable text leaves it as it
                        // is; a parsed value is rounded half away from zero to one decimal, so
                        // "0.25" becomes 0.3.
                        double dblSitemapPriority = objCategory.SiteMapPriority;
                        if (double.TryParse(txtSitemapPriority.Text, out dblSitemapPriority))
                        {
                            objCategory.SiteMapPriority = Math.Round(dblSitemapPriority, 1, MidpointRounding.AwayFromZero);
                        }

                        //insert or replace  CategorySEOLink
                        if (txtCategorySEOLink.Text.Trim().Length > 0)
                        {
                            // The category SEO link, archive SEO link, title and archive title are
                            // each required; a blank one shows a required-field message and
                            // returns without saving.
                            string strTemp = portalSecurity.InputFilter(txtCategorySEOLink.Text.Trim(),
                                                    PortalSecurity.FilterFlag.NoScripting | PortalSecurity.FilterFlag.NoSQL);
                            objCategory.CategorySEOLink = strTemp;
                        }
                        else
                        {
                            strMessage = string.Format(Localization.GetString("RequiredField", SharedResourceFilePath()), Localization.GetString("CategorySEOLink.Text", LocalResourceFile));
                            ShowErrorMessage(strMessage);
                            return;
                        }

                        //insert or replace  ArchiveSEOLink
                        if (txtArchiveSEOLink.Text.Trim().Length > 0)
                        {
                            string strTemp = portalSecurity.InputFilter(txtArchiveSEOLink.Text.Trim(),
                                                    PortalSecurity.FilterFlag.NoScripting | PortalSecurity.FilterFlag.NoSQL);
                            objCategory.ArchiveSEOLink = strTemp;
                        }
                        else
                        {
                            strMessage = string.Format(Localization.GetString("RequiredField", SharedResourceFilePath()), Localization.GetString("ArchiveSEOLink.Text", LocalResourceFile));
                            ShowErrorMessage(strMessage);
                            return;
                        }

                        #region insert or replace title

                        if (txtTitle.Text.Trim().Length > 0)
                        {
                            string strTitle = portalSecurity.InputFilter(txtTitle.Text.Trim(),
                                                 PortalSecurity.FilterFlag.NoScripting | PortalSecurity.FilterFlag.NoSQL);

                            objCategory.Title = strTitle;
                        }
                        else
                        {
                            strMessage = string.Format(Localization.GetString("RequiredField", SharedResourceFilePath()), Localization.GetString("Title.Text", LocalResourceFile));
                            ShowErrorMessage(strMessage);
                            return;
                        }

                        #endregion

                        #region insert or replace ArchiveTitle

                        if (txtArchiveTitle.Text.Trim().Length > 0)
                        {

                            string strArchiveTitle = portalSecurity.InputFilter(txtArchiveTitle.Text.Trim(),
                                                 PortalSecurity.FilterFlag.NoScripting | PortalSecurity.FilterFlag.NoSQL);

                            objCategory.ArchiveTitle = strArchiveTitle;

                        }
                        else
                        {
                            strMessage = string.Format(Localization.GetString("RequiredField", SharedResourceFilePath()), Localization.GetString("ArchiveTitle.Text", LocalResourceFile));
                            ShowErrorMessage(strMessage);
                            return;
                        }

                        #endregion

                        #region insert or replace description

                        // The description and keywords may be empty; they are only trimmed and
                        // filtered.
                        string strDes = portalSecurity.InputFilter(txtDescription.Text.Trim(),
                                             PortalSecurity.FilterFlag.NoScripting | PortalSecurity.FilterFlag.NoSQL);
                        objCategory.Description = strDes;

                        #endregion
                        //insert or replace KeyWords
                        objCategory.KeyWords = portalSecurity.InputFilter(txtKeywords.Text.Trim(),
                            PortalSecurity.FilterFlag.NoScripting | PortalSecurity.FilterFlag.NoSQL);

                        objCategory.IsVisible = chkVisible.Checked;

                        // Clears the deleted flag, so saving a category that was marked deleted
                        // brings it back.
                        objCategory.IsDeleted = false;

                        // The permalink from the URL control can be replaced by a generated one
                        // further down.
                        objCategory.PermaLink = ctlURL.Url;

                        // The path is built from ParentId, the culture and the final name, so it
                        // must come after the name and any SharePoint rename are settled.
                        objCategory.CategoryPath = CategoryData.CategoryController.GetCategoryPath(objCategory.ParentId, PortalId, objCategory.CultureCode, objCategory.CategoryName);

                        objCategory.CategorySEOPath = portalSecurity.InputFilter(txtCategorySEOPath.Text.Trim(), PortalSecurity.FilterFlag.NoScripting | PortalSecurity.FilterFlag.NoSQL);
                        // The ID path is computed from the category itself after its path has been
                        // set.
                        objCategory.CateIDPath = CategoryData.CategoryController.GetCategoryIDPath(objCategory);

                        // Existing permissions are always cleared; the grid's permissions are
                        // added back only when the category has a portal ID, otherwise it is saved
                        // with none.
                        objCategory.CategoryPermissions.Clear();

                        if (objCategory.PortalID != Null.NullInteger)
                        {
                            objCategory.CategoryPermissions.AddRange(dgPermissions.Permissions);
                        }

                        // A path that fails IsValidCategoryPath stops the handler before any save.
                        if (!IsValidCategoryPath(objCategory, objCategory.CategoryPath))
                        {
                            return;
                        }

                        // content type
                        if (Convert.ToInt32(ddlContentType.SelectedValue) > 0)
                            { objCategory.ContentTypeId = Convert.ToInt32(ddlContentType.SelectedValue); }
                        else
                            { objCategory.ContentTypeId = -1; }

                        // list tab
                        if (Convert.ToInt32(ddlListTab.SelectedValue) > 0)
                            { objCategory.ListTabId = Convert.ToInt32(ddlListTab.SelectedValue); }
                        else
                            { objCategory.ListTabId = -1; }

                        // Like the content-type and tab selections above, which store -1 for
                        // values of zero or less, an empty template selection is stored as an
                        // empty string.
                        if (ddlListTemplate.SelectedValue != "")
                        {
                            objCategory.ListTemplate = ddlListTemplate.SelectedValue;
                        }
                        else
                        {
                            objCategory.ListTemplate = "";
                        }

                        // listother template
                        if (ddlUnauthorizedListTemplate.SelectedValue != "")
                        {
                            objCategory.UnauthorizedListTemplate = ddlUnauthorizedListTemplate.SelectedValue;
                        }
                        else
                        {
                            objCategory.UnauthorizedListTemplate = "";
                        }

                        // detail tab
                        if (Convert.ToInt32(ddlDetailTab.SelectedValue) > 0)
                            { objCategory.DetailTabId = Convert.ToInt32(ddlDetailTab.SelectedValue); }
                        else
                            { objCategory.DetailTabId = -1; }

                        // detail template
                        if (ddlDetailTemplate.SelectedValue != "")
                        {
                            objCategory.DetailTemplate = ddlDetailTemplate.SelectedValue;
                        }
                        else
                        {
                            objCategory.DetailTemplate = "";
                        }

                        // detail other template
                        if (ddlUnauthorizedDetailTemplate.SelectedValue != "")
                        {
                            objCategory.UnauthorizedDetailTemplate = ddlUnauthorizedDetailTemplate.SelectedValue;
                        }
                        else
                        {
                            objCategory.UnauthorizedDetailTemplate = "";
                        }

                        // special list template
                        if (ddlSpecialListTemplate.SelectedValue != "")
                        {
                            objCategory.SpecialListTemplate = ddlSpecialListTemplate.SelectedValue;
                        }
                        else
                        {
                            objCategory.SpecialListTemplate = "";
                        }
                    }

                    // The SEO-name check applies to every user who gets this far, administrator or
                    // not, and a failure returns without saving.
                    if (!IsValidSeoName(objCategory.CategoryName))
                    {
                        return;
                    }

                    // A URL type of "N" turns off permanent redirect; every other type turns it
                    // on.
                    if (ctlURL.UrlType == "N")
                    {
                        objCategory.PermanentRedirect = false;
                    }
                    else
                    {
                        objCategory.PermanentRedirect = true;
                    }

                    // The icons, syndication settings and notification flag are copied for all
                    // users, with no filtering applied to the syndication email.
                    objCategory.IconFile = ctlIcon.Url;
                    objCategory.IconFileLarge = ctlIconLarge.Url;

                    objCategory.Syndicated = chkSyndicated.Checked;
                    objCategory.SyndicateIndependant = chkSyndicateIndependant.Checked;
                    objCategory.SyndicationEmail = txtSyndicationEmail.Text;
                    objCategory.EmailNotification = chkEmailNotification.Checked;


                    /*关于允许用户评论*/
                    if (rdoUsersComments.SelectedItem.Value == "AllowComment")
                    {
                        //允许用户在“需要审核后才能发表”了。
                        objCategory.AllowComments = true;
                        // Approval is required here, and also in the "not allowed" branch below,
                        // where it has no effect while comments are off.
                        objCategory.MustApproveComments = true;
                    }
                    else if (rdoUsersComments.SelectedItem.Value == "NotAllowComment")
                    {
                        //不允许评论。
                        objCategory.AllowComments = false;
                        objCategory.MustApproveComments = true;
                    }
                    else if (rdoUsersComments.SelectedItem.Value == "DirectAllowComment")
                    {
                        //允许用户直接发表，不需要审核。
                        objCategory.AllowComments = true;
                        objCategory.MustApproveComments = false;
                    }
                    else
                    {
                        // A value matching none of the three options falls back to the same
                        // settings as "AllowComment": comments allowed, approval required.
                        objCategory.AllowComments = true;
                        objCategory.MustApproveComments = true;
                    }

                    /*关于允许匿名用户评论*/
                    switch (rdoAnonymousComments.SelectedItem.Value)
                    {
                        // Anonymous comments use the same three values and the same mapping as the
                        // user comment options above.
                        case "AllowComment":
                            //允许匿名用户发表评论，但是需要审核。
                            objCategory.AllowAnonymous = true;
                            objCategory.MustApproveAnonymous = true;
                            break;
                        case "NotAllowComment":
                            //不允许匿名用户发表评论。
                            objCategory.AllowAnonymous = false;
                            objCategory.MustApproveAnonymous = true;
                            break;
                        case "DirectAllowComment":
                            //允许匿名用户直接发表评论。
                            objCategory.AllowAnonymous = true;
                            objCategory.MustApproveAnonymous = false;
                            break;
                        // An unknown value again falls back to allowed with approval.
                        default:
                            objCategory.AllowAnonymous = true;
                            objCategory.MustApproveAnonymous = true;
                            break;
                    }


                    // First save, with the permalink as set from the URL control.
                    objCategoryController.UpdateCategory(objCategory, true, true);

                    CategoryInfo objCategoryOtherLanguage;

                    // When the URL type is "N" and the module's read-only setting is on, the
                    // permalink is generated instead of taken from the control, so the category is
                    // saved a second time with the new link.
                    if (ctlURL.UrlType == "N" && GetModuleSettings().GetIsReadOnly())
                    {
                        FillCategorySEOKeywords(objCategory, 1);
                        objCategory.PermaLink = GenerateCategoryLink(objCategory, 1);
                        objCategoryController.UpdateCategory(objCategory, true, true);

                        // Every portal locale except the category's own culture gets its localized
                        // copy reloaded and its permalink regenerated.
                        foreach (Locale locale in DotNetNuke.Services.Localization.LocaleController.Instance.GetLocales(this.PortalId).Values)
                        {
                            if (locale.Code == objCategory.CultureCode)
                                continue;

                            // Each locale's copy is loaded by the same category ID with that
                            // locale's code.
                            objCategoryOtherLanguage = objCategoryController.GetCategory(objCategory.CategoryID, PortalId, false, locale.Code);
                            objCategoryOtherLanguage.PermaLink = GenerateCategoryLink(objCategoryOtherLanguage, 1);
                            // Each localized copy is saved with the descendants checkbox as the
                            // third argument, while the main save above always passes true there.
                            objCategoryController.UpdateCategory(objCategoryOtherLanguage, false, cbDecendants.Checked);
                        }
                    }

                    // Records the URL control's tracking, logging and new-window settings for the
                    // current URL; every check above has passed by this point.
                    UrlController objUrls = new UrlController();
                    objUrls.UpdateUrl(PortalId, ctlURL.Url, ctlURL.UrlType, 0, Null.NullDate, Null.NullDate, ctlURL.Log, ctlURL.Track, Null.NullInteger, ctlURL.NewWindow);

                    strMessage = string.Format(Localization.GetString("RecordUpdated", LocalResourceFile), objCategory.CategoryName);
                    ShowSuccessMessage(strMessage);
                    // Reloading the tree rebuilds its nodes, which is why the selection is
                    // restored below.
                    LoadCategoryTree();
                }

                // Puts the edited ID into view state and reselects and expands its node; this also
                // runs after the permission error, but not after the early returns above.
                SetViewStateText(intID.ToString());
                ctlPages.FindNodeByValue(GetViewStateText()).Selected = true;
                ctlPages.FindNodeByValue(GetViewStateText()).ExpandParentNodes();
            }
            #endregion
        }

        #endregion
    }

}
