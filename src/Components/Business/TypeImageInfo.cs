/*
 * Holds one record keyed by ImageID: fixed columns (ids, file names, order, title, caption,
 * cultures) plus numbered extra slots of text, integer, boolean, date and double values, split
 * into a culture-neutral set and a per-culture set. Fill copies the current row of a data reader
 * into the properties, turning DBNull in the extra slots into null. GetProperty answers token
 * requests for the fixed names directly. It passes any other name, minus everything up to its
 * first underscore, to GetListFieldValue. That method fetches the slot through GetValueByName and
 * formats it by the slot's three-letter type prefix, while SetValueByName writes slots through the
 * same keys. TimeZone and DateFormat must be set before date slots are rendered, because the date
 * branch reads them.
 */
using System;
using System.Data;
using DotNetNuke.Common.Utilities;
using System.Xml.Serialization;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Services.Tokens;
using System.Collections.Generic;

namespace GalvaRio.ContentManager.Components.Business
{
    /// <summary>
    /// Implements IHydratable so a row can be loaded through Fill and keyed through KeyID, and
    /// IPropertyAccess so tokens can be resolved through GetProperty and Cacheability.
    /// </summary>
    public class TypeImageInfo : IHydratable, IPropertyAccess
    {

		/// <summary>
		/// Key prefixes for the culture-neutral extra slots. A slot key is a prefix plus its index:
		/// "1" to "6" for the three text groups and "1" to "4" for the other types, so Text2HKey +
		/// "3" is "IST2H3". The keys are all upper case because GetListFieldValue upper-cases the
		/// requested name before GetValueByName compares it against them.
		/// </summary>
		internal const string Text2HKey = "IST2H";
		internal const string Text5HKey = "IST5H";
		internal const string Text2KKey = "IST2K";
		internal const string IntSettingKey = "ISI";
		internal const string BoolSettingKey = "ISB";
		internal const string DateSettingKey = "ISDT";
		internal const string FloatSettingKey = "ISFL";
		/// <summary>
		/// Prefixes for the per-culture slots, built the same way. The first three letters of every
		/// key ("ist", "isi", "isb", "isd", "isf" and their "il" twins) are what GetListFieldValue
		/// switches on to pick a formatter, so a new prefix must keep that three-letter scheme to
		/// be rendered.
		/// </summary>
		internal const string LocalizedText2HKey = "ILT2H";
		internal const string LocalizedText5HKey = "ILT5H";
		internal const string LocalizedText2KKey = "ILT2K";
		internal const string LocalizedIntKey = "ILI";
		internal const string LocalizedBoolKey = "ILB";
		internal const string LocalizedDateKey = "ILDT";
		internal const string LocalizedFloatKey = "ILFL";

		#region " Lokalizace "
		/// <summary>
		/// Passed unchanged to CategoryAccess.FormatLocalDate when a date slot is rendered. It
		/// starts at 0 and Fill never sets it, so the caller assigns it after loading.
		/// </summary>
		private int _TimeZone = 0;
		public int TimeZone
		{
			get 
			{ 
				return this._TimeZone;
			}
			set 
			{
				this._TimeZone = value; 
			}
		}

		private string  _Culture;
		public string  Culture
		{
			get 
			{ 
				return this._Culture;
			}
			set 
			{
				this._Culture = value; 
			}
		}

		/// <summary>
		/// Date pattern handed to CategoryAccess.FormatLocalDate for date slots. Fill never sets
		/// it, so it stays null unless a caller assigns it before GetProperty runs.
		/// </summary>
		private string  _DateFormat;
		public string  DateFormat
		{
			get 
			{ 
				return this._DateFormat;
			}
			set 
			{
				this._DateFormat = value; 
			}
		}

		#endregion

        #region " Primitives "

		/// <summary>
		/// Primary identifier of the record. KeyID reads and writes this same field, so changing
		/// either one changes both.
		/// </summary>
		private int _ImageID;
		[XmlElement("ImageID")]
		public int ImageID
		{
			get 
			{ 
				return this._ImageID;
			}
			set 
			{
				this._ImageID = value; 
			}
		}

		private int _ArchiveID;
		[XmlElement("ArchiveID")]
		public int ArchiveID
		{
			get 
			{ 
				return this._ArchiveID;
			}
			set 
			{
				this._ArchiveID = value; 
			}
		}

		private int _PortalID;
		[XmlElement("PortalID")]
		public int PortalID
		{
			get 
			{ 
				return this._PortalID;
			}
			set 
			{
				this._PortalID = value; 
			}
		}

		/// <summary>
		/// Stored and returned as given, with no path handling. Token lookup reaches it through the
		/// lower-case name "thumnail".
		/// </summary>
		private string  _Thumnail;
		[XmlElement("Thumnail")]
		public string  Thumnail
		{
			get 
			{ 
				return this._Thumnail;
			}
			set 
			{
				this._Thumnail = value; 
			}
		}

		private string  _FileName;
		[XmlElement("FileName")]
		public string  FileName
		{
			get 
			{ 
				return this._FileName;
			}
			set 
			{
				this._FileName = value; 
			}
		}

		/// <summary>
		/// Filled through Null.SetNullBoolean in Fill. Token output goes through
		/// PropertyAccess.Boolean2LocalizedYesNo, so the text depends on the culture passed to
		/// GetProperty.
		/// </summary>
		private bool _IsDefaultImage;
		[XmlElement("IsDefaultImage")]
		public bool IsDefaultImage
		{
			get 
			{ 
				return this._IsDefaultImage;
			}
			set 
			{
				this._IsDefaultImage = value; 
			}
		}

		private int _OrderIndex;
		[XmlElement("OrderIndex")]
		public int OrderIndex
		{
			get 
			{ 
				return this._OrderIndex;
			}
			set 
			{
				this._OrderIndex = value; 
			}
		}

		/// <summary>
		/// Kept apart from CultureCode. Fill reads both from their own columns, and only
		/// CultureCode can be requested as a token.
		/// </summary>
		private string  _DefaultCultureCode;
		[XmlElement("DefaultCultureCode")]
		public string  DefaultCultureCode
		{
			get 
			{ 
				return this._DefaultCultureCode;
			}
			set 
			{
				this._DefaultCultureCode = value; 
			}
		}
		

        #endregion

		#region " Translatable resources "

		/// <summary>
		/// Culture-neutral text slots of the first group. The XmlElement names equal both the
		/// reader column names and the keys used by GetValueByName, so serialized XML, the database
		/// row and token lookups all share one name per slot.
		/// </summary>
		private string _Text2H1;
		[XmlElement("IST2H1")]
		public string Text2H1
		{
			get 
			{ 
				return this._Text2H1;
			}
			set 
			{
				this._Text2H1 = value; 
			}
		}
		
		private string _Text2H2;
		[XmlElement("IST2H2")]
		public string Text2H2
		{
			get 
			{ 
				return this._Text2H2;
			}
			set 
			{
				this._Text2H2 = value; 
			}
		}
		
		private string _Text2H3;
		[XmlElement("IST2H3")]
		public string Text2H3
		{
			get 
			{ 
				return this._Text2H3;
			}
			set 
			{
				this._Text2H3 = value; 
			}
		}
		
		private string _Text2H4;
		[XmlElement("IST2H4")]
		public string Text2H4
		{
			get 
			{ 
				return this._Text2H4;
			}
			set 
			{
				this._Text2H4 = value; 
			}
		}
		
		private string _Text2H5;
		[XmlElement("IST2H5")]
		public string Text2H5
		{
			get 
			{ 
				return this._Text2H5;
			}
			set 
			{
				this._Text2H5 = value; 
			}
		}
		
		private string _Text2H6;
		[XmlElement("IST2H6")]
		public string Text2H6
		{
			get 
			{ 
				return this._Text2H6;
			}
			set 
			{
				this._Text2H6 = value; 
			}
		}
		
