namespace GalvaRio.ContentManager.Controls
{
    public partial class SharePointRecycleBin
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divSharepoint;

        protected global::System.Web.UI.UserControl lblSPRecycleBin;

        protected global::DotNetNuke.Web.UI.WebControls.DnnGrid contentGrid;

        protected global::System.Web.UI.WebControls.LinkButton cmdRestore;

        protected global::System.Web.UI.WebControls.LinkButton cmdDelete;

        protected global::System.Web.UI.WebControls.HyperLink hlCancel;
    }
}
