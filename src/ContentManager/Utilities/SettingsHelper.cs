/*
 * Static helpers for reading typed values from DotNetNuke settings collections, plus tag stripping
 * and adding a module to a tab. Each Read overload, for a Hashtable or a NameValueCollection,
 * assigns the ref argument only when the key exists and conversion succeeds, so a default
 * preloaded by the caller survives missing or malformed entries. The NameValueCollection ReadBool
 * is the exception: text it cannot parse is mapped to true or false. AddModuleToTab builds a
 * ModuleInfo for a pane and adds it through ModuleController.
 */
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Modules;
using System;
using System.Collections;
using System.Collections.Specialized;
using DotNetNuke.Entities.Modules.Definitions;
using DotNetNuke.Security.Permissions;

using System.Text.RegularExpressions;
using DotNetNuke.Entities.Tabs;

namespace ContentManager.Utilities
{
	internal class SettingsHelper
	{
		//Shared Resource file location
		public const string SharedResourcesPath = "DesktopModules/GalvaRio.ContentManager/App_LocalResources/SharedResources";

		public static string StripMatches(string HTML)
		{
			if (string.IsNullOrEmpty(HTML))
			{
				return "";
			}

			// Removes everything from each "<" to the next ">", so "<b>Hi</b> 5" becomes "Hi 5"; a
			// "<" with no later ">" stays, and entities are not decoded.
			return Regex.Replace(HTML, @"<[^>]*>", "");
		}

		#region Site Settings

		/// <summary>
		/// For example, "12" sets Value to 12, while "abc" or "3.5" throws inside the try and
		/// leaves Value unchanged.
		/// </summary>
		public static void ReadInt(ref Hashtable ht, string ElementKey, ref int Value)
		{
			if (ht[ElementKey] != null)
			{
				try
				{
					Value = Convert.ToInt32(ht[ElementKey]);
				}
				catch (Exception)
				{
				}
			}
		}

		public static void ReadLong(ref Hashtable ht, string ElementKey, ref long Value)
		{
			if (ht[ElementKey] != null)
			{
				try
				{
					Value = Convert.ToInt64(ht[ElementKey]);
				}
				catch (Exception)
				{
				}
			}
		}

		public static void ReadString(ref Hashtable ht, string ElementKey, ref string Value)
		{
			if (ht[ElementKey] != null)
			{
				try
				{
					Value = Convert.ToString(ht[ElementKey]);
				}
				catch (Exception)
				{
				}
			}
		}

		public static void ReadBool(ref Hashtable ht, string ElementKey, ref bool Value)
		{
			if (ht[ElementKey] != null)
			{
				try
				{
					Value = Convert.ToBoolean(ht[ElementKey]);
				}
				catch (Exception)
				{
				}
			}
		}

		public static void ReadDateTime(ref Hashtable ht, string ElementKey, ref DateTime Value)
		{
			if (ht[ElementKey] != null)
			{
				try
				{
					Value = Convert.ToDateTime(ht[ElementKey]);
				}
				catch (Exception)
				{
				}
			}
		}

		public static void ReadTimeSpan(ref Hashtable ht, string ElementKey, ref TimeSpan Value)
		{
			if (ht[ElementKey] != null)
			{
				try
				{
					// TimeSpan.Parse expects text like "01:30:00", giving one and a half hours.
					Value = TimeSpan.Parse(Convert.ToString(ht[ElementKey]));
				}
				catch (Exception)
				{
				}
			}
		}

		#endregion

		public static void ReadInt(ref NameValueCollection nvc, string ElementKey, ref int Value)
		{
			if (nvc[ElementKey] != null)
			{
				try
				{
					Value = Convert.ToInt32(nvc[ElementKey]);
				}
				catch (Exception)
				{
				}
			}
		}

		public static void ReadLong(ref NameValueCollection nvc, string ElementKey, ref long Value)
		{
			if (nvc[ElementKey] != null)
			{
				try
				{
					Value = Convert.ToInt64(nvc[ElementKey]);
				}
				catch (Exception)
				{
				}
			}
		}

		public static void ReadString(ref NameValueCollection nvc, string ElementKey, ref string Value)
		{
			if (nvc[ElementKey] != null)
			{
				try
				{
					Value = Convert.ToString(nvc[ElementKey]);
				}
				catch (Exception)
				{
				}
			}
		}

		public static void ReadBool(ref NameValueCollection nvc, string ElementKey, ref bool Value)
		{
			if (nvc[ElementKey] != null)
			{
				try
				{
					Value = Convert.ToBoolean(nvc[ElementKey]);
				}
				catch (Exception)
				{
					// Convert.ToBoolean accepts only "true" or "false" in any case; here "on" or
					// "yes" give true and any other text, such as "1", gives false. Unlike the
					// other readers, this overwrites the caller's default.
					switch (nvc[ElementKey].ToLower())
					{
						case "on":
						case "yes":
							Value = true;
							break;
						default:
							Value = false;
							break;
					}

				}
			}
		}

		public static void ReadDateTime(ref NameValueCollection nvc, string ElementKey, ref DateTime Value)
		{
			if (nvc[ElementKey] != null)
			{
				try
				{
					Value = Convert.ToDateTime(nvc[ElementKey]);
				}
				catch (Exception)
				{
				}
			}
		}

		public static void ReadTimeSpan(ref NameValueCollection nvc, string ElementKey, ref TimeSpan Value)
		{
			if (nvc[ElementKey] != null)
			{
				try
				{
					Value = TimeSpan.Parse(Convert.ToString(nvc[ElementKey]));
				}
				catch (Exception)
				{
				}
			}
		}

		public static string BoolToText(bool checkedBool)
		{
			return checkedBool ? @"  checked" : "";
		}

		public static void AddModuleToTab(PortalSettings portalSettings, int moduleDefId, int tabId, string addWhere, int order, string titleOfModule)
		{
			ModuleDefinitionInfo moduleDef = ModuleDefinitionController.GetModuleDefinitionByID(moduleDefId);
			TabPermissionController.GetTabPermissions(tabId, portalSettings.PortalId);

			ModuleInfo newModule = new ModuleInfo();
			newModule.Initialize(portalSettings.PortalId);

			newModule.PortalID = portalSettings.PortalId;
			newModule.TabID = tabId;
			newModule.ModuleOrder = order;

			// A null or empty title falls back to the module definition's friendly name.
			if (!String.IsNullOrEmpty(titleOfModule))
				newModule.ModuleTitle = titleOfModule;
			else
				newModule.ModuleTitle = moduleDef.FriendlyName;

			newModule.PaneName = addWhere;

			// An unknown moduleDefId leaves moduleDef null, and this line, or the title fallback
			// above, throws NullReferenceException.
			newModule.ModuleDefID = moduleDef.ModuleDefID;

			// The module takes its view permissions from the tab, and AllTabs false places it on
			// this tab only.
			newModule.InheritViewPermissions = true;
			new PermissionController().GetPermissionByCodeAndKey("SYSTEM_MODULE_DEFINITION", "VIEW");
			newModule.AllTabs = false;
			newModule.Alignment = "";
			ModuleController m = new ModuleController();

			m.AddModule(newModule);
		}
	}
}
