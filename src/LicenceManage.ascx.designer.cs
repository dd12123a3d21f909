namespace GalvaRio.ContentManager
{

    public partial class LicenceManage
    {
        protected global::System.Web.UI.WebControls.HyperLink btnManageArchives;
        protected global::System.Web.UI.WebControls.HyperLink btnManageCategories;
        protected global::System.Web.UI.WebControls.HyperLink btnManageTypes;
        protected global::System.Web.UI.WebControls.HyperLink btnManageTemplates;
        protected global::System.Web.UI.WebControls.HyperLink btnManageOptions;
        protected global::System.Web.UI.WebControls.HyperLink btnSyncronizeCulture;
        protected global::System.Web.UI.WebControls.HyperLink btnManageLicence;
        protected global::System.Web.UI.UserControl lblLicenceDetails;
        protected global::System.Web.UI.UserControl lblStatusHdr;
        protected global::System.Web.UI.WebControls.Label lblStatus;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trLicenceType;
        protected global::System.Web.UI.UserControl lblLicenceTypeHdr;
        protected global::System.Web.UI.WebControls.Label lblLicenceType;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trCustomerName;
        protected global::System.Web.UI.UserControl lblCustomerNameHdr;
        protected global::System.Web.UI.WebControls.Label lblCustomerName;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trContactEmail;
        protected global::System.Web.UI.UserControl lblContactEmailHdr;
        protected global::System.Web.UI.WebControls.Label lblContactEmail;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trProductName;
        protected global::System.Web.UI.UserControl lblProductNameHdr;
        protected global::System.Web.UI.WebControls.Label lblProductName;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trLevel;
        protected global::System.Web.UI.UserControl lblFunctionLevelHdr;
        protected global::System.Web.UI.WebControls.Label lblFunctionLevel;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trProductVersion;
        protected global::System.Web.UI.UserControl lblProductVersionHdr;
        protected global::System.Web.UI.WebControls.Label lblProductVersion;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trIsExpired;
        protected global::System.Web.UI.UserControl lblIsExpiredHdr;
        protected global::System.Web.UI.WebControls.Label lblIsExpired;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trIsTrial;
        protected global::System.Web.UI.UserControl lblIsTrialHdr;
        protected global::System.Web.UI.WebControls.Label lblIsTrial;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trExpiryDate;
        protected global::System.Web.UI.UserControl lblExpiryDateHdr;
        protected global::System.Web.UI.WebControls.Label lblExpiryDate;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trRecommended;
        protected global::System.Web.UI.UserControl lblRecommendedHdr;
        protected global::System.Web.UI.WebControls.Label lblRecommendations;
        protected global::System.Web.UI.WebControls.Label lblLicenceNameHdr;
        protected global::System.Web.UI.WebControls.Label lblLicenceDetailHdr;
        protected global::System.Web.UI.WebControls.Repeater rptLicenceTypes;
        protected global::System.Web.UI.UserControl lblPortalStatusHdr;
        protected global::System.Web.UI.WebControls.Repeater rptPortals;
        protected global::System.Web.UI.WebControls.HyperLink hlFaqLink;
        protected global::System.Web.UI.WebControls.HyperLink hlReturn;
        protected global::System.Web.UI.WebControls.HyperLink hlUpload;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl licenceLink;
    }
}