		/// <summary>
		/// Second culture-neutral text group, keyed "IST5H1" to "IST5H6" and read by Fill from the
		/// same-named columns.
		/// </summary>
		private string _Text5H1;
		[XmlElement("IST5H1")]
		public string Text5H1
		{
			get 
			{ 
				return this._Text5H1;
			}
			set 
			{
				this._Text5H1 = value; 
			}
		}
		
		private string _Text5H2;
		[XmlElement("IST5H2")]
		public string Text5H2
		{
			get 
			{ 
				return this._Text5H2;
			}
			set 
			{
				this._Text5H2 = value; 
			}
		}
		
		private string _Text5H3;
		[XmlElement("IST5H3")]
		public string Text5H3
		{
			get 
			{ 
				return this._Text5H3;
			}
			set 
			{
				this._Text5H3 = value; 
			}
		}
		
		private string _Text5H4;
		[XmlElement("IST5H4")]
		public string Text5H4
		{
			get 
			{ 
				return this._Text5H4;
			}
			set 
			{
				this._Text5H4 = value; 
			}
		}
		
		private string _Text5H5;
		[XmlElement("IST5H5")]
		public string Text5H5
		{
			get 
			{ 
				return this._Text5H5;
			}
			set 
			{
				this._Text5H5 = value; 
			}
		}
		
		private string _Text5H6;
		[XmlElement("IST5H6")]
		public string Text5H6
		{
			get 
			{ 
				return this._Text5H6;
			}
			set 
			{
				this._Text5H6 = value; 
			}
		}
		
		/// <summary>
		/// Third culture-neutral text group, keyed "IST2K1" to "IST2K6". All three text groups
		/// share the "ist" prefix, so they are rendered the same way.
		/// </summary>
		private string _Text2K1;
		[XmlElement("IST2K1")]
		public string Text2K1
		{
			get 
			{ 
				return this._Text2K1;
			}
			set 
			{
				this._Text2K1 = value; 
			}
		}
		
		private string _Text2K2;
		[XmlElement("IST2K2")]
		public string Text2K2
		{
			get 
			{ 
				return this._Text2K2;
			}
			set 
			{
				this._Text2K2 = value; 
			}
		}
		
		private string _Text2K3;
		[XmlElement("IST2K3")]
		public string Text2K3
		{
			get 
			{ 
				return this._Text2K3;
			}
			set 
			{
				this._Text2K3 = value; 
			}
		}
		
		private string _Text2K4;
		[XmlElement("IST2K4")]
		public string Text2K4
		{
			get 
			{ 
				return this._Text2K4;
			}
			set 
			{
				this._Text2K4 = value; 
			}
		}
		
		private string _Text2K5;
		[XmlElement("IST2K5")]
		public string Text2K5
		{
			get 
			{ 
				return this._Text2K5;
			}
			set 
			{
				this._Text2K5 = value; 
			}
		}
		
		private string _Text2K6;
		[XmlElement("IST2K6")]
		public string Text2K6
		{
			get 
			{ 
				return this._Text2K6;
			}
			set 
			{
				this._Text2K6 = value; 
			}
		}
		

		#endregion

        #region " Nullable fields "

		/// <summary>
		/// Nullable so that "no value" (null, from DBNull in Fill) is kept apart from 0.
		/// GetValueByName still reports null as 0, so after formatting an unset slot looks like a
		/// stored 0.
		/// </summary>
		private int? _IntSetting1 = null;
		[XmlElement("ISI1")]
		public int? IntSetting1
		{
			get 
			{ 
				return this._IntSetting1;
			}
			set 
			{
				this._IntSetting1 = value; 
			}
		}

		private int? _IntSetting2 = null;
		[XmlElement("ISI2")]
		public int? IntSetting2
		{
			get 
			{ 
				return this._IntSetting2;
			}
			set 
			{
				this._IntSetting2 = value; 
			}
		}

		private int? _IntSetting3 = null;
		[XmlElement("ISI3")]
		public int? IntSetting3
		{
			get 
			{ 
				return this._IntSetting3;
			}
			set 
			{
				this._IntSetting3 = value; 
			}
		}

		private int? _IntSetting4 = null;
		[XmlElement("ISI4")]
		public int? IntSetting4
		{
			get 
			{ 
				return this._IntSetting4;
			}
			set 
			{
				this._IntSetting4 = value; 
			}
		}

		/// <summary>
		/// Null means the column held DBNull. GetValueByName turns null into false, so an unset
		/// flag renders the same as false.
		/// </summary>
		private bool? _BoolSetting1 = null;
		[XmlElement("ISB1")]
		public bool? BoolSetting1
		{
			get 
			{ 
				return this._BoolSetting1;
			}
			set 
			{
				this._BoolSetting1 = value; 
			}
		}

		private bool? _BoolSetting2 = null;
		[XmlElement("ISB2")]
		public bool? BoolSetting2
		{
			get 
			{ 
				return this._BoolSetting2;
			}
			set 
			{
				this._BoolSetting2 = value; 
			}
		}

		private bool? _BoolSetting3 = null;
		[XmlElement("ISB3")]
		public bool? BoolSetting3
		{
			get 
			{ 
				return this._BoolSetting3;
			}
			set 
			{
				this._BoolSetting3 = value; 
			}
		}

		private bool? _BoolSetting4 = null;
		[XmlElement("ISB4")]
		public bool? BoolSetting4
		{
			get 
			{ 
				return this._BoolSetting4;
			}
			set 
			{
				this._BoolSetting4 = value; 
			}
		}

		/// <summary>
		/// Unset dates are reported as DateTime.MinValue by GetValueByName. GetListFieldValue
		/// renders only dates after MinValue, so an unset slot produces an empty string.
		/// </summary>
		private DateTime? _DateSetting1 = null;
		[XmlElement("ISDT1")]
		public DateTime? DateSetting1
		{
			get 
			{ 
				return this._DateSetting1;
			}
			set 
			{
				this._DateSetting1 = value; 
			}
		}

		private DateTime? _DateSetting2 = null;
		[XmlElement("ISDT2")]
		public DateTime? DateSetting2
		{
			get 
			{ 
				return this._DateSetting2;
			}
			set 
			{
				this._DateSetting2 = value; 
			}
		}

		private DateTime? _DateSetting3 = null;
		[XmlElement("ISDT3")]
		public DateTime? DateSetting3
		{
			get 
			{ 
				return this._DateSetting3;
			}
			set 
			{
				this._DateSetting3 = value; 
			}
		}

		private DateTime? _DateSetting4 = null;
		[XmlElement("ISDT4")]
		public DateTime? DateSetting4
		{
			get 
			{ 
				return this._DateSetting4;
			}
			set 
			{
				this._DateSetting4 = value; 
			}
		}

		/// <summary>
		/// The XmlElement and column names use "ISFl" with a lower-case l, while the lookup key
		/// FloatSettingKey is "ISFL". Token lookups still match because the requested name is
		/// upper-cased first: "isfl2" becomes "ISFL2".
		/// </summary>
		private double? _FloatSetting1 = null;
		[XmlElement("ISFl1")]
		public double? FloatSetting1
		{
			get 
			{ 
				return this._FloatSetting1;
			}
			set 
			{
				this._FloatSetting1 = value; 
			}
		}

		private double? _FloatSetting2 = null;
		[XmlElement("ISFl2")]
		public double? FloatSetting2
		{
			get 
			{ 
				return this._FloatSetting2;
			}
			set 
			{
				this._FloatSetting2 = value; 
			}
		}

		private double? _FloatSetting3 = null;
		[XmlElement("ISFl3")]
		public double? FloatSetting3
		{
			get 
			{ 
				return this._FloatSetting3;
			}
			set 
			{
				this._FloatSetting3 = value; 
			}
		}

		private double? _FloatSetting4 = null;
		[XmlElement("ISFl4")]
		public double? FloatSetting4
		{
			get 
			{ 
				return this._FloatSetting4;
			}
			set 
			{
				this._FloatSetting4 = value; 
			}
		}


