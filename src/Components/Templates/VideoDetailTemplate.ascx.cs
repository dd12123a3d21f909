/*
 * Renders the detail view of a video archive inside a DNN module control. OnInit registers the
 * control's stylesheet and script and localizes the edit link. On the first request only, OnLoad
 * substitutes custom fields in the ArchiveDetail literal, looks up the video record for the
 * archive and replaces the player placeholder with HTML from one of three sources: an iframe for
 * an external URL, a local video element with player script, or stored embed code. The caller must
 * assign Archive and call SetCurrentModule before load, because OnLoad reads both; the edit link
 * is then shown only to users who may manage the archive.
 */
using System;
using System.Web.UI.WebControls;
using DotNetNuke.Services.Localization;
using DotNetNuke.UI.Modules;
using ContentManager.TabModules;
using GalvaRio.ContentManager.Components.Business;

namespace GalvaRio.ContentManager.Components.Templates
{
    /// <summary>
    /// summary description for VideoDetailTemplate.
    /// </summary>
    public class VideoDetailTemplate : ContentManagerModuleBase
    {
        #region Replaced constants

        /// <summary>
        /// Tokens swapped by string.Replace in the player templates; Replace changes every
        /// occurrence, so one value can fill several spots in a template.
        /// </summary>
        private const string VideoUrl = "{VideoUrl}";
        private const string VideoWidth = "{VideoWidth}";
        private const string VideoHeight = "{VideoHeight}";
        private const string VideoCover = "{VideoCover}";
        private const string VideoFileName = "{VideoFileName}";
        private const string VideoFileExtension = "{VideoFileExtension}";

        #endregion

        #region Private property

        private TabModuleSettings currentModule;
        /// <summary>
        /// Defaults to 1 until SetDisplayMode is called.
        /// </summary>
        private int displayMode = 1;
        private ArchiveInfo archiveInfo = null;

        /// <summary>
        /// The width token fills both the element id and the id passed to the player script, which
        /// ties the script call to this element; the extension token picks the player folder and
        /// file names, so "clip.mp4" yields folder and file names ending in "mp4".
        /// </summary>
        private string LocalPlayerTemplate = "<div><video autobuffer autoplay controls id='FlowPlayer{VideoWidth}' class='flowplayer' width='{VideoWidth}' height='{VideoHeight}' poster='{VideoCover}' >" +
                                        "      <source type='video/mp4' src='{VideoFileName}' />" +
                                        "  </video></div>" +
                                        "<script type='text/javascript'>" +
                                            "  flowplayer('FlowPlayer{VideoWidth}', '/Portals/0/App_FlowPlayer{VideoFileExtension}/flowplayer-{VideoFileExtension}.swf', {" +
                                        "      plugins: {" +
                                        "          controlbar: {" +
                                        "              url: '/Portals/0/App_FlowPlayer{VideoFileExtension}/flowplayer.controls-{VideoFileExtension}.swf'" +
                                        "          }" +
                                        "      }" +
                                        "  });" +
                                        " </script>";

        /// <summary>
        /// Iframe sized from the stored width and height, with its source set to the external URL.
        /// </summary>
        private string ExternalPlayerTemplate = "<IFRAME SRC=\"{VideoUrl}\" FRAMEBORDER=\"0\" SCROLLING=\"NO\" MARGINHEIGHT=\"0\" MARGINWIDTH=\"0\" WIDTH=\"{VideoWidth}\" HEIGHT=\"{VideoHeight}\"></IFRAME>";

        #endregion

        #region Web control

        protected HyperLink lnkEditArchive;
        protected Literal ArchiveDetail;

        #endregion

        #region Private method

        /// <summary>
        /// Get the xml configuration path
        /// </summary>
        /// <returns></returns>
        private string getXmlFilePath()
        {
            // Built from the control's folder and the local resource directory, and used as the
            // resource file for localized strings such as the edit link text.
            return ControlPath + Localization.LocalResourceDirectory + "/";
        }

        /// <summary>
        /// Get local resource directory
        /// </summary>
        /// <returns></returns>
        internal string GetSharedResourceFile()
        {
            // Root-relative path made of the local resource directory and the shared resource file
            // name.
            return "/" + Localization.LocalResourceDirectory + "/" + Localization.LocalSharedResourceFile;
        }

        #endregion

        #region Public property

        /// <summary>
        /// current module settings
        /// </summary>
        internal void SetCurrentModule(TabModuleSettings value)
        {
            currentModule = value;
        }

        /// <summary>
        /// display mode
        /// </summary>
        internal void SetDisplayMode(int value)
        {
            displayMode = value;
        }

        /// <summary>
        /// archive info object
        /// </summary>
        public ArchiveInfo Archive
        {
            set { archiveInfo = value; }
        }

        #endregion

        #region Event Method

