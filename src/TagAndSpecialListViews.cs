/*
 * Renders two module views: a tag cloud or tag-count list, and a set of tabbed archive lists.
 * ViewTags reads a cached per-tab-module display mode in Page_Init, and then, on the first load,
 * adds one anchor per tag to phTags. TabModuleSettings loads that mode from the tab-module
 * settings and caches itself under a key built from the tab module id; UpdateSettings writes the
 * mode back and evicts that cache entry so the next GetForTabModule call rereads it.
 * SpecialListView loops over the configured tabs. For each tab it builds a Flag filter and
 * resolves a category, loads a list template control, and wraps it in a panel; only the first
 * panel is left without the hidden class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.XPath;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections;
using System.Runtime.CompilerServices;

using Telerik.Web.UI;

using Microsoft.ApplicationBlocks.Data;

using DotNetNuke;
using DotNetNuke.Common;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Framework;
using DotNetNuke.Security;
using DotNetNuke.Security.Roles;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.FileSystem;
using DotNetNuke.UI.Utilities;
using DotNetNuke.Web.UI.WebControls;
using DotNetNuke.Services.Localization;

using GalvaRio.ContentManager.Components.Settings;
using GalvaRio.ContentManager.Components.Templates;

namespace GalvaRio.ContentManager
{
	public class ViewTags: ContentManagerModuleBase
	{
		private global::TabSettings.TabModuleSettings m_objModuleTags;
		
		protected System.Web.UI.WebControls.PlaceHolder phTags;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void Page_Init(object sender, EventArgs e)
		{
			ModuleConfiguration.SupportedFeatures = 0;
			
			// Page_Load reads m_objModuleTags, so the settings have to be loaded here in Init,
			// which runs before Load.
			this.m_objModuleTags = global::TabSettings.TabModuleSettings.GetForTabModule(TabModuleId);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ViewTags()
		{
			this.Load += new System.EventHandler(Page_Load);
			this.Init += new System.EventHandler(Page_Init);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void Page_Load(object sender, EventArgs e)
		{
			ArrayList arrArchiveTags;
			HtmlAnchor a;
			
			// Anchors are built only on the initial request, not on postbacks.
			if (!Page.IsPostBack)
			{
				switch(m_objModuleTags.FilterMode)
				{
					// The default label shares the "nju" branch, so any unrecognised mode renders
					// the weighted cloud.
					default:
					case "nju":
						arrArchiveTags = ContentTagHelpers.TagQueries.ComputeTagWeights(PortalId, PortalController.GetActivePortalLanguage(this.PortalId));
						
						foreach (TagInfo t in arrArchiveTags)
						{
							a = new HtmlAnchor();
							
							// Each link carries extra query text; for example, TagId 7 gives
							// "&op=list&TagId=7", and the tag's slug is passed alongside it.
							a.HRef = CategoryAccess.BuildTabUrl(PortalId, GetModuleSettings().GetContainerId(), "", t.Slug, new string[] { "&op=list" + "&TagId=" + t.TagId });
							a.InnerText = t.Tag;
							a.Title = t.Tag;
							// The weight becomes a CSS class, for example weight 3 gives
							// "tag-weight-3", so the visual sizing lives in the stylesheet.
							a.Attributes["class"] = "tag-weight-" + t.Weight;
							
							phTags.Controls.Add(a);
							// The space literal between anchors lets the cloud wrap across lines.
							phTags.Controls.Add(new LiteralControl(" "));
						}
						
						break;
					case "yule":
						arrArchiveTags = ContentTagHelpers.TagQueries.GetCachedTagCounts(PortalId, PortalController.GetActivePortalLanguage(this.PortalId));
						
						foreach (TagInfo t in arrArchiveTags)
						{
							a = new HtmlAnchor();
							
							a.HRef = CategoryAccess.BuildTabUrl(PortalId, GetModuleSettings().GetContainerId(), "", t.Slug, new string[] { "&op=list" + "&TagId=" + t.TagId });
							// The count is shown after the name; for example, tag "news" with Cnt
							// 12 reads "news ( 12 )".
							a.InnerText = t.Tag + " ( " + t.Cnt + " )";
							a.Title = t.Tag;
							
							phTags.Controls.Add(a);
							phTags.Controls.Add(new LiteralControl(", "));
						}
						
						break;
				}
			}
		}
	}
}

namespace TabSettings
{
	internal class TabModuleSettings
	{
		private Hashtable settings;
		
		private int tabModuleId = -1;
		
		/// <summary>
		/// Starts as "nju" and is passed by ref to ReadString, which may replace it with the stored
		/// "displaymode" setting.
		/// </summary>
		private string filterMode = "nju";
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TabModuleSettings(int tabModuleId)
		{
			this.tabModuleId = tabModuleId;
			
			ModuleController m = new ModuleController();
			settings = m.GetTabModuleSettings(this.tabModuleId);
			
			ContentManager.Utilities.SettingsHelper.ReadString(ref settings, "displaymode", ref filterMode);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TabModuleSettings GetForTabModule(int tabModuleId)
		{
			// The key is built from the id, for example 42 gives "tagsetting42". UpdateSettings
			// builds the same key, so the two must stay in step.
			string cacheKeyTag = "tagsetting" + tabModuleId.ToString();
			TabModuleSettings moduleTagsConfig = (TabModuleSettings)DataCache.GetCache(cacheKeyTag);
			if (moduleTagsConfig == null)
			{
				moduleTagsConfig = new TabModuleSettings(tabModuleId);
				DataCache.SetCache(cacheKeyTag, moduleTagsConfig);
			}
			
			return moduleTagsConfig;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void UpdateSettings()
		{
			ModuleController m = new ModuleController();
			m.UpdateTabModuleSetting(tabModuleId, "displaymode", FilterMode);
			
			string cacheKeyTag = "tagsetting" + tabModuleId.ToString();
			// Evicting the entry makes the next GetForTabModule call rebuild the object from the
			// stored settings.
			DataCache.RemoveCache(cacheKeyTag);
		}
		
		public string FilterMode
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return filterMode;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				filterMode = value;
			}
		}
	}
}

namespace GalvaRio.ContentManager
{
	public class SpecialListView: ContentManagerModuleBase
	{
		private global::ModuleSettingsCache.TabModuleSettingsCache m_objModuleSettings = null;
		
		protected System.Web.UI.WebControls.Panel specialListPanel;
		
		protected System.Web.UI.HtmlControls.HtmlGenericControl TabTitle;
		
		protected System.Web.UI.WebControls.Literal LitTabTitle;
		
		protected System.Web.UI.HtmlControls.HtmlGenericControl TabContent;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SpecialListView()
		{
			this.Load += new System.EventHandler(Page_Load);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void Page_Load(object sender, EventArgs e)
		{
			int category_id;
			int archive_id;
			List<ArchiveInfo> ArchiveList;
			
			Panel p;
			
			string filter;
			string flag;
			
			if (!Page.IsPostBack)
			{
				string index;
				
				// Settings are fetched per portal, tab and tab module, and supply the list of tabs
				// to render.
				m_objModuleSettings = global::ModuleSettingsCache.TabModuleSettingsCache.GetCachedSettings(PortalId, TabId, TabModuleId);
				
				// Collects the anchor markup for the tab strip, one anchor per tab.
				index = "";
				
				foreach(TabSettingsInfo ti in m_objModuleSettings.Tabs)
				{
					filter = "";
					flag = ti.Flag;
					
					// Each flag letter among h, c, f, a and p adds an OR clause; for example, flag
					// "hc" yields "Flag like '%h%' or Flag like '%c%' or ".
					if (flag.IndexOf("h") > -1)
					{
						filter += "Flag like '%h%' or ";
					}
					if (flag.IndexOf("c") > -1)
					{
						filter += "Flag like '%c%' or ";
					}
					if (flag.IndexOf("f") > -1)
					{
						filter += "Flag like '%f%' or ";
					}
					if (flag.IndexOf("a") > -1)
					{
						filter += "Flag like '%a%' or ";
					}
					if (flag.IndexOf("p") > -1)
					{
						filter += "Flag like '%p%' or ";
					}
					
					if (filter.Length > 0)
					{
						// Drops the trailing " or " (4 characters) and wraps the rest, giving
						// "(Flag like '%h%' or Flag like '%c%')". An empty or unmatched flag
						// leaves the filter empty.
						filter = filter.Substring(0, filter.Length - 4);
						filter = "(" + filter + ")";
					}
					
					category_id = Convert.ToInt32(ti.CategoryId);
					archive_id = 0;
					ArchiveList = null;
					
					// A category of -2 means it comes from the request: "cid" is tried first, then
					// the category of the archive named by "aid", and otherwise -1.
					if (category_id == -2)
					{
						if (Request.Params["cid"] != null && int.TryParse(Request.Params["cid"], out category_id))
						{
							category_id = Convert.ToInt32(Request.Params["cid"]);
						}
						else if (Request.Params["aid"] != null && int.TryParse(Request.Params["aid"], out archive_id))
						{
							ArchiveInfo archive = new ContentRendering.ArchiveController().GetArchive(PortalId, archive_id, PortalSecurity.IsInRole(PortalSettings.AdministratorRoleId.ToString()), CultureCode, false);
							// If no archive is returned, the category falls back to -1.
							category_id = archive != null ? archive.CategoryId : -1;
						}
						else
						{
							category_id = -1;
						}
					}
					
					if (category_id != -2 && ArchiveList == null)
					{
						// Loads page 1 with up to ListCount archives in the tab's order, limited
						// by the flag filter.
						ArchiveList = (List<ArchiveInfo>)FindArchives(PortalId, category_id, 1, ti.ListCount, ti.Order, filter, false, false, PortalSecurity.IsInRole(PortalSettings.AdministratorRoleId.ToString()), -1, "");
					}
					
					p = new Panel();
					
					SpecialListTemplate pa;
					string flNAME = "";
					
					if (ti.TemplateFileName.Length > 0)
					{
						// Swaps ".ascx" for ".List.ascx"; for example, "Default.ascx" becomes
						// "Default.List.ascx" under the template's Controls folder.
						flNAME = (TemplateBasePath + ti.TemplateDirectory + "/Controls/" + ti.TemplateFileName).Replace(".ascx", ".List.ascx");
					}
					else
					{
						flNAME = BuildListTemplate(category_id);
					}
					
					// The cast throws if the loaded control is not a SpecialListTemplate.
					pa = (SpecialListTemplate)LoadControl(flNAME);
					pa.SetModuleConfiguration(this.ModuleConfiguration);
					// The control ID is the file name without its last extension, for example
					// "Default.List".
					pa.ID = System.IO.Path.GetFileNameWithoutExtension(flNAME);
					// Copies the configuration back from the template.
					this.ModuleConfiguration = pa.ModuleConfiguration;
					
					pa.SetTabSettings(ti);
					
					pa.SetArchiveCount(CategoryData.CategoryController.GetArchiveCount(
								PortalId, category_id, "", false, false,
								PortalSecurity.IsInRole(PortalSettings.AdministratorRoleId.ToString()),
								-1));
					
					pa.SetPageSize(ti.ListCount);
					pa.SetSeparatorInterval(1);
					
					pa.TabId = TabId;
					
					pa.SetMaxItems(category_id);
					
					pa.ArchiveListSource = ArchiveList;
					
					specialListPanel.Controls.Add(pa);
					
					// A control has only one parent, so adding pa to p moves it out of
					// specialListPanel and into p.
					p.Controls.Add(pa);
					
					// Only the first tab's panel stays visible; every later panel gets the
					// hiddentabContent class. Both branches append the same anchor markup.
					if (index.Length != 0)
					{
						index += "<a href='#'>" + ti.TabName + "</a>";
						p.CssClass = "hiddentabContent";
					}
					else
					{
						index += "<a href='#'>" + ti.TabName + "</a>";
					}
					
					TabContent.Controls.Add(p);
				}
				
				// With zero or one tab, the tab strip is hidden instead of filled.
				if (m_objModuleSettings.Tabs.Count <= 1)
				{
					this.TabTitle.Style.Add(HtmlTextWriterStyle.Display, "none");
				}
				else
				{
					LitTabTitle.Text = index;
				}
			}
		}
	}
}
