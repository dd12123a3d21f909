/*
 * Renders a DotNetNuke module that shows categories as a tree of nested DataLists. OnLoad works
 * out the page's category from the category parameter or from an article's category, and reads a
 * separately selected category id. It then binds the visible top-level categories, and nothing is
 * bound on postback. Each bound item gets its links, optional RSS link and icon from
 * DataListItemDataBound. Items on the path to the shown or selected category bind their children
 * into an inner DataList handled by ChildItemDataBound, which goes one level deeper through
 * FillRows. The handlers read the ids, m_displayedCate and strMessage, which OnLoad sets before
 * binding.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using TemplateRendering;
using ContentRendering;
using CategoryData;
using DotNetNuke.Common;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Security;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.Localization;

namespace GalvaRio.ContentManager
{
	public class CategoryList : ContentManagerModuleBase, DotNetNuke.Entities.Modules.IActionable
	{
		/// <summary>
		/// Category shown by the page. It is -1 when no parameter names one, and 0 when a parameter
		/// fails to parse.
		/// </summary>
		private int m_pageCateID;
		private int m_selectedCateId;
		/// <summary>
		/// Starts as the Root placeholder with id -1 from OnInit. It is replaced only when
		/// m_pageCateID is positive and the request is not a postback.
		/// </summary>
		private CategoryInfo m_displayedCate;
		private CategoryController m_adminBll;
		private DataList lstChild;
		/// <summary>
		/// Format string for link text: {0} is the HTML-encoded category name and {1} is its child
		/// count.
		/// </summary>
		private string strMessage;
		private Label lblFooter;
		protected DataList lstTypes;

		public CategoryList()
		{
			m_pageCateID = -1;
			m_selectedCateId = -1;
			m_adminBll = new CategoryController();
		}

		public DotNetNuke.Entities.Modules.Actions.ModuleActionCollection ModuleActions
		{
			get { return MyActions; }
		}

		protected override void OnInit(System.EventArgs e)
		{
			base.OnInit(e);
			// create a root category
			m_displayedCate = new CategoryInfo();
			m_displayedCate.CategoryID = -1;
			m_displayedCate.CategoryName = "Root";
		}

		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad(e);
			try
			{
				//pagetitle
				strMessage = DotNetNuke.Services.Localization.Localization.GetString("StrCategoryList", LocalResourceFile);

				#region set current cate id variable
				//get current displayed categoryID from url if possible
				if (Request.Params[PARAM_CATEID] != null)
				{
					// A value that fails to parse leaves 0. That loads no category and later
					// selects the NoCategoriesFound message, not NoCategorySelected.
					int.TryParse(Request.Params[PARAM_CATEID], out m_pageCateID);
				}
				else if (Request.Params[PARAM_ARTICLEID] == null)
				{
					m_pageCateID = -1;
				}
				else
				{
					int artId = -1;
					// The lookup passes whether the user is in the administrator role. If the
					// article is missing or its id fails to parse, m_pageCateID stays -1.
					if (int.TryParse(Request.Params[PARAM_ARTICLEID], out artId))
					{
						//get the archive
						ArchiveInfo art = (new ArchiveController()).GetArchive(PortalId, artId, PortalSecurity.IsInRole(PortalSettings.AdministratorRoleId.ToString()), CultureCode, false);
						if ( art != null)
						{
							m_pageCateID = art.CategoryId;
						}
					}
				}
				#endregion

				m_selectedCateId = -1;

				if ((Request.Params[PARAM_UCCATEID] != null))
				{
					// As above, an id that fails to parse becomes 0, which matches no real
					// category.
					int.TryParse(Request.Params[PARAM_UCCATEID], out m_selectedCateId);
				}

				// On postback the method returns here, so the category lookup and binding below
				// run only on the first request.
				if (Page.IsPostBack)
				{
					return;
				}

				if (m_pageCateID > 0)
				{
					//get the category
					m_displayedCate = m_adminBll.GetCategory(m_pageCateID, PortalId, false, "");
				}

				PortalController.GetActivePortalLanguage(PortalId);

				//list first level
				ArrayList cates = m_adminBll.GetCategories(PortalId, -1);
				// The handler is attached before DataBind so that it runs for every item as it is
				// created.
				this.lstTypes.ItemDataBound += new DataListItemEventHandler(this.DataListItemDataBound);

				// leave out the categories that are not visible
				for (int i = 0; i < cates.Count; i++)
				{
					CategoryInfo cate = (CategoryInfo) cates[i];
					if (!cate.IsVisible)
					{
						cates.Remove(cate);
						// Removing an item shifts the later ones down, so the index steps back to
						// recheck the slot. For example, when index 2 is removed, index 3 moves to
						// 2, i goes back to 1 and the loop increments it to 2 again.
						i--;
					}
				}

				this.lstTypes.DataSource = cates;
				this.lstTypes.DataBind();
				// The footer shows only when no visible category was bound, and the header shows
				// only when at least one was.
				this.lstTypes.ShowFooter = this.lstTypes.Items.Count == 0;
				// if no items are diaplayed display that message
				this.lstTypes.ShowHeader = !this.lstTypes.ShowFooter;

				if (this.lstTypes.ShowFooter)
				{
					try
					{
						// Treats the last child control of the DataList as the footer item. The
						// empty catch means a missing or differently typed label just leaves the
						// footer without text.
						this.lblFooter = (Label) this.lstTypes.Controls[this.lstTypes.Controls.Count - 1].FindControl("lblMessage");
						if (m_pageCateID == -1)
						{
							lblFooter.Text = DotNetNuke.Services.Localization.Localization.GetString("NoCategorySelected", LocalResourceFile);
						}
						else
						{
							lblFooter.Text = DotNetNuke.Services.Localization.Localization.GetString("NoCategoriesFound", LocalResourceFile);
						}
					}
					catch
					{
					}
				}
			}
			catch (Exception exc)
			{
				Exceptions.ProcessModuleLoadException(this, exc);
			}
		}

		private void DataListItemDataBound(object sender, DataListItemEventArgs e)
		{
			var goToCateLink = (HyperLink)e.Item.FindControl("lnkTypeName");
			HyperLink tempLink;
			Image img;
			HyperLink tmpCount;
			img = (Image) e.Item.FindControl("Img1");
			tempLink = (HyperLink) e.Item.FindControl("lnkTypeName");
			tmpCount = (HyperLink) e.Item.FindControl("lblCount");

			// if this is a next / previous buttons
			if (e.Item.DataItem == null)
			{
				if (tempLink != null)
				{
					tempLink.NavigateUrl = Globals.NavigateURL();
				}
				return;
			}

			CategoryInfo item = (CategoryInfo) e.Item.DataItem;

			//fill the info into the relevant controls
			goToCateLink.NavigateUrl = item.PermaLink;
			tempLink.NavigateUrl = item.PermaLink;
			tempLink.Text = string.Format(strMessage, HttpUtility.HtmlEncode(item.CategoryName), item.ChildCategoryCount);

			// Top-level categories get an "rss" link when syndicated. Child categories get an
			// "rssCate" link only when they are also independently syndicated.
			if (item.ParentId == -1)
			{
				//top level category so create syndication link if syndicated
				if (item.Syndicated)
				{
					tmpCount.NavigateUrl = CategoryAccess.NavigateUrl(GetModuleSettings().GetModuleOrder(), "", new string[] { "rss" + item.CategoryID.ToString() });
					tmpCount.Visible = true;
				}
			}
			else if (item.Syndicated && item.SyndicateIndependant)
			{
				//independant syndication
				tmpCount.NavigateUrl = CategoryAccess.NavigateUrl(GetModuleSettings().GetModuleOrder(), "", new string[] { "rssCate" + item.CategoryID.ToString() });
				tmpCount.Visible = true;
			}

			//check if child is shown
			if (item.CategoryID == m_pageCateID || item.CategoryID == m_selectedCateId
				|| (m_displayedCate.CategoryID != -1 && m_displayedCate.CateIDPath.IndexOf(item.CateIDPath) == 0))
			{
				var tr = (TableRow) e.Item.FindControl("tr");
				var td = (TableCell) e.Item.FindControl("td");

				//work out off a separate datalist for it
				lstChild = (DataList) e.Item.FindControl("lstTypes");
				// The child list comes from this item's template, and its handler is attached
				// before binding, as with the top-level list.
				lstChild.ItemDataBound += new DataListItemEventHandler(ChildItemDataBound);
				lstChild.DataSource = m_adminBll.GetCategories(PortalId, item.CategoryID);
				lstChild.DataBind();
				// The row and the minus icon appear only when children were found. The return
				// still skips the plus icon for an expanded item with no children.
				if (lstChild.Items.Count > 0)
				{
					tr.Visible = true;
					td.Controls.Add(lstChild);
					img.ImageUrl = "images/minus.gif";
					lstChild.Visible = true;
				}
				return;
			}

			// Collapsed items that have children get the plus icon.
			if (item.ChildCategoryCount > 0)
			{
				img.ImageUrl = "images/plus.gif";
			}
		}

		private void ChildItemDataBound(object sender, DataListItemEventArgs e)
		{
			var goToCateLink = (HyperLink) e.Item.FindControl("lnkTypeName");
			var tempLink = (HyperLink) e.Item.FindControl("lnkTypeName");
			var tmpCount = (HyperLink) e.Item.FindControl("lblCount");
			var img = (Image) e.Item.FindControl("Img1");
			CategoryInfo item = (CategoryInfo) e.Item.DataItem;

			// No children gives bbox. Children that are not an ancestor of the shown category, or
			// that sit deeper than it, give plus. Everything else gives minus.
			if (item.ChildCategoryCount <= 0)
			{
				img.ImageUrl = "images/bbox.gif";
			}
			else if (m_displayedCate.CateIDPath.IndexOf(item.CateIDPath) != 0 || item.Level > m_displayedCate.Level)
			{
				img.ImageUrl = "images/plus.gif";
			}
			else
			{
				img.ImageUrl = "images/minus.gif";
			}

			if (item.ParentId == -1)
			{
				if (item.Syndicated)
				{
					tmpCount.NavigateUrl = CategoryAccess.NavigateUrl(GetModuleSettings().GetModuleOrder(), "", new string[] { "rss" + item.CategoryID.ToString() });
					tmpCount.Visible = true;
				}
			}
			else if (item.Syndicated && item.SyndicateIndependant)
			{
				tmpCount.NavigateUrl = CategoryAccess.NavigateUrl(GetModuleSettings().GetModuleOrder(), "", new string[] { "rssCate" + item.CategoryID.ToString() });
				tmpCount.Visible = true;
			}

			goToCateLink.NavigateUrl = item.PermaLink;
			tempLink.NavigateUrl = item.PermaLink;

			// This repeats the independent-syndication check. A top-level item with both flags set
			// ends up with the "rssCate" URL instead of the "rss" one set above.
			if (item.Syndicated & item.SyndicateIndependant)
			{
				tmpCount.NavigateUrl = CategoryAccess.NavigateUrl(GetModuleSettings().GetModuleOrder(), "", new string[] { "rssCate" + item.CategoryID.ToString() });
				tmpCount.Visible = true;
			}

			tempLink.Text = string.Format(strMessage, HttpUtility.HtmlEncode(item.CategoryName), item.ChildCategoryCount);

			// Unlike the top-level check, this one has no test that the shown category is real
			// before comparing paths.
			if (item.CategoryID == m_pageCateID || item.CategoryID == m_selectedCateId || m_displayedCate.CateIDPath.IndexOf(item.CateIDPath) == 0)
			{
				var tbl = (Table) e.Item.FindControl("tblChild");
				FillRows(tbl, item);
			}
		}

		/// <summary>
		/// used to create a datalist based on the expanded categoryinfo items
		/// </summary>
		/// <param name="tbl">the table where the hyper link t tis level should be added to</param>
		/// <param name="item">the item containing the category information</param>
		private void FillRows(Table tbl, CategoryInfo item)
		{
			
			var lstChild = new DataList();
			lstChild.Attributes["runat"] = "server";
            // The template is configured from the link format, the item's CategoryPath, the shown
            // category's level plus one as ThresholdValue, and a base URL built from the request
            // scheme, host and application path.
            NestedItemTemplate k = new NestedItemTemplate(ListItemType.Item) { ValueFormat = strMessage, ParentKey = item.CategoryPath, StartLevel = GetCategoryListTabId(item.CategoryID), SelectedId = GetModuleSettings().GetModuleOrder(), PageSize = PortalId, ThresholdValue = m_displayedCate.Level + 1, BaseUrl = Request.Url.Scheme + "://" + Request.Url.Host + Request.ApplicationPath };
            lstChild.ItemTemplate = k;
			lstChild.DataSource = m_adminBll.GetCategories(PortalId, item.CategoryID);
			lstChild.DataBind();

			// Adds one row to tbl: an empty first cell, then a cell spanning two columns that
			// holds the nested list.
			var newRow = new TableRow();
			var lblImage = new TableCell();
			var x = new TableCell();
			x.ColumnSpan = 2;
			x.Controls.Add(lstChild);
			newRow.Cells.Add(lblImage);
			newRow.Cells.Add(x);
			tbl.Rows.Add(newRow);
		}
	}

}
