/*
 * Moves documents between SharePoint-backed categories. The page reads a category id, a source
 * list and a destination list from the query string, and fills a drop-down with categories under
 * the current category's SharePoint root. On Move it copies the listed items to the chosen
 * category and then recycles them from the source library. OnInit must run first, because both
 * OnLoad and the click handler rely on the id it parses.
 */
namespace GalvaRio.ContentManager.Controls
{
    using System;
    using System.Data;
    using System.Collections;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    using System.Text.RegularExpressions;
    using System.Collections.Generic;
    using System.Linq;
    using DotNetNuke.Services.Localization;
    using DotNetNuke.Common;
    using DotNetNuke.UI.UserControls;
    using GalvaRio.ContentManager.Components.Business;

    public class SharePointMove : ContentManagerModuleBase
    {
        public string SharePointSite;
        public string ServerRelativeUrl;

        int intArcID = -1;
        string strSrc = "";
        string strDstLib = "";

        protected HtmlGenericControl divSharepoint;
        protected System.Web.UI.UserControl lblDestinationLocation;
        protected DropDownList ddlLibrary;
        protected LinkButton cmdMove;
        protected HyperLink hlCancel;

        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
        {
            // Later Localization.GetString calls that pass LocalResourceFile, such as the label
            // text in cmdMove_Click, read from this file.
            this.LocalResourceFile = "~/DesktopModules/ContentManager/Controls/App_LocalResources/SharePointMove.ascx.resx";
            base.OnInit(e);
            // 取得参数;

            intArcID = System.Convert.ToInt32(Request.Params["Id"]);
            // The Id above is used as a category id; Convert.ToInt32 gives 0 when it is missing
            // and throws when it is not numeric. Src and Dst stay URL-encoded until the move runs.
            strSrc = Request.Params["Src"];
            strDstLib = Request.Params["Dst"];


            cmdMove.Click += new EventHandler(this.cmdMove_Click);

            // Cancel goes back to the same tab showing the source category, the same place the
            // handler redirects to after a move.
            hlCancel.NavigateUrl = Globals.NavigateURL(
                base.TabId,
                string.Empty,
                new string[] { string.Format("CategoryId={0}", intArcID)});
        }

        void cmdMove_Click(object sender, EventArgs e)
        {
            // 检测是否已选择目标库;
            if (ddlLibrary.SelectedValue.Length == 0)
            {
                // An empty value is the '-All-' entry, which OnLoad selects by default, so the
                // user must pick a real category before anything is moved.
                ShowErrorMessage(string.Format(Localization.GetString("ErrSelectedValue", this.SharedResourceFilePath()), Localization.GetString("DestinationLocation.Text", this.LocalResourceFile)));
                return;
            }

            // Dst is URL-decoded and split on semicolons, and Src on CRLF. For example, Dst
            // "a%3Bb" decodes to "a;b" and yields ["a", "b"]. Empty pieces from trailing
            // separators stay in the arrays.
            string[] strDesArray = Regex.Split(System.Web.HttpUtility.UrlDecode(strDstLib), ";", RegexOptions.IgnoreCase | RegexOptions.Multiline);
            string[] strSrcArray = Regex.Split(System.Web.HttpUtility.UrlDecode(strSrc), "\r\n", RegexOptions.IgnoreCase | RegexOptions.Multiline);

            SharePointController ctrSharePoint = new SharePointController();
            CategoryData.CategoryController c = new CategoryData.CategoryController();
            CategoryInfo oSourceCate = c.GetCategory(intArcID, base.PortalId, false, base.CultureCode);
            // The root categories supply the names passed to CopyDocuments, and the source root
            // also supplies the SPId used when recycling.
            CategoryInfo oSourceDCate = SharePointController.GetRootCategory(oSourceCate);
            
                CategoryInfo oTargetCate = c.GetCategory(Convert.ToInt32(this.ddlLibrary.SelectedValue), base.PortalId, false, base.CultureCode);
            CategoryInfo oTargetDCate = SharePointController.GetRootCategory(oTargetCate);
            

            string spUserName = "";
            string spPassword = "";
            this.GetSPNameAndPassword(ref spUserName, ref spPassword);

            ctrSharePoint.CopyDocuments(
                oSourceCate.SharePointSubSite, oTargetCate.SharePointSubSite,
                oSourceDCate.CategoryName, oTargetDCate.CategoryName,
                oTargetCate.ServerRelativeUrl, strDesArray, strSrcArray,
                spUserName, spPassword);
            // Recycling starts only after CopyDocuments returns, so an exception from the copy
            // leaves the source untouched. Ids from both lists are merged, blank ones are skipped
            // and exact duplicates are dropped.
            foreach (string strID in strDesArray.Concat(strSrcArray).Where(id => id.Trim().Length > 0).Distinct())
            {
                ctrSharePoint.RecycleFileFromDocumentLibrary(oSourceCate.SharePointSubSite, oSourceDCate.SPId, strID.Trim(), spUserName, spPassword);
            }

            // 移动完成之后返回原页面;
            Response.Redirect(
                Globals.NavigateURL(
                    base.TabId,
                    string.Empty,
                    new string[] { string.Format("CategoryId={0}", intArcID)}
                )
            );
        }

		#endregion

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            CategoryInfo currentCate = null;
            List<CategoryInfo> categories = null;
            CategoryInfo rootCategory = null;

            if (!Page.IsPostBack)
            {
                // 当前目录对象;
                currentCate = new CategoryData.CategoryController().GetCategory(intArcID, base.PortalId, false, base.CultureCode);

                // 目录列表;
                categories = CategoryData.CategoryController.GetCategories(base.PortalId, string.Empty);
                
                    // Picks the first category whose SharePoint subsite is non-empty, ends with
                    // its own ServerRelativeUrl and equals the current category's subsite. With no
                    // match, rootCategory stays null and an empty id path is passed below.
                    rootCategory = categories.Where(c => c.SharePointSubSite.Length > 0).Where(c => c.SharePointSubSite.EndsWith(c.ServerRelativeUrl) && c.SharePointSubSite == currentCate.SharePointSubSite).FirstOrDefault();
                

                // 根目录信息;
                SharePointSite = currentCate.SharePointSite;
                // These public fields are filled only on the first load, so on postback they stay
                // null.
                ServerRelativeUrl = currentCate.ServerRelativeUrl;

                // 对象列表;
                ArrayList arr = CategoryAccess.GetCategoryListItems(base.PortalId, base.UserId, rootCategory == null ? "" : rootCategory.CateIDPath, true);

                // 绑定;
                ddlLibrary.DataTextField = "Text";
                ddlLibrary.DataValueField = "Value";
                ddlLibrary.DataSource = arr;
                ddlLibrary.DataBind();
                // DropDownList throws if this id is not among the bound items. This selection is
                // then replaced by the empty entry added next.
                ddlLibrary.SelectedValue = currentCate.CategoryID.ToString();

                ddlLibrary.Items.Add(new System.Web.UI.WebControls.ListItem("-" + Localization.GetString("All.Text", this.LocalResourceFile) + "-", ""));
                ddlLibrary.SelectedValue = string.Empty;
            }
        }
    }
}
