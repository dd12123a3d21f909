/*
 * Provides the helper methods a friendly-URL settings object uses to format values, track changes
 * and look up settings. The Append helpers write a name and value into a StringBuilder using a
 * format the caller supplies. The MarkIf helpers compare old and new values and mark the object
 * dirty outside loading. The lookup helpers read request collections, portal site settings, host
 * settings and module settings, recording each key in DefaultKeys, ConfiguredKeys or PageUrls by
 * where its value came from. GetUrlMatchKind later reads those sets to classify a key, so it only
 * gives a meaningful answer after the lookups for that key have run.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Xml.Serialization;
using DotNetNuke.Common;
using DotNetNuke.Entities.Content;
using DotNetNuke.Entities.Host;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Portals;
using Telerik.Web.UI;

namespace GalvaRio.ContentManager.Infomation.Entities
{
	public partial class CMSFriendlyUrlSettings
	{
		/// <summary>
		/// Writes the flag as the text True or False into placeholder {1}, with name in {0}; for
		/// example, format "{0}={1}" with true appends "Name=True".
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AppendFlagFormat(bool b, string name, StringBuilder xmlSettings, string formatString)
		{
			var setting = string.Intern("False");
			if (b)
			{
				setting = string.Intern("True");
			}
			xmlSettings.AppendFormat(formatString, name, setting);
		}

		/// <summary>
		/// The integer is written with ToString, so it follows the current culture's formatting.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AppendIntFormat(int i, string name, StringBuilder xmlSettings, string formatString)
		{
			var setting = i.ToString();
			xmlSettings.AppendFormat(formatString, name, setting);
		}

		/// <summary>
		/// A null value is written as the text None, while an empty string is written as empty.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AppendTextFormat(string setting1, string name, StringBuilder xmlSettings, string formatString)
		{
			var setting = setting1 ?? string.Intern("None");
			xmlSettings.AppendFormat(formatString, name, setting);
		}

		/// <summary>
		/// Unlike the other Append helpers, input fills placeholder {0} and name fills {1}.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AppendRawFormat(string setting1, string name, string input, StringBuilder xmlSettings, string formatString)
		{
			xmlSettings.AppendFormat(formatString, input, name);
		}

		/// <summary>
		/// Returns true whenever the values differ, even during loading, but sets isDirty and
		/// records propName only when isLoading is false; equal values return false and change
		/// nothing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool MarkIfFlagChanged(bool b1, bool b2, string propName)
		{
			var setting = false;
			if(b1 != b2)
			{
				if(!isLoading)
				{
					isDirty = true;
					AddUniqueItem(propName);
				}
				return true;
			}
			return setting;
		}

		/// <summary>
		/// Same contract as the flag version, for integers.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool MarkIfNumberChanged(int a, int b, string propName)
		{
			var setting = false;
			if(a != b)
			{
				if(!isLoading)
				{
					isDirty = true;
					AddUniqueItem(propName);
				}
				return true;
			}
			return setting;
		}

		/// <summary>
		/// Uses string equality, which is ordinal and case-sensitive, so "abc" and "ABC" count as
		/// changed, and so do null and "".
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool MarkIfTextChanged(string setting1, string setting2, string propName)
		{
			var setting = false;
			if(setting1 != setting2)
			{
				if(!isLoading)
				{
					isDirty = true;
					AddUniqueItem(propName);
				}
				return true;
			}
			return setting;
		}

		/// <summary>
		/// TimeSpan values are equal only when their tick counts match.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool MarkIfTimeChanged(TimeSpan t1, TimeSpan t2, string propName)
		{
			var setting = false;
			if(t1 != t2)
			{
				if(!isLoading)
				{
					isDirty = true;
					AddUniqueItem(propName);
				}
				return true;
			}
			return setting;
		}

		/// <summary>
		/// Replaces PortalAliases on this instance with a new ChosenPortalAliasList built from the
		/// given clone.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void TakeSnapshot(CMSFriendlyUrlSettings clone)
		{
			PortalAliases = new PortalAliasing.ChosenPortalAliasList(clone);
		}

		/// <summary>
		/// Upper-cases the first character to get the property name, so "enableX" maps to EnableX,
		/// and looks it up among public and non-public instance properties. If either object lacks
		/// the property, nothing is copied. propName must be non-empty, or Substring throws.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void CopyProperty(CMSFriendlyUrlSettings source, CMSFriendlyUrlSettings target, string propName)
		{
			var name = propName.Substring(0, 1).ToUpper() + propName.Substring(1);
			var propInfo = source.GetType().GetProperty(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
			if(propInfo != null)
			{
				var targetInfo = target.GetType().GetProperty(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
				if(targetInfo != null)
				{
					targetInfo.SetValue(target, propInfo.GetValue(source, null), null);
				}
			}
		}

		/// <summary>
		/// The form is read under the raw propName, but the property under the capitalized name.
		/// The loop runs at most once because of the break. Convert.ChangeType throws if the text
		/// cannot be converted, such as "abc" for an int property.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void LoadPropertyFromQuery(CMSFriendlyUrlSettings settings, string propName, NameValueCollection formCollection)
		{
			var name = propName.Substring(0, 1).ToUpper() + propName.Substring(1);
			var propInfo = settings.GetType().GetProperty(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
			while(propInfo != null)
			{
				var setting = formCollection[propName];
				var convSetting = Convert.ChangeType(setting, propInfo.PropertyType);
				propInfo.SetValue(settings, convSetting, null);
				break;
			}
		}

		/// <summary>
		/// A missing or empty value records the key in DefaultKeys and returns useCached.
		/// bool.TryParse accepts "true" or "false" in any case. A value such as "yes" returns
		/// useCached and records the key in neither set.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool LoadBoolSetting(string name, NameValueCollection settingsCollection, bool useCached)
		{
			var setting = useCached;
			if(settingsCollection[name] == "" || settingsCollection[name] == null)
			{
				DefaultKeys.Add(name);
			}
			else
			{
				bool boolSetting;
				if(bool.TryParse(settingsCollection[name], out boolSetting))
				{
					setting = boolSetting;
					ConfiguredKeys.Add(name);
				}
			}

			return setting;
		}

		/// <summary>
		/// Returns the list type only when the layout setting equals "none" in any case and the
		/// list value is non-empty, otherwise null. Layout "None" with list "Bulleted" gives
		/// "Bulleted"; layout "Full" gives null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private string GetSiteUrlValue(int portalId)
		{
			string retValue = null;
			var compactLayout = GetModuleSettingValue(portalId, string.Intern("FriendlyUrl-EnableCompactRTE-Layout"));
			var compactList = GetModuleSettingValue(portalId, string.Intern("FriendlyUrl-EnableCompactRTE-ListType"));
			if(compactLayout != null)
			{
				if(compactLayout.ToLower() == string.Intern("none"))
				{
					if(compactList != null)
					{
						if(compactList.Length > default(int))
						{
							retValue = compactList;
						}
					}
				}
			}

			return retValue;
		}

		/// <summary>
		/// A missing host key returns defaultValue. When the key is present, TryParse overwrites
		/// the result, so an unparseable value such as "yes" yields false rather than defaultValue.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool GetHostBoolSetting(string setting1, string setting2, bool defaultValue)
		{
			var setting = defaultValue;
			var settingValue = GetHostSetting(setting1, setting2, defaultValue.ToString());
			if(settingValue != null)
			{
				if(settingValue != "")
				{
					bool.TryParse(settingValue, out setting);
				}
			}
			return setting;
		}

		/// <summary>
		/// As with the bool version, a present but non-numeric value yields 0 through TryParse, not
		/// defaultValue.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private int GetHostIntSetting(string setting1, string setting2, int defaultValue)
		{
			var setting = defaultValue;
			var settingValue = GetHostSetting(setting1, setting2, defaultValue.ToString());
			if(settingValue != null)
			{
				if(settingValue != "")
					int.TryParse(settingValue, out setting);
			}
			return setting;
		}

		/// <summary>
		/// Returns null when Globals.HostSettings has no setting2 entry. Otherwise it records
		/// setting1 in ConfiguredKeys, even when the stored value is empty.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private string GetHostSetting(string setting1, string setting2, string setting3)
		{
			string settingValue = null;
			if(!Globals.HostSettings.ContainsKey(setting2))
			{
				return settingValue;
			}

			settingValue = (string)Globals.HostSettings[setting2];
			ConfiguredKeys.Add(setting1);
			return settingValue;
		}

		/// <summary>
		/// Reuses the GUID stored under portalfriendlyurlsettings when it parses. Otherwise it
		/// generates a new one, writes it to the cached host settings and persists it through
		/// HostSettingsController, so later calls find the same value. Any exception from a
		/// malformed or null value is swallowed to reach that fallback.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void EnsureInstanceId()
		{
			var objectFailed = true;
			if(Globals.HostSettings.ContainsKey(string.Intern("portalfriendlyurlsettings")))
			{
				var settingValue = (string)Globals.HostSettings[string.Intern("portalfriendlyurlsettings")];
				try
				{
					InstanceId = new Guid(settingValue);
					objectFailed = false;
				}
				catch(Exception)
				{
				}
			}

			if(objectFailed)
			{
				InstanceId = Guid.NewGuid();
				Globals.HostSettings[string.Intern("portalfriendlyurlsettings")] = InstanceId.ToString();
				new HostSettingsController().UpdateHostSetting(string.Intern("portalfriendlyurlsettings"), InstanceId.ToString());
			}
		}

		/// <summary>
		/// A missing or empty value comes back as "", which fails to parse and gives defaultValue.
		/// A non-numeric value also gives defaultValue, but GetQueryValue has already recorded the
		/// key as configured.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private int ParseIntFromQuery(string setting1, NameValueCollection settingsCollection, int defaultValue)
		{
			int setting;
			if(!int.TryParse(GetQueryValue(setting1, settingsCollection, ""), out setting))
			{
				setting = defaultValue;
			}
			return setting;
		}

		/// <summary>
		/// Because GetSiteSettingString falls back to the default's text, the result is only empty
		/// when a stored value is empty. Unparseable text yields false.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool GetSiteBoolSetting(int portalId, string setting1, string setting2, bool defaultValue)
		{
			var setting = defaultValue;
			var settingValue = GetSiteSettingString(portalId, setting1, setting2, defaultValue.ToString());
			if(settingValue != "" && settingValue != null)
			{
				bool.TryParse(settingValue, out setting);
			}
			return setting;
		}

		/// <summary>
		/// Unparseable text yields 0 through TryParse.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private int GetSiteIntSetting(int portalId, string setting1, string setting2, int defaultValue)
		{
			var setting = defaultValue;
			var settingValue = GetSiteSettingString(portalId, setting1, setting2, defaultValue.ToString());
			if(settingValue != "" && settingValue != null)
			{
				int.TryParse(settingValue, out setting);
			}

			return setting;
		}

		/// <summary>
		/// Lookup order is site setting (key recorded in PageUrls), then host setting (recorded in
		/// ConfiguredKeys), then setting3. With no site value and no host key, setting3 is
		/// returned.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private string GetSiteSettingString(int portalId, string setting1, string setting2, string setting3)
		{
			var settingValue = PortalSettings.GetSiteSetting(portalId, setting2);
			if(settingValue != null)
			{
				PageUrls.Add(setting1);
			}
			else
			{
				settingValue = GetHostSetting(setting1, setting2, setting3);
			}
			if(settingValue == null)
			{
				settingValue = setting3;
			}
			return settingValue;
		}

		/// <summary>
		/// A site setting takes precedence. Otherwise the value comes from the settings of the
		/// portal's module found by the "Collapsing Menu" definition, and null is returned when
		/// neither has the key.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private string GetModuleSettingValue(int portalId, string setting1)
		{
			string settingValue = null;
			settingValue = PortalSettings.GetSiteSetting(portalId, setting1);
			if(settingValue != null)
			{
				return settingValue;
			}

			var objModules = new ModuleController();
			var objModule = objModules.GetModuleByDefinition(portalId, string.Intern("Collapsing Menu"));
			if(objModule != null)
			{
				var moduleSettings = objModules.GetModuleSettings(objModule.ModuleID);
				if(moduleSettings != null && moduleSettings.ContainsKey(setting1))
				{
					settingValue = (string)moduleSettings[setting1];
				}
			}

			return settingValue;
		}

		/// <summary>
		/// Membership in DefaultKeys overrides everything and gives CustomSetting. After that,
		/// ConfiguredKeys is checked before PageUrls, so a key in both is LocalSetting. A key in no
		/// set is also CustomSetting.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private CMSFriendlyUrlSettings.SettingDescriptor GetUrlMatchKind(string setting1)
		{
			if(!DefaultKeys.Contains(setting1))
			{
				if(ConfiguredKeys.Contains(setting1))
				{
					return CMSFriendlyUrlSettings.SettingDescriptor.LocalSetting;
				}

				if(PageUrls.Contains(setting1))
				{
					return CMSFriendlyUrlSettings.SettingDescriptor.PortalSetting;
				}
			}

			return CMSFriendlyUrlSettings.SettingDescriptor.CustomSetting;
		}

		/// <summary>
		/// Uses the same name for the collection lookup and the recorded key.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private string GetQueryValue(string setting1, NameValueCollection settingsCollection, string defaultValue)
		{
			return GetQueryValue(setting1, setting1, settingsCollection, defaultValue);
		}

		/// <summary>
		/// setting1 is the key read from the collection and setting2 the name recorded. The
		/// Contains checks keep each name in a set only once, even across repeated lookups.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private string GetQueryValue(string setting1, string setting2, NameValueCollection settingsCollection, string defaultValue)
		{
			var settingValue = defaultValue;
			if(settingsCollection[setting1] == "" || settingsCollection[setting1] == null)
			{
				if(!DefaultKeys.Contains(setting2))
				{
					DefaultKeys.Add(setting2);
				}
			}
			else
			{
				settingValue = settingsCollection[setting1];
				if(!ConfiguredKeys.Contains(setting2))
				{
					ConfiguredKeys.Add(setting2);
				}
			}
			return settingValue;
		}
	}
}
