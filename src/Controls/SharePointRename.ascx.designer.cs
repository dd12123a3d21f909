namespace GalvaRio.ContentManager.Controls
{
    public partial class SharePointRename
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divSharepoint;

        protected global::System.Web.UI.UserControl lblFileName;

        protected global::System.Web.UI.WebControls.TextBox txtFileName;

        protected global::System.Web.UI.WebControls.LinkButton cmdRename;

        protected global::System.Web.UI.WebControls.HyperLink hlCancel;
    }
}
