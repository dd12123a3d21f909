/*
 * Drives a form where a content item's video is given as a portal file, as embed markup or as an
 * external URL, chosen through a radio list whose values pick which input panels are shown. OnInit
 * fills the list and connects its postback to ShowVideoTypePanels, and OnLoad selects the
 * local-file choice on a first request that has none. BindVideoInfo copies a stored TypeVideoInfo
 * into the controls, ValidateVideoInput checks the fields for the current choice, and
 * BuildVideoInfo reads them back into a new TypeVideoInfo. BuildVideoInfo does no checking beyond
 * falling back to default sizes, so input errors surface only through ValidateVideoInput.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using DotNetNuke;
using DotNetNuke.Common;
using DotNetNuke.Security;
using DotNetNuke.Entities.Users;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.Localization;

using GalvaRio.ContentManager.Components.Business;

using GalvaRio.ContentManager.Components;

namespace GalvaRio.ContentManager.Controls
{
    public partial class EditTypeVideo : ContentManagerModuleBase
    {
        /// <summary>
        /// Radio list values compared against SelectedValue everywhere. Their numbering differs
        /// from the list order built in OnInit, which is local first, embed second and URL third.
        /// </summary>
        private const string VideoTypeEmbed = "3";
        private const string VideoTypeLocal = "1";
        private const string VideoTypeUrl = "2";
        /// <summary>
        /// Fallback size, set to 640 by 480 in the constructor. It is used when width or height
        /// text fails to parse while building, and when a stored width or height is zero or
        /// negative while binding.
        /// </summary>
        private int defaultVideoWidth;
        private int defaultVideoHeight;

        /// <summary>
        /// Only the file-name part of this path is used: OnInit takes the text after the last "/",
        /// "EditTypeVideo.ascx.resx", and places it under the control's own resource directory.
        /// </summary>
        internal string GetResourceFilePath()
        {
            return Localization.LocalResourceDirectory + @"/EditTypeVideo.ascx.resx";
        }

        /// <summary>
        /// Source of the generic "FieldRequired", "InvalidValue" and "InvalidValueMin" format
        /// strings. The field names inserted into them come from LocalResourceFile instead.
        /// </summary>
        internal string GetSharedResourceFilePath()
        {
            return Localization.LocalResourceDirectory + "/" + Localization.LocalSharedResourceFile;
        }

        /// <summary>
        /// Returns a new object with exactly one hosting flag set true, according to the selected
        /// type. If the selection matches none of the three values, the object keeps its default
        /// field values.
        /// </summary>
        internal TypeVideoInfo BuildVideoInfo()
        {
            TypeVideoInfo objTypeVideo = new TypeVideoInfo();
            if (videoTypeList.SelectedValue == VideoTypeLocal)
            {
                // Removing the portal home directory makes the stored path portal-relative: with
                // home "/Portals/0/" and picker path "/Portals/0/Videos/a.mp4" the result is
                // "Videos/a.mp4". Replace removes every occurrence of the prefix, not only a
                // leading one.
                string strVideoFilePath = VideoFile.FilePath.Replace(PortalSettings.HomeDirectory, "");
                string strVideoCoverPath = VideoCover.FilePath.Replace(PortalSettings.HomeDirectory, "");
                int intVideoWidth; int intVideoHeight;
                // Blank or non-numeric text falls back to the default. TryParse accepts negative
                // numbers, so "-5" is stored as -5 here.
                if (!int.TryParse(txtVideoWidth.Text.Trim(), out intVideoWidth))
                {
                    objTypeVideo.VideoWidth = defaultVideoWidth;
                }
                else
                {
                    objTypeVideo.VideoWidth = intVideoWidth;
                }
                if (!int.TryParse(txtVideoHeight.Text.Trim(), out intVideoHeight))
                {
                    objTypeVideo.VideoHeight = defaultVideoHeight;
                }
                else
                {
                    objTypeVideo.VideoHeight = intVideoHeight;
                }
                objTypeVideo.HostedLocally = true;
                objTypeVideo.HostedElsewhere = false;
                objTypeVideo.HostedOtherServer = false;
                // Splits at the last "/": "Videos/a.mp4" gives Path "Videos/" and FileName
                // "a.mp4". With no slash, LastIndexOf returns -1, so Path becomes "" and FileName
                // the whole string. BindVideoInfo rejoins the two.
                objTypeVideo.Path = strVideoFilePath.Substring(0, strVideoFilePath.LastIndexOf("/") + 1);
                objTypeVideo.FileName = strVideoFilePath.Substring(strVideoFilePath.LastIndexOf("/") + 1);
                objTypeVideo.VideoCover = strVideoCoverPath;
            }
            else if (videoTypeList.SelectedValue == VideoTypeEmbed)
            {
                // Only the trimmed markup is stored. The width and height text boxes are not read,
                // so the object's dimensions keep their default values.
                objTypeVideo.EmbedCode = txtVideoEmbedCode.Text.Trim();
                objTypeVideo.HostedOtherServer = false;
                objTypeVideo.HostedElsewhere = true;
                objTypeVideo.HostedLocally = false;
            }
            else if (videoTypeList.SelectedValue == VideoTypeUrl)
            {
                // Same width and height fallback as in the local case.
                int intVideoWidth; int intVideoHeight;
                if (!int.TryParse(txtVideoWidth.Text.Trim(), out intVideoWidth))
                {
                    objTypeVideo.VideoWidth = defaultVideoWidth;
                }
                else
                {
                    objTypeVideo.VideoWidth = intVideoWidth;
                }
                if (!int.TryParse(txtVideoHeight.Text.Trim(), out intVideoHeight))
                {
                    objTypeVideo.VideoHeight = defaultVideoHeight;
                }
                else
                {
                    objTypeVideo.VideoHeight = intVideoHeight;
                }
                // Stored as typed apart from trimming. No URL format check is made here or in
                // ValidateVideoInput.
                objTypeVideo.ExternalUrl = txtVideoUrl.Text.Trim();
                objTypeVideo.HostedOtherServer = true;
                objTypeVideo.HostedElsewhere = false;
                objTypeVideo.HostedLocally = false;
            }
            return objTypeVideo;
        }

        /// <summary>
        /// Reverses BuildVideoInfo. The hosting flags are tested in the order local, embed, URL, so
        /// when more than one is true the first one wins. When none is true, no control is changed.
        /// </summary>
        internal void BindVideoInfo(TypeVideoInfo objTypeVideo)
        {
            int intVideoWidth;
            int intVideoHeight;
            if (objTypeVideo.HostedLocally)
            {
                this.videoTypeList.SelectedValue = VideoTypeLocal;
                // Rejoins the Path and FileName that BuildVideoInfo split apart.
                VideoFile.FilePath = objTypeVideo.Path + objTypeVideo.FileName;
                // A null or empty cover leaves the cover picker as it is.
                if ((objTypeVideo.VideoCover != null) && (objTypeVideo.VideoCover.Length > 0))
                {
                    VideoCover.FilePath = objTypeVideo.VideoCover;
                }
                // A zero or negative stored width is shown as the default 640, so the text box is
                // filled with a number in either case.
                if (objTypeVideo.VideoWidth > 0)
                {
                    intVideoWidth = objTypeVideo.VideoWidth;
                    txtVideoWidth.Text = intVideoWidth.ToString();
                }
                else
                {
                    txtVideoWidth.Text = defaultVideoWidth.ToString();
                }
                if (objTypeVideo.VideoHeight > 0)
                {
                    intVideoHeight = objTypeVideo.VideoHeight;
                    txtVideoHeight.Text = intVideoHeight.ToString();
                }
                else
                {
                    txtVideoHeight.Text = defaultVideoHeight.ToString();
                }
                // Needed because setting SelectedValue in code raises no SelectedIndexChanged, so
                // the panels would not otherwise follow the bound type.
                this.ShowVideoTypePanels(VideoTypeLocal);
            }
            else if (objTypeVideo.HostedElsewhere)
            {
                this.videoTypeList.SelectedValue = VideoTypeEmbed;
                this.txtVideoEmbedCode.Text = objTypeVideo.EmbedCode;
                this.ShowVideoTypePanels(VideoTypeEmbed);
            }
            else if (objTypeVideo.HostedOtherServer)
            {
                this.videoTypeList.SelectedValue = VideoTypeUrl;
                this.txtVideoUrl.Text = objTypeVideo.ExternalUrl;
                if (objTypeVideo.VideoWidth > 0)
                {
                    intVideoWidth = objTypeVideo.VideoWidth;
                    txtVideoWidth.Text = intVideoWidth.ToString();
                }
                else
                {
                    txtVideoWidth.Text = defaultVideoWidth.ToString();
                }
                if (objTypeVideo.VideoHeight > 0)
                {
                    intVideoHeight = objTypeVideo.VideoHeight;
                    txtVideoHeight.Text = intVideoHeight.ToString();
                }
                else
                {
                    txtVideoHeight.Text = defaultVideoHeight.ToString();
                }
                this.ShowVideoTypePanels(VideoTypeUrl);
            }
        }

        /// <summary>
        /// Every failing check sets flag to false and overwrites message, so after several failures
        /// message holds only the last one. For example, a blank width fails the FieldRequired
        /// check and then TryParse, so the message ends as InvalidValue for width, or for height if
        /// height also fails. Returns true with an empty message when all checks pass or when no
        /// known type is selected.
        /// </summary>
        internal bool ValidateVideoInput(out string message)
        {
            bool flag = true;
            int num = 0;
            message = "";
            if (videoTypeList.SelectedValue == VideoTypeLocal)
            {
                // A FileID of zero or less means no file has been picked. The video and the cover
                // are each required.
                if (VideoFile.FileID <= 0)
                {
                    message = string.Format(Localization.GetString("FieldRequired", GetSharedResourceFilePath()),
                                        Localization.GetString("VideoFile", LocalResourceFile));
                    flag = false;
                }
                if (VideoCover.FileID <= 0)
                {
                    message = string.Format(Localization.GetString("FieldRequired", GetSharedResourceFilePath()),
                                       Localization.GetString("VideoCover", LocalResourceFile));
                    flag = false;
                }
                if (txtVideoWidth.Text.Trim().Length == 0)
                {
                    message = string.Format(Localization.GetString("FieldRequired", GetSharedResourceFilePath()),
                                       Localization.GetString("VideoWidth", LocalResourceFile));
                    flag = false;
                }
                if (txtVideoHeight.Text.Trim().Length == 0)
                {
                    message = string.Format(Localization.GetString("FieldRequired", GetSharedResourceFilePath()),
                                       Localization.GetString("VideoHeight", LocalResourceFile));
                    flag = false;
                }
                // The value 0 passes; a negative value gives InvalidValueMin with 0 passed as the
                // second format argument.
                if (int.TryParse(txtVideoWidth.Text.Trim(), out num))
                {
                    if (num < 0)
                    {
                        message = string.Format(Localization.GetString("InvalidValueMin", GetSharedResourceFilePath()),
                                              Localization.GetString("VideoWidth", LocalResourceFile), 0);
                        flag = false;
                    }
                }
                else
                {
                    message = string.Format(Localization.GetString("InvalidValue", GetSharedResourceFilePath()),
                                       Localization.GetString("VideoWidth", LocalResourceFile));
                    flag = false;
                }
                if (int.TryParse(txtVideoHeight.Text.Trim(), out num))
                {
                    if (num < 0)
                    {
                        message = string.Format(Localization.GetString("InvalidValueMin", GetSharedResourceFilePath()),
                                              Localization.GetString("VideoHeight", LocalResourceFile), 0);
                        flag = false;
                    }
                }
                else
                {
                    message = string.Format(Localization.GetString("InvalidValue", GetSharedResourceFilePath()),
                                       Localization.GetString("VideoHeight", LocalResourceFile));
                    flag = false;
                }
            }
            else if (videoTypeList.SelectedValue == VideoTypeEmbed)
            {
                // Embed needs only non-blank markup. Dimensions are not checked because their
                // panel is hidden for this type.
                if (txtVideoEmbedCode.Text.Trim().Length <= 0)
                {
                    message = string.Format(Localization.GetString("FieldRequired", GetSharedResourceFilePath()),
                                       Localization.GetString("VideoEmbedCode~", LocalResourceFile));
                    flag = false;
                }
            }
            else if (videoTypeList.SelectedValue == VideoTypeUrl)
            {
                // URL mode requires the address and the same width and height checks as local
                // mode.
                if (txtVideoUrl.Text.Trim().Length <= 0)
                {
                    message = string.Format(Localization.GetString("FieldRequired", GetSharedResourceFilePath()),
                                       Localization.GetString("VideoUrl~", LocalResourceFile));
                    flag = false;
                }
                if (txtVideoWidth.Text.Trim().Length == 0)
                {
                    message = string.Format(Localization.GetString("FieldRequired", GetSharedResourceFilePath()),
                                       Localization.GetString("VideoWidth", LocalResourceFile));
                    flag = false;
                }
                if (txtVideoHeight.Text.Trim().Length == 0)
                {
                    message = string.Format(Localization.GetString("FieldRequired", GetSharedResourceFilePath()),
                                       Localization.GetString("VideoHeight", LocalResourceFile));
                    flag = false;
                }
                if (int.TryParse(txtVideoWidth.Text.Trim(), out num))
                {
                    if (num < 0)
                    {
                        message = string.Format(Localization.GetString("InvalidValueMin", GetSharedResourceFilePath()),
                                              Localization.GetString("VideoWidth", LocalResourceFile), 0);
                        flag = false;
                    }
                }
                else
                {
                    message = string.Format(Localization.GetString("InvalidValue", GetSharedResourceFilePath()),
                                       Localization.GetString("VideoWidth", LocalResourceFile));
                    flag = false;
                }
                if (int.TryParse(txtVideoHeight.Text.Trim(), out num))
                {
                    if (num < 0)
                    {
                        message = string.Format(Localization.GetString("InvalidValueMin", GetSharedResourceFilePath()),
                                              Localization.GetString("VideoHeight", LocalResourceFile), 0);
                        flag = false;
                    }
                }
                else
                {
                    message = string.Format(Localization.GetString("InvalidValue", GetSharedResourceFilePath()),
                                       Localization.GetString("VideoHeight", LocalResourceFile));
                    flag = false;
                }
            }
            return flag;
        }

        /// <summary>
        /// Items are added on every request during Init, before view state is restored, so the
        /// posted selection can be matched to them. AutoPostBack makes each change of choice post
        /// back and raise SelectedIndexChanged.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Produces "{ControlPath}/{LocalResourceDirectory}/EditTypeVideo.ascx.resx". It must
            // run before the list items below, whose labels are read from this file.
            LocalResourceFile = string.Format("{0}/{1}/{2}", this.ControlPath, Localization.LocalResourceDirectory,
                this.GetResourceFilePath().Substring(this.GetResourceFilePath().LastIndexOf("/") + 1));
            videoTypeList.Items.Add(new ListItem(Localization.GetString("VideoType0", LocalResourceFile), VideoTypeLocal));
            videoTypeList.Items.Add(new ListItem(Localization.GetString("VideoType1", LocalResourceFile), VideoTypeEmbed));
            videoTypeList.Items.Add(
                new ListItem(Localization.GetString("VideoType2", LocalResourceFile), VideoTypeUrl));
            videoTypeList.AutoPostBack = true;
            videoTypeList.SelectedIndexChanged += VideoTypeList_SelectedIndexChanged;
        }

        /// <summary>
        /// Runs on the postback caused by a change of choice and swaps the visible panels to match
        /// the new value.
        /// </summary>
        private void VideoTypeList_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShowVideoTypePanels(videoTypeList.SelectedValue);
        }

        /// <summary>
        /// Local and URL show the width and height panel; embed hides it. A value matching no case
        /// returns without changing any visibility.
        /// </summary>
        private void ShowVideoTypePanels(string videoType)
        {
            switch (videoType)
            {
                case VideoTypeLocal:
                    divVideoFile.Visible = true;
                    divVideoUrl.Visible = false;
                    divVideoEmbedCode.Visible = false;
                    divVideoSettings.Visible = true;
                    return;

                case VideoTypeUrl:
                    divVideoFile.Visible = false;
                    divVideoUrl.Visible = true;
                    divVideoEmbedCode.Visible = false;
                    divVideoSettings.Visible = true;
                    return;

                case VideoTypeEmbed:
                    divVideoFile.Visible = false;
                    divVideoUrl.Visible = false;
                    divVideoEmbedCode.Visible = true;
                    divVideoSettings.Visible = false;
                    return;
            }
        }

        /// <summary>
        /// Only on a first request with no selection does this pick the local type. A selection
        /// that is already set, for example by BindVideoInfo, is kept.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!base.IsPostBack)
            {
                if (this.videoTypeList.SelectedValue == null || this.videoTypeList.SelectedValue == "")
                {
                    this.videoTypeList.SelectedValue = VideoTypeLocal;
                    // Unlike ShowVideoTypePanels, this sets only the file panel's visibility; the
                    // other panels keep their current visibility.
                    this.divVideoFile.Visible = true;
                }
            }
        }

        public EditTypeVideo()
        {
            defaultVideoWidth = 640;
            defaultVideoHeight = 480;
        }
    }
}
