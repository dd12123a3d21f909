/*
 * Settings screen for a banner module: it loads the module's settings and image list into
 * flashSettings, shows the images in a grid, and saves width, height and switch style. The
 * editFlashImage child control raises an event when an image is saved, and the grid raises
 * commands to move, edit or delete a row; both write to FlashBannerController, reload the list and
 * rebind. ImageList only forwards to flashSettings, so flashSettings must be loaded before any
 * grid or editor handler runs. OnLoad does that on every request, and ASP.NET raises postback
 * events after Load, so the handlers always find it set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using DotNetNuke;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Security;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.Localization;
using Telerik.Web.UI;

using GalvaRio.ContentManager.Components.Business;
using GalvaRio.ContentManager.Components.Settings;
using GalvaRio.ContentManager.Controls;
using ImageManagement;

namespace GalvaRio.ContentManager
{
    public class FlashBannerSettings : ContentManagerSettingsBase
    {
        protected DotNetNuke.Web.UI.WebControls.DnnGrid imagesGrid;
        protected EditFlashImage editFlashImage;
        protected System.Web.UI.UserControl lblWidth;
        protected System.Web.UI.WebControls.TextBox txtWidth;
        protected System.Web.UI.UserControl lblHeight;
        protected System.Web.UI.WebControls.TextBox txtHeight;
        protected System.Web.UI.UserControl lblSwitchStyle;
        protected System.Web.UI.WebControls.DropDownList ddlSwitchStyle;

        /// <summary>
        /// Holds width, height, switch style and the image list. It is null on each new request
        /// until OnLoad or LoadSettings fills it.
        /// </summary>
        private FlashViewSettings flashSettings;
        private PortalSecurity portalSec = new PortalSecurity();

        #region properties
        /// <summary>
        /// Reads and writes flashSettings.ImageList directly, so setting it replaces the list
        /// inside the shared settings object.
        /// </summary>
        private List<FlashImageInfo> ImageList
        {
            set { flashSettings.ImageList = value; }
            get { return flashSettings.ImageList; }
        }
        #endregion

        #region methods
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            //Wire-up event hanlder(s)
            editFlashImage.FlashImageAdded += new Add_FlashImage(editFlashImage_OnItemChanged);
            // Handlers and styles are set in OnInit on every request, because event wiring does
            // not persist across postbacks and must exist before postback events are raised.
            imagesGrid.Visible = true;
            imagesGrid.Style.Add("border", "0 none");
            imagesGrid.Style.Add("text-align", "center");

            imagesGrid.ItemDataBound += new Telerik.Web.UI.GridItemEventHandler(imagesGrid_ItemDataBound);
            imagesGrid.ItemCommand += new Telerik.Web.UI.GridCommandEventHandler(imagesGrid_ItemCommand);
            // Gives the editor the same portal, tab and module ids, so the images it saves belong
            // to this module.
            this.editFlashImage.PortalId = PortalId;
            this.editFlashImage.TabId = TabId;
            this.editFlashImage.TabModuleId = TabModuleId;
        }

        /// <summary>
        /// An empty errMsg means the editor accepted the input; an ImageID of zero or less marks an
        /// image that has not been stored yet.
        /// </summary>
        void editFlashImage_OnItemChanged(object sender, FlashImageEventArgs e)
        {
            int resValue;
            try
            {
                if (e.errMsg.Length == 0)
                {
                    //new record
                    if (e.image.ImageID <= 0)
                    {
                        // Appends the new image at the end: with 3 images stored, it gets
                        // OrderIndex 4.
                        e.image.OrderIndex = FlashBannerController.GetFlashBannerImagesByTabModuleId(this.PortalId, this.TabModuleId, this.GetCultureCode()).Count + 1;
                        resValue = FlashBannerController.AddFlashBannerImage(e.image);
                        // Keeps the id returned by the store on the event's image object.
                        e.image.ImageID = resValue;

                        // Reloads from the store so the grid shows persisted ids and order, not
                        // only the editor's copy.
                        this.flashSettings.ImageList = FlashBannerController.GetFlashBannerImagesByTabModuleId(this.PortalId, this.TabModuleId, this.GetCultureCode());
                        this.LoadGridData();

                    }
                    else //update
                    {
                        FlashBannerController.UpdateFlashBannerImage(e.image);
                        this.flashSettings.ImageList = FlashBannerController.GetFlashBannerImagesByTabModuleId(this.PortalId, this.TabModuleId, this.GetCultureCode());
                        this.LoadGridData();
                    }
                }
                else
                {
                    this.ShowErrorMessage(e.errMsg);
                }
            }
            catch
            {
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

                // Fetches only when nothing is loaded yet, so a settings object already set on
                // this instance is kept.
                if (flashSettings == null)
                {
                    this.flashSettings = FlashViewSettings.GetFlashViewSettings(this.PortalId, this.TabId, this.TabModuleId, this.GetCultureCode());
                }
        }
        //display list in grid
        private void LoadGridData()
        {
            // Rows are bound in list order, so Items[0] is the first image and Items[Count - 1]
            // the last. With 4 images, MoveUp is hidden on row 0 and MoveDown on row 3, since they
            // cannot move further.
            imagesGrid.DataSource = flashSettings.ImageList;
            imagesGrid.DataBind();
            if (ImageList != null && ImageList.Count > 0)
            {
                imagesGrid.Items[0].FindControl("btnMoveUp").Visible = false;
                imagesGrid.Items[ImageList.Count - 1].FindControl("btnMoveDown").Visible = false;
                
            }
        }

        /// <summary>
        /// The while loop always runs once and ends at the break after the reload. A MoveUp or
        /// MoveDown on an edge item returns early, which skips renumbering, the reload and the
        /// rebind. Every other path, including Edit, falls through to renumber and rebind.
        /// </summary>
        private void imagesGrid_ItemCommand(object sender, Telerik.Web.UI.GridCommandEventArgs e)
        {
            string cultureCode = PortalController.GetActivePortalLanguage(this.PortalId);
            string cmdName = e.CommandName;
            FlashImageInfo imfo;
            while (true)
            {
                switch (cmdName)
                {
                    case ("MoveUp"):
                        {
                            #region 'MoveUp'
                            // Seeded with the first element, then overwritten by each item before
                            // the selected one, so it ends as its upper neighbour. Example:
                            // indices 1, 2, 3 and a click on 3 set the clicked item to 2 and the
                            // neighbour to 3.
                            imfo = ImageList[0];//return the instance
                            //find the selected item

                            foreach (var a in ImageList.OrderBy(x => x.OrderIndex).Select(x => x))
                            {
                                if (a.ImageID != Convert.ToInt32(e.CommandArgument))
                                {
                                    //remember the previous one
                                    imfo = a;
                                }
                                else
                                {
                                    // Already at the top, so nothing changes.
                                    if (a.OrderIndex == 1)
                                    {
                                        return;
                                    }
                                    else
                                    {
                                        //pull up the current, push down the previous.
                                        a.OrderIndex -= 1;
                                        //persist
                                        FlashBannerController.UpdateFlashBannerImage(a);
                                        imfo.OrderIndex += 1;
                                        //persist
                                        FlashBannerController.UpdateFlashBannerImage(imfo);
                                        // This break leaves only the foreach; the break after the
                                        // loop leaves the switch.
                                        break;

                                    }
                                }
                            }
                            break;

                            #endregion'end MoveUp'

                        }
                    case ("Edit"):
                        {
                            #region 'Edit'

                            // Only loads the image into the editor; nothing in the store changes
                            // here.
                            editFlashImage.SetCurrentFlashImage(FlashBannerController.GetFlashImageByImageId(this.PortalId, this.TabModuleId,
                                cultureCode, Convert.ToInt32(e.CommandArgument), false));

                            break;

                            #endregion'end Edit'
                        }

                    case ("Delete"):
                        {
                            #region 'Delete'

                            ImageManagerControl lv = new ImageManagerControl(this.PortalId, this.TabId);
                            FlashBannerController.GetFlashImageByImageId(this.PortalId, this.TabModuleId,
                                 cultureCode, Convert.ToInt32(e.CommandArgument), false);

                            // Deleting leaves a gap: indices 1, 2, 3 with 2 deleted become 1 and
                            // 3, which the renumbering loop turns into 1 and 2.
                            FlashBannerController.DeleteFlashBannerImage(Convert.ToInt32(e.CommandArgument));
                            this.ImageList = FlashBannerController.GetFlashBannerImagesByTabModuleId(this.PortalId, this.TabModuleId,
                                 cultureCode);
                            break;

                            #endregion'end Delete'
                        }
                    case ("MoveDown"):
                        {
                            #region 'MoveDown'

                            // Mirror of MoveUp: it walks in descending order, so imf ends as the
                            // item just below the selected one (the next higher index), which
                            // moves up by one.
                            FlashImageInfo imf = ImageList[ImageList.Count - 1];

                            foreach (var a in ImageList.OrderByDescending(x => x.OrderIndex).Select(x => x))
                            {

                                if (a.ImageID != Convert.ToInt32(e.CommandArgument))
                                {
                                    //remember the next one
                                    imf = a;
                                }
                                else
                                {
                                    // Treats Count as the last index, which assumes the indices
                                    // run from 1 to Count with no gaps.
                                    if (a.OrderIndex == ImageList.Count)
                                    {
                                        return;
                                    }
                                    else
                                    {
                                        //pull down the current, push up the next.
                                        a.OrderIndex += 1;
                                        FlashBannerController.UpdateFlashBannerImage(a);
                                        imf.OrderIndex -= 1;
                                        FlashBannerController.UpdateFlashBannerImage(imf);
                                        break;
                                    }

                                }
                            }
                            break;
                            #endregion
                        }
                }

                //now we re-stabilize the old order index's.
                int i = 1;
                // Walks the list in ascending order and assigns 1, 2, 3 and so on. It writes only
                // the items whose index differs, so gaps or duplicates left by a delete or swap
                // are closed.
                foreach (var a in ImageList.OrderBy(x => x.OrderIndex).Select(x => x))
                {
                    if (a.OrderIndex != i)
                    {
                        a.OrderIndex = i;
                        FlashBannerController.UpdateFlashBannerImage(a);
                    }
                    i++;
                }

                // Reloads so the list reflects every update made above before the grid is rebound.
                ImageList = FlashBannerController.GetFlashBannerImagesByTabModuleId(this.PortalId, this.TabModuleId,
                    this.GetCultureCode());
                break;

            }

            //then display.
            LoadGridData();
        }


        void imagesGrid_ItemDataBound(object sender, Telerik.Web.UI.GridItemEventArgs e)
        {
            // Only data rows are filled; header, footer and other row types are skipped.
            if (e.Item.ItemType == Telerik.Web.UI.GridItemType.Item || e.Item.ItemType == Telerik.Web.UI.GridItemType.AlternatingItem)
            {
                FlashImageInfo fai = (FlashImageInfo)e.Item.DataItem;

                Image img = (Image)e.Item.FindControl("iiimg");
                // The image URL is the portal's home directory plus the stored file name.
                img.ImageUrl = this.PortalSettings.HomeDirectory + fai.ImageFileName;

                Label ttitle = (Label)e.Item.FindControl("ttitles");
                string faiTitle = fai.Title;
                // The title is cut to 30 characters by the helper, then HTML-encoded for display;
                // the full title goes into the tooltip.
                ttitle.Text = HttpUtility.HtmlEncode(CategoryAccess.TruncateWithEllipsis(faiTitle, 30));
                ttitle.ToolTip = faiTitle;

                Label lll = (Label)e.Item.FindControl("urlll");
                lll.Text = HttpUtility.HtmlEncode(CategoryAccess.TruncateWithEllipsis(fai.LinkUrl, 30));
                lll.ToolTip = fai.LinkUrl;

                Label ssd = (Label)e.Item.FindControl("ssda");
                // Only the date part is shown, as full month name, day and four-digit year.
                ssd.Text = fai.StartDate.Date.ToString("MMMM d, yyyy");

                Label eed = (Label)e.Item.FindControl("eedd");
                eed.Text = fai.EndDate.Date.ToString("MMMM d, yyyy");

                DotNetNuke.Web.UI.WebControls.DnnImageButton btndel =
                        (DotNetNuke.Web.UI.WebControls.DnnImageButton)e.Item.FindControl("btnDelete");
                // The prompt is the title followed by "?", JavaScript-encoded so quotes in a title
                // cannot break the script. If confirm returns false, the delete postback is
                // cancelled.
                btndel.Attributes.Add("onclick", "return confirm('" + HttpUtility.JavaScriptStringEncode(faiTitle + "?") + "')");

            }
        }

        /// <summary>
        /// Fills the form only on the first request. On postbacks, view state keeps the textboxes
        /// and dropdown, and the grid is rebound by the handlers.
        /// </summary>
        public override void LoadSettings()
        {
            try
            {
                #region 'Cmnt'

                // Without this guard the dropdown items would be appended again on each postback,
                // and the user's edits would be overwritten.
                if (!Page.IsPostBack)
                {
                    #region 'Cmnt'

        this.flashSettings = FlashViewSettings.GetFlashViewSettings(this.PortalId, this.TabId, this.TabModuleId,
             this.GetCultureCode());

    this.Server.MapPath(ControlPath + "FYSliderElement.xml");
    this.ImageList = flashSettings.ImageList;

    // The editor receives the same settings object, so both controls see one image list.
    this.editFlashImage.FlashSettings = flashSettings;

    this.LoadGridData();

    txtWidth.Text = flashSettings.Width.ToString();
    txtHeight.Text = flashSettings.Height.ToString();

    // The value is the style identifier stored in SwitchStyle; the text is only the label shown.
    ddlSwitchStyle.Items.Add(new ListItem("None", "none"));
    ddlSwitchStyle.Items.Add(new ListItem("FadeIn", "fadeIn"));
    ddlSwitchStyle.Items.Add(new ListItem("FadeOut", "fadeOut"));
    ddlSwitchStyle.Items.Add(new ListItem("Squash (0.25,0.25)", "easeOutSquash-0.25-0.25"));
    ddlSwitchStyle.Items.Add(new ListItem("Squash (0.75,0.25)", "easeOutSquash-0.75-0.25"));
    ddlSwitchStyle.Items.Add(new ListItem("Squash (2,0.1)", "easeOutSquash-2-0.1"));
    ddlSwitchStyle.Items.Add(new ListItem("Squash (1,3)", "easeOutSquash-1-3"));
    ddlSwitchStyle.Items.Add(new ListItem("Squash (2,2)", "easeOutSquash-2-2"));
    ddlSwitchStyle.Items.Add(new ListItem("Circle Wipe Up", "wipeUp"));
    ddlSwitchStyle.Items.Add(new ListItem("Circle Wipe Down", "wipeDown"));
    ddlSwitchStyle.Items.Add(new ListItem("Slide Hor", "slideHorizontal"));
    ddlSwitchStyle.Items.Add(new ListItem("Slide Vert", "slideVertical"));

    // Set after the items exist. A stored value that is not among them makes the DropDownList
    // setter throw, which the catch below routes to module error handling.
    ddlSwitchStyle.SelectedValue = flashSettings.SwitchStyle;

    #endregion
                }
                #endregion
            }
            catch (Exception exc)
            {
                // Load errors go to the platform's module exception handling instead of failing
                // the page.
                Exceptions.ProcessModuleLoadException(this, exc);
            }
        }
        /// <summary>
        /// Builds a fresh settings object from the editor, checks width and height, and saves only
        /// if both parse. If both are invalid, the height message overwrites the width one, so only
        /// the height error is shown.
        /// </summary>
        public override void UpdateSettings()
        {
            try
            {
                #region 'Cmnt'

                // Replaces the loaded settings with the object built from the editor's form, so
                // the save below uses its values.
                flashSettings = this.editFlashImage.BuildSettingsFromForm();

                #endregion
                string errMsg= ""; 
                int txtw = 0;
                // Accepts any integer, including zero and negatives; input such as "abc" or an
                // empty box sets the error message.
                if (txtWidth.Text.Trim().Length > 0 && int.TryParse(txtWidth.Text.Trim(), out txtw))
                {
                    flashSettings.Width = txtw;
                }
                else
                {
                    errMsg = DotNetNuke.Services.Localization.Localization.GetString("ErrorWidth", this.LocalResourceFile);
                }

                int nh = 0;
                if (txtHeight.Text.Trim().Length > 0 && int.TryParse(txtHeight.Text.Trim(), out nh))
                {
                    flashSettings.Height  = nh;
                }
                else
                {
                    errMsg = DotNetNuke.Services.Localization.Localization.GetString("ErrorHeight", this.LocalResourceFile);
                }
               
                // The style is assigned even when validation failed, but the return below keeps it
                // from being saved.
                flashSettings.SwitchStyle = ddlSwitchStyle.SelectedValue;
                if (errMsg.Length > 0){ this.ShowErrorMessage(errMsg);return;}
                
                // Persists width, height, switch style and the rest of the object built from the
                // form.
                flashSettings.UpdateSettings();
                this.Server.MapPath(ControlPath + "FYSliderElement.xml");

            }
            catch (Exception exc)
            {
                Exceptions.ProcessModuleLoadException(this, exc);
            }
        }

        #endregion
        /// <summary>
        /// Returns the text for the given key from this control's local resource file.
        /// </summary>
        public string GetConfirmString(string resourceKey)
        {
            return Localization.GetString(resourceKey, this.LocalResourceFile);
        }

    }
}
