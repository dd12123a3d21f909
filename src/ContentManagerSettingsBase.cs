/*
 * Gives DNN module settings controls shared helpers: the path to the shared local resource file,
 * the portal culture code cached per instance, the folder and friendly names of the module's
 * desktop module, and colored module messages shown through the skin.
 */
using DotNetNuke.Services.Localization;
using DotNetNuke.Entities.Modules;
using DotNetNuke.UI.Skins;
using DotNetNuke.UI.Skins.Controls;

namespace GalvaRio.ContentManager
{
    public class ContentManagerSettingsBase : ModuleSettingsBase
    {
        #region "Members"
        private string _culture = "";

        /// <summary>
        /// Holds the string returned by the decoder call, interned so equal strings share one
        /// instance.
        /// </summary>
        internal string resourceKey = string.Intern(Lookup.StringDecoder.rGmboZA89FE("odmfmedgbfkgbfbhkeihmdphmegikdnifeej", 1716149226));
        internal const string ORDER_SEP = " ";
        internal const string SpecialListStyleStartTag = "<%--SpecialListStyleStart--%>";
        internal const string SpecialListStyleEndTag = "<%--SpecialListStyleEnd--%>";

        #endregion

        #region "Properties"

        internal string LocalResourceFilePath()
        {
            // Joins ControlPath, the local resource directory, a slash and the shared resource
            // file name.
            return ControlPath + Localization.LocalResourceDirectory + "/" 
                + Localization.LocalSharedResourceFile;
        }

        internal string GetCultureCode()
        {
            // An empty string means not yet read, so if the portal culture code is itself empty it
            // is read again on every call.
            if (_culture.Length == 0)
            {
                _culture = PortalSettings.CultureCode;
            }
            return _culture;
        }
        #endregion

        #region "DNN Related Methods"

        internal void GetDesktopModuleNames(out string packageName, out string friendlyName)
        {

            DesktopModuleController dtmodule_controller = new DesktopModuleController();
            ModuleController module_controller = new ModuleController();
            // Finds this module by ModuleId and TabId, then its desktop module by DesktopModuleID.
            ModuleInfo mod = module_controller.GetModule(ModuleId, TabId);
            DesktopModuleInfo dmodule = dtmodule_controller.GetDesktopModule(mod.DesktopModuleID);
            packageName = dmodule.FolderName;
            friendlyName = dmodule.FriendlyName;
        }

        /// <summary>
        /// Provide Message System
        /// </summary>
        internal void ShowWarningMessage(string msginfo)
        {
            // Each message helper attaches to this control and differs only in message type:
            // yellow warning, red error or green success.
            Skin.AddModuleMessage(this, msginfo, ModuleMessage.ModuleMessageType.YellowWarning);
        }

        internal void ShowErrorMessage(string msginfo)
        {
            Skin.AddModuleMessage(this, msginfo, ModuleMessage.ModuleMessageType.RedError);
        }

        internal void ShowSuccessMessage(string msginfo)
        {
            Skin.AddModuleMessage(this, msginfo, ModuleMessage.ModuleMessageType.GreenSuccess);
        }

        #endregion

    }         
}
