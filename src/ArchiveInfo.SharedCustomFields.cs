/*
 * Gives the archive entity its permission list, its custom field definitions and a fixed set of
 * named custom value slots. The three collection properties load on first read through their
 * controllers, keyed by ArcId and PortalID, and then keep the result in a backing field so later
 * reads skip the controller. The localized lookup also passes CultureCode and DefaultCultureCode.
 * The remaining properties each read and write one numbered backing field, so renaming a property
 * never moves data but remapping a field does.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using DotNetNuke.Entities.Modules;
using GalvaRio.ContentManager.Components.Business;
using CustomFields;
using DotNetNuke.Services.Localization;
using DotNetNuke.Services.Tokens;
using DotNetNuke.Entities.Portals;

namespace GalvaRio.ContentManager
{
	public partial class ArchiveInfo : DotNetNuke.Entities.BaseEntityInfo, IHydratable, IPropertyAccess
	{

		#region Public Properties

		/// <summary>
		/// The permission list is built on first read by wrapping what ArchivePermissionController
		/// returns for the current ArcId and PortalID, then cached in permissions. Set ArcId and
		/// PortalID before the first read, because changing them later does not refresh the cached
		/// collection. There is no setter, so a caller can replace the list only by assigning the
		/// backing field.
		/// </summary>
		[XmlArray("ArchivePermissions"), XmlArrayItem("ArchivePermissionInfo")]
		public ArchivePermissionCollection ArchivePermissions
		{
			get { return permissions ?? (permissions = new ArchivePermissionCollection(ArchivePermissionController.GetArchivePermissions(ArcId, PortalID))); }
		}


		/// <summary>Gets the CustomFieldDictionary</summary>
		[XmlArray("CustomFields"), XmlArrayItem("CustomFieldInfo")]
		public Dictionary<int, CustomFieldInfo> CustomFieldDictionary { get { return customFieldsByIdB ?? (customFieldsByIdB = CustomFieldController.GetCustomFieldsByArchiveId(ArcId, PortalID)); } }

		/// <summary>
		/// Like CustomFieldDictionary, this is fetched once and cached, but in a separate field and
		/// with the culture pair included in the lookup. CultureCode and DefaultCultureCode must
		/// therefore be set before the first read. Switching culture afterwards keeps returning the
		/// first culture's fields. If the controller returns null, the null check fails on every
		/// read and the fetch runs again each time.
		/// </summary>
		[XmlArray("CustomLocalizedFields"), XmlArrayItem("CustomFieldInfo")]
		public Dictionary<int, CustomFieldInfo> CustomLocalizedFieldDictionary { get { return customFieldsByIdA ?? (customFieldsByIdA = CustomFieldController.GetCustomLocalizedFieldsByArchiveId(ArcId, PortalID, CultureCode, DefaultCultureCode)); } }

		/// <summary>
		/// The ten group 2 heading slots map one to one onto customText1 to customText10 in order,
		/// so Item7 reads and writes customText7.
		/// </summary>
		public string HeadingTextGroup2Item1 { get { return customText1; } set { customText1 = value; } }
		public string HeadingTextGroup2Item2 { get { return customText2; } set { customText2 = value; } }
		public string HeadingTextGroup2Item3 { get { return customText3; } set { customText3 = value; } }
		public string HeadingTextGroup2Item4 { get { return customText4; } set { customText4 = value; } }
		public string HeadingTextGroup2Item5 { get { return customText5; } set { customText5 = value; } }
		public string HeadingTextGroup2Item6 { get { return customText6; } set { customText6 = value; } }
		public string HeadingTextGroup2Item7 { get { return customText7; } set { customText7 = value; } }
		public string HeadingTextGroup2Item8 { get { return customText8; } set { customText8 = value; } }
		public string HeadingTextGroup2Item9 { get { return customText9; } set { customText9 = value; } }
		public string HeadingTextGroup2Item10 { get { return customText10; } set { customText10 = value; } }


		/// <summary>
		/// The group 5 headings continue the text numbering at an offset of ten, so Item1 uses
		/// customText11 and Item6 uses customText16.
		/// </summary>
		public string HeadingTextGroup5Item1 { get { return customText11; } set { customText11 = value; } }
		public string HeadingTextGroup5Item2 { get { return customText12; } set { customText12 = value; } }
		public string HeadingTextGroup5Item3 { get { return customText13; } set { customText13 = value; } }
		public string HeadingTextGroup5Item4 { get { return customText14; } set { customText14 = value; } }
		public string HeadingTextGroup5Item5 { get { return customText15; } set { customText15 = value; } }
		public string HeadingTextGroup5Item6 { get { return customText16; } set { customText16 = value; } }
		
		/// <summary>
		/// The key text slots take customText17 to customText22, so ItemN maps to customText(N +
		/// 16), for example Item3 to customText19.
		/// </summary>
		public string KeyTextGroup2Item1 { get { return customText17; } set { customText17 = value; } }
		public string KeyTextGroup2Item2 { get { return customText18; } set { customText18 = value; } }
		public string KeyTextGroup2Item3 { get { return customText19; } set { customText19 = value; } }
		public string KeyTextGroup2Item4 { get { return customText20; } set { customText20 = value; } }
		public string KeyTextGroup2Item5 { get { return customText21; } set { customText21 = value; } }
		public string KeyTextGroup2Item6 { get { return customText22; } set { customText22 = value; } }

		/// <summary>
		/// The memo slots use customText23 to customText27, which is an offset of 22, so Item5 maps
		/// to customText27.
		/// </summary>
		public string MemoTextItem1 { get { return customText23; } set { customText23 = value; } }
		public string MemoTextItem2 { get { return customText24; } set { customText24 = value; } }
		public string MemoTextItem3 { get { return customText25; } set { customText25 = value; } }
		public string MemoTextItem4 { get { return customText26; } set { customText26 = value; } }
		public string MemoTextItem5 { get { return customText27; } set { customText27 = value; } }

		/// <summary>
		/// The integer slots are nullable, so null stands for an unset value and stays distinct
		/// from zero. ItemN maps directly to customIntN.
		/// </summary>
		public int? OptionalIntItem1 { get { return customInt1; } set { customInt1 = value; } }
		public int? OptionalIntItem2 { get { return customInt2; } set { customInt2 = value; } }
		public int? OptionalIntItem3 { get { return customInt3; } set { customInt3 = value; } }
		public int? OptionalIntItem4 { get { return customInt4; } set { customInt4 = value; } }
		public int? OptionalIntItem5 { get { return customInt5; } set { customInt5 = value; } }
		public int? OptionalIntItem6 { get { return customInt6; } set { customInt6 = value; } }
		public int? OptionalIntItem7 { get { return customInt7; } set { customInt7 = value; } }
		public int? OptionalIntItem8 { get { return customInt8; } set { customInt8 = value; } }

		/// <summary>
		/// The nullable flags allow three states (true, false and unset), with ItemN backed by
		/// customBoolN.
		/// </summary>
		public bool? OptionalFlagItem1 { get { return customBool1; } set { customBool1 = value; } }
		public bool? OptionalFlagItem2 { get { return customBool2; } set { customBool2 = value; } }
		public bool? OptionalFlagItem3 { get { return customBool3; } set { customBool3 = value; } }
		public bool? OptionalFlagItem4 { get { return customBool4; } set { customBool4 = value; } }
		public bool? OptionalFlagItem5 { get { return customBool5; } set { customBool5 = value; } }
		public bool? OptionalFlagItem6 { get { return customBool6; } set { customBool6 = value; } }
		public bool? OptionalFlagItem7 { get { return customBool7; } set { customBool7 = value; } }
		public bool? OptionalFlagItem8 { get { return customBool8; } set { customBool8 = value; } }

		/// <summary>
		/// Each nullable date slot ItemN stores customDateN as given, and the getter and setter do
		/// no time zone conversion.
		/// </summary>
		public DateTime? OptionalDateItem1 { get { return customDate1; } set { customDate1 = value; } }
		public DateTime? OptionalDateItem2 { get { return customDate2; } set { customDate2 = value; } }
		public DateTime? OptionalDateItem3 { get { return customDate3; } set { customDate3 = value; } }
		public DateTime? OptionalDateItem4 { get { return customDate4; } set { customDate4 = value; } }
		public DateTime? OptionalDateItem5 { get { return customDate5; } set { customDate5 = value; } }
		public DateTime? OptionalDateItem6 { get { return customDate6; } set { customDate6 = value; } }
		public DateTime? OptionalDateItem7 { get { return customDate7; } set { customDate7 = value; } }
		public DateTime? OptionalDateItem8 { get { return customDate8; } set { customDate8 = value; } }

		/// <summary>
		/// These slots are backed by double? fields customFloat1 to customFloat8 despite the
		/// property names. Values therefore keep double precision rather than exact decimal digits.
		/// </summary>
		public double? OptionalDecimalItem1 { get { return customFloat1; } set { customFloat1 = value; } }
		public double? OptionalDecimalItem2 { get { return customFloat2; } set { customFloat2 = value; } }
		public double? OptionalDecimalItem3 { get { return customFloat3; } set { customFloat3 = value; } }
		public double? OptionalDecimalItem4 { get { return customFloat4; } set { customFloat4 = value; } }
		public double? OptionalDecimalItem5 { get { return customFloat5; } set { customFloat5 = value; } }
		public double? OptionalDecimalItem6 { get { return customFloat6; } set { customFloat6 = value; } }
		public double? OptionalDecimalItem7 { get { return customFloat7; } set { customFloat7 = value; } }
		public double? OptionalDecimalItem8 { get { return customFloat8; } set { customFloat8 = value; } }


		/// <summary>
		/// The group 2 label slots continue the shared text numbering after the memo fields, with
		/// ItemN mapping to customText(N + 27). For example, Item1 uses customText28 and Item10
		/// uses customText37.
		/// </summary>
		public string LabelTextGroup2Item1 { get { return customText28; } set { customText28 = value; } }
		public string LabelTextGroup2Item2 { get { return customText29; } set { customText29 = value; } }
		public string LabelTextGroup2Item3 { get { return customText30; } set { customText30 = value; } }
		public string LabelTextGroup2Item4 { get { return customText31; } set { customText31 = value; } }
		public string LabelTextGroup2Item5 { get { return customText32; } set { customText32 = value; } }
		public string LabelTextGroup2Item6 { get { return customText33; } set { customText33 = value; } }
		public string LabelTextGroup2Item7 { get { return customText34; } set { customText34 = value; } }
		public string LabelTextGroup2Item8 { get { return customText35; } set { customText35 = value; } }
		public string LabelTextGroup2Item9 { get { return customText36; } set { customText36 = value; } }
		public string LabelTextGroup2Item10 { get { return customText37; } set { customText37 = value; } }

		/// <summary>
		/// The group 5 label slots use customText38 to customText42, an offset of 37, so Item5 maps
		/// to customText42. That is the last text field used by this class.
		/// </summary>
		public string LabelTextGroup5Item1 { get { return customText38; } set { customText38 = value; } }
		public string LabelTextGroup5Item2 { get { return customText39; } set { customText39 = value; } }
		public string LabelTextGroup5Item3 { get { return customText40; } set { customText40 = value; } }
		public string LabelTextGroup5Item4 { get { return customText41; } set { customText41 = value; } }
		public string LabelTextGroup5Item5 { get { return customText42; } set { customText42 = value; } }

		#endregion


	}


}
