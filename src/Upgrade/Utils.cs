/*
 * Decides whether the GalvaRio.ForumBlog module can be used in a portal and caches the answer as
 * "YES" or "NO" in the portal's settings template.
 */
using DotNetNuke.Entities.Modules;

namespace GalvaRio.ContentManager.Upgrade
{
    public class Utils
    {
		/// <summary>
		/// With checkNew false, a cached "YES" or "NO" is returned at once; any other value, or
		/// checkNew true, recomputes the answer and writes it back.
		/// </summary>
		public static bool isForumBlogInstalled(int PortalID, int TabID, bool checkNew)
                        {
                            // Settings are read with Null.NullInteger as the second argument.
                            ModuleSettings.SettingsCache objSetting = ModuleSettings.SettingsCache.GetOrCreate(PortalID, DotNetNuke.Common.Utilities.Null.NullInteger);
                            if ((checkNew == false))
                            {
                                if (objSetting.GetTemplate() == "YES")
                                {
                                    return true;
                                }
                                if (objSetting.GetTemplate() == "NO")
                                {
                                    return false;
                                }
                            }
                            DesktopModuleController objModDefController = new DesktopModuleController();
                            // When the module is not registered, "NO" is stored, so later calls
                            // with checkNew false skip this lookup.
                            if (objModDefController.GetDesktopModuleByModuleName("GalvaRio.ForumBlog") == null)
                            {
                                objSetting.SetTemplate("NO");
                                objSetting.UpdateSettings();
                                return false;
                            }
                            int intDeskModuleId = objModDefController.GetDesktopModuleByModuleName("GalvaRio.ForumBlog").DesktopModuleID;
                            CategoryData.CategoryController m = new CategoryData.CategoryController();
                            int count = m.CountMenus(PortalID);
                            // The module is reported usable only when CountMenus returns more than
                            // zero for the portal.
                            if ((count <= 0))
                            {
                                objSetting.SetTemplate("NO");
                                objSetting.UpdateSettings();
                                return false;
                            }
                            objSetting.SetTemplate("YES");
                            objSetting.UpdateSettings();
                            return true;
                        }
    }
}