        /// <summary>
        /// overwrite system method Page_Init
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            DotNetNuke.Web.Client.ClientResourceManagement.ClientResourceManager.RegisterStyleSheet(Page, ControlPath + "CSS.css");
            DotNetNuke.Web.Client.ClientResourceManagement.ClientResourceManager.RegisterScript(Page, ControlPath + "JavaScript.js");
            lnkEditArchive.Text = Localization.GetString("lnkEditArchive", getXmlFilePath());
        }

        /// <summary>
        /// overwrite system method Page_Load
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            string PlayerHTML;
            base.OnLoad(e);

            // All rendering is done only on the first request and skipped on postbacks.
            if (!Page.IsPostBack)
            {
                // Custom fields are substituted before the player placeholder is replaced, so the
                // player HTML inserted below does not go through ProcessCustomFields.
                ArchiveDetail.Text = ProcessCustomFields(ArchiveDetail.Text, archiveInfo, currentModule, 1);

                TypeVideoInfo videoInfo = TypeVideoController.GetTypeVideo(PortalId, archiveInfo.ArcId);
                if (videoInfo != null)
                {
                    PlayerHTML = "";
                    // Checks run in order and the first match wins: external URL, then local file,
                    // then embed code. If none matches, PlayerHTML stays empty and the placeholder
                    // is simply removed.
                    if (videoInfo.HostedOtherServer && videoInfo.ExternalUrl.Length > 0)
                    {
                        PlayerHTML = ExternalPlayerTemplate;
                        PlayerHTML = PlayerHTML.Replace(VideoUrl, videoInfo.ExternalUrl);
                        PlayerHTML = PlayerHTML.Replace(VideoWidth, videoInfo.VideoWidth.ToString());
                        PlayerHTML = PlayerHTML.Replace(VideoHeight, videoInfo.VideoHeight.ToString());
                    }
                    else if (videoInfo.HostedLocally && videoInfo.FileName.Length > 0)
                    {
                        // The player stylesheet and script are registered only when a locally
                        // hosted video is rendered.
                        DotNetNuke.Web.Client.ClientResourceManagement.ClientResourceManager.RegisterStyleSheet(Page, ControlPath + "flowplayer/skin/minimalist.css");
                        DotNetNuke.Web.Client.ClientResourceManagement.ClientResourceManager.RegisterScript(Page, ControlPath + "flowplayer/flowplayer-3.1.4.min.js");

                        PlayerHTML = LocalPlayerTemplate;
                        PlayerHTML = PlayerHTML.Replace(VideoWidth, videoInfo.VideoWidth.ToString());
                        PlayerHTML = PlayerHTML.Replace(VideoHeight, videoInfo.VideoHeight.ToString());
                        PlayerHTML = PlayerHTML.Replace(VideoCover, PortalSettings.HomeDirectory + videoInfo.VideoCover);
                        // Absolute source URL: request scheme, "://", request host, then the
                        // portal home directory and the stored file name.
                        PlayerHTML = PlayerHTML.Replace(VideoFileName, Request.Url.Scheme + Uri.SchemeDelimiter + Request.Url.Host + PortalSettings.HomeDirectory + videoInfo.FileName);
                        // Takes the text after the last dot, so "clip.mp4" gives "mp4"; with no
                        // dot LastIndexOf returns -1 and the whole file name is used.
                        PlayerHTML = PlayerHTML.Replace(VideoFileExtension, videoInfo.FileName.Substring(videoInfo.FileName.LastIndexOf('.') + 1));
                    }
                    else if (videoInfo.HostedElsewhere && videoInfo.EmbedCode.Length > 0)
                    {
                        // Stored embed code is inserted unchanged in place of the placeholder.
                        PlayerHTML = videoInfo.EmbedCode;
                    }
                    ArchiveDetail.Text = ArchiveDetail.Text.Replace(TemplateType.REPLACED_PLAYER_CODE, PlayerHTML);
                }
                else
                {
                    // Without a video record the placeholder is cleared so no token shows on the
                    // page.
                    ArchiveDetail.Text = ArchiveDetail.Text.Replace(TemplateType.REPLACED_PLAYER_CODE, "");
                }

                if (archiveInfo != null)
                {
                    // The edit link is shown only when CanManageArchive allows the current user;
                    // otherwise it is hidden.
                    if (CategoryAccess.CanManageArchive(base.UserId, archiveInfo, this.PortalId))
                    {
                        lnkEditArchive.Visible = true;
                        // Edit URL targets the EditArchive control with the ArcId key and adds the
                        // category as an extra parameter, e.g. "CategoryId=5".
                        lnkEditArchive.NavigateUrl = EditUrl("ArcId", archiveInfo.ArcId.ToString(), "EditArchive", new string[] { string.Format("CategoryId={0}", archiveInfo.CategoryId) });
                    }
                    else
                    {
                        lnkEditArchive.Visible = false;
                    }
                }
            }
        }

        #endregion
    }
}