		#endregion

		#region " Cultures and language-dependent fields "

		/// <summary>
		/// Culture of the per-culture values loaded by Fill. It is returned as a token under
		/// "culturecode"; the date formatting takes its culture from the formatProvider argument
		/// instead.
		/// </summary>
		private string  _CultureCode;
		[XmlElement("CultureCode")]
		public string  CultureCode
		{
			get 
			{ 
				return this._CultureCode;
			}
			set 
			{
				this._CultureCode = value; 
			}
		}

		/// <summary>
		/// Per-culture title filled by Fill through Null.SetNullString and returned as-is for the
		/// token "title".
		/// </summary>
		private string  _Title;
		[XmlElement("Title")]
		public string  Title
		{
			get 
			{ 
				return this._Title;
			}
			set 
			{
				this._Title = value; 
			}
		}

		private string  _Caption;
		[XmlElement("Caption")]
		public string  Caption
		{
			get 
			{ 
				return this._Caption;
			}
			set 
			{
				this._Caption = value; 
			}
		}

		/// <summary>
		/// Per-culture text slots of the first group, keyed "ILT2H1" to "ILT2H6". Their names
		/// mirror the neutral Text2H slots with "IL" in place of "IS".
		/// </summary>
		private string  _LocalizedText2H1;
		[XmlElement("ILT2H1")]
		public string  LocalizedText2H1
		{
			get 
			{ 
				return this._LocalizedText2H1;
			}
			set 
			{
				this._LocalizedText2H1 = value; 
			}
		}

		private string  _LocalizedText2H2;
		[XmlElement("ILT2H2")]
		public string  LocalizedText2H2
		{
			get 
			{ 
				return this._LocalizedText2H2;
			}
			set 
			{
				this._LocalizedText2H2 = value; 
			}
		}

		private string  _LocalizedText2H3;
		[XmlElement("ILT2H3")]
		public string  LocalizedText2H3
		{
			get 
			{ 
				return this._LocalizedText2H3;
			}
			set 
			{
				this._LocalizedText2H3 = value; 
			}
		}

		private string  _LocalizedText2H4;
		[XmlElement("ILT2H4")]
		public string  LocalizedText2H4
		{
			get 
			{ 
				return this._LocalizedText2H4;
			}
			set 
			{
				this._LocalizedText2H4 = value; 
			}
		}

		private string  _LocalizedText2H5;
		[XmlElement("ILT2H5")]
		public string  LocalizedText2H5
		{
			get 
			{ 
				return this._LocalizedText2H5;
			}
			set 
			{
				this._LocalizedText2H5 = value; 
			}
		}

		private string  _LocalizedText2H6;
		[XmlElement("ILT2H6")]
		public string  LocalizedText2H6
		{
			get 
			{ 
				return this._LocalizedText2H6;
			}
			set 
			{
				this._LocalizedText2H6 = value; 
			}
		}

		private string  _LocalizedText5H1;
		[XmlElement("ILT5H1")]
		public string  LocalizedText5H1
		{
			get 
			{ 
				return this._LocalizedText5H1;
			}
			set 
			{
				this._LocalizedText5H1 = value; 
			}
		}

		private string  _LocalizedText5H2;
		[XmlElement("ILT5H2")]
		public string  LocalizedText5H2
		{
			get 
			{ 
				return this._LocalizedText5H2;
			}
			set 
			{
				this._LocalizedText5H2 = value; 
			}
		}

		private string  _LocalizedText5H3;
		[XmlElement("ILT5H3")]
		public string  LocalizedText5H3
		{
			get 
			{ 
				return this._LocalizedText5H3;
			}
			set 
			{
				this._LocalizedText5H3 = value; 
			}
		}

		private string  _LocalizedText5H4;
		[XmlElement("ILT5H4")]
		public string  LocalizedText5H4
		{
			get 
			{ 
				return this._LocalizedText5H4;
			}
			set 
			{
				this._LocalizedText5H4 = value; 
			}
		}

		private string  _LocalizedText5H5;
		[XmlElement("ILT5H5")]
		public string  LocalizedText5H5
		{
			get 
			{ 
				return this._LocalizedText5H5;
			}
			set 
			{
				this._LocalizedText5H5 = value; 
			}
		}

		private string  _LocalizedText5H6;
		[XmlElement("ILT5H6")]
		public string  LocalizedText5H6
		{
			get 
			{ 
				return this._LocalizedText5H6;
			}
			set 
			{
				this._LocalizedText5H6 = value; 
			}
		}

		private string  _LocalizedText2K1;
		[XmlElement("ILT2K1")]
		public string  LocalizedText2K1
		{
			get 
			{ 
				return this._LocalizedText2K1;
			}
			set 
			{
				this._LocalizedText2K1 = value; 
			}
		}

		private string  _LocalizedText2K2;
		[XmlElement("ILT2K2")]
		public string  LocalizedText2K2
		{
			get 
			{ 
				return this._LocalizedText2K2;
			}
			set 
			{
				this._LocalizedText2K2 = value; 
			}
		}

		private string  _LocalizedText2K3;
		[XmlElement("ILT2K3")]
		public string  LocalizedText2K3
		{
			get 
			{ 
				return this._LocalizedText2K3;
			}
			set 
			{
				this._LocalizedText2K3 = value; 
			}
		}

		private string  _LocalizedText2K4;
		[XmlElement("ILT2K4")]
		public string  LocalizedText2K4
		{
			get 
			{ 
				return this._LocalizedText2K4;
			}
			set 
			{
				this._LocalizedText2K4 = value; 
			}
		}

		private string  _LocalizedText2K5;
		[XmlElement("ILT2K5")]
		public string  LocalizedText2K5
		{
			get 
			{ 
				return this._LocalizedText2K5;
			}
			set 
			{
				this._LocalizedText2K5 = value; 
			}
		}

		private string  _LocalizedText2K6;
		[XmlElement("ILT2K6")]
		public string  LocalizedText2K6
		{
			get 
			{ 
				return this._LocalizedText2K6;
			}
			set 
			{
				this._LocalizedText2K6 = value; 
			}
		}

		/// <summary>
		/// Per-culture integer slots. As with the neutral ones, null is read back as 0 by
		/// GetValueByName.
		/// </summary>
		private int? _LocalizedInt1 = null;
		[XmlElement("ILI1")]
		public int? LocalizedInt1
		{
			get 
			{ 
				return this._LocalizedInt1;
			}
			set 
			{
				this._LocalizedInt1 = value; 
			}
		}

		private int? _LocalizedInt2 = null;
		[XmlElement("ILI2")]
		public int? LocalizedInt2
		{
			get 
			{ 
				return this._LocalizedInt2;
			}
			set 
			{
				this._LocalizedInt2 = value; 
			}
		}

		private int? _LocalizedInt3 = null;
		[XmlElement("ILI3")]
		public int? LocalizedInt3
		{
			get 
			{ 
				return this._LocalizedInt3;
			}
			set 
			{
				this._LocalizedInt3 = value; 
			}
		}

		private int? _LocalizedInt4 = null;
		[XmlElement("ILI4")]
		public int? LocalizedInt4
		{
			get 
			{ 
				return this._LocalizedInt4;
			}
			set 
			{
				this._LocalizedInt4 = value; 
			}
		}

		/// <summary>
		/// Per-culture flags. Null is read back as false, and the flags are rendered through
		/// Boolean2LocalizedYesNo.
		/// </summary>
		private bool? _LocalizedBool1 = null;
		[XmlElement("ILB1")]
		public bool? LocalizedBool1
		{
			get 
			{ 
				return this._LocalizedBool1;
			}
			set 
			{
				this._LocalizedBool1 = value; 
			}
		}

