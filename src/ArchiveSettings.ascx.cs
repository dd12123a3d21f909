/*
 * Settings control that picks a template directory and a template file, plus a time zone, culture
 * and date format, and saves them through the tab module's settings object. Page_Load fills the
 * time zone and culture lists and preselects values, while LoadSettings fills the template lists
 * on the first request only. Changing the time zone or culture rebuilds the date format list
 * through BindDateFormats. UpdateSettings writes every choice back, storing the directory as
 * Title, the template as Description, the date format as Footer, the time zone as ItemCount and
 * the culture as Header.
 */
using System;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;

using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Framework;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.Localization;

using ContentManagerUtilities;
using ContentManager.TabModules;
using ModuleSettings;
using Lookup;

namespace GalvaRio.ContentManager
{
    public class ArchiveSettings : ContentManagerSettingsBase
    {
        protected UserControl lblTimeZone;
        protected DropDownList cboTimeZone;
        protected UserControl lblCulture;
        protected DropDownList cboCulture;
        protected UserControl lblDateFormat;
        protected DropDownList cboDateFormat;
        protected UserControl lblTemplateDirectory;
        protected DropDownList ddlTemplateDirectory;
        protected UserControl lblTemplate;
        protected DropDownList ddlTemplate;
        /// <summary>
        /// Each entry point reloads this from GetMySettings, because a new control instance is
        /// built for every request.
        /// </summary>
        private TabModuleSettings tabModuleSettings;
        public ArchiveSettings()
        {
            Load += Page_Load;
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // These handlers are attached before the postback check, so that they are in place on
            // the postbacks where the change events fire.
            cboTimeZone.SelectedIndexChanged += cboTimeZone_SelectedIndexChanged;
            cboCulture.SelectedIndexChanged += cboCulture_SelectedIndexChanged;
            ddlTemplateDirectory.SelectedIndexChanged += ddlTemplateDirectory_SelectedIndexChanged;
            if (Page.IsPostBack)
                return;

            tabModuleSettings = global::ContentManager.TabModules.TabModuleSettings.GetMySettings(base.PortalId, base.TabId, base.TabModuleId);
            string o = "";
            // If validation fails, the text placed in o is written to the response and nothing is
            // loaded or selected.
            if (!RequestGate.ValidateSettingsBase(ref o, this, LocalResourceFilePath()))
            {
                Response.Write(o);
                return;
            }

            Localization.LoadTimeZoneDropDownList(cboTimeZone, ((PageBase)Page).PageCulture.Name, base.PortalSettings.TimeZoneOffset.ToString());
            Localization.LoadCultureDropDownList(cboCulture, CultureDropDownTypes.NativeName, ((PageBase)Page).PageCulture.Name);

            // With a non-empty filterTags setting, the values saved by UpdateSettings are shown;
            // otherwise the defaults come from SettingsCache for the portal and tab.
            if (base.Settings["filterTags"] != null
                && base.Settings["filterTags"].ToString() != "")
            {
                SelectValues(tabModuleSettings.ItemCount(), tabModuleSettings.Header(), tabModuleSettings.Footer());
                return;
            }

            SettingsCache t = new SettingsCache(base.PortalId, base.TabId);
            SelectValues(t.GetTimeZoneOffset(), t.GetTimeFormat(), t.GetDateFormat());
        }
        private void ddlTemplateDirectory_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An empty value means the blank entry was chosen, so the template list is cleared
            // instead of rebound.
            if (ddlTemplateDirectory.SelectedValue.Length > 0)
            {
                BindTemplates(ddlTemplateDirectory.SelectedValue);
                // After rebinding, the blank-valued entry appended by BindTemplates is selected,
                // so no template is preselected in the new directory.
                ddlTemplate.SelectedValue = "";
            }
            else
            {
                ddlTemplate.Items.Clear();
            }
        }
        public override void LoadSettings()
        {
            try
            {
                if ((!(Page.IsPostBack)))
                {
                    tabModuleSettings = global::ContentManager.TabModules.TabModuleSettings.GetMySettings(base.PortalId, base.TabId, base.TabModuleId);
                    BindTemplateDirectories();
                    // Both stored values must be present; with only a directory saved, nothing is
                    // preselected.
                    if (!string.IsNullOrEmpty(tabModuleSettings.Description()) && !string.IsNullOrEmpty(tabModuleSettings.Title()))
                    {
                        ddlTemplateDirectory.SelectedValue = tabModuleSettings.Title();
                        // The templates have to be bound before ddlTemplate.SelectedValue can
                        // match a saved file name.
                        BindTemplates(tabModuleSettings.Title());
                        ddlTemplate.SelectedValue = tabModuleSettings.Description();
                    }
                }
            }
            catch (Exception e)
            {
                Exceptions.ProcessModuleLoadException(this, e);
            }
        }
        private void BindTemplates(string directory)
        {
            string path = Server.MapPath(string.Intern(StringDecoder.rGmboZA89FE("bgpo", 1190588210)) + ControlPath + string.Intern(StringDecoder.rGmboZA89FE("feko", 181004822)) + resourceKey + directory);
            // Without a Detail subfolder the method returns and leaves ddlTemplate exactly as it
            // was.
            if (!Directory.Exists(path + Path.DirectorySeparatorChar + "Detail"))
                return;

            string[] files = Directory.GetFiles(path + Path.DirectorySeparatorChar + "Detail");
            for (int i = 0; i < files.Length; i++)
                files[i] = files[i].Substring(files[i].LastIndexOf(Path.DirectorySeparatorChar) + 1);
            ddlTemplate.DataSource = files;
            ddlTemplate.DataBind();
            // DataBind puts the file names in first, then a blank-valued entry is added at the end
            // of the list.
            ddlTemplate.Items.Add(new ListItem(string.Intern(StringDecoder.rGmboZA89FE("neih", 710768657)) + Localization.GetString(string.Intern(StringDecoder.rGmboZA89FE("cjgpdmnppleahllajjcbhkjbmkacmkhcfkochjfdhkmdfjde", 1771304529)), base.LocalResourceFile) + string.Intern(StringDecoder.rGmboZA89FE("hjkb", 1591876185)), ""));
        }
        private void BindTemplateDirectories()
        {
            string e = Server.MapPath(string.Intern(StringDecoder.rGmboZA89FE("jomo", 1614343354)) + ControlPath + string.Intern(StringDecoder.rGmboZA89FE("lecj", 1865388572)) + resourceKey);
            string[] o = Directory.GetDirectories(e);
            for (int t = 0; t < o.Length; t++)
                o[t] = o[t].Substring(o[t].LastIndexOf(Path.DirectorySeparatorChar));
            ddlTemplateDirectory.DataSource = o;
            ddlTemplateDirectory.DataBind();
            ddlTemplateDirectory.Items.Add(new ListItem(string.Intern(StringDecoder.rGmboZA89FE("ajol", 522436180)) + Localization.GetString(string.Intern(StringDecoder.rGmboZA89FE("kgooljfphjmppidabhkaphbbeiibeipbnhgcpgncphedngld", 47967785)), base.LocalResourceFile) + string.Intern(StringDecoder.rGmboZA89FE("llnc", 1179921789)), ""));
        }
        public override void UpdateSettings()
        {
            try
            {
                tabModuleSettings = global::ContentManager.TabModules.TabModuleSettings.GetMySettings(base.PortalId, base.TabId, base.TabModuleId);
                // The template setting is cleared on every save; only Title and Description name
                // the chosen template.
                tabModuleSettings.SetTemplate("");
                tabModuleSettings.SetTitle(ddlTemplateDirectory.SelectedValue);
                tabModuleSettings.SetDescription(ddlTemplate.SelectedValue);
                if (cboDateFormat.SelectedValue != null)
                {
                    tabModuleSettings.SetFooter(cboDateFormat.SelectedValue);
                    // A time zone value that is not numeric throws here, so the catch runs and
                    // tabModuleSettings.UpdateSettings is never called.
                    tabModuleSettings.SetItemCount(Convert.ToInt32(cboTimeZone.SelectedValue));
                    tabModuleSettings.SetHeader(cboCulture.SelectedValue);
                }
                tabModuleSettings.UpdateSettings();
            }
            catch (Exception e)
            {
                Exceptions.ProcessModuleLoadException(this, e);
            }
        }
        protected void BindDateFormats()
        {
            if ((cboCulture.SelectedItem != null))
            {
                // The time zone value is read as minutes from UTC, so "-300" shows the current
                // time five hours behind UTC.
                DateTime e = DateTime.UtcNow.AddMinutes(int.Parse(cboTimeZone.SelectedValue));
                System.Globalization.DateTimeFormatInfo o = new System.Globalization.CultureInfo(cboCulture.SelectedItem.Value, false).DateTimeFormat;
                // The old index is kept because every rebuild adds the same ten values in the same
                // order, so the same position still means the same format.
                int t = cboDateFormat.SelectedIndex;
                var o1 = cboDateFormat;
                o1.Items.Clear();
                // Each entry shows the current time in that format for the chosen culture, so the
                // user sees a sample, while the item's value is a fixed format string.
                o1.Items.Add(new ListItem(e.ToString(string.Intern(StringDecoder.rGmboZA89FE("gakc", 444344738)), o), string.Intern(StringDecoder.rGmboZA89FE("ekne", 1238715712))));
                o1.Items.Add(new ListItem(e.ToString(string.Intern(StringDecoder.rGmboZA89FE("fmno", 291499358)), o), string.Intern(StringDecoder.rGmboZA89FE("mphg", 990013333))));
                o1.Items.Add(new ListItem(e.ToString(string.Intern(StringDecoder.rGmboZA89FE("cnee", 1545749643)), o), string.Intern(StringDecoder.rGmboZA89FE("pnni", 1286966680))));
                o1.Items.Add(new ListItem(e.ToString(string.Intern(StringDecoder.rGmboZA89FE("hegj", 1159697923)), o), string.Intern(StringDecoder.rGmboZA89FE("ioah", 491155620))));
                o1.Items.Add(new ListItem(e.ToString(string.Intern(StringDecoder.rGmboZA89FE("inoe", 400707186)), o), string.Intern(StringDecoder.rGmboZA89FE("dafk", 734962845))));
                o1.Items.Add(new ListItem(e.ToString(string.Intern(StringDecoder.rGmboZA89FE("popk", 266317737)), o), string.Intern(StringDecoder.rGmboZA89FE("foch", 680358559))));
                o1.Items.Add(new ListItem(e.ToString(string.Intern(StringDecoder.rGmboZA89FE("ngch", 1866887704)), o), string.Intern(StringDecoder.rGmboZA89FE("dhmk", 999861278))));
                o1.Items.Add(new ListItem(e.ToString(string.Intern(StringDecoder.rGmboZA89FE("lbhl", 879408809)), o), string.Intern(StringDecoder.rGmboZA89FE("nlep", 296350795))));
                o1.Items.Add(new ListItem(e.ToString(string.Intern(StringDecoder.rGmboZA89FE("pejj", 238590172)), o), string.Intern(StringDecoder.rGmboZA89FE("gief", 270291987))));
                o1.Items.Add(new ListItem(e.ToString(string.Intern(StringDecoder.rGmboZA89FE("imep", 243594323)), o), string.Intern(StringDecoder.rGmboZA89FE("alll", 1807530811))));
                o1.SelectedIndex = t;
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
        private void SelectValues(int timeZone, string culture, string dateFormat)
        {
            // Each list is changed only when it holds the given value; otherwise its current
            // selection stays.
            if ((cboCulture.Items.FindByValue(culture) != null))
                cboCulture.SelectedValue = culture;
            if ((!(cboTimeZone.Items.FindByValue(timeZone.ToString()) == null)))
                cboTimeZone.SelectedValue = timeZone.ToString();
            // This must run after the culture and time zone are set, because it reads both, and
            // before the date format is chosen, because it rebuilds that list.
            BindDateFormats();
            if (cboDateFormat.Items.FindByValue(dateFormat) != null)
                cboDateFormat.SelectedValue = dateFormat;
        }
        /// <summary>
        /// The parameter hides the resourceKey member used in the template paths; here it is only a
        /// key looked up in this control's local resource file.
        /// </summary>
        public string GetConfirmString(string resourceKey)
        {
            return Localization.GetString(resourceKey, base.LocalResourceFile);
        }
    }
}
