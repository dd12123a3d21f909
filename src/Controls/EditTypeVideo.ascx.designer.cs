namespace GalvaRio.ContentManager.Controls
{
    public partial class EditTypeVideo
    {
        protected global::System.Web.UI.UserControl lblVideoType;
        protected global::System.Web.UI.WebControls.RadioButtonList videoTypeList;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divVideoFile;
        protected global::System.Web.UI.UserControl lblVideoFile;
        protected global::DotNetNuke.Web.UI.WebControls.DnnFilePicker VideoFile;
        protected global::System.Web.UI.UserControl lblVideoCover;
        protected global::DotNetNuke.Web.UI.WebControls.DnnFilePicker VideoCover;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divVideoUrl;
        protected global::System.Web.UI.UserControl lblVideoUrl;
        protected global::System.Web.UI.WebControls.TextBox txtVideoUrl;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divVideoEmbedCode;
        protected global::System.Web.UI.UserControl lblVideoEmbedCode;
        protected global::System.Web.UI.WebControls.TextBox txtVideoEmbedCode;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divVideoSettings;
        protected global::System.Web.UI.UserControl lblVideoWidth;
        protected global::System.Web.UI.WebControls.TextBox txtVideoWidth;
        protected global::System.Web.UI.UserControl lblVideoHeight;
        protected global::System.Web.UI.WebControls.TextBox txtVideoHeight;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidArchiveId;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidImageId;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidOrderIndex;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidIsDefaultImage;
    }
}