		private bool? _LocalizedBool2 = null;
		[XmlElement("ILB2")]
		public bool? LocalizedBool2
		{
			get 
			{ 
				return this._LocalizedBool2;
			}
			set 
			{
				this._LocalizedBool2 = value; 
			}
		}

		private bool? _LocalizedBool3 = null;
		[XmlElement("ILB3")]
		public bool? LocalizedBool3
		{
			get 
			{ 
				return this._LocalizedBool3;
			}
			set 
			{
				this._LocalizedBool3 = value; 
			}
		}

		private bool? _LocalizedBool4 = null;
		[XmlElement("ILB4")]
		public bool? LocalizedBool4
		{
			get 
			{ 
				return this._LocalizedBool4;
			}
			set 
			{
				this._LocalizedBool4 = value; 
			}
		}

		/// <summary>
		/// Per-culture date slots. Their property names equal their keys ("ILDT1" and so on),
		/// unlike the other groups.
		/// </summary>
		private DateTime? _ILDT1 = null;
		[XmlElement("ILDT1")]
		public DateTime? ILDT1
		{
			get 
			{ 
				return this._ILDT1;
			}
			set 
			{
				this._ILDT1 = value; 
			}
		}

		private DateTime? _ILDT2 = null;
		[XmlElement("ILDT2")]
		public DateTime? ILDT2
		{
			get 
			{ 
				return this._ILDT2;
			}
			set 
			{
				this._ILDT2 = value; 
			}
		}

		private DateTime? _ILDT3 = null;
		[XmlElement("ILDT3")]
		public DateTime? ILDT3
		{
			get 
			{ 
				return this._ILDT3;
			}
			set 
			{
				this._ILDT3 = value; 
			}
		}

		private DateTime? _ILDT4 = null;
		[XmlElement("ILDT4")]
		public DateTime? ILDT4
		{
			get 
			{ 
				return this._ILDT4;
			}
			set 
			{
				this._ILDT4 = value; 
			}
		}

		/// <summary>
		/// Per-culture double slots. The XmlElement and column names use "ILFl", while the lookup
		/// key is the upper-case "ILFL".
		/// </summary>
		private double? _LocalizedFloat1 = null;
		[XmlElement("ILFl1")]
		public double? LocalizedFloat1
		{
			get 
			{ 
				return this._LocalizedFloat1;
			}
			set 
			{
				this._LocalizedFloat1 = value; 
			}
		}

		private double? _LocalizedFloat2 = null;
		[XmlElement("ILFl2")]
		public double? LocalizedFloat2
		{
			get 
			{ 
				return this._LocalizedFloat2;
			}
			set 
			{
				this._LocalizedFloat2 = value; 
			}
		}

		private double? _LocalizedFloat3 = null;
		[XmlElement("ILFl3")]
		public double? LocalizedFloat3
		{
			get 
			{ 
				return this._LocalizedFloat3;
			}
			set 
			{
				this._LocalizedFloat3 = value; 
			}
		}

		private double? _LocalizedFloat4 = null;
		[XmlElement("ILFl4")]
		public double? LocalizedFloat4
		{
			get 
			{ 
				return this._LocalizedFloat4;
			}
			set 
			{
				this._LocalizedFloat4 = value; 
			}
		}


		#endregion



