/*
 * Builds portal URLs by appending portal alias values and an optional type segment to a base URL.
 * The aliases come from each portal's alias collection, from the current portal settings or from
 * host settings. ResolveFriendlyUrl counts the distinct aliases, picks a tab type from a
 * comma-separated resource setting and reads three localized paths for it. It then hands off to
 * ApplyHostAlias or BuildAliasedUrl. Each alias goes through GetPortalValue, and the class keeps
 * no state between calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Web;
using DotNetNuke.Common;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Services.Localization;
using TextDecoding;

namespace FriendlyUrls
{
	internal sealed class FriendlyUrlBuilder
	{
		private const string FriendlyUrlSettingsFormat = "friendlyUrlSettings:{0}";

		/// <summary>
		/// Returns the built URL, and through out parameters the localized paths for the chosen tab
		/// type and the number of distinct aliases across all portals.
		/// </summary>
		internal static string ResolveFriendlyUrl(string url, string resourceFile, out string checkTabPath, out string tabAlias, out string prevTabPath, out int maxColumns)
		{
			ArrayList ALportal = new PortalController().GetPortals();
			PortalAliasController pac = new PortalAliasController();
			maxColumns = 0;
			List<string> aliasescol = new List<string>();

			foreach (PortalInfo aportal in ALportal)
			{
				PortalAliasCollection coll = pac.GetPortalAliasByPortalID(aportal.PortalID);
				if (coll != null)
				{
					foreach (string key in coll.Keys)
					{
						string strPortalValue = GetPortalValue(key);
						// Aliases that reduce to the same value count once.
						if (!aliasescol.Contains(strPortalValue))
						{
							aliasescol.Add(strPortalValue);
						}
					}
				}
			}
			maxColumns = aliasescol.Count;

			string settings = GetLocalizedString(resourceFile,
				LetterCodeDecoder.DecodeLetterString("deldnfceefjedfafjfhfleofkefggdmgifdhmekhodbijeiibapiecgjcdnjceekldlk", 1970486007),
				LetterCodeDecoder.DecodeLetterString("geaekghelgoejgffobmfecdgibkgmbbhcbihebph", 1211252734));
			string tabType = null;
			string[] portalsArray = settings.Split(new char[] { ',' });
			// Later entries overwrite earlier ones, so the last matching entry sets tabType. A
			// non-numeric entry is taken as it is, and a number at or above maxColumns gets a
			// fixed prefix. A smaller number changes nothing. With 3 aliases and the setting
			// "2,5", only 5 applies. If nothing matches, tabType stays null and the keys below are
			// just their fixed suffixes.
			for (int index = 0; index < portalsArray.Length; index++)
			{
				string portalid = portalsArray[index];
				int pid;
				if (!int.TryParse(portalid, out pid))
				{
					tabType = portalid;
				}
				else if (maxColumns <= pid)
				{
					tabType = LetterCodeDecoder.DecodeLetterString("ocdlieklpdbmodimeepmgdgnfdnn", 90223330) + portalid;
				}
			}

			checkTabPath = GetLocalizedString(resourceFile,
				tabType + LetterCodeDecoder.DecodeLetterString("aacenbjencafgdhflcof", 1665941970),
				tabType + LetterCodeDecoder.DecodeLetterString("deoomgfpgimpnhdamhkacibbehibdhpb", 1790963235));
			tabAlias = GetLocalizedString(resourceFile,
				tabType + LetterCodeDecoder.DecodeLetterString("jaljmbckkdjkfealcdhl", 728734427),
				tabType + LetterCodeDecoder.DecodeLetterString("nhofgkfgammghldhglkhmlbiokiinkpi", 1616928349));
			prevTabPath = GetLocalizedString(resourceFile,
				tabType + LetterCodeDecoder.DecodeLetterString("dimdhkdebmkeilbf", 483474517),
				LetterCodeDecoder.DecodeLetterString("cghalgoaigfbbgmbicdckbkchbbdmfidjfpdgfgekanelaefhalfjdcgjejgaeahipghkcohddfiocminocjlakjkcbkecikgbpkecglpanlnbemjblm", 658114298));

			if (!url.EndsWith(LetterCodeDecoder.DecodeLetterString("dopg", 1671131060)))
			{
				url += LetterCodeDecoder.DecodeLetterString("anpc", 101724065);
			}

			// One specific tab type takes its alias from host settings instead of the current
			// portal.
			if (tabType == LetterCodeDecoder.DecodeLetterString("jjadnlhdolodmlfe", 852832337))
			{
				return ApplyHostAlias(url);
			}
			return BuildAliasedUrl(url, tabType);
		}

		internal static string BuildPortalUrl(string e)
		{
			return BuildAliasedUrl(e, null);
		}

		/// <summary>
		/// Appends the current portal's alias and then o, each after a fixed marker. A separator is
		/// added first only if the text doesn't already end with one. The alias is URL-encoded and
		/// then decoded again by GetPortalValue, so it is appended decoded; o is appended as given.
		/// </summary>
		internal static string BuildAliasedUrl(string e, string o)
		{
			string t = e;

			PortalAliasInfo alias = Globals.GetPortalSettings().PortalAlias;
			if (alias != null)
			{
				if (!t.EndsWith(LetterCodeDecoder.DecodeLetterString("opdl", 842838991)))
				{
					t += LetterCodeDecoder.DecodeLetterString("bplg", 585657282);
				}
				t = t + LetterCodeDecoder.DecodeLetterString("fbdhmbkhknai", 354185905) + GetPortalValue(HttpUtility.UrlEncode(alias.HTTPAlias));
			}

			if (o != null && o != "")
			{
				if (!t.EndsWith(LetterCodeDecoder.DecodeLetterString("mada", 166134493)))
				{
					t += LetterCodeDecoder.DecodeLetterString("flom", 436588166);
				}
				return t + LetterCodeDecoder.DecodeLetterString("ebbjjbijbnoj", 1857065128) + o;
			}
			return t;
		}

		/// <summary>
		/// Collects up to t distinct aliases in enumeration order, joins them with a fixed
		/// separator and appends them, then appends o as BuildAliasedUrl does. The count is checked
		/// only after an add, so a t of zero or less still yields one alias.
		/// </summary>
		internal static string BuildMultiAliasUrl(string e, string o, int t)
		{
			PortalController pcobj = new PortalController();
			ArrayList ALportal = pcobj.GetPortals();
			PortalAliasController pac = new PortalAliasController();
			List<string> urlsList = new List<string>();
			foreach (PortalInfo aportal in ALportal)
			{
				PortalAliasCollection coll = pac.GetPortalAliasByPortalID(aportal.PortalID);
				if (coll != null)
				{
					foreach (string key in coll.Keys)
					{
						string portalkey = key;
						string strPortalValue = GetPortalValue(portalkey);
						if (!urlsList.Contains(strPortalValue))
						{
							urlsList.Add(strPortalValue);
						}
						if (urlsList.Count >= t)
						{
							break;
						}
					}
				}
				if (urlsList.Count >= t)
				{
					break;
				}
			}
			string combinedurl = e;

			if (urlsList.Count > 0)
			{
				if (!combinedurl.EndsWith(LetterCodeDecoder.DecodeLetterString("gpfe", 62932407)))
				{
					combinedurl += LetterCodeDecoder.DecodeLetterString("pjfb", 272897376);
				}

				string commonurl = "";
				foreach (string str in urlsList)
				{
					if (commonurl == "")
					{
						commonurl = str;
					}
					else
					{
						commonurl = commonurl + LetterCodeDecoder.DecodeLetterString("kplb", 2120358863) + str;
					}
				}
				combinedurl = combinedurl + LetterCodeDecoder.DecodeLetterString("ffjpmfaaofhafcoa", 945879281) + commonurl;
			}

			if (o == null || o == "")
			{
				return combinedurl;
			}

			if (!combinedurl.EndsWith(LetterCodeDecoder.DecodeLetterString("pdml", 449362969)))
			{
				combinedurl += LetterCodeDecoder.DecodeLetterString("bdli", 867928843);
			}

			return combinedurl + LetterCodeDecoder.DecodeLetterString("hkcmmkjmchan", 421315131) + o;
		}

		/// <summary>
		/// A missing or non-numeric first setting leaves the portal ID at 0, because TryParse sets
		/// it to 0 on failure. portaltype ends as the last alias enumerated, or empty if there is
		/// none.
		/// </summary>
		internal static void ReadHostAliasSettings(out string portalalias, out string portaltype)
		{
			string groupname = (string)Globals.HostSettings[LetterCodeDecoder.DecodeLetterString("oijmclandlhnblonkifogkmogkdpfkkppibahjiabhpajigb", 613861702)];
			int PortalID = 0;

			portalalias = (string)Globals.HostSettings[LetterCodeDecoder.DecodeLetterString("oidcjjkckibdciid", 933372743)];
			portaltype = "";

			int.TryParse(groupname, out PortalID);
			PortalAliasCollection coll = new PortalAliasController().GetPortalAliasByPortalID(PortalID);
			if (coll != null && coll.Count > 0)
			{
				foreach (string key in coll.Keys)
				{
					PortalAliasInfo paInfo = coll[key];
					portaltype = GetPortalValue(paInfo.HTTPAlias);
				}
			}
		}

		/// <summary>
		/// Appends the host alias with a fixed suffix, then the portal type URL-encoded again. An
		/// empty or null value skips its part.
		/// </summary>
		internal static string ApplyHostAlias(string e)
		{
			string portalAlias;
			string portalType;
			ReadHostAliasSettings(out portalAlias, out portalType);
			string url = e;

			if (portalAlias != "" && portalAlias != null)
			{
				if (!url.EndsWith(LetterCodeDecoder.DecodeLetterString("cbdp", 901771987)))
				{
					url += LetterCodeDecoder.DecodeLetterString("lamm", 1739574220);
				}
				url = url + LetterCodeDecoder.DecodeLetterString("ominkmpnnjgo", 1967970406) + portalAlias + LetterCodeDecoder.DecodeLetterString("ageldkllikcmogjmghankjhnljonjjfo", 127513658);
			}

			if (portalType != "" && portalType != null)
			{
				if (!url.EndsWith(LetterCodeDecoder.DecodeLetterString("aemk", 2095754266)))
				{
					url += LetterCodeDecoder.DecodeLetterString("jdpb", 1314791187);
				}
				return url + LetterCodeDecoder.DecodeLetterString("jibaajiamfpa", 220397861) + HttpUtility.UrlEncode(portalType);
			}

			return url;
		}

		/// <summary>
		/// Joins the application's physical root with a fixed relative path.
		/// </summary>
		public static string GetConfigPath()
		{
			string url = Globals.ApplicationMapPath;
			if (!url.EndsWith(LetterCodeDecoder.DecodeLetterString("ocpp", 635174610)))
			{
				url = url + LetterCodeDecoder.DecodeLetterString("gpfh", 749827482);
			}
			return url + LetterCodeDecoder.DecodeLetterString("lebkjgikehpkjgglpgnlhgemfglmpdcnofjnafaoofhocfooiefpdfmpjddanbkagebbceibfepbddgcjdncmdedcblddccencjenbafachflboffcfgmamg", 425632007);
		}

		/// <summary>
		/// Reports the version of the assembly that contains this code.
		/// </summary>
		public static string GetAssemblyVersion()
		{
			Assembly objAssembly = Assembly.GetExecutingAssembly();
			AssemblyName objAN = objAssembly.GetName();
			return objAN.Version.ToString();
		}

		/// <summary>
		/// Falls back only when the lookup returns null; an empty resource value is returned as it
		/// is.
		/// </summary>
		public static string GetLocalizedString(string resourcefile, string strKey, string strDefaultValue)
		{
			string strValue = Localization.GetString(strKey, resourcefile);

			if (strValue == null)
			{
				strValue = strDefaultValue;
			}
			return strValue;
		}

		/// <summary>
		/// URL-decodes the value, and when it contains a fixed marker keeps only the text before
		/// the first '/'.
		/// </summary>
		private static string GetPortalValue(string portalString)
		{
			string alias = HttpUtility.UrlDecode(portalString);
			if (alias.Contains(LetterCodeDecoder.DecodeLetterString("jlio", 1627973770)))
			{
				alias = alias.Substring(0, alias.IndexOf('/'));
			}
			return alias;
		}
	}
}
