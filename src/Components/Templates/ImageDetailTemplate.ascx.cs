/*
 * Renders an archive's image gallery on the first request: OnLoad expands the archive's custom
 * fields into ArchiveDetail, loads its images, substitutes one placeholder entry when there are
 * none, and binds the repeater. Each bound item gets its link and thumbnail URLs, index attributes
 * and a "desc" panel whose text ImageDescriptionTokenReplacement builds from the
 * ImageDescriptionDetail template. Archive and SetDisplayFormat must be called before OnLoad,
 * because binding reads both the archive and the tab module settings. The template literal is
 * cleared only after binding, so every item is built from the unmodified template.
 */
using System;
using System.Text.RegularExpressions;
using System.Web.UI.WebControls;
using ContentManager.TabModules;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.Localization;
using GalvaRio.ContentManager.Components.Business;
using GalvaRio.ContentManager.TypeImages;

namespace GalvaRio.ContentManager.Components.Templates
{
    public class ImageDetailTemplate : ContentManagerModuleBase
    {
        #region Private Members
        private TabModuleSettings tabModuleSettings;
        private int detailLevel = 1;
        private ArchiveInfo archive;

        #endregion

        #region Controls
        /// <summary>
        /// If this is still null when binding starts, it ends up as the first item's link, unless a
        /// later item flagged IsDefaultImage replaces it, in which case the last such item wins.
        /// </summary>
        public HyperLink DefaultImageLink;
        protected Repeater ImageList;
        protected Panel ImageDescPanel;
        protected HyperLink lnkEditArchive;
        protected Literal ArchiveDetail;
        protected Literal ImageDescriptionDetail;

        #endregion

        #region Private Properties

        private string ResourceFilePath
        {
            get { return String.Format("{0}{1}{2}", ControlPath, Localization.LocalResourceDirectory, "/"); }
        }