        #region " Base Class Properties "
        /// <summary>
        /// Reads only the reader's current row and never advances it, so the caller must position
        /// the reader first. Every column named below must be in the result set, because each one
        /// is indexed unconditionally. Fields outside the row (TimeZone, Culture, DateFormat) are
        /// left untouched.
        /// </summary>
        public void Fill(System.Data.IDataReader dr)
        {
			// The fixed columns go through DotNetNuke's Null helpers, which replace DBNull with
			// the library's null sentinel values rather than .NET null.
			this.ArchiveID = Null.SetNullInteger(dr["ArchiveID"]);
			this.PortalID = Null.SetNullInteger(dr["PortalID"]);
			this.ImageID = Null.SetNullInteger(dr["ImageID"]);
			this.Thumnail = Null.SetNullString(dr["Thumnail"]);
			this.FileName = Null.SetNullString(dr["FileName"]);
			this.IsDefaultImage = Null.SetNullBoolean(dr["IsDefaultImage"]);
			this.OrderIndex = Null.SetNullInteger(dr["OrderIndex"]);
			this.Title = Null.SetNullString(dr["Title"]);
			this.Caption = Null.SetNullString(dr["Caption"]);
			this.CultureCode = Null.SetNullString(dr["CultureCode"]);
			this.DefaultCultureCode = Null.SetNullString(dr["DefaultCultureCode"]);


			// Each extra slot is tested against DBNull on its own. A missing value becomes real
			// null, so the nullable slots record "unset" instead of a sentinel; any other value is
			// converted to the slot's type.
			if (dr["IST2H1"] != System.DBNull.Value) { this.Text2H1 = System.Convert.ToString(dr["IST2H1"]); } else { this.Text2H1 = null; }
			if (dr["IST2H2"] != System.DBNull.Value) { this.Text2H2 = System.Convert.ToString(dr["IST2H2"]); } else { this.Text2H2 = null; }
			if (dr["IST2H3"] != System.DBNull.Value) { this.Text2H3 = System.Convert.ToString(dr["IST2H3"]); } else { this.Text2H3 = null; }
			if (dr["IST2H4"] != System.DBNull.Value) { this.Text2H4 = System.Convert.ToString(dr["IST2H4"]); } else { this.Text2H4 = null; }
			if (dr["IST2H5"] != System.DBNull.Value) { this.Text2H5 = System.Convert.ToString(dr["IST2H5"]); } else { this.Text2H5 = null; }
			if (dr["IST2H6"] != System.DBNull.Value) { this.Text2H6 = System.Convert.ToString(dr["IST2H6"]); } else { this.Text2H6 = null; }
			if (dr["IST5H1"] != System.DBNull.Value) { this.Text5H1 = System.Convert.ToString(dr["IST5H1"]); } else { this.Text5H1 = null; }
			if (dr["IST5H2"] != System.DBNull.Value) { this.Text5H2 = System.Convert.ToString(dr["IST5H2"]); } else { this.Text5H2 = null; }
			if (dr["IST5H3"] != System.DBNull.Value) { this.Text5H3 = System.Convert.ToString(dr["IST5H3"]); } else { this.Text5H3 = null; }
			if (dr["IST5H4"] != System.DBNull.Value) { this.Text5H4 = System.Convert.ToString(dr["IST5H4"]); } else { this.Text5H4 = null; }
			if (dr["IST5H5"] != System.DBNull.Value) { this.Text5H5 = System.Convert.ToString(dr["IST5H5"]); } else { this.Text5H5 = null; }
			if (dr["IST5H6"] != System.DBNull.Value) { this.Text5H6 = System.Convert.ToString(dr["IST5H6"]); } else { this.Text5H6 = null; }
			if (dr["IST2K1"] != System.DBNull.Value) { this.Text2K1 = System.Convert.ToString(dr["IST2K1"]); } else { this.Text2K1 = null; }
			if (dr["IST2K2"] != System.DBNull.Value) { this.Text2K2 = System.Convert.ToString(dr["IST2K2"]); } else { this.Text2K2 = null; }
			if (dr["IST2K3"] != System.DBNull.Value) { this.Text2K3 = System.Convert.ToString(dr["IST2K3"]); } else { this.Text2K3 = null; }
			if (dr["IST2K4"] != System.DBNull.Value) { this.Text2K4 = System.Convert.ToString(dr["IST2K4"]); } else { this.Text2K4 = null; }
			if (dr["IST2K5"] != System.DBNull.Value) { this.Text2K5 = System.Convert.ToString(dr["IST2K5"]); } else { this.Text2K5 = null; }
			if (dr["IST2K6"] != System.DBNull.Value) { this.Text2K6 = System.Convert.ToString(dr["IST2K6"]); } else { this.Text2K6 = null; }
			// Convert.ToInt32 accepts any convertible column type. A value out of Int32 range
			// raises OverflowException and stops Fill partway through.
			if (dr["ISI1"] != System.DBNull.Value) { this.IntSetting1 = System.Convert.ToInt32(dr["ISI1"]); } else { this.IntSetting1 = null; }
			if (dr["ISI2"] != System.DBNull.Value) { this.IntSetting2 = System.Convert.ToInt32(dr["ISI2"]); } else { this.IntSetting2 = null; }
			if (dr["ISI3"] != System.DBNull.Value) { this.IntSetting3 = System.Convert.ToInt32(dr["ISI3"]); } else { this.IntSetting3 = null; }
			if (dr["ISI4"] != System.DBNull.Value) { this.IntSetting4 = System.Convert.ToInt32(dr["ISI4"]); } else { this.IntSetting4 = null; }
			if (dr["ISB1"] != System.DBNull.Value) { this.BoolSetting1 = System.Convert.ToBoolean(dr["ISB1"]); } else { this.BoolSetting1 = null; }
			if (dr["ISB2"] != System.DBNull.Value) { this.BoolSetting2 = System.Convert.ToBoolean(dr["ISB2"]); } else { this.BoolSetting2 = null; }
			if (dr["ISB3"] != System.DBNull.Value) { this.BoolSetting3 = System.Convert.ToBoolean(dr["ISB3"]); } else { this.BoolSetting3 = null; }
			if (dr["ISB4"] != System.DBNull.Value) { this.BoolSetting4 = System.Convert.ToBoolean(dr["ISB4"]); } else { this.BoolSetting4 = null; }
			// Convert.ToDateTime keeps the stored value as-is. Time-zone shifting happens only
			// later, when GetListFieldValue formats the date.
			if (dr["ISDT1"] != System.DBNull.Value) { this.DateSetting1 = System.Convert.ToDateTime(dr["ISDT1"]); } else { this.DateSetting1 = null; }
			if (dr["ISDT2"] != System.DBNull.Value) { this.DateSetting2 = System.Convert.ToDateTime(dr["ISDT2"]); } else { this.DateSetting2 = null; }
			if (dr["ISDT3"] != System.DBNull.Value) { this.DateSetting3 = System.Convert.ToDateTime(dr["ISDT3"]); } else { this.DateSetting3 = null; }
			if (dr["ISDT4"] != System.DBNull.Value) { this.DateSetting4 = System.Convert.ToDateTime(dr["ISDT4"]); } else { this.DateSetting4 = null; }
			if (dr["ISFl1"] != System.DBNull.Value) { this.FloatSetting1 = System.Convert.ToDouble(dr["ISFl1"]); } else { this.FloatSetting1 = null; }
			if (dr["ISFl2"] != System.DBNull.Value) { this.FloatSetting2 = System.Convert.ToDouble(dr["ISFl2"]); } else { this.FloatSetting2 = null; }
			if (dr["ISFl3"] != System.DBNull.Value) { this.FloatSetting3 = System.Convert.ToDouble(dr["ISFl3"]); } else { this.FloatSetting3 = null; }
			if (dr["ISFl4"] != System.DBNull.Value) { this.FloatSetting4 = System.Convert.ToDouble(dr["ISFl4"]); } else { this.FloatSetting4 = null; }
			// The per-culture slots follow the same DBNull-to-null rule as the neutral ones above,
			// in the same group order.
			if (dr["ILT2H1"] != System.DBNull.Value) { this.LocalizedText2H1 = System.Convert.ToString(dr["ILT2H1"]); } else { this.LocalizedText2H1 = null; }
			if (dr["ILT2H2"] != System.DBNull.Value) { this.LocalizedText2H2 = System.Convert.ToString(dr["ILT2H2"]); } else { this.LocalizedText2H2 = null; }
			if (dr["ILT2H3"] != System.DBNull.Value) { this.LocalizedText2H3 = System.Convert.ToString(dr["ILT2H3"]); } else { this.LocalizedText2H3 = null; }
			if (dr["ILT2H4"] != System.DBNull.Value) { this.LocalizedText2H4 = System.Convert.ToString(dr["ILT2H4"]); } else { this.LocalizedText2H4 = null; }
			if (dr["ILT2H5"] != System.DBNull.Value) { this.LocalizedText2H5 = System.Convert.ToString(dr["ILT2H5"]); } else { this.LocalizedText2H5 = null; }
			if (dr["ILT2H6"] != System.DBNull.Value) { this.LocalizedText2H6 = System.Convert.ToString(dr["ILT2H6"]); } else { this.LocalizedText2H6 = null; }
			if (dr["ILT5H1"] != System.DBNull.Value) { this.LocalizedText5H1 = System.Convert.ToString(dr["ILT5H1"]); } else { this.LocalizedText5H1 = null; }
			if (dr["ILT5H2"] != System.DBNull.Value) { this.LocalizedText5H2 = System.Convert.ToString(dr["ILT5H2"]); } else { this.LocalizedText5H2 = null; }
			if (dr["ILT5H3"] != System.DBNull.Value) { this.LocalizedText5H3 = System.Convert.ToString(dr["ILT5H3"]); } else { this.LocalizedText5H3 = null; }
			if (dr["ILT5H4"] != System.DBNull.Value) { this.LocalizedText5H4 = System.Convert.ToString(dr["ILT5H4"]); } else { this.LocalizedText5H4 = null; }
			if (dr["ILT5H5"] != System.DBNull.Value) { this.LocalizedText5H5 = System.Convert.ToString(dr["ILT5H5"]); } else { this.LocalizedText5H5 = null; }
			if (dr["ILT5H6"] != System.DBNull.Value) { this.LocalizedText5H6 = System.Convert.ToString(dr["ILT5H6"]); } else { this.LocalizedText5H6 = null; }
			if (dr["ILT2K1"] != System.DBNull.Value) { this.LocalizedText2K1 = System.Convert.ToString(dr["ILT2K1"]); } else { this.LocalizedText2K1 = null; }
			if (dr["ILT2K2"] != System.DBNull.Value) { this.LocalizedText2K2 = System.Convert.ToString(dr["ILT2K2"]); } else { this.LocalizedText2K2 = null; }
			if (dr["ILT2K3"] != System.DBNull.Value) { this.LocalizedText2K3 = System.Convert.ToString(dr["ILT2K3"]); } else { this.LocalizedText2K3 = null; }
			if (dr["ILT2K4"] != System.DBNull.Value) { this.LocalizedText2K4 = System.Convert.ToString(dr["ILT2K4"]); } else { this.LocalizedText2K4 = null; }
			if (dr["ILT2K5"] != System.DBNull.Value) { this.LocalizedText2K5 = System.Convert.ToString(dr["ILT2K5"]); } else { this.LocalizedText2K5 = null; }
			if (dr["ILT2K6"] != System.DBNull.Value) { this.LocalizedText2K6 = System.Convert.ToString(dr["ILT2K6"]); } else { this.LocalizedText2K6 = null; }
			if (dr["ILI1"] != System.DBNull.Value) { this.LocalizedInt1 = System.Convert.ToInt32(dr["ILI1"]); } else { this.LocalizedInt1 = null; }
			if (dr["ILI2"] != System.DBNull.Value) { this.LocalizedInt2 = System.Convert.ToInt32(dr["ILI2"]); } else { this.LocalizedInt2 = null; }
			if (dr["ILI3"] != System.DBNull.Value) { this.LocalizedInt3 = System.Convert.ToInt32(dr["ILI3"]); } else { this.LocalizedInt3 = null; }
			if (dr["ILI4"] != System.DBNull.Value) { this.LocalizedInt4 = System.Convert.ToInt32(dr["ILI4"]); } else { this.LocalizedInt4 = null; }
			if (dr["ILB1"] != System.DBNull.Value) { this.LocalizedBool1 = System.Convert.ToBoolean(dr["ILB1"]); } else { this.LocalizedBool1 = null; }
			if (dr["ILB2"] != System.DBNull.Value) { this.LocalizedBool2 = System.Convert.ToBoolean(dr["ILB2"]); } else { this.LocalizedBool2 = null; }
			if (dr["ILB3"] != System.DBNull.Value) { this.LocalizedBool3 = System.Convert.ToBoolean(dr["ILB3"]); } else { this.LocalizedBool3 = null; }
			if (dr["ILB4"] != System.DBNull.Value) { this.LocalizedBool4 = System.Convert.ToBoolean(dr["ILB4"]); } else { this.LocalizedBool4 = null; }
			if (dr["ILDT1"] != System.DBNull.Value) { this.ILDT1 = System.Convert.ToDateTime(dr["ILDT1"]); } else { this.ILDT1 = null; }
			if (dr["ILDT2"] != System.DBNull.Value) { this.ILDT2 = System.Convert.ToDateTime(dr["ILDT2"]); } else { this.ILDT2 = null; }
			if (dr["ILDT3"] != System.DBNull.Value) { this.ILDT3 = System.Convert.ToDateTime(dr["ILDT3"]); } else { this.ILDT3 = null; }
			if (dr["ILDT4"] != System.DBNull.Value) { this.ILDT4 = System.Convert.ToDateTime(dr["ILDT4"]); } else { this.ILDT4 = null; }
			if (dr["ILFl1"] != System.DBNull.Value) { this.LocalizedFloat1 = System.Convert.ToDouble(dr["ILFl1"]); } else { this.LocalizedFloat1 = null; }
			if (dr["ILFl2"] != System.DBNull.Value) { this.LocalizedFloat2 = System.Convert.ToDouble(dr["ILFl2"]); } else { this.LocalizedFloat2 = null; }
			if (dr["ILFl3"] != System.DBNull.Value) { this.LocalizedFloat3 = System.Convert.ToDouble(dr["ILFl3"]); } else { this.LocalizedFloat3 = null; }
			if (dr["ILFl4"] != System.DBNull.Value) { this.LocalizedFloat4 = System.Convert.ToDouble(dr["ILFl4"]); } else { this.LocalizedFloat4 = null; }


        }
        /// <summary>
        /// Alias of ImageID that IHydratable consumers use as the record key; it holds no state of
        /// its own.
        /// </summary>
        public int KeyID
        {
            get
            {
                return this.ImageID;
            }
            set
            {
                this.ImageID = value;
            }
        }

