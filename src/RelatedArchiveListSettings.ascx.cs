/*
 * Edits the display settings of a related archive list module instance: how many items to show,
 * sort field and direction, whether links open a new window, which template file to use, how dates
 * are shown, and a block of template CSS. On the first request, LoadSettings fetches the cached
 * tab-module settings and fills the template directory list and style sheet box. OnLoad then fills
 * the time zone and culture lists and copies the first stored tab's values into the form.
 * UpdateSettings reads the form through GetFormValues, stops on any validation message, saves a
 * single serialized tab and rewrites the marked style block in the schema CSS file. The cached
 * settings object is shared through mTabSettings, which OnLoad expects LoadSettings to have filled
 * earlier in the same request.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Services.Localization;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.Mail;
using DotNetNuke.Security;
using System.Web.UI.HtmlControls;

using GalvaRio.ContentManager.Components.Settings;

namespace GalvaRio.ContentManager
{
    /// <summary>
    /// RelatedArchiveListSettings control class. 
    /// </summary>
    public class RelatedArchiveListSettings : ContentManagerSettingsBase
    {
        // private variables.
        private ModuleSettingsCache.TabModuleSettingsCache mTabSettings;
        /// <summary>
        /// Created with the control and not used by any method shown here.
        /// </summary>
        private PortalSecurity objSecurity = new PortalSecurity();

        // controls.
        protected HiddenField TabSettings;
        /// <summary>
        /// Each lbl* user control pairs with the input that follows it; only the inputs are read or
        /// written by the code below.
        /// </summary>
        protected UserControl lblListCount;
        protected TextBox txtListCount;
        protected RequiredFieldValidator rfvListCount;
        protected UserControl lblOrder;
        protected DropDownList ddlFrontOrderField;
        protected DropDownList ddlFrontOrderMethod;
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

        /// <summary>
        /// Overridden method called when the control is initializing. 
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Changing the time zone or culture rebuilds the date format previews so they match
            // the new selection.
            cboTimeZone.SelectedIndexChanged += ((object sender1, EventArgs e1) => { this.BindDateFormats(); });
            cboCulture.SelectedIndexChanged += ((object sender1, EventArgs e1) => { this.BindDateFormats(); });
            // The template list depends on the chosen directory, so a directory change reloads it.
            ddlTemplateDirectory.SelectedIndexChanged += new EventHandler(this.ddlTemplateDirectory_SelectedIndexChanged);

            // order field
            this.ddlFrontOrderField.Items.Add(new ListItem(Localization.GetString("Title", this.LocalResourceFile), ContentManagerSettings.ORDER_FIELD_NAME));
            // The order lists are filled on every request during Init, so the items exist before
            // posted selections are matched against them; the values, not the localized texts, are
            // what GetFormValues stores.
            this.ddlFrontOrderField.Items.Add(new ListItem(Localization.GetString("SortOrder", this.LocalResourceFile), ContentManagerSettings.ORDER_FIELD_SORTORDER));
            // order method
            this.ddlFrontOrderMethod.Items.Add(new ListItem(Localization.GetString("Ascending", this.LocalResourceFile), ContentManagerSettings.ORDER_METHOD_ASC));
            this.ddlFrontOrderMethod.Items.Add(new ListItem(Localization.GetString("Descending", this.LocalResourceFile), ContentManagerSettings.ORDER_METHOD_DESC));
        }

        /// <summary>
        /// Returns a TabSettingsInfo from the Control Forms' values. 
        /// </summary>
        /// <param name="ErrorMessages"></param>
        /// <returns></returns>
        private TabSettingsInfo GetFormValues(out String ErrorMessages)
        {
            // Every path that returns null also sets ErrorMessages, so callers can test the
            // message alone and never dereference a null result.
            ErrorMessages = "";
            TabSettingsInfo tsi = new TabSettingsInfo();
            int num;
            // An empty or whitespace-only count marks the validator invalid and stops without
            // building any settings.
            if (String.IsNullOrEmpty(this.txtListCount.Text.Trim()))
            {
                this.rfvListCount.IsValid = false;
                ErrorMessages = String.Format(Localization.GetString("FailValidFormat.Error", this.LocalResourceFilePath()), Localization.GetString("ListCount.Text", this.LocalResourceFile));
                return null;
            }
            else if (Int32.TryParse(this.txtListCount.Text.Trim(), out num))
            {
                // Surrounding spaces are trimmed before parsing, so " 12 " gives 12, while "12a"
                // or a number beyond Int32 range falls to the else branch.
                tsi.ListCount = num;
            }
            else
            {
                this.rfvListCount.IsValid = false;
                ErrorMessages = String.Format(Localization.GetString("FailValidFormat.Error", this.LocalResourceFilePath()), Localization.GetString("ListCount.Help", this.LocalResourceFile));
                return null;
            }
            // Field and direction are joined into one string with ORDER_SEP between them, for
            // example the name field value, then the separator, then the ascending value.
            tsi.Order = this.ddlFrontOrderField.SelectedValue + ContentManagerSettingsBase.ORDER_SEP + this.ddlFrontOrderMethod.SelectedValue;
            tsi.NewWindow = this.chkNewWindow.Checked ? ContentManagerSettings.Modes.ON : ContentManagerSettings.Modes.OFF;
            tsi.TemplateDirectory = this.ddlTemplateDirectory.SelectedValue;
            if (String.IsNullOrEmpty(this.ddlTemplate.SelectedValue.Trim()))
            {
                // Unlike the count check this does not return, so the settings are still built,
                // but the non-empty message makes UpdateSettings stop before saving.
                this.rfvTemplate.IsValid = false;
                ErrorMessages = String.Format(Localization.GetString("FailValidFormat.Error", this.LocalResourceFilePath()), Localization.GetString("Template.Text", this.LocalResourceFile));
            }
            tsi.TemplateFileName = this.ddlTemplate.SelectedValue;
            if (this.cboDateFormat.SelectedValue != null)
            {
                // Date format, time zone and culture are copied together so the stored format
                // always travels with the culture and offset it was previewed under.
                tsi.DateFormat = this.cboDateFormat.SelectedValue;
                tsi.TimeZone = Convert.ToInt32(this.cboTimeZone.SelectedValue);
                tsi.Culture = this.cboCulture.SelectedValue;
            }
            return tsi;
        }

        /// <summary>
        /// Overridden method the control is loading.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            TabSettingsInfo tsi;
            // Form values are loaded only on the first request; on postback the posted values are
            // kept so they can be saved.
            if (!this.Page.IsPostBack)
            {
                //Portal's TimeZone
                Localization.LoadTimeZoneDropDownList(cboTimeZone, ((DotNetNuke.Framework.PageBase)this.Page).PageCulture.Name, this.PortalSettings.TimeZoneOffset.ToString());
                //Languages
                Localization.LoadCultureDropDownList(cboCulture, CultureDropDownTypes.NativeName, ((DotNetNuke.Framework.PageBase)this.Page).PageCulture.Name);

                string ErrorMessages = "";
                // If this check fails, its message is written straight to the response and the
                // form is left unfilled.
                if (!CategoryAccess.TryLocalize(HttpContext.Current.Request.Url, ref ErrorMessages, this, this.LocalResourceFilePath()))
                {
                    Response.Write(ErrorMessages);
                    return;
                }

                //Settings
                tsi = this.mTabSettings.Tabs.FirstOrDefault() ?? new TabSettingsInfo();
                if (tsi.DateFormat != "")
                {
                    // A stored date format means the stored time zone and culture are restored
                    // with it; otherwise the values come from the module-wide settings for this
                    // portal and tab.
                    this.LoadDateTimeValues(tsi.TimeZone, tsi.Culture, tsi.DateFormat);
                }
                else
                {
                    ModuleSettings.SettingsCache settings = new ModuleSettings.SettingsCache(this.PortalId, this.TabId);
                    this.LoadDateTimeValues(settings.GetTimeZoneOffset(), settings.GetTimeFormat(), settings.GetDateFormat());
                }
                this.LoadFormValues(tsi);
            }
        }

        /// <summary>
        /// The ddlTemplateDirectory_SelectedIndexChanged event.
        /// </summary>
        private void ddlTemplateDirectory_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The empty value belongs to the "[Choose]" entry, so choosing it empties the template
            // list instead of loading files.
            if (ddlTemplateDirectory.SelectedValue.Length > 0)
            {
                LoadAvailableTemplates(ddlTemplateDirectory.SelectedValue);
                // After reloading, the empty-valued "[Choose]" entry is selected so no template
                // from the old directory stays chosen.
                this.ddlTemplate.SelectedValue = "";
            }
            else
            {
                ddlTemplate.Items.Clear();
            }
        }

        /// <summary>
        /// Load the available template HTML files. 
        /// </summary>
        /// <param name="directory"></param>
        private void LoadAvailableTemplates(String directory)
        {
            // The directory value from BindTemplateDirectories keeps its leading separator, so it
            // joins directly onto resourceKey without an extra slash.
            String sControlPath = Server.MapPath("~" + this.ControlPath + "/" + this.resourceKey + directory);
            // set the items.
            String[] items;
            // If the folder is missing the template list is left as it was.
            if (Directory.Exists(sControlPath + "/"))
            {
                items = Directory.GetFiles(sControlPath + "/");
                for (int i = 0; i < items.Length; ++i)
                {
                    // Only the file name is kept, for example "...\Templates\Blue\list.html"
                    // becomes "list.html", which is both the text and the value of each item.
                    items[i] = items[i].Substring(items[i].LastIndexOf(Path.DirectorySeparatorChar) + 1);
                }

                // Data binding replaces the existing items, and the empty-valued "[Choose]" entry
                // is then appended after the file names.
                ddlTemplate.DataSource = items;
                ddlTemplate.DataBind();
                ddlTemplate.Items.Add(new ListItem("[" + Localization.GetString("Listbox.Choose", this.LocalResourceFile) + "]", ""));
            }
        }

        /// <summary>
        /// Overridden method to load and bind the settings.
        /// </summary>
        public override void LoadSettings()
        {
            try
            {
                // On postback the form already holds the user's edits, so nothing is reloaded over
                // them.
                if (this.Page.IsPostBack)
                {
                    return;
                }
                // The fetched cache object stays in mTabSettings for OnLoad, which reads its first
                // tab after this runs.
                this.mTabSettings = ModuleSettingsCache.TabModuleSettingsCache.GetCachedSettings(this.PortalId, this.TabId, this.TabModuleId);
                this.TabSettings.Value = this.mTabSettings.SerializedTabs;

                TabSettingsInfo tsi = this.mTabSettings.Tabs.FirstOrDefault();

                //"Template Directories".
                BindTemplateDirectories();

                // Selects the "[Choose]" entry; LoadFormValues may replace this when a stored
                // template exists.
                ddlTemplateDirectory.SelectedValue = "";

                // Show Style Sheet.
                string schemaFile = Server.MapPath(this.ControlPath + ContentManagerSettings.SCHEMA_CSS_FILE);
                if (System.IO.File.Exists(schemaFile))
                {
                    using (StreamReader sr = System.IO.File.OpenText(schemaFile))
                    {
                        // Show Template Style Sheet reading from StyleSheet File only if file exists.
                        string input = sr.ReadToEnd();
                        // Only the text between the two marker comments is shown for editing; the
                        // rest of the CSS file is not exposed.
                        txtStyleSheet.Text = CategoryAccess.ExtractBetween(input, "/* BEGIN TEMPLATE STYLE */", "/* END TEMPLATE STYLE */");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a missing template root folder, is handed to the
                // platform's module load error handling instead of breaking the page.
                DotNetNuke.Services.Exceptions.Exceptions.ProcessModuleLoadException(this, ex);
            }
        }

        /// <summary>
        /// Reset the form values. 
        /// </summary>
        private void ClearFormValues()
        {
            // Resets to a count of zero and a template list holding only the empty "[Choose]"
            // entry.
            this.txtListCount.Text = "0";
            chkNewWindow.Checked = false;
            ddlTemplateDirectory.SelectedValue = "";
            ddlTemplate.Items.Clear();
            ddlTemplate.Items.Add(new ListItem("[" + Localization.GetString("Listbox.Choose", this.LocalResourceFile) + "]", ""));
            ddlTemplate.SelectedValue = "";
        }

        /// <summary>
        /// Load the form values. 
        /// </summary>
        private void LoadFormValues(TabSettingsInfo msi)
        {
            this.txtListCount.Text = msi.ListCount.ToString();
            // OrderField and OrderMethod are the two halves of the joined Order string that
            // GetFormValues builds.
            this.ddlFrontOrderField.SelectedValue = msi.OrderField;
            this.ddlFrontOrderMethod.SelectedValue = msi.OrderMethod;
            if (msi.NewWindow == ContentManagerSettings.Modes.ON)
            {
                chkNewWindow.Checked = true;
            }
            else
            {
                chkNewWindow.Checked = false;
            }
            // The template is restored only when both directory and file name are stored, because
            // the file list can only be filled from a directory.
            if (!String.IsNullOrEmpty(msi.TemplateFileName) && !String.IsNullOrEmpty(msi.TemplateDirectory))
            {
                // Set TemplateDirectory
                ddlTemplateDirectory.SelectedValue = msi.TemplateDirectory;

                // Load Available Templates
                LoadAvailableTemplates(msi.TemplateDirectory);

                // Set currently selected template
                ddlTemplate.SelectedValue = msi.TemplateFileName;
            }
        }

        /// <summary>
        /// Load the time zone, culture and date format values. 
        /// </summary>
        private void LoadDateTimeValues(int timeZone, string culture, string dateFormat)
        {
            // Stored culture and time zone are selected only when present in the lists, otherwise
            // the current selection stays.
            if (cboCulture.Items.FindByValue(culture) != null)
            {
                cboCulture.SelectedValue = culture;
            }
            if (cboTimeZone.Items.FindByValue(timeZone.ToString()) != null)
            {
                cboTimeZone.SelectedValue = timeZone.ToString();
            }
            // Formats are rebuilt after the culture and time zone are set, so the stored pattern
            // is matched against lists built for them.
            BindDateFormats();
            if (cboDateFormat.Items.FindByValue(dateFormat) != null)
            {
                cboDateFormat.SelectedValue = dateFormat;
            }
        }

        /// <summary>
        /// Serializes the tab settings ordered by their index.
        /// </summary>
        /// <param name="tscs"></param>
        /// <returns></returns>
        private String GetItemsSerialized(List<TabSettingsInfo> tscs)
        {
            // Tabs are serialized in OrderIndex order and joined with commas, without enclosing
            // brackets; tabs with OrderIndex 2 and 1 give the second's JSON, a comma, then the
            // first's.
            int count = 1;
            String json = "";

            foreach (TabSettingsInfo tsi in tscs.OrderBy(x => { return x.OrderIndex; }))
            {
                if (json.Length > 0)
                {
                    json += ",";
                }
                json += tsi.ToJsonString();
                ++count;
            }
            return json;
        }

        /// <summary>
        /// Bind the list of template directories.  
        /// </summary>
        private void BindTemplateDirectories()
        {
            // Lists the subfolders of the template root folder; a missing root throws, which
            // LoadSettings catches.
            String sControlPath = Server.MapPath("~" + this.ControlPath + "/" + this.resourceKey);
            // set the item templates.
            String[] directories;
            directories = Directory.GetDirectories(sControlPath);
            for (int i = 0; i < directories.Length; ++i)
            {
                // The cut starts at the last separator and keeps it, so "...\Templates\Blue"
                // becomes "\Blue"; LoadAvailableTemplates relies on that leading separator.
                directories[i] = directories[i].Substring(directories[i].LastIndexOf(Path.DirectorySeparatorChar));
            }
            ddlTemplateDirectory.DataSource = directories;
            ddlTemplateDirectory.DataBind();
            ddlTemplateDirectory.Items.Add(new ListItem("[" + Localization.GetString("Listbox.Choose", this.LocalResourceFile) + "]", ""));
        }

        /// <summary>
        /// Overriden method to update the settings. 
        /// </summary>
        public override void UpdateSettings()
        {
            try
            {
                // Settings are fetched fresh here rather than reused, since LoadSettings skips its
                // fetch on postback.
                this.mTabSettings = ModuleSettingsCache.TabModuleSettingsCache.GetCachedSettings(this.PortalId, this.TabId, this.TabModuleId);
                String ErrorMessages = "";
                TabSettingsInfo tsi = this.GetFormValues(out ErrorMessages);
                // Any message, either from an invalid count or from a missing template, cancels
                // the whole save, including the style sheet update.
                if (ErrorMessages.Length > 0)
                {
                    this.ShowErrorMessage(ErrorMessages);
                    return;
                }
                // The saved value holds just this one tab, replacing whatever list of tabs was
                // stored before.
                this.TabSettings.Value = tsi.ToJsonString();
                this.mTabSettings.SerializedTabs = this.TabSettings.Value;
                this.mTabSettings.UpdateSettings();
                string schemaFile = this.Server.MapPath(this.ControlPath + ContentManagerSettings.SCHEMA_CSS_FILE);
                if (System.IO.File.Exists(schemaFile))
                {
                    string css = System.IO.File.ReadAllText(schemaFile);
                    System.IO.File.WriteAllText(schemaFile, css.Replace("/* BEGIN TEMPLATE STYLE */" + CategoryAccess.ExtractBetween(css, "/* BEGIN TEMPLATE STYLE */", "/* END TEMPLATE STYLE */"), "/* BEGIN TEMPLATE STYLE */" + txtStyleSheet.Text.Trim()));
                }
            }
            catch (Exception ex)
            {
                DotNetNuke.Services.Exceptions.Exceptions.ProcessModuleLoadException(this, ex);
            }
        }

        /// <summary>
        /// Rebuilds the date format list for the selected culture and time zone; each item's text
        /// is the current time rendered in a pattern and its value is the pattern itself.
        /// </summary>
        protected void BindDateFormats()
        {
            DateTime currentDate;
            DateTimeFormatInfo cultureInfoDateFormat;
            int currentIndex;

            // Without a selected culture there is nothing to format against, so the list is left
            // unchanged.
            if (cboCulture.SelectedItem == null)
            {
                return;
            }

            // The time zone value is read as a minute offset from UTC, so a value of 60 previews
            // the time one hour ahead of UTC.
            currentDate = DateTime.UtcNow.AddMinutes(int.Parse(cboTimeZone.SelectedValue));
            // Passing false ignores user overrides of the culture settings on the server, so the
            // patterns are the culture's standard ones.
            cultureInfoDateFormat = new CultureInfo(cboCulture.SelectedItem.Value, false).DateTimeFormat;
            // The position, not the value, is remembered, so after a culture change the same kind
            // of format stays selected under the new culture's pattern.
            currentIndex = cboDateFormat.SelectedIndex;

            cboDateFormat.Items.Clear();

            //Bind the dateformat dropdown lit
            cboDateFormat.Items.Add(new ListItem(currentDate.ToString("ddd, " + cultureInfoDateFormat.ShortDatePattern, cultureInfoDateFormat), "ddd, " + cultureInfoDateFormat.ShortDatePattern));
            cboDateFormat.Items.Add(new ListItem(currentDate.ToString(cultureInfoDateFormat.ShortDatePattern, cultureInfoDateFormat), cultureInfoDateFormat.ShortDatePattern));
            cboDateFormat.Items.Add(new ListItem(currentDate.ToString(cultureInfoDateFormat.LongDatePattern, cultureInfoDateFormat), cultureInfoDateFormat.LongDatePattern));
            cboDateFormat.Items.Add(new ListItem(currentDate.ToString(cultureInfoDateFormat.YearMonthPattern, cultureInfoDateFormat), cultureInfoDateFormat.YearMonthPattern));
            cboDateFormat.Items.Add(new ListItem(currentDate.ToString(cultureInfoDateFormat.RFC1123Pattern, cultureInfoDateFormat), cultureInfoDateFormat.RFC1123Pattern));
            cboDateFormat.Items.Add(new ListItem(currentDate.ToString(cultureInfoDateFormat.SortableDateTimePattern, cultureInfoDateFormat), cultureInfoDateFormat.SortableDateTimePattern));
            cboDateFormat.Items.Add(new ListItem(currentDate.ToString(cultureInfoDateFormat.UniversalSortableDateTimePattern, cultureInfoDateFormat), cultureInfoDateFormat.UniversalSortableDateTimePattern));
            cboDateFormat.Items.Add(new ListItem(currentDate.ToString("D", cultureInfoDateFormat), "D"));
            cboDateFormat.Items.Add(new ListItem(currentDate.ToString("T", cultureInfoDateFormat), "T"));
            cboDateFormat.Items.Add(new ListItem(currentDate.ToString("t", cultureInfoDateFormat), "t"));

            // The list always holds ten items, so any earlier position from 0 to 9, or -1 for
            // none, is valid again.
            cboDateFormat.SelectedIndex = currentIndex;
        }

        /// <summary>
        /// Returns the localized text for the given key from this control's resource file.
        /// </summary>
        public string GetConfirmString(String resourceKey)
        {
            return Localization.GetString(resourceKey, this.LocalResourceFile);
        }
    }
}
