/*
 * Builds and saves an ordered list of list entries for a DotNetNuke module's settings page. Each
 * entry holds a name, item count, sort order, flags, category, target window, template and date
 * format, and the page also edits a block of user CSS. Between postbacks the working list lives
 * only in the TabSettings hidden field, as the entries' ToJsonString forms joined by '|'. Each
 * add, edit, remove or move reads that string back with ParseTabs, changes the list, renumbers it
 * in BindTabs and writes it back. UpdateSettings then saves the string through the cached module
 * settings and writes the CSS text into additional.css.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using GalvaRio.ContentManager.Components.Settings;

using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Framework;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.Localization;
using DotNetNuke.Security;

using ModuleSettingsCache;

using Telerik.Web.UI;

namespace GalvaRio.ContentManager
{
	/// <summary>
	/// Settings control for the list entries; it overrides LoadSettings and UpdateSettings from its
	/// base class and handles the grid and form events itself.
	/// </summary>
	public class SpecialListSettings : ContentManagerSettingsBase
	{
		/// <summary>
		/// Cached settings object for this tab module, fetched again by each handler that needs it.
		/// OnLoad reads its Tabs on the first request, so it must already be assigned by then,
		/// which LoadSettings does.
		/// </summary>
		private TabModuleSettingsCache mTabSettings;
		private PortalSecurity Security = new PortalSecurity();

		/// <summary>
		/// Holds the unsaved working list in OrderIndex order, joined by '|'; it is the only place
		/// edits survive a postback before UpdateSettings runs.
		/// </summary>
		protected HiddenField TabSettings;
		protected UserControl lblTabList;
		/// <summary>
		/// Empty while a new entry is being added; otherwise holds the 1-based OrderIndex of the
		/// entry loaded into the form for editing.
		/// </summary>
		protected HiddenField EditedOrderIndex;
		protected DotNetNuke.Web.UI.WebControls.DnnGrid tabsGrid;
		protected UserControl lblTabName;
		protected TextBox txtTabName;
		protected RequiredFieldValidator rfvTabName;
		protected LinkButton btnAddTab;
		protected UserControl lblListCount;
		protected TextBox txtListCount;
		protected RequiredFieldValidator rfvListCount;
		protected UserControl lblOrder;
		protected DropDownList ddlFrontOrderField;
		protected DropDownList ddlFrontOrderMethod;
		protected UserControl lblFlag;
		protected CheckBoxList cblProperty;
		protected UserControl lblSelectCategory;
		protected DropDownList ddlType;
		protected UserControl lblNewWindow;
		protected CheckBox chkNewWindow;
		protected UserControl lblTemplateDirectory;
		protected DropDownList ddlTemplateDirectory;
		protected UserControl lblTemplate;
		protected DropDownList ddlTemplate;
		protected RequiredFieldValidator rfvTemplate;
		protected UserControl lblTimeZone;
		protected DropDownList cboTimeZone;
		protected UserControl lblCulture;
		protected DropDownList cboCulture;
		protected UserControl lblDateFormat;
		protected DropDownList cboDateFormat;
		protected UserControl lblTemplateStyle;
		protected TextBox txtStyleSheet;

		#region Base Class Methods
		/// <summary>
		/// Wires the event handlers and fills the fixed choices. The order values are later joined
		/// with a space, so "publishdate" and "DESC" give the Order "publishdate DESC"; the
		/// property values are joined by commas into Flag.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			tabsGrid.Style.Add("width", "100%");
			tabsGrid.Style.Add("overflow-x", "scroll");

			cboTimeZone.SelectedIndexChanged += cboTimeZone_SelectedIndexChanged;
			cboCulture.SelectedIndexChanged += cboCulture_SelectedIndexChanged;
			ddlTemplateDirectory.SelectedIndexChanged += ddlTemplateDirectory_SelectedIndexChanged;
			tabsGrid.ItemCommand += tabsGrid_ItemCommand;
			btnAddTab.Click += btnAddTab_Click;

			btnAddTab.Text = Localization.GetString("AddTab", LocalResourceFile);

			ddlFrontOrderField.Items.Add(new System.Web.UI.WebControls.ListItem(Localization.GetString("OrderByAuthor", LocalResourceFilePath()), "author"));
			ddlFrontOrderField.Items.Add(new System.Web.UI.WebControls.ListItem(Localization.GetString("OrderByPublishDate", LocalResourceFilePath()), "publishdate"));
			ddlFrontOrderMethod.Items.Add(new System.Web.UI.WebControls.ListItem(Localization.GetString("Ascending", LocalResourceFilePath()), "ASC"));
			ddlFrontOrderMethod.Items.Add(new System.Web.UI.WebControls.ListItem(Localization.GetString("Descending", LocalResourceFilePath()), "DESC"));

			cblProperty.Items.Clear();
			cblProperty.Items.Add(new System.Web.UI.WebControls.ListItem(Localization.GetString("Hot", LocalResourceFilePath()), "hot"));
			cblProperty.Items.Add(new System.Web.UI.WebControls.ListItem(Localization.GetString("New", LocalResourceFilePath()), "new"));
			cblProperty.Items.Add(new System.Web.UI.WebControls.ListItem(Localization.GetString("Recommend", LocalResourceFilePath()), "recommend"));
			cblProperty.Items.Add(new System.Web.UI.WebControls.ListItem(Localization.GetString("CanBeDownload", LocalResourceFilePath()), "canBeDownload"));
			cblProperty.Items.Add(new System.Web.UI.WebControls.ListItem(Localization.GetString("Scroll", LocalResourceFilePath()), "scroll"));

		}

		#region event handlers

		/// <summary>
		/// Turns the form into an entry and merges it into the hidden list. In update mode it
		/// replaces the entry with the edited OrderIndex; otherwise it appends, so with three
		/// entries the new one gets OrderIndex 4. It then rewrites the hidden field, rebinds the
		/// grid and resets the form.
		/// </summary>
		private void btnAddTab_Click(object sender, EventArgs e)
		{
			List<TabSettingsInfo> tabSetting;
			TabSettingsInfo temptabSettingInfo = null;
			int modifyIndex = 0;
			string returnString = string.Empty;
			TabSettingsInfo tabSettingInfo = GetTabSettingInfo(out returnString);
			// GetTabSettingInfo reports failure through the message and may return null, so stop
			// before the entry is used.
			if (returnString.Length > 0)
			{
				ShowErrorMessage(returnString);
				return;
			}

			mTabSettings = TabModuleSettingsCache.GetCachedSettings(PortalId, TabId, TabModuleId);
			tabSetting = mTabSettings.ParseTabs(TabSettings.Value);

			// A non-empty, parseable index means the form holds an edited entry rather than a new
			// one.
			if (EditedOrderIndex.Value.Length > 0 && int.TryParse(EditedOrderIndex.Value, out modifyIndex))
			{
				foreach (TabSettingsInfo info in tabSetting)
				{
					if (info.OrderIndex == modifyIndex)
					{
						temptabSettingInfo = info;
						break;
					}
				}
				// When editing entry 2, it is removed and the new entry is inserted at list
				// position 1 with OrderIndex 2. This relies on the parsed list being in OrderIndex
				// order, which GetTabSettingListAsString keeps. If no entry matches, the form
				// values are dropped, but update mode is still reset.
				if (temptabSettingInfo != null)
				{
					tabSetting.Remove(temptabSettingInfo);
					tabSettingInfo.OrderIndex = modifyIndex;
					tabSetting.Insert(modifyIndex - 1, tabSettingInfo);

				}

				//Reset the Add Button
				btnAddTab.Text = Localization.GetString("AddTab", LocalResourceFile);
				EditedOrderIndex.Value = "";
			}
			else
			{
				// Count + 1 puts the new entry last; BindTabs renumbers everything anyway.
				tabSettingInfo.OrderIndex = tabSetting.Count + 1;
				tabSetting.Add(tabSettingInfo);
			}
			TabSettings.Value = GetTabSettingListAsString(tabSetting);
			BindTabs(tabSetting);
			ClearSubmitPart();
		}

		/// <summary>
		/// Reads the form into a new entry and sets returnString to a localized message on the
		/// first failed check. A name that is empty after trimming and removing markup and script
		/// fails, as does a count that is empty or not an int. Any int passes, including zero and
		/// negative numbers.
		/// </summary>
		private TabSettingsInfo GetTabSettingInfo(out string returnString)
		{
			int listCount;
			returnString = "";
			TabSettingsInfo tabSettingInfo = new TabSettingsInfo();

			if (string.IsNullOrEmpty(Security.InputFilter(txtTabName.Text.Trim(), PortalSecurity.FilterFlag.NoMarkup | PortalSecurity.FilterFlag.NoScripting)))
			{
				rfvTabName.IsValid = false;
				returnString = string.Format(Localization.GetString("NoName", LocalResourceFilePath()), Localization.GetString("TabNames", LocalResourceFile));
				return null;
			}

			tabSettingInfo.TabName = txtTabName.Text;
			listCount = 0;

			if (string.IsNullOrEmpty(txtListCount.Text.Trim()))
			{
				rfvListCount.IsValid = false;
				returnString = string.Format(Localization.GetString("NoName", LocalResourceFilePath()), Localization.GetString("ListCount", LocalResourceFile));
				return null;
			}

			if (!int.TryParse(txtListCount.Text.Trim(), out listCount))
			{
				rfvListCount.IsValid = false;
				returnString = string.Format(Localization.GetString("NoName", LocalResourceFilePath()), Localization.GetString("ListCount", LocalResourceFile));
				return null;
			}
			tabSettingInfo.ListCount = listCount;
			// For example, author ascending gives "author ASC".
			tabSettingInfo.Order = ddlFrontOrderField.SelectedValue + " " + ddlFrontOrderMethod.SelectedValue;

			string flag = "";
			// Joins every checked value with commas; checking Hot and Scroll gives "hot,scroll"
			// once the trailing comma is trimmed.
			if (cblProperty.SelectedValue != null && cblProperty.SelectedValue != "")
			{
				foreach (ListItem checkBoxItem in cblProperty.Items)
				{
					if (checkBoxItem.Selected == true)
					{
						flag = flag + checkBoxItem.Value + ",";
					}
				}
			}
			flag = flag.TrimEnd(new char[] {','});
			tabSettingInfo.Flag = flag;
			tabSettingInfo.CategoryId = ddlType.SelectedValue;
			tabSettingInfo.NewWindow = chkNewWindow.Checked ? "new" : "current";
			tabSettingInfo.TemplateDirectory = ddlTemplateDirectory.SelectedValue;
			// A missing template sets the message but does not return early; the caller still
			// rejects the entry because the message is non-empty.
			if (string.IsNullOrEmpty(ddlTemplate.SelectedValue.Trim()))
			{
				rfvTemplate.IsValid = false;
				returnString = string.Format(Localization.GetString("NoValue", LocalResourceFilePath()), Localization.GetString("Template", LocalResourceFile));
			}
			tabSettingInfo.TemplateFileName = ddlTemplate.SelectedValue;
			// The date format, time zone offset and culture come from the shared locale controls,
			// so every entry added with the same settings gets the same values.
			if (cboDateFormat.SelectedValue != null)
			{
				tabSettingInfo.DateFormat = cboDateFormat.SelectedValue;
				tabSettingInfo.TimeZone = Convert.ToInt32(cboTimeZone.SelectedValue);
				tabSettingInfo.Culture = cboCulture.SelectedValue;
			}
			return tabSettingInfo;
		}
		#endregion

		#endregion

		#region Protected Methods

		#region Load Methods
		/// <summary>
		/// Runs only on the first request. It fills the time zone and culture lists, and if
		/// CategoryAccess.TryLocalize fails it writes the returned message to the response and
		/// stops. Otherwise it seeds the locale controls from the first entry, or from the
		/// module-level cache when that entry has no date format.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);


			if (!Page.IsPostBack)
			{
				Localization.LoadTimeZoneDropDownList(cboTimeZone, ((PageBase)Page).PageCulture.Name, PortalSettings.TimeZoneOffset.ToString());
				Localization.LoadCultureDropDownList(cboCulture, CultureDropDownTypes.NativeName, ((PageBase)Page).PageCulture.Name);
				string message = "";
				if (!CategoryAccess.TryLocalize(HttpContext.Current.Request.Url, ref message, this, LocalResourceFilePath()))
				{
					Response.Write(message);
					return;
				}

				// Only the first entry seeds the shared locale controls; an empty list falls back
				// to a new entry.
				TabSettingsInfo settingInfo = mTabSettings.Tabs.FirstOrDefault() ?? new TabSettingsInfo();
				if (settingInfo.DateFormat == "")
				{
					ModuleSettings.SettingsCache dateSetting = new ModuleSettings.SettingsCache(PortalId, TabId);
					SetFormatValues(dateSetting.GetTimeZoneOffset(), dateSetting.GetTimeFormat(), dateSetting.GetDateFormat());
				}
				else
				{
					SetFormatValues(settingInfo.TimeZone, settingInfo.Culture, settingInfo.DateFormat);
				}
			}
		}
		#endregion

		#region Event Handlers

		/// <summary>
		/// Rebuilds the template list for the chosen folder and selects the empty-valued
		/// placeholder; choosing the folder placeholder empties the template list.
		/// </summary>
		private void ddlTemplateDirectory_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (ddlTemplateDirectory.SelectedValue.Length > 0)
			{
				FillTemplateDropDown(ddlTemplateDirectory.SelectedValue);
				ddlTemplate.SelectedValue = "";
			}
			else
			{
				ddlTemplate.Items.Clear();
			}
		}

		/// <summary>
		/// Lists the file names in the folder's Templates subfolder and adds an empty-valued
		/// placeholder at the end. Folder names from FillThemeListBox keep their leading separator,
		/// and that separator joins them to the path. If the Templates folder is missing, the
		/// template list is left as it was.
		/// </summary>
		private void FillTemplateDropDown(string selectedTemplateFolderName)
		{
			string strTemplateDir = Server.MapPath("~" + ControlPath + "/" + resourceKey + selectedTemplateFolderName);
			if (Directory.Exists(strTemplateDir + "/Templates"))
			{
				string[] templateArray = Directory.GetFiles(strTemplateDir + "/Templates");
				for (int i = 0; i < templateArray.Length; i++)
				{
					// Keeps only the file name, so "...\Templates\list.html" becomes "list.html".
					templateArray[i] = templateArray[i].Substring(templateArray[i].LastIndexOf(Path.DirectorySeparatorChar) + 1);
				}

				ddlTemplate.DataSource = templateArray;
				ddlTemplate.DataBind();
				ddlTemplate.Items.Add(new System.Web.UI.WebControls.ListItem("<" + Localization.GetString("SelectTemplate", LocalResourceFile) + ">", ""));
			}
		}
		#endregion

		#region Settings Method

		/// <summary>
		/// On the first request it loads the cached settings, fills the category and folder lists,
		/// copies the serialized list into the hidden field and binds the grid. It then shows the
		/// text between the user CSS markers in additional.css. Errors are passed to the module
		/// load exception handler instead of being thrown.
		/// </summary>
		public override void LoadSettings()
		{
			try
			{
				if (Page.IsPostBack == false)
				{
					mTabSettings = TabModuleSettingsCache.GetCachedSettings(PortalId, TabId, TabModuleId);
					BindSearchCategory();
					TabSettings.Value = mTabSettings.SerializedTabs;

					TabSettingsInfo settingInfo = mTabSettings.Tabs.FirstOrDefault();
					FillThemeListBox();

					// Selects the folder placeholder added last by FillThemeListBox.
					ddlTemplateDirectory.SelectedValue = "";


					BindTabs(mTabSettings.Tabs);

					if (File.Exists(Server.MapPath(ControlPath + "/TemplateEditor/" + "additional.css")))
					{
						using (StreamReader oReader = File.OpenText(Server.MapPath(ControlPath + "/TemplateEditor/" + "additional.css")))
						{
							string sCss = oReader.ReadToEnd();
							txtStyleSheet.Text = CategoryAccess.ExtractBetween(sCss, "/*Start User's CSS*/", "/* End of Users's CSS */");
						}
					}
				}
			}
			catch (Exception exc)
			{
				//Module failed to load
				Exceptions.ProcessModuleLoadException(this, exc);
			}
		}

		/// <summary>
		/// Clear all the Control(s) value as the default value
		/// </summary>
		private void ClearSubmitPart()
		{
			// Resets the entry form to its defaults after an add or update: a count of 20,
			// category "0", and a template list that holds only the placeholder.
			txtTabName.Text = "";
			txtListCount.Text = "20";
			cblProperty.SelectedValue = null;
			ddlType.SelectedValue = "0";
			chkNewWindow.Checked = false;
			ddlTemplateDirectory.SelectedValue = "";
			ddlTemplate.Items.Clear();
			ddlTemplate.Items.Add(new ListItem("<" + Localization.GetString("SelectDirectoryFirst", LocalResourceFile) + ">", ""));
			ddlTemplate.SelectedValue = "";
		}

		/// <summary>
		/// Bind the tabsetting info to the Control(s)
		/// </summary>
		/// <param name="tabSettingInfo">The tabsetting info object</param>
		private void BindFromSettingInfo(TabSettingsInfo tabSettingInfo)
		{
			// Copies a stored entry into the form for editing. The template folder and file are
			// restored only when both are set, and the template list is rebuilt before the file is
			// selected so that the item exists.
			txtTabName.Text = tabSettingInfo.TabName;
			txtListCount.Text = tabSettingInfo.ListCount.ToString();
			ddlFrontOrderField.SelectedValue = tabSettingInfo.OrderField;
			ddlFrontOrderMethod.SelectedValue = tabSettingInfo.OrderMethod;
			string flag = tabSettingInfo.Flag;
			string[] flagPart = flag.Split(new char[] {','});
			foreach (string part in flagPart)
			{
				if (part.Length > 0)
				{
					cblProperty.Items.FindByValue(part).Selected = true;
				}
			}
			ddlType.SelectedValue = tabSettingInfo.CategoryId;
			if (tabSettingInfo.NewWindow == "new")
			{
				chkNewWindow.Checked = true;
			}
			else
			{
				chkNewWindow.Checked = false;
			}

			if (!string.IsNullOrEmpty(tabSettingInfo.TemplateFileName) && !string.IsNullOrEmpty(tabSettingInfo.TemplateDirectory))
			{
				ddlTemplateDirectory.SelectedValue = tabSettingInfo.TemplateDirectory;
				FillTemplateDropDown(tabSettingInfo.TemplateDirectory);
				ddlTemplate.SelectedValue = tabSettingInfo.TemplateFileName;
			}
		}

		/// <summary>
		/// The tabsettinginfo list to the grid setup
		/// </summary>
		/// <param name="siteInfo">IList[TabSettingInfo] object</param>
		private void BindTabs(List<TabSettingsInfo> siteInfo)
		{
			// Sorts the entries by OrderIndex and renumbers them 1..n, so indexes 1, 3, 4 left
			// after a removal become 1, 2, 3. Renumbering changes the caller's objects too. It
			// then rewrites the hidden field, binds the grid and hides the up arrow on the first
			// row and the down arrow on the last. A null or empty list leaves both the field and
			// the grid as they were.
			if (siteInfo != null && siteInfo.Count > 0)
			{
				List<TabSettingsInfo> result = siteInfo.OrderBy<TabSettingsInfo, int>(e => e.OrderIndex).ToList();
				int i = 1;
				result = siteInfo.OrderBy<TabSettingsInfo, int>(e => e.OrderIndex).ToList();

				foreach (TabSettingsInfo tempInfo in result)
				{
					tempInfo.OrderIndex = i;
					i++;

				}
				TabSettings.Value = GetTabSettingListAsString(result);
				tabsGrid.DataSource = result;
				tabsGrid.DataBind();
				tabsGrid.Items[0].FindControl("imgUp").Visible = false;
				tabsGrid.Items[result.Count - 1].FindControl("imgDown").Visible = false;
			}
		}


		/// <summary>
		/// Read the specail list's setting from the TabSetting and modify it to String
		/// </summary>
		/// <param name="myTabSettings">List[TabSettingInfo] The TabSetting read from the database</param>
		private string GetTabSettingListAsString(List<TabSettingsInfo> myTabSettings)
		{
			// Serializes the entries in OrderIndex order joined by '|', for example "A|B|C"; an
			// empty list gives an empty string.
			string tabSettingObjectArray = "";
			foreach (TabSettingsInfo setting in myTabSettings.OrderBy(p => p.OrderIndex))
			{
				if (tabSettingObjectArray.Length > 0)
				{
					tabSettingObjectArray += "|";
				}
				tabSettingObjectArray += setting.ToJsonString();
			}
			return tabSettingObjectArray;
		}

		/// <summary>
		/// Handles grid row commands, with the row's OrderIndex as the argument. It reparses the
		/// hidden list, applies the command and rebinds, which also renumbers the list.
		/// </summary>
		private void tabsGrid_ItemCommand(object source, GridCommandEventArgs e)
		{
			mTabSettings = TabModuleSettingsCache.GetCachedSettings(PortalId, TabId, TabModuleId);
			List<TabSettingsInfo> mySettings = mTabSettings.ParseTabs(TabSettings.Value);
			switch (e.CommandName)
			{
				// This command removes the entry with that index; BindTabs then closes the gap in
				// the numbering.
				case "AddRow":
					foreach (TabSettingsInfo settingInfo in mySettings)
					{
						if (settingInfo.OrderIndex == Convert.ToInt32(e.CommandArgument))
						{
							mySettings.Remove(settingInfo);
							break;
						}
					}
					BindTabs(mySettings);
					break;
				// Loads the entry into the form and records its index, so the next button click
				// updates it instead of appending.
				case "Edit":
					foreach (TabSettingsInfo tempInfo in mySettings.OrderBy(p => p.OrderIndex))
					{
						if (tempInfo.OrderIndex == Convert.ToInt32(e.CommandArgument))
						{
							BindFromSettingInfo(tempInfo);
							EditedOrderIndex.Value = tempInfo.OrderIndex.ToString();
							btnAddTab.Text = Localization.GetString("UpdateTab", LocalResourceFile);
							break;
						}
					}
					BindTabs(mySettings);
					break;
				// Walks the list in stored order while keeping the entry before the target, then
				// swaps their indexes: moving entry 3 up makes it 2 and the old 2 becomes 3. The
				// first entry returns without rebinding.
				case "Up":
					TabSettingsInfo highSetting = mySettings[0];
					foreach (TabSettingsInfo setting in mySettings)
					{
						if (setting.OrderIndex == Convert.ToInt32(e.CommandArgument))
						{
							if (setting.OrderIndex == 1)
							{
								return;
							}
							setting.OrderIndex -= 1;
							highSetting.OrderIndex += 1;
							break;
						}

						highSetting = setting;
					}
					BindTabs(mySettings);
					break;
				// Mirrors the move up by walking in descending order, so lowSetting is the entry
				// after the target; the last entry, whose index equals the count, returns
				// unchanged.
				case "Down":
					TabSettingsInfo lowSetting = mySettings[mySettings.Count - 1];
					foreach (TabSettingsInfo setting in mySettings.OrderByDescending(p => p.OrderIndex))
					{
						if (setting.OrderIndex == Convert.ToInt32(e.CommandArgument))
						{
							if (setting.OrderIndex == mySettings.Count)
							{
								return;
							}
							setting.OrderIndex += 1;
							lowSetting.OrderIndex -= 1;
							break;
						}

						lowSetting = setting;
					}
					BindTabs(mySettings);
					break;
				default:
					BindTabs(mySettings);
					break;
			}
		}
		#endregion

		#region Private Functions
		/// <summary>
		/// Lists the template folders under the control's template root, followed by an
		/// empty-valued placeholder. Each name keeps its leading separator, such as "\Blue", which
		/// FillTemplateDropDown depends on.
		/// </summary>
		private void FillThemeListBox()
		{
			string strTemplateDir = Server.MapPath("~" + ControlPath + "/" + resourceKey);

			var directoryArray = Directory.GetDirectories(strTemplateDir);

			for (int i = 0; i < directoryArray.Length; i++)
			{
				directoryArray[i] = directoryArray[i].Substring(directoryArray[i].LastIndexOf(Path.DirectorySeparatorChar));
			}

			ddlTemplateDirectory.DataSource = directoryArray;
			ddlTemplateDirectory.DataBind();
			ddlTemplateDirectory.Items.Add(new System.Web.UI.WebControls.ListItem("<" + Localization.GetString("SelectFolder", LocalResourceFile) + ">", ""));
		}

		/// <summary>
		/// Binds the categories and then inserts two fixed choices at the top; because of the
		/// insert order, "-1" comes first and "0" second.
		/// </summary>
		private void BindSearchCategory()
		{
			ArrayList categories = CategoryAccess.GetCategoryListItems(PortalId, UserId, "", true);
			ddlType.DataSource = categories;
			ddlType.DataBind();
			ddlType.Items.Insert(0, new System.Web.UI.WebControls.ListItem(Localization.GetString("Tabs", LocalResourceFile), "0"));
			ddlType.Items.Insert(0, new System.Web.UI.WebControls.ListItem(Localization.GetString("AllModules", LocalResourceFile), "-1"));
		}


		#endregion

		#region Update Method

		/// <summary>
		/// Modify the style-info to the css 
		/// </summary>
		public override void UpdateSettings()
		{
			// Saves the hidden list string through the cached settings, then rewrites
			// additional.css. The text between the user CSS markers is replaced with the trimmed
			// text box, or, when that block is empty, the text is inserted right after the start
			// marker. The file is read fully and closed before it is recreated.
			try
			{
				mTabSettings = TabModuleSettingsCache.GetCachedSettings(PortalId, TabId, TabModuleId);

				mTabSettings.SerializedTabs = TabSettings.Value;
				mTabSettings.UpdateSettings();

				string customCssFilePath = Server.MapPath(ControlPath + "/TemplateEditor/" + "additional.css");
				if (File.Exists(customCssFilePath))
				{
					string sCss = "";
					using (StreamReader oReader = File.OpenText(customCssFilePath))
					{
						sCss = oReader.ReadToEnd();
						string partCss = CategoryAccess.ExtractBetween(sCss, "/*Start User's CSS*/", "/* End of Users's CSS */");
						sCss = string.IsNullOrEmpty(partCss)
							? sCss.Replace("/*Start User's CSS*/", "/*Start User's CSS*/" + txtStyleSheet.Text.Trim())
							: sCss.Replace(partCss, txtStyleSheet.Text.Trim());
					}
					using (StreamWriter oNewFile = File.CreateText(customCssFilePath))
					{
						oNewFile.WriteLine(sCss);
					}
				}
			}
			catch (Exception exc)
			{
				//Module failed to load
				Exceptions.ProcessModuleLoadException(this, exc);
			}
		}

		#endregion

		#region Locale

		/// <summary>
		/// Rebuilds the date format choices for the selected culture and time zone and does nothing
		/// when no culture is selected. Each item shows the current UTC time shifted by the zone
		/// offset in minutes, keeps the pattern itself as its value, and the previous selection is
		/// restored by position.
		/// </summary>
		protected void BindDateFormats()
		{
			if ((cboCulture.SelectedItem != null))
			{
				//get the date in UTC time, because we will be adjusting it for the current timezone selected
				var now = DateTime.UtcNow;
				now = now.AddMinutes(int.Parse(cboTimeZone.SelectedValue));
				var formatInfo = new CultureInfo(cboCulture.SelectedItem.Value, false).DateTimeFormat;
				//save the currently selected item
				var selected = cboDateFormat.SelectedIndex;
				var box = cboDateFormat;
				//clears the existing items
				box.Items.Clear();
				box.Items.Add(new ListItem(now.ToString(formatInfo.ShortDatePattern + " " + formatInfo.ShortTimePattern, formatInfo), formatInfo.ShortDatePattern + " " + formatInfo.ShortTimePattern));
				box.Items.Add(new ListItem(now.ToString(formatInfo.ShortDatePattern + " " + formatInfo.ShortTimePattern, formatInfo), formatInfo.ShortDatePattern + " " + formatInfo.ShortTimePattern));
				box.Items.Add(new ListItem(now.ToString(formatInfo.ShortDatePattern + " " + formatInfo.LongTimePattern, formatInfo), formatInfo.ShortDatePattern + " " + formatInfo.LongTimePattern));
				box.Items.Add(new ListItem(now.ToString(formatInfo.LongDatePattern + " " + formatInfo.ShortTimePattern, formatInfo), formatInfo.LongDatePattern + " " + formatInfo.ShortTimePattern));
				box.Items.Add(new ListItem(now.ToString(formatInfo.LongDatePattern + " " + formatInfo.LongTimePattern, formatInfo), formatInfo.LongDatePattern + " " + formatInfo.LongTimePattern));
				box.Items.Add(new ListItem(now.ToString(formatInfo.ShortDatePattern + " " + formatInfo.ShortTimePattern, formatInfo), formatInfo.ShortDatePattern + " " + formatInfo.ShortTimePattern));
				box.Items.Add(new ListItem(now.ToString(formatInfo.ShortDatePattern + " " + formatInfo.LongTimePattern, formatInfo), formatInfo.ShortDatePattern + " " + formatInfo.LongTimePattern));
				box.Items.Add(new ListItem(now.ToString(formatInfo.LongDatePattern + " " + formatInfo.ShortTimePattern, formatInfo), formatInfo.LongDatePattern + " " + formatInfo.ShortTimePattern));
				box.Items.Add(new ListItem(now.ToString(formatInfo.LongDatePattern + " " + formatInfo.LongTimePattern, formatInfo), formatInfo.LongDatePattern + " " + formatInfo.LongTimePattern));
				box.Items.Add(new ListItem(now.ToString(formatInfo.FullDateTimePattern, formatInfo), formatInfo.FullDateTimePattern));
				//reselect the previously selected item
				box.SelectedIndex = selected;
			}
		}

		private void cboTimeZone_SelectedIndexChanged(object sender, EventArgs e)
		{
			BindDateFormats();
		}

		private void cboCulture_SelectedIndexChanged(object sender, EventArgs e)
		{
			BindDateFormats();
		}

		/// <summary>
		/// Selects the culture and time zone only when they are in the lists, then rebuilds the
		/// formats, then selects the format. This order matters because the format list depends on
		/// the first two choices and is replaced on every rebuild.
		/// </summary>
		private void SetFormatValues(int timeZoneOffset, string locale, string dateFormat)
		{
			if (cboCulture.Items.FindByValue(locale) != null)
			{
				cboCulture.SelectedValue = locale;
			}

			if (cboTimeZone.Items.FindByValue(timeZoneOffset.ToString()) != null)
				cboTimeZone.SelectedValue = timeZoneOffset.ToString();

			//raise the databinding so it selects the appropriate formats
			BindDateFormats();

			if (cboDateFormat.Items.FindByValue(dateFormat) != null)
				cboDateFormat.SelectedValue = dateFormat;
		}

		#endregion
		/// <summary>
		/// Used to call the resource from aspx for ajax prompt
		/// </summary>
		/// <param name="resourceKey">Resource key</param>
		public string GetConfirmString(string resourceKey)
		{
			// Looks up a localized string from this control's resource file for prompts in the
			// markup.
			return Localization.GetString(resourceKey, LocalResourceFile);
		}

		#endregion

	}
}