		/// <summary>
		/// Always reports notCacheable, so token output from this object is never cached by the
		/// token layer.
		/// </summary>
		public DotNetNuke.Services.Tokens.CacheLevel Cacheability
		{
			get
			{
				return DotNetNuke.Services.Tokens.CacheLevel.notCacheable;
			}
		}

		/// <summary>
		/// Resolves one token name, case-insensitively, to text. Fixed properties are matched by
		/// full name. Anything else is treated as an extra slot named after the first underscore,
		/// so "image_isi2" resolves to IntSetting2. The result is always a string, and
		/// propertyNotFound tells the caller whether the name was recognised.
		/// </summary>
		public string GetProperty(string propertyName, string format, System.Globalization.CultureInfo formatProvider, DotNetNuke.Entities.Users.UserInfo accessingUser, DotNetNuke.Services.Tokens.Scope currentScope, ref bool propertyNotFound)
		{

			string outputFormat = string.Empty;

			// An empty format becomes the general format "g". The raw format is still what gets
			// passed on to GetListFieldValue.
			if (format == string.Empty) outputFormat = "g"; else outputFormat = format;
			// With Scope.NoSettings nothing is resolved: the method reports not-found and returns
			// the locked-content marker.
			if (currentScope == Scope.NoSettings)
			{
				propertyNotFound = true;
				return PropertyAccess.ContentLocked;
			}
			else 
			{
				string lowerPropertyName = propertyName.ToLower();
				// Set to true up front so that only a matched branch, here or in
				// GetListFieldValue, can clear it.
				propertyNotFound = true;
				switch (lowerPropertyName)
				{
        		    case "imageid":
						propertyNotFound = false;
						// The three id fields are formatted with the chosen format and culture.
						// For example, format "" and ImageID 42 give "42" through "g".
						return ImageID.ToString(outputFormat, formatProvider);
					case "archiveid":
						propertyNotFound = false;
						return ArchiveID.ToString(outputFormat, formatProvider);
					case "portalid":
						propertyNotFound = false;
						return PortalID.ToString(outputFormat, formatProvider);
					case "thumnail":
						propertyNotFound = false;
						// The string fields are returned through ToString() without formatting, so
						// the format argument has no effect on them.
						return Thumnail.ToString();
					case "filename":
						propertyNotFound = false;
						return FileName.ToString();
					case "orderindex":
						propertyNotFound = false;
						// Unlike the id fields, OrderIndex ignores both format and formatProvider
						// and uses the default integer text.
						return OrderIndex.ToString();
					case "title":
						propertyNotFound = false;
						return Title.ToString();
					case "caption":
						propertyNotFound = false;
						return Caption.ToString();
					case "culturecode":
						propertyNotFound = false;
						return CultureCode.ToString();
					case "isdefaultimage":
						propertyNotFound = false;
						return PropertyAccess.Boolean2LocalizedYesNo(IsDefaultImage, formatProvider);
				}

				// The fallback takes the part after the first underscore. When there is no
				// underscore, IndexOf returns -1 and the +1 makes the start 0, so the whole name
				// is used. For example, "x_ilt5h2" passes "ilt5h2".
				return GetListFieldValue(lowerPropertyName.Substring(lowerPropertyName.IndexOf("_") + 1), format, formatProvider, ref propertyNotFound);
			}
		}

		/// <summary>
		/// Formats one extra slot, given its lower-case key. The first three letters choose the
		/// formatter. An unknown key with a known prefix gets a null value from GetValueByName,
		/// which the Convert calls turn into the type's default. A name with an unknown prefix
		/// returns "" and leaves propertyNotFound as the caller set it.
		/// </summary>
		public string GetListFieldValue(string lowerPropertyName, string format, System.Globalization.CultureInfo formatProvider, ref bool propertyNotFound)
		{

			// The lookup runs before the length check, so short names still reach GetValueByName;
			// they simply match no key and produce null.
			object fieldValue = GetValueByName(lowerPropertyName.ToUpper());
			string outputValue;
			string outputFormat = string.Empty;

			if (format == string.Empty) outputFormat = "g"; else outputFormat = format;
			outputValue = "";
			// Names shorter than three characters cannot carry a type prefix. They return ""
			// without touching propertyNotFound.
			if (lowerPropertyName.Length < 3) return outputValue;

			// Only the prefix decides the type, so "ist2h1", "ist5h1" and "ist2k1" all take the
			// text branch.
			switch (lowerPropertyName.Substring(0, 3))
			{ 
				case "ist":
				case "ilt":
					propertyNotFound = false;
					// Text is passed to PropertyAccess.FormatString with the caller's raw format,
					// not the "g" default, which is meant for numbers.
					return PropertyAccess.FormatString(Convert.ToString(fieldValue), format);
				case "isi":
				case "ili":
					propertyNotFound = false;
					// Integers are rendered with the culture but without the format string. For
					// example, IntSetting1 = 1500 gives "1500".
					return Convert.ToString(fieldValue, formatProvider);
				case "isb":
				case "ilb":
					propertyNotFound = false;
					// An unset flag arrives as false from GetValueByName and renders as the
					// localized "no" value.
					return PropertyAccess.Boolean2LocalizedYesNo(Convert.ToBoolean(fieldValue), formatProvider);
				case "isd":
				case "ild":
					propertyNotFound = false;
					// Only dates later than DateTime.MinValue are rendered, converted with the
					// provider's culture name, DateFormat and TimeZone. An unset date, which
					// GetValueByName reports as MinValue, falls through instead.
					if (Convert.ToDateTime(fieldValue) > DateTime.MinValue)
						return CategoryAccess.FormatLocalDate(Convert.ToDateTime(fieldValue), formatProvider.Name, DateFormat, TimeZone, true);
					// Reached for unset dates. The result is "" while propertyNotFound stays
					// false, so the caller sees a known but empty value.
					break;
				case "isf":
				case "ilf":
					propertyNotFound = false;
					// Doubles use outputFormat, so an empty format gives "g". For example, 2.5
					// renders as "2.5" under an invariant culture and "2,5" under a culture with a
					// decimal comma.
					return Convert.ToDouble(fieldValue).ToString(outputFormat, formatProvider);
				default:
                    break;
			}

			return outputValue;
		}

