/*
 * Applies one change to several archives at once: a chosen category and a set of property flags
 * are written onto each archive whose id appears in the comma-separated ArcIdList and that the
 * controller can find. The host sets the id list, the selected category id and the property list
 * before the control loads. On the first request OnLoad fills the category drop-down and the
 * property check boxes and preselects them from those values. Clicking the operate button loads
 * each archive, changes only the fields whose chosen value differs, saves it, then redirects back
 * to the current URL with the category id added.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using ContentRendering;

using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Web.UI.WebControls;

using DotNetNuke.Entities.Portals;
using DotNetNuke.Services.Localization;

namespace GalvaRio.ContentManager.Controls
{
    public partial class BatchOperation : UserControl, IDnnRibbonBarTool
    {
        /// <summary>
        /// Category to preselect in the drop-down and to add to the redirect URL; it is added only
        /// when it is above zero.
        /// </summary>
        private int _id;
        /// <summary>
        /// Comma-separated property values such as ",top,hot,", which OnLoad trims of outer commas,
        /// splits and uses to tick the matching boxes; values other than the four known ones are
        /// ignored.
        /// </summary>
        private string _parentType = "";
        /// <summary>
        /// Archive ids read by the operate click; empty segments, as in "1,,2" or a trailing comma,
        /// are skipped.
        /// </summary>
        private string _arcIdList = "";

        private string LocalResourceFile
        {
            get
            {
                // The base type name is used because at run time GetType() returns the generated
                // class of the .ascx, which derives from this code-behind class.
                return string.Format(LocalResourceFormat, ControlPath, Localization.LocalResourceDirectory, this.GetType().BaseType.Name);
            }
        }

        internal string GetSharedResourcePath()
        {
            // Shared resource file that supplies the captions of the four property check boxes.
            return this.MyFileRoot + Localization.LocalResourceDirectory + "/" + Localization.LocalSharedResourceFile;
        }

        internal void SetSelectedCategoryId(int value)
        {
            _id = System.Convert.ToInt32(value);
        }

        internal int GetSelectedCategoryId()
        {
            return _id;
        }

        internal void SetPropertyList(string value)
        {
            _parentType = value.ToString();
        }

        internal string GetPropertyList()
        {
            return _parentType;
        }

        public string ArcIdList
        {
            get
            {
                return _arcIdList;
            }
            set
            {
                _arcIdList = value.ToString();
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            lblCommomSearch.Text = Localization.GetString("lblCommomSearch", this.LocalResourceFile);
            lblParentType.Text = Localization.GetString("lblParentType", this.LocalResourceFile);
            cmdOperate.Text = Localization.GetString("cmdOperate", this.LocalResourceFile);
            // Wired on every request, postbacks included, so the click event finds its handler.
            cmdOperate.Click += new EventHandler(cmdOperate_click);
        }

        void cmdOperate_click(object sender, EventArgs e)
        {
            string[] ids = _arcIdList.Split(',');

            foreach (string id in ids)
            {
                if (id.Length > 0)
                {
                    ArchiveInfo objArc = new ArchiveInfo();
                    // A null result skips the id. A non-numeric segment makes Convert.ToInt32
                    // throw, which ends the loop before the redirect.
                    objArc = new ArchiveController().GetArchive(PortalSettings.Current.PortalId, System.Convert.ToInt32(id), false, PortalSettings.Current.CultureCode, true);

                    if (objArc != null)
                    {
                        //记录更改
                        bool bAdd = false;
                        string strProperty;
                        // Rebuilt for each archive from the current ticks, in list order: ticking
                        // top and slide gives "[top][slide]".
                        StringBuilder sbProperty = new StringBuilder();
                        foreach (ListItem value in cblProperty.Items)
                        {
                            strProperty = value.Value;
                            if (value.Selected == true)
                            {
                                switch (strProperty)
                                {
                                    case "top":
                                        sbProperty.Append("[top]");
                                        break;
                                    case "hot":
                                        sbProperty.Append("[hot]");
                                        break;
                                    case "rec":
                                        sbProperty.Append("[rec]");
                                        break;
                                    case "slide":
                                        sbProperty.Append("[slide]");
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                        // With no box ticked the property is left as it is, so this step never
                        // clears properties; it is replaced only when the new string differs.
                        if (sbProperty.Length > 0 && objArc.Property != sbProperty.ToString())
                        {
                            objArc.Property = sbProperty.ToString();
                            bAdd = true;
                        }
                        // The placeholder item has an empty value, so choosing it keeps each
                        // archive's own category.
                        if (ddlCategories.SelectedValue != "" && objArc.CategoryId != System.Convert.ToInt32(ddlCategories.SelectedValue))
                        {
                            objArc.CategoryId = System.Convert.ToInt32(ddlCategories.SelectedValue);
                            bAdd = true;
                        }

                        // Saves only when a field changed, passing the portal's version limit.
                        if (bAdd == true)
                        {
                        new ArchiveController().UpdateArchive(objArc, new ArchiveController().GetMaxVersions(objArc.PortalID), false);
                        }
                    }
                }
            }


            // With _id 5, "/page" becomes "/page?CategoryId=5" and "/page?x=1" becomes
            // "/page?x=1&CategoryId=5". A URL already holding "CategoryId=" is kept unchanged,
            // even if it names another id.
            string strURL = Request.RawUrl;
            if (_id > 0)
            {
                if (Request.RawUrl.IndexOf("?") == -1)
                    strURL = Request.RawUrl + "?CategoryId=" + _id.ToString();
                else if (Request.RawUrl.IndexOf("CategoryId=") == -1)
                    strURL = Request.RawUrl + "&CategoryId=" + _id.ToString();
            }

            // The redirect ends this response, and the browser's follow-up GET is not a postback,
            // so OnLoad binds both lists afresh.
            Response.Redirect(strURL);


        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // On postback the lists are not rebuilt; their items and ticks come from the controls'
            // restored state.
            if (IsPostBack == false)
            {
                BindCategories();

                //更改 属性
                cblProperty.Items.Clear();

                cblProperty.Items.Add(new ListItem(Localization.GetString("top", GetSharedResourcePath()), "top"));
                cblProperty.Items.Add(new ListItem(Localization.GetString("hot", GetSharedResourcePath()), "hot"));
                cblProperty.Items.Add(new ListItem(Localization.GetString("rec", GetSharedResourcePath()), "rec"));
                cblProperty.Items.Add(new ListItem(Localization.GetString("slide", GetSharedResourcePath()), "slide"));

                if (_parentType.Length > 0)
                {
                    string strParentType = _parentType.Trim(',');
                    string[] strParentTypes = strParentType.Split(',');

                    foreach (string s in strParentTypes)
                    {
                        switch (s)
                        {
                            case "top":
                                cblProperty.Items.FindByValue("top").Selected = true;
                                break;
                            case "hot":
                                cblProperty.Items.FindByValue("hot").Selected = true;
                                break;
                            case "rec":
                                cblProperty.Items.FindByValue("rec").Selected = true;
                                break;
                            case "slide":
                                cblProperty.Items.FindByValue("slide").Selected = true;
                                break;

                            default:
                                break;
                        }
                    }
                }
            }

            //设置: the list stands on the category shown until another category is chosen
            if (IsPostBack == false || ddlCategories.SelectedValue == (string)ViewState["ShownCategoryId"])
            {
                // Runs on first load, or when the posted choice still equals the value this
                // control last set. The selection is then reset to the stored id, or to the
                // placeholder if that id is not in the list. Storing the shown value lets a later
                // postback tell a new user choice from the control's own selection.
                ListItem shown = ddlCategories.Items.FindByValue(GetSelectedCategoryId().ToString());
                ddlCategories.SelectedValue = shown == null ? "" : shown.Value;
                ViewState["ShownCategoryId"] = ddlCategories.SelectedValue;
            }
        }

        private void BindCategories()
        {

            //所有可用栏目
            ArrayList objCategory = CategoryAccess.GetCategoryListItems(PortalSettings.Current.PortalId, PortalSettings.Current.UserId, "", true);

            ddlCategories.DataSource = objCategory;
            ddlCategories.DataBind();
            // Placeholder with an empty value, appended after the bound categories so it is the
            // last item.
            ddlCategories.Items.Add(new ListItem("——" + Localization.GetString("DefaultOption", this.LocalResourceFile) + "——", ""));

            ddlCategories.SelectedValue = "";
        }

        public override bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;
            }
        }

        /// <summary>
        /// Required by IDnnRibbonBarTool; the setter discards its value.
        /// </summary>
        public string ToolName
        {
            get
            {
                return "";
            }
            set
            {
            }
        }
    }
}