        /// <summary>
        /// Root-relative path to the shared resource file, used for the placeholder entry's
        /// localized text.
        /// </summary>
        internal string GetSharedResourcePath()
        {
            return "/" + Localization.LocalResourceDirectory + "/" + Localization.LocalSharedResourceFile;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Write-only; while it is null, OnLoad neither binds images nor sets up the edit link.
        /// </summary>
        public ArchiveInfo Archive
        {
            set { archive = value; }
        }

        internal void SetDisplayFormat(TabModuleSettings settings)
        {
            tabModuleSettings = settings;
        }

        internal void SetDetailLevel(int level)
        {
            detailLevel = level;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Mutates the image in place so that its time zone and date format are already set when
        /// the token replacer reads it.
        /// </summary>
        internal void ApplyDisplayFormat(TypeImageInfo image, int timeZone, string dateFormat)
        {
            image.TimeZone = timeZone;
            image.DateFormat = dateFormat;
        }

        #endregion

        #region Event Handlers

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Attached in OnInit so that the handler is in place before OnLoad calls DataBind.
            ImageList.ItemDataBound += ImageList_ItemDataBound;
            lnkEditArchive.Text = Localization.GetString("lnkEditArchive.Text", ResourceFilePath);
        }

        void ImageList_ItemDataBound(object s, RepeaterItemEventArgs e)
        {
            // Header, footer and separator items have no DataItem and are skipped.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                var timg = (TypeImageInfo)e.Item.DataItem;
                var imageLink = (HyperLink)e.Item.FindControl("ImageLink");
                var image = (Image)e.Item.FindControl("DisplayImage");             
                // The placeholder's FileName is the unavailable-image path and is used as is,
                // while real file names are prefixed with the portal home directory.
                imageLink.NavigateUrl = timg.FileName == UnavailableImagePath() ? UnavailableImagePath() : base.PortalSettings.HomeDirectory + timg.FileName;
                image.ImageUrl = timg.Thumnail == UnavailableImagePath() ? UnavailableImagePath() : timg.Thumnail;
                image.Attributes.Add("data-index", "" + timg.OrderIndex);
                image.Attributes.Add("alt", timg.Title);
                // Panel IDs are unique only if OrderIndex values are unique within the archive.
                var pDesc = new Panel { ID = "desc" + timg.OrderIndex };
                var lit_DescDetail = new Literal();
                // The template text is still intact here, because it is cleared only after
                // DataBind returns.
                lit_DescDetail.Text = ImageDescriptionTokenReplacement(ImageDescriptionDetail.Text, timg);
                pDesc.Controls.Add(lit_DescDetail);
                ImageDescPanel.Controls.Add(pDesc);
                // Zero-based order: OrderIndex 1 gives data-sortorder "0", while data-index stays
                // "1".
                image.Attributes.Add("data-sortorder", "" + (timg.OrderIndex - 1));
                if (DefaultImageLink == null || timg.IsDefaultImage)//Make imaged as Default ImageLink.
                    DefaultImageLink = imageLink;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            try
            {
                if (IsPostBack == false)
                {
                    if (archive != null)
                    {
                        ArchiveDetail.Text = ProcessCustomFields(ArchiveDetail.Text, archive, tabModuleSettings, 1);

                        //Get images for archive
                        var list = TypeImageService.GetTypeImagesByArchiveId(archive.ArcId, archive.PortalID, archive.CultureCode);
                        // With no images, one placeholder item with OrderIndex 1 and the localized
                        // "noResultFound" text keeps the gallery from rendering empty.
                        if (list.Count == 0)
                        {
                            var googleLink = new TypeImageInfo
                                             {
                                                 ArchiveID = archive.ArcId,
                                                 Thumnail = UnavailableImagePath(),
                                                 FileName = UnavailableImagePath(),
                                                 OrderIndex = 1,
                                                 Title = Localization.GetString("noResultFound.Text", GetSharedResourcePath()),
                                                 Caption = Localization.GetString("noResultFound.Text", GetSharedResourcePath())
                                             };
                            list.Add(googleLink);
                        }
                        ImageList.DataSource = list;
                        ImageList.DataBind();

                        if (CategoryAccess.CanManageArchive(UserId, archive, PortalId))
                        {
                            lnkEditArchive.Visible = true;
                            lnkEditArchive.NavigateUrl = EditUrl("ArcId", Convert.ToString(archive.ArcId), "EditArchive", String.Format("CategoryId={0}", archive.CategoryId));
                        }
                        else
                        {
                            lnkEditArchive.Visible = false;
                        }
                        // Each item's description was already built from this template during
                        // binding; clearing it keeps the raw template from rendering a second
                        // time.
                        ImageDescriptionDetail.Text = "";
                    } 

                }
            }
            catch (Exception exc) //Module failed to load
            {
                // Load failures go to the platform's module load exception handling instead of
                // propagating out of the page.
                Exceptions.ProcessModuleLoadException(this, exc);
            }
        }

        /// <summary>
        /// Uppercases imageinfo tokens, rewrites FIELD tokens to field column names, HTML-decodes
        /// the result and then runs the image token replacer over it, once per bound image.
        /// </summary>
        private string ImageDescriptionTokenReplacement(string imageDescription, TypeImageInfo timage)
        {
            ApplyDisplayFormat(timage, tabModuleSettings.ItemCount(), tabModuleSettings.Footer());
            ImageTokenReplace objImageTokenReplace = new ImageTokenReplace(timage);

            // Normalizes casing so every spelling reaches the replacer alike, e.g.
            // "[imageinfo:title]" becomes "[IMAGEINFO:TITLE]"; Replace changes all identical
            // occurrences at once.
            var tokenRegex = new Regex(@"\[imageinfo:[^\]]+\]", RegexOptions.IgnoreCase);
            foreach (Match match in tokenRegex.Matches(imageDescription))
            {
                string token = match.Groups[0].ToString();
                imageDescription = imageDescription.Replace(token, token.ToUpper());
            }

            var fieldRegex = new Regex(@"\[FIELD:[^\]]+\]", RegexOptions.IgnoreCase);
            // The content type is fetched on every call, so once per bound image.
            ContentTypeInfo contentType = ContentServices.ContentTypeController.GetContentType(archive.ContentTypeId, archive.PortalID, archive.CultureCode, false);
            foreach (Match match in fieldRegex.Matches(imageDescription))
            {
                string token = match.Groups[0].ToString();
                // The index key is the whole uppercased token including brackets, e.g.
                // "[FIELD:PRICE]"; every FIELD token must have an entry, since its ColumnName is
                // read directly.
                var fieldDef = (ContentTypeFieldDefInfo)contentType.BuildFieldDefIndex()["" + token.ToUpper() + ""];
                imageDescription = imageDescription.Replace(token, fieldDef.ColumnName);
            }

            // Decoding first turns entities such as "&amp;" back into characters before the tokens
            // are replaced.
            imageDescription = objImageTokenReplace.ReplaceArchiveTokens(Server.HtmlDecode(imageDescription));
            return imageDescription;
        }
       
        #endregion
    }
}