		#endregion


		#region " Fields by List facility"

		/// <summary>
		/// Maps an upper-case slot key to its current value, boxed, substituting a typed default
		/// for null: "" for text, 0 for integers and doubles, false for flags, DateTime.MinValue
		/// for dates. Keys must match exactly, so a lower-case or mixed-case key and an unknown
		/// index both return null.
		/// </summary>
		internal object GetValueByName(string e) {
			// Used only by the culture-neutral double branches below.
			System.Nullable<double> temp;
			switch(e) {
				// Each case label is a compile-time constant made by concatenating a prefix and a
				// digit, so the switch compares against "ILT2H1", "ILT2H2" and so on.
				case LocalizedText2HKey + "1":
					return this.LocalizedText2H1 ?? "";
				case LocalizedText2HKey + "2":
					return this.LocalizedText2H2 ?? "";
				case LocalizedText2HKey + "3":
					return this.LocalizedText2H3 ?? "";
				case LocalizedText2HKey + "4":
					return this.LocalizedText2H4 ?? "";
				case LocalizedText2HKey + "5":
					return this.LocalizedText2H5 ?? "";
				case LocalizedText2HKey + "6":
					return this.LocalizedText2H6 ?? "";
				case LocalizedText5HKey + "1":
					return this.LocalizedText5H1 ?? "";
				case LocalizedText5HKey + "2":
					return this.LocalizedText5H2 ?? "";
				case LocalizedText5HKey + "3":
					return this.LocalizedText5H3 ?? "";
				case LocalizedText5HKey + "4":
					return this.LocalizedText5H4 ?? "";
				case LocalizedText5HKey + "5":
					return this.LocalizedText5H5 ?? "";
				case LocalizedText5HKey + "6":
					return this.LocalizedText5H6 ?? "";
				case LocalizedText2KKey + "1":
					return this.LocalizedText2K1 ?? "";
				case LocalizedText2KKey + "2":
					return this.LocalizedText2K2 ?? "";
				case LocalizedText2KKey + "3":
					return this.LocalizedText2K3 ?? "";
				case LocalizedText2KKey + "4":
					return this.LocalizedText2K4 ?? "";
				case LocalizedText2KKey + "5":
					return this.LocalizedText2K5 ?? "";
				case LocalizedText2KKey + "6":
					return this.LocalizedText2K6 ?? "";
				case LocalizedIntKey + "1":
					// The ?? operator yields a plain int, so callers get a boxed Int32 and never a
					// null.
					return this.LocalizedInt1 ?? 0;
				case LocalizedIntKey + "2":
					return this.LocalizedInt2 ?? 0;
				case LocalizedIntKey + "3":
					return this.LocalizedInt3 ?? 0;
				case LocalizedIntKey + "4":
					return this.LocalizedInt4 ?? 0;
				case LocalizedBoolKey + "1":
					return this.LocalizedBool1 ?? false;
				case LocalizedBoolKey + "2":
					return this.LocalizedBool2 ?? false;
				case LocalizedBoolKey + "3":
					return this.LocalizedBool3 ?? false;
				case LocalizedBoolKey + "4":
					return this.LocalizedBool4 ?? false;
				case LocalizedDateKey + "1":
					// MinValue stands in for "unset". GetListFieldValue relies on it and renders
					// nothing for these values.
					return this.ILDT1 ?? DateTime.MinValue;
				case LocalizedDateKey + "2":
					return this.ILDT2 ?? DateTime.MinValue;
				case LocalizedDateKey + "3":
					return this.ILDT3 ?? DateTime.MinValue;
				case LocalizedDateKey + "4":
					return this.ILDT4 ?? DateTime.MinValue;
				case LocalizedFloatKey + "1":
					// Here the 0 literal is converted to double by ??, so the boxed result is
					// always a Double.
					return this.LocalizedFloat1 ?? 0;
				case LocalizedFloatKey + "2":
					return this.LocalizedFloat2 ?? 0;
				case LocalizedFloatKey + "3":
					return this.LocalizedFloat3 ?? 0;
				case LocalizedFloatKey + "4":
					return this.LocalizedFloat4 ?? 0;
				case Text2HKey + "1":
					return this.Text2H1 ?? "";
				case Text2HKey + "2":
					return this.Text2H2 ?? "";
				case Text2HKey + "3":
					return this.Text2H3 ?? "";
				case Text2HKey + "4":
					return this.Text2H4 ?? "";
				case Text2HKey + "5":
					return this.Text2H5 ?? "";
				case Text2HKey + "6":
					return this.Text2H6 ?? "";
				case Text5HKey + "1":
					return this.Text5H1 ?? "";
				case Text5HKey + "2":
					return this.Text5H2 ?? "";
				case Text5HKey + "3":
					return this.Text5H3 ?? "";
				case Text5HKey + "4":
					return this.Text5H4 ?? "";
				case Text5HKey + "5":
					return this.Text5H5 ?? "";
				case Text5HKey + "6":
					return this.Text5H6 ?? "";
				case Text2KKey + "1":
					return this.Text2K1 ?? "";
				case Text2KKey + "2":
					return this.Text2K2 ?? "";
				case Text2KKey + "3":
					return this.Text2K3 ?? "";
				case Text2KKey + "4":
					return this.Text2K4 ?? "";
				case Text2KKey + "5":
					return this.Text2K5 ?? "";
				case Text2KKey + "6":
					return this.Text2K6 ?? "";
				case IntSettingKey + "1":
					return this.IntSetting1 ?? 0;
				case IntSettingKey + "2":
					return this.IntSetting2 ?? 0;
				case IntSettingKey + "3":
					return this.IntSetting3 ?? 0;
				case IntSettingKey + "4":
					return this.IntSetting4 ?? 0;
				case BoolSettingKey + "1":
					return this.BoolSetting1 ?? false;
				case BoolSettingKey + "2":
					return this.BoolSetting2 ?? false;
				case BoolSettingKey + "3":
					return this.BoolSetting3 ?? false;
				case BoolSettingKey + "4":
					return this.BoolSetting4 ?? false;
				case DateSettingKey + "1":
					return this.DateSetting1 ?? DateTime.MinValue;
				case DateSettingKey + "2":
					return this.DateSetting2 ?? DateTime.MinValue;
				case DateSettingKey + "3":
					return this.DateSetting3 ?? DateTime.MinValue;
				case DateSettingKey + "4":
					return this.DateSetting4 ?? DateTime.MinValue;
				case FloatSettingKey + "1":
					// The conditional has type double?, so a present value boxes as a Double and
					// an absent one as Double 0. The result matches the ?? form used for the
					// per-culture doubles.
					temp = this.FloatSetting1;
					return temp.HasValue ? temp : 0;
				case FloatSettingKey + "2":
					temp = this.FloatSetting2;
					return temp.HasValue ? temp : 0;
				case FloatSettingKey + "3":
					temp = this.FloatSetting3;
					return temp.HasValue ? temp : 0;
				case FloatSettingKey + "4":
					temp = this.FloatSetting4;
					return temp.HasValue ? temp : 0;
			}
			// Keys that match no case end here. For a known prefix, GetListFieldValue's Convert
			// calls turn this null into that type's default.
			return null;
		}


