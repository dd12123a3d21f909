namespace GalvaRio.ContentManager.Controls
{
    public partial class BatchOperation
    {
        protected global::System.Web.UI.UpdatePanel UpdateBatchOperation;
        protected global::System.Web.UI.WebControls.Label lblCommomSearch;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl txtFields;
        protected global::System.Web.UI.WebControls.Panel CategoryPanel;
        protected global::System.Web.UI.WebControls.Label lblParentType;
        protected global::System.Web.UI.WebControls.DropDownList ddlCategories;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl commonFields;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Div1;
        protected global::System.Web.UI.WebControls.Panel PropertyPanel;
        protected global::System.Web.UI.WebControls.Label lblProperty;
        protected global::System.Web.UI.WebControls.CheckBoxList cblProperty;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dtFields;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Div3;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl numberFields;
        protected global::System.Web.UI.WebControls.LinkButton cmdOperate;
    }
}
