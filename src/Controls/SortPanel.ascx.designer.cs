namespace GalvaRio.ContentManager.Controls
{
    public partial class SortPanel
    {
        protected global::System.Web.UI.WebControls.Label lblSortFields;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl txtFields;
        protected global::System.Web.UI.WebControls.Label lblSortOne;
        protected global::System.Web.UI.WebControls.DropDownList ddlSortOne;
        protected global::System.Web.UI.WebControls.DropDownList ddlMethodOne;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Div1;
        protected global::System.Web.UI.WebControls.Label lblSortTwo;
        protected global::System.Web.UI.WebControls.DropDownList ddlSortTwo;
        protected global::System.Web.UI.WebControls.DropDownList ddlMethodTwo;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Div2;
        protected global::System.Web.UI.WebControls.Label lblSortThree;
        protected global::System.Web.UI.WebControls.DropDownList ddlSortThree;
        protected global::System.Web.UI.WebControls.DropDownList ddlMethodThree;
        protected global::System.Web.UI.WebControls.LinkButton cmdSort;
    }
}
