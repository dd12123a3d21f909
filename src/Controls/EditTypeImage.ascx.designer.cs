#pragma warning disable 1591

namespace GalvaRio.ContentManager.Controls {
    
    
    public partial class EditTypeImage {
        protected global::System.Web.UI.UserControl lblImageTitle;
        protected global::System.Web.UI.WebControls.TextBox txtTitle;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator reqTitleValidator;
        protected global::System.Web.UI.UserControl lblPicture;
        protected global::DotNetNuke.Web.UI.WebControls.DnnFilePicker Picture;
        protected global::System.Web.UI.UserControl lblCaption;
        protected global::DotNetNuke.UI.UserControls.TextEditor txtCaption;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidArchiveId;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidImageId;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidOrderIndex;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidIsDefaultImage;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl TypeFields;
        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
        protected global::System.Web.UI.WebControls.LinkButton cmdSave;
    }
}