        /// <summary>
        /// Writes one slot by its upper-case key, converting o to the slot's type. Keys that match
        /// no case are ignored silently. The method never stores null: text slots need a non-null
        /// o, because o.ToString() is called on it, and a null o given to the Convert calls stores
        /// that type's default.
        /// </summary>
        internal void SetValueByName(string e, object o) {
			switch(e) {
				case LocalizedText2HKey + "1":
					// Text slots take o.ToString(), so a number passed in is stored as its text in
					// the current culture.
					this.LocalizedText2H1 = o.ToString();
					break;
				case LocalizedText2HKey + "2":
					this.LocalizedText2H2 = o.ToString();
					break;
				case LocalizedText2HKey + "3":
					this.LocalizedText2H3 = o.ToString();
					break;
				case LocalizedText2HKey + "4":
					this.LocalizedText2H4 = o.ToString();
					break;
				case LocalizedText2HKey + "5":
					this.LocalizedText2H5 = o.ToString();
					break;
				case LocalizedText2HKey + "6":
					this.LocalizedText2H6 = o.ToString();
					break;
				case LocalizedText5HKey + "1":
					this.LocalizedText5H1 = o.ToString();
					break;
				case LocalizedText5HKey + "2":
					this.LocalizedText5H2 = o.ToString();
					break;
				case LocalizedText5HKey + "3":
					this.LocalizedText5H3 = o.ToString();
					break;
				case LocalizedText5HKey + "4":
					this.LocalizedText5H4 = o.ToString();
					break;
				case LocalizedText5HKey + "5":
					this.LocalizedText5H5 = o.ToString();
					break;
				case LocalizedText5HKey + "6":
					this.LocalizedText5H6 = o.ToString();
					break;
				case LocalizedText2KKey + "1":
					this.LocalizedText2K1 = o.ToString();
					break;
				case LocalizedText2KKey + "2":
					this.LocalizedText2K2 = o.ToString();
					break;
				case LocalizedText2KKey + "3":
					this.LocalizedText2K3 = o.ToString();
					break;
				case LocalizedText2KKey + "4":
					this.LocalizedText2K4 = o.ToString();
					break;
				case LocalizedText2KKey + "5":
					this.LocalizedText2K5 = o.ToString();
					break;
				case LocalizedText2KKey + "6":
					this.LocalizedText2K6 = o.ToString();
					break;
				case LocalizedIntKey + "1":
					// Convert.ToInt32 parses strings with the current culture and rounds
					// fractional numbers, so 2.5 is stored as 2 and 3.5 as 4.
					this.LocalizedInt1 = Convert.ToInt32(o);
					break;
				case LocalizedIntKey + "2":
					this.LocalizedInt2 = Convert.ToInt32(o);
					break;
				case LocalizedIntKey + "3":
					this.LocalizedInt3 = Convert.ToInt32(o);
					break;
				case LocalizedIntKey + "4":
					this.LocalizedInt4 = Convert.ToInt32(o);
					break;
				case LocalizedBoolKey + "1":
					this.LocalizedBool1 = Convert.ToBoolean(o);
					break;
				case LocalizedBoolKey + "2":
					this.LocalizedBool2 = Convert.ToBoolean(o);
					break;
				case LocalizedBoolKey + "3":
					this.LocalizedBool3 = Convert.ToBoolean(o);
					break;
				case LocalizedBoolKey + "4":
					this.LocalizedBool4 = Convert.ToBoolean(o);
					break;
				case LocalizedDateKey + "1":
					// A string o is parsed with the current culture's date rules, and a null o
					// stores DateTime.MinValue, which renders as empty.
					this.ILDT1 = Convert.ToDateTime(o);
					break;
				case LocalizedDateKey + "2":
					this.ILDT2 = Convert.ToDateTime(o);
					break;
				case LocalizedDateKey + "3":
					this.ILDT3 = Convert.ToDateTime(o);
					break;
				case LocalizedDateKey + "4":
					this.ILDT4 = Convert.ToDateTime(o);
					break;
				case LocalizedFloatKey + "1":
					this.LocalizedFloat1 = Convert.ToDouble(o);
					break;
				case LocalizedFloatKey + "2":
					this.LocalizedFloat2 = Convert.ToDouble(o);
					break;
				case LocalizedFloatKey + "3":
					this.LocalizedFloat3 = Convert.ToDouble(o);
					break;
				case LocalizedFloatKey + "4":
					this.LocalizedFloat4 = Convert.ToDouble(o);
					break;
				case Text2HKey + "1":
					this.Text2H1 = o.ToString();
					break;
				case Text2HKey + "2":
					this.Text2H2 = o.ToString();
					break;
				case Text2HKey + "3":
					this.Text2H3 = o.ToString();
					break;
				case Text2HKey + "4":
					this.Text2H4 = o.ToString();
					break;
				case Text2HKey + "5":
					this.Text2H5 = o.ToString();
					break;
				case Text2HKey + "6":
					this.Text2H6 = o.ToString();
					break;
				case Text5HKey + "1":
					this.Text5H1 = o.ToString();
					break;
				case Text5HKey + "2":
					this.Text5H2 = o.ToString();
					break;
				case Text5HKey + "3":
					this.Text5H3 = o.ToString();
					break;
				case Text5HKey + "4":
					this.Text5H4 = o.ToString();
					break;
				case Text5HKey + "5":
					this.Text5H5 = o.ToString();
					break;
				case Text5HKey + "6":
					this.Text5H6 = o.ToString();
					break;
				case Text2KKey + "1":
					this.Text2K1 = o.ToString();
					break;
				case Text2KKey + "2":
					this.Text2K2 = o.ToString();
					break;
				case Text2KKey + "3":
					this.Text2K3 = o.ToString();
					break;
				case Text2KKey + "4":
					this.Text2K4 = o.ToString();
					break;
				case Text2KKey + "5":
					this.Text2K5 = o.ToString();
					break;
				case Text2KKey + "6":
					this.Text2K6 = o.ToString();
					break;
				// The culture-neutral slots below follow the same conversions as the per-culture
				// ones above, key for key.
				case IntSettingKey + "1":
					this.IntSetting1 = Convert.ToInt32(o);
					break;
				case IntSettingKey + "2":
					this.IntSetting2 = Convert.ToInt32(o);
					break;
				case IntSettingKey + "3":
					this.IntSetting3 = Convert.ToInt32(o);
					break;
				case IntSettingKey + "4":
					this.IntSetting4 = Convert.ToInt32(o);
					break;
				case BoolSettingKey + "1":
					this.BoolSetting1 = Convert.ToBoolean(o);
					break;
				case BoolSettingKey + "2":
					this.BoolSetting2 = Convert.ToBoolean(o);
					break;
				case BoolSettingKey + "3":
					this.BoolSetting3 = Convert.ToBoolean(o);
					break;
				case BoolSettingKey + "4":
					this.BoolSetting4 = Convert.ToBoolean(o);
					break;
				case DateSettingKey + "1":
					this.DateSetting1 = Convert.ToDateTime(o);
					break;
				case DateSettingKey + "2":
					this.DateSetting2 = Convert.ToDateTime(o);
					break;
				case DateSettingKey + "3":
					this.DateSetting3 = Convert.ToDateTime(o);
					break;
				case DateSettingKey + "4":
					this.DateSetting4 = Convert.ToDateTime(o);
					break;
				case FloatSettingKey + "1":
					this.FloatSetting1 = Convert.ToDouble(o);
					break;
				case FloatSettingKey + "2":
					this.FloatSetting2 = Convert.ToDouble(o);
					break;
				case FloatSettingKey + "3":
					this.FloatSetting3 = Convert.ToDouble(o);
					break;
				case FloatSettingKey + "4":
					this.FloatSetting4 = Convert.ToDouble(o);
					break;
			}
		}

		#endregion

    }
}
