/*
 * Creates and fills ASP.NET Web Forms edit controls for user-defined content-type fields, reads
 * those fields' stored values from archive or image records, and handles the definitions' storage
 * and caching. A definition's SystemName picks both its control and its column family through
 * GetFieldTypeKey. GetFieldValue and GetTypeImageFieldValue resolve the stored value and fall back
 * to a typed default. The Bind methods cast the control to the type that CreateFieldControl makes
 * for the same SystemName, so a control must be created before it is bound. Definitions are read
 * from one cached list per portal and culture, which the filter methods scan; the add, update and
 * delete methods clear that cache for every locale of the portal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.WebControls;

using DotNetNuke.Common.Utilities;
using DotNetNuke.Services.Localization;
using DotNetNuke.UI.UserControls;
using DotNetNuke.UI.WebControls;
using DotNetNuke.ComponentModel;
namespace GalvaRio.ContentManager.Components.Business
{
	public partial class ContentTypeFieldDefController
	{
		internal const int ColumnWidthSlot01 = 10;
		internal const int ColumnWidthSlot02 = 6;
		internal const int ColumnWidthSlot03 = 6;
		internal const int ColumnWidthSlot04 = 5;
		internal const int ColumnWidthSlot05 = 8;
		internal const int ColumnWidthSlot06 = 8;
		internal const int ColumnWidthSlot07 = 8;
		internal const int ColumnWidthSlot08 = 8;
		internal const int ColumnWidthSlot09 = 10;
		internal const int ColumnWidthSlot10 = 6;
		internal const int ColumnWidthSlot11 = 6;
		internal const int ColumnWidthSlot12 = 5;
		internal const int ColumnWidthSlot13 = 8;
		internal const int ColumnWidthSlot14 = 8;
		internal const int ColumnWidthSlot15 = 8;
		internal const int ColumnWidthSlot16 = 8;
		internal const int ColumnWidthSlot17 = 6;
		internal const int ColumnWidthSlot18 = 6;
		internal const int ColumnWidthSlot19 = 6;
		internal const int ColumnWidthSlot20 = 4;
		internal const int ColumnWidthSlot21 = 4;
		internal const int ColumnWidthSlot22 = 4;
		internal const int ColumnWidthSlot23 = 4;
		internal const int ColumnWidthSlot24 = 6;
		internal const int ColumnWidthSlot25 = 6;
		internal const int ColumnWidthSlot26 = 6;
		internal const int ColumnWidthSlot27 = 4;
		internal const int ColumnWidthSlot28 = 4;
		internal const int ColumnWidthSlot29 = 4;
		internal const int ColumnWidthSlot30 = 4;
		// column families a field falls back to when its own family has no free column left
		internal const string REGION_CONTENTTEXT = ArchiveInfo.TextLineAKey;
		internal const string REGION_CONTENTDATE = ArchiveInfo.TextLineBKey;
		internal const string REGION_CONTENTOPTION = ArchiveInfo.TextLineCKey;
		internal const string REGION_CONTENTDATECULTURES = TypeImageInfo.Text5HKey;
		/// <summary>
		/// The leading and trailing commas let a search for "," + name + "," match whole entries
		/// only, e.g. ",Title," is found but ",Tit," is not.
		/// </summary>
		internal const string ReservedFieldNames = ",ArcId,PortalId,CategoryID,ContentTypeId,DetailTabId,DetailTemplate,UnauthorizedDetailTemplate,SpecialListTemplate,PermissionControl,Property,Money,ArcOrder,PubDate,StartDate,EndDate,Flag,Click,IsDeleted,IsPublished,PublishedDate,Litpic,AllowComments,PermaLink,DownloadImage,Copyright,DisplayCopyright,CommentCount,CreateByUser,CultureCode,DefaultCultureCode,Author,Source,Keyword,Description,Summary,ArcContent,Version,StateId,Title,ShortTitle,SEOTitle,History,ItemId,";
		/// <summary>
		/// Builds the 13 field-type choices in a fixed order; each text is looked up with
		/// Localization.GetString against the resource file passed in, and each value is the type's
		/// SystemName constant.
		/// </summary>
		internal static ArrayList GetLocalizedListItems(string e)
		{
			return new ArrayList
			{
				new ListItem(Localization.GetString(ArchiveInfo.TextSingleLineType, e), ArchiveInfo.TextSingleLineType),
				new ListItem(Localization.GetString(ArchiveInfo.TextMultipleLineType, e), ArchiveInfo.TextMultipleLineType),
				new ListItem(Localization.GetString(ArchiveInfo.EmailType, e), ArchiveInfo.EmailType),
				new ListItem(Localization.GetString(ArchiveInfo.WebsiteType, e), ArchiveInfo.WebsiteType),
				new ListItem(Localization.GetString(ArchiveInfo.TextHtmlType, e), ArchiveInfo.TextHtmlType),
				new ListItem(Localization.GetString(ArchiveInfo.IntegerType, e), ArchiveInfo.IntegerType),
				new ListItem(Localization.GetString(ArchiveInfo.FloatType, e), ArchiveInfo.FloatType),
				new ListItem(Localization.GetString(ArchiveInfo.DateType, e), ArchiveInfo.DateType),
				new ListItem(Localization.GetString(ArchiveInfo.TimeType, e), ArchiveInfo.TimeType),
				new ListItem(Localization.GetString(ArchiveInfo.DropDownType, e), ArchiveInfo.DropDownType),
				new ListItem(Localization.GetString(ArchiveInfo.CheckBoxesType, e), ArchiveInfo.CheckBoxesType),
				new ListItem(Localization.GetString(ArchiveInfo.RadioButtonsType, e), ArchiveInfo.RadioButtonsType),
				new ListItem(Localization.GetString(ArchiveInfo.TrueFalseType, e), ArchiveInfo.TrueFalseType)
			};
		}
		// the column family a field's value is kept in: archive columns (list and detail fields: t 0 or 1; localized: o)
		// or gallery-image columns (item fields: t 2), by field type
		internal static string GetFieldTypeKey(string e, bool o, int t)
		{
			// An unknown SystemName leaves the result as "". Example: EmailType with o false and t
			// 0 gives TextLineAKey, while the same type with o true and t 2 gives
			// LocalizedText2HKey.
			string result = "";
			switch (e)
			{
			case ArchiveInfo.TextSingleLineType:
			case ArchiveInfo.EmailType:
			case ArchiveInfo.RadioButtonsType:
			case ArchiveInfo.DropDownType:
				result = KeyOf(o, t, ArchiveInfo.TextLineAKey, ArchiveInfo.TextLineAListKey, TypeImageInfo.Text2HKey, TypeImageInfo.LocalizedText2HKey);
				break;
			case ArchiveInfo.WebsiteType:
			case ArchiveInfo.CheckBoxesType:
				result = KeyOf(o, t, ArchiveInfo.TextLineBKey, ArchiveInfo.TextLineBListKey, TypeImageInfo.Text5HKey, TypeImageInfo.LocalizedText5HKey);
				break;
			case ArchiveInfo.TextMultipleLineType:
				result = KeyOf(o, t, ArchiveInfo.TextLineCKey, ArchiveInfo.TextLineCListKey, TypeImageInfo.Text2KKey, TypeImageInfo.LocalizedText2KKey);
				break;
			case ArchiveInfo.TextHtmlType:
				result = KeyOf(o, t, ArchiveInfo.TextMemoKey, ArchiveInfo.TextMemoListKey, TypeImageInfo.Text2KKey, TypeImageInfo.LocalizedText2KKey);
				break;
			case ArchiveInfo.IntegerType:
				result = KeyOf(o, t, ArchiveInfo.IntValueKey, ArchiveInfo.IntValueListKey, TypeImageInfo.IntSettingKey, TypeImageInfo.LocalizedIntKey);
				break;
			case ArchiveInfo.FloatType:
				result = KeyOf(o, t, ArchiveInfo.FloatValueKey, ArchiveInfo.FloatValueListKey, TypeImageInfo.FloatSettingKey, TypeImageInfo.LocalizedFloatKey);
				break;
			case ArchiveInfo.DateType:
			case ArchiveInfo.TimeType:
				result = KeyOf(o, t, ArchiveInfo.DateValueKey, ArchiveInfo.DateValueListKey, TypeImageInfo.DateSettingKey, TypeImageInfo.LocalizedDateKey);
				break;
			case ArchiveInfo.TrueFalseType:
				result = KeyOf(o, t, ArchiveInfo.BoolValueKey, ArchiveInfo.BoolValueListKey, TypeImageInfo.BoolSettingKey, TypeImageInfo.LocalizedBoolKey);
				break;
			}
			return result;
		}
		/// <summary>
		/// Any fieldType other than 0 or 1 takes the image side, so a value of 3 behaves like 2;
		/// localizable then picks between the two keys on that side.
		/// </summary>
		static string KeyOf(bool localizable, int fieldType, string archiveKey, string localizedArchiveKey, string imageKey, string localizedImageKey)
		{
			if (fieldType == 0 || fieldType == 1)
			{
				return localizable ? localizedArchiveKey : archiveKey;
			}
			return localizable ? localizedImageKey : imageKey;
		}
		/// <summary>
		/// The CssClass markers are set only when IsRequired is true, except for radio and
		/// check-box lists, which always get theirs; integer fields get "numreqtxt" and float
		/// fields "numtxt". The control's ID is the definition ID, which ties a posted control back
		/// to its field.
		/// </summary>
		internal static Control CreateFieldControl(ContentTypeFieldDefInfo e)
		{
			Control control = null;
			switch (e.SystemName)
			{
			case ArchiveInfo.TextSingleLineType:
			case ArchiveInfo.EmailType:
			case ArchiveInfo.WebsiteType:
				control = new TextBox();
				if (e.IsRequired)
				{
					((TextBox)control).CssClass = "reqtxt";
				}
				break;
			case ArchiveInfo.DateType:
				control = new DateEditControl();
				if (e.IsRequired)
				{
					((DateEditControl)control).CssClass = "reqtxt";
				}
				break;
			case ArchiveInfo.TimeType:
				control = new DateTimeEditControl();
				if (e.IsRequired)
				{
					((DateTimeEditControl)control).CssClass = "reqtxt";
				}
				break;
			case ArchiveInfo.IntegerType:
				control = new TextBox();
				if (e.IsRequired)
				{
					((TextBox)control).CssClass = "numreqtxt";
				}
				break;
			case ArchiveInfo.FloatType:
				control = new TextBox();
				if (e.IsRequired)
				{
					((TextBox)control).CssClass = "numtxt";
				}
				break;
			case ArchiveInfo.TextMultipleLineType:
				control = new TextBox();
				((TextBox)control).TextMode = TextBoxMode.MultiLine;
				if (e.IsRequired)
				{
					((TextBox)control).CssClass = "reqtxt";
				}
				break;
			case ArchiveInfo.TextHtmlType:
				control = new TextEditor();
				break;
			// The list controls are filled from FieldOptions at creation, so their items already
			// exist when the Bind methods select among them.
			case ArchiveInfo.RadioButtonsType:
				control = ContentTypeFieldDefController.CreateRadioButtonList(e);
				((RadioButtonList)control).CssClass = "rdolst";
				break;
			case ArchiveInfo.CheckBoxesType:
				control = ContentTypeFieldDefController.CreateCheckBoxList(e);
				((CheckBoxList)control).CssClass = "cklst";
				break;
			case ArchiveInfo.DropDownType:
				control = ContentTypeFieldDefController.CreateDropDownList(e);
				break;
			case ArchiveInfo.TrueFalseType:
				control = new CheckBox();
				break;
			}
			control.ID = e.FieldDefinitionID.ToString();
			return control;
		}
		/// <summary>
		/// Binds the control to the ArchiveInfo's stored value, or to DefaultValue when no
		/// ArchiveInfo is given. Integer and float fields never use DefaultValue: with no record,
		/// GetFieldValue gives the typed zero, so the box shows "0".
		/// </summary>
		internal static void BindArchiveFieldControl(Control e, ContentTypeFieldDefInfo o, ArchiveInfo t, DotNetNuke.Entities.Portals.PortalSettings ar)
		{
			string text = "";
			switch (o.SystemName)
			{
			case ArchiveInfo.TextSingleLineType:
			case ArchiveInfo.EmailType:
			case ArchiveInfo.WebsiteType:
				if (t != null)
				{
					((TextBox)e).Text = ContentTypeFieldDefController.GetFieldValue(t, o).ToString();
				}
				else
				{
					((TextBox)e).Text = o.DefaultValue;
				}
				break;
			case ArchiveInfo.DateType:
			{
				// This runs even with no record, because GetFieldValue returns the date default
				// DateTime.MinValue. That value counts as empty, so a stored MinValue also falls
				// through to DefaultValue.
				DateTime dateTime = Convert.ToDateTime(ContentTypeFieldDefController.GetFieldValue(t, o));
				if (t != null && dateTime > DateTime.MinValue)
				{
					((DateEditControl)e).Value = dateTime.Date;
				}
				else if (!string.IsNullOrEmpty(o.DefaultValue))
				{
					((DateEditControl)e).Value = Convert.ToDateTime(o.DefaultValue).Date;
				}
				break;
			}
			case ArchiveInfo.TimeType:
			{
				DateTime dateTime = Convert.ToDateTime(ContentTypeFieldDefController.GetFieldValue(t, o));
				if (t != null && dateTime > DateTime.MinValue)
				{
					((DateTimeEditControl)e).Value = dateTime;
				}
				else if (!string.IsNullOrEmpty(o.DefaultValue))
				{
					((DateTimeEditControl)e).Value = Convert.ToDateTime(o.DefaultValue);
				}
				break;
			}
			case ArchiveInfo.IntegerType:
			{
				int number = Convert.ToInt32(ContentTypeFieldDefController.GetFieldValue(t, o));
				((TextBox)e).Text = number.ToString();
				break;
			}
			case ArchiveInfo.FloatType:
			{
				double number = Convert.ToDouble(ContentTypeFieldDefController.GetFieldValue(t, o));
				((TextBox)e).Text = number.ToString();
				break;
			}
			case ArchiveInfo.TextMultipleLineType:
				((TextBox)e).TextMode = TextBoxMode.MultiLine;
				if (t != null)
				{
					((TextBox)e).Text = ContentTypeFieldDefController.GetFieldValue(t, o).ToString();
				}
				else
				{
					((TextBox)e).Text = o.DefaultValue;
				}
				break;
			case ArchiveInfo.TextHtmlType:
				// Both the stored HTML and the default pass through
				// CategoryAccess.NormalizeHtmlLinks with the portal settings; the image-field
				// binder assigns HTML unchanged.
				if (t != null)
				{
					((TextEditor)e).Text = CategoryAccess.NormalizeHtmlLinks(ar, ContentTypeFieldDefController.GetFieldValue(t, o).ToString());
				}
				else
				{
					((TextEditor)e).Text = CategoryAccess.NormalizeHtmlLinks(ar, o.DefaultValue);
				}
				break;
			// ListControl.Text selects the item whose Value matches. The Values are option indices
			// set by CreateRadioButtonList, so the stored text must be an index such as "2", not
			// the option text.
			case ArchiveInfo.RadioButtonsType:
				if (t != null)
				{
					text = ContentTypeFieldDefController.GetFieldValue(t, o).ToString();
				}
				else
				{
					text = o.DefaultValue;
				}
				((RadioButtonList)e).Text = text;
				break;
			case ArchiveInfo.CheckBoxesType:
				if (t != null)
				{
					text = ContentTypeFieldDefController.GetFieldValue(t, o).ToString();
				}
				else
				{
					text = o.DefaultValue;
				}
				// Check-box values are stored as option texts joined by "##@##". For example,
				// "Red##@##Blue" ticks the items whose Text is Red and Blue; blank pieces and
				// texts with no matching item are skipped.
				if (text.Length > 0)
				{
					string[] array = Regex.Split(text, "##@##");
					string[] array2 = array;
					for (int i = 0; i < array2.Length; i++)
					{
						string b = array2[i];
						if (b.Trim().Length > 0)
						{
							ListItem listItem = ((CheckBoxList)e).Items.FindByText(b);
							if (listItem != null)
							{
								listItem.Selected = true;
							}
						}
					}
				}
				break;
			// As with radio buttons, the stored text selects by Value, which is the option's
			// index.
			case ArchiveInfo.DropDownType:
				if (t != null)
				{
					text = ContentTypeFieldDefController.GetFieldValue(t, o).ToString();
				}
				else
				{
					text = o.DefaultValue;
				}
				((DropDownList)e).Text = text;
				break;
			case ArchiveInfo.TrueFalseType:
				// Convert.ToBoolean reads the stored object or the DefaultValue string; a null
				// string gives false.
				if (t != null)
				{
					((CheckBox)e).Checked = Convert.ToBoolean(ContentTypeFieldDefController.GetFieldValue(t, o));
				}
				else
				{
					((CheckBox)e).Checked = Convert.ToBoolean(o.DefaultValue);
				}
				break;
			}
		}
		/// <summary>
		/// Never returns null for a key that GetDefaultTypeValue knows. A null ArchiveInfo, a
		/// missing dictionary entry and a null stored value all resolve to that key's typed
		/// default, such as "" for text or 0 for integer.
		/// </summary>
		internal static object GetFieldValue(ArchiveInfo e, ContentTypeFieldDefInfo o)
		{
			object obj = null;
			string text = ContentTypeFieldDefController.GetFieldTypeKey(o.SystemName, o.IsLocalizable, o.FieldType);
			if (e != null)
			{
				// FieldType 0 values live in the archive's own columns. Any other type is looked
				// up by FieldDefinitionID in the localized or the plain custom-field dictionary,
				// as IsLocalizable decides.
				if (o.FieldType != 0)
				{
					if (o.IsLocalizable)
					{
						if (!e.CustomLocalizedFieldDictionary.ContainsKey(o.FieldDefinitionID))
						{
							obj = ContentTypeFieldDefController.GetDefaultTypeValue(text);
						}
						else
						{
							obj = e.CustomLocalizedFieldDictionary[o.FieldDefinitionID].FieldValue;
						}
					}
					else
					{
						if (e.CustomFieldDictionary.ContainsKey(o.FieldDefinitionID))
						{
							obj = e.CustomFieldDictionary[o.FieldDefinitionID].FieldValue;
						}
						else
						{
							obj = ContentTypeFieldDefController.GetDefaultTypeValue(text);
						}
					}
				}
				else
				{
					obj = e.GetFieldValue(o.ColumnName);
				}
			}
			if (obj == null)
			{
				obj = ContentTypeFieldDefController.GetDefaultTypeValue(text);
			}
			return obj;
		}
		/// <summary>
		/// Maps each archive key and its List variant to the same typed default. Any other key,
		/// including every TypeImageInfo key, yields null.
		/// </summary>
		internal static object GetDefaultTypeValue(string e)
		{
			object result = null;
			switch (e)
			{
			case ArchiveInfo.TextLineAKey:
			case ArchiveInfo.TextLineBKey:
			case ArchiveInfo.TextLineCKey:
			case ArchiveInfo.TextMemoKey:
			case ArchiveInfo.TextLineAListKey:
			case ArchiveInfo.TextLineBListKey:
			case ArchiveInfo.TextLineCListKey:
			case ArchiveInfo.TextMemoListKey:
				result = "";
				break;
			case ArchiveInfo.BoolValueKey:
			case ArchiveInfo.BoolValueListKey:
				result = false;
				break;
			case ArchiveInfo.DateValueKey:
			case ArchiveInfo.DateValueListKey:
				result = DateTime.MinValue;
				break;
			case ArchiveInfo.FloatValueKey:
			case ArchiveInfo.FloatValueListKey:
				result = 0d;
				break;
			case ArchiveInfo.IntValueKey:
			case ArchiveInfo.IntValueListKey:
				result = 0;
				break;
			}
			return result;
		}
		/// <summary>
		/// Mirrors BindArchiveFieldControl for image records, reading through
		/// GetTypeImageFieldValue; HTML is not passed through link normalization.
		/// </summary>
		internal static void BindImageFieldControl(Control e, ContentTypeFieldDefInfo o, TypeImageInfo t)
		{
			string text = "";
			switch (o.SystemName)
			{
			case ArchiveInfo.TextSingleLineType:
			case ArchiveInfo.EmailType:
			case ArchiveInfo.WebsiteType:
				if (t != null)
				{
					((TextBox)e).Text = ContentTypeFieldDefController.GetTypeImageFieldValue(t, o).ToString();
				}
				else
				{
					((TextBox)e).Text = o.DefaultValue;
				}
				break;
			case ArchiveInfo.DateType:
			{
				DateTime dateTime = Convert.ToDateTime(ContentTypeFieldDefController.GetTypeImageFieldValue(t, o));
				if (t != null && dateTime > DateTime.MinValue)
				{
					((DateEditControl)e).Value = dateTime.Date;
				}
				else if (!string.IsNullOrEmpty(o.DefaultValue))
				{
					((DateEditControl)e).Value = Convert.ToDateTime(o.DefaultValue).Date;
				}
				break;
			}
			case ArchiveInfo.TimeType:
			{
				DateTime dateTime = Convert.ToDateTime(ContentTypeFieldDefController.GetTypeImageFieldValue(t, o));
				if (t != null && dateTime > DateTime.MinValue)
				{
					((DateTimeEditControl)e).Value = dateTime;
				}
				else if (!string.IsNullOrEmpty(o.DefaultValue))
				{
					((DateTimeEditControl)e).Value = Convert.ToDateTime(o.DefaultValue);
				}
				break;
			}
			case ArchiveInfo.IntegerType:
			{
				int number = Convert.ToInt32(ContentTypeFieldDefController.GetTypeImageFieldValue(t, o));
				((TextBox)e).Text = number.ToString();
				break;
			}
			case ArchiveInfo.FloatType:
			{
				double number = Convert.ToDouble(ContentTypeFieldDefController.GetTypeImageFieldValue(t, o));
				((TextBox)e).Text = number.ToString();
				break;
			}
			case ArchiveInfo.TextMultipleLineType:
				((TextBox)e).TextMode = TextBoxMode.MultiLine;
				if (t != null)
				{
					((TextBox)e).Text = ContentTypeFieldDefController.GetTypeImageFieldValue(t, o).ToString();
				}
				else
				{
					((TextBox)e).Text = o.DefaultValue;
				}
				break;
			case ArchiveInfo.TextHtmlType:
				if (t != null)
				{
					((TextEditor)e).Text = ContentTypeFieldDefController.GetTypeImageFieldValue(t, o).ToString();
				}
				else
				{
					((TextEditor)e).Text = o.DefaultValue;
				}
				break;
			case ArchiveInfo.RadioButtonsType:
				if (t != null)
				{
					text = ContentTypeFieldDefController.GetTypeImageFieldValue(t, o).ToString();
				}
				else
				{
					text = o.DefaultValue;
				}
				((RadioButtonList)e).Text = text;
				break;
			case ArchiveInfo.CheckBoxesType:
				if (t != null)
				{
					text = ContentTypeFieldDefController.GetTypeImageFieldValue(t, o).ToString();
				}
				else
				{
					text = o.DefaultValue;
				}
				if (text.Length > 0)
				{
					string[] array = Regex.Split(text, "##@##");
					string[] array2 = array;
					for (int i = 0; i < array2.Length; i++)
					{
						string b = array2[i];
						if (b.Trim().Length > 0)
						{
							ListItem listItem = ((CheckBoxList)e).Items.FindByText(b);
							if (listItem != null)
							{
								listItem.Selected = true;
							}
						}
					}
				}
				break;
			case ArchiveInfo.DropDownType:
				if (t != null)
				{
					text = ContentTypeFieldDefController.GetTypeImageFieldValue(t, o).ToString();
				}
				else
				{
					text = o.DefaultValue;
				}
				((DropDownList)e).Text = text;
				break;
			case ArchiveInfo.TrueFalseType:
				if (t != null)
				{
					((CheckBox)e).Checked = Convert.ToBoolean(ContentTypeFieldDefController.GetTypeImageFieldValue(t, o));
				}
				else
				{
					((CheckBox)e).Checked = Convert.ToBoolean(o.DefaultValue);
				}
				break;
			}
		}
		/// <summary>
		/// A value is read by ColumnName only when a TypeImageInfo is given and FieldType is 2. A
		/// null result then becomes the typed default for the field's image key.
		/// </summary>
		internal static object GetTypeImageFieldValue(TypeImageInfo e, ContentTypeFieldDefInfo o)
		{
			object obj = null;
			if (e != null && o.FieldType == 2)
			{
				obj = e.GetValueByName(o.ColumnName);
			}
			string text;
			// For FieldType 0 or 1, GetFieldTypeKey returns an archive key that no case here
			// matches, so obj stays null.
			if ((text = ContentTypeFieldDefController.GetFieldTypeKey(o.SystemName, o.IsLocalizable, o.FieldType)) != null)
			{
				switch (text)
				{
				case TypeImageInfo.Text2HKey:
				case TypeImageInfo.Text5HKey:
				case TypeImageInfo.Text2KKey:
				case TypeImageInfo.LocalizedText2HKey:
				case TypeImageInfo.LocalizedText5HKey:
				case TypeImageInfo.LocalizedText2KKey:
					if (obj == null)
					{
						obj = "";
					}
					break;
				case TypeImageInfo.BoolSettingKey:
				case TypeImageInfo.LocalizedBoolKey:
					if (obj == null)
					{
						obj = false;
					}
					break;
				case TypeImageInfo.DateSettingKey:
				case TypeImageInfo.LocalizedDateKey:
					if (obj == null)
					{
						obj = DateTime.MinValue;
					}
					break;
				case TypeImageInfo.FloatSettingKey:
				case TypeImageInfo.LocalizedFloatKey:
					if (obj == null)
					{
						obj = 0d;
					}
					break;
				case TypeImageInfo.IntSettingKey:
				case TypeImageInfo.LocalizedIntKey:
					if (obj == null)
					{
						obj = 0;
					}
					break;
				}
			}
			return obj;
		}
		/// <summary>
		/// Item Values are zero-based positions in FieldOptions, e.g. options A, B, C give Values
		/// "0", "1", "2"; the binders depend on this when they select by Value.
		/// </summary>
		internal static Control CreateRadioButtonList(ContentTypeFieldDefInfo e)
		{
			RadioButtonList radioButtonList = new RadioButtonList();
			for (int i = 0; i < e.FieldOptions.Count; i++)
			{
				ListItem listItem = new ListItem(e.FieldOptions[i].OptionText, i.ToString());
				radioButtonList.Items.Add(listItem);
			}
			return radioButtonList;
		}
		/// <summary>
		/// Same index-valued items as the radio list, but the binders select check boxes by item
		/// Text.
		/// </summary>
		internal static Control CreateCheckBoxList(ContentTypeFieldDefInfo e)
		{
			CheckBoxList checkBoxList = new CheckBoxList();
			for (int i = 0; i < e.FieldOptions.Count; i++)
			{
				FieldOptionsInfo fieldOptionsInfo = e.FieldOptions[i];
				ListItem listItem = new ListItem(fieldOptionsInfo.OptionText, i.ToString());
				checkBoxList.Items.Add(listItem);
			}
			return checkBoxList;
		}
		/// <summary>
		/// Same index-valued items; binding selects by Value.
		/// </summary>
		internal static Control CreateDropDownList(ContentTypeFieldDefInfo e)
		{
			DropDownList dropDownList = new DropDownList();
			for (int i = 0; i < e.FieldOptions.Count; i++)
			{
				FieldOptionsInfo fieldOptionsInfo = e.FieldOptions[i];
				ListItem listItem = new ListItem(fieldOptionsInfo.OptionText, i.ToString());
				dropDownList.Items.Add(listItem);
			}
			return dropDownList;
		}
		/// <summary>
		/// Unlike CreateFieldControl, every text, number and choice type gets a plain TextBox with
		/// no options. The time control always gets "reqtxt" whatever IsRequired holds, and the ID
		/// is again the definition ID.
		/// </summary>
		internal static Control CreateTypedFieldControl(ContentTypeFieldDefInfo e)
		{
			Control control = null;
			switch (e.SystemName)
			{
			case ArchiveInfo.TextSingleLineType:
			case ArchiveInfo.TextMultipleLineType:
			case ArchiveInfo.EmailType:
			case ArchiveInfo.WebsiteType:
			case ArchiveInfo.TextHtmlType:
			case ArchiveInfo.IntegerType:
			case ArchiveInfo.FloatType:
			case ArchiveInfo.DropDownType:
			case ArchiveInfo.CheckBoxesType:
			case ArchiveInfo.RadioButtonsType:
				control = new TextBox();
				break;
			case ArchiveInfo.DateType:
				control = new DateEditControl();
				break;
			case ArchiveInfo.TimeType:
				control = new DateTimeEditControl();
				((DateTimeEditControl)control).CssClass = "reqtxt";
				break;
			case ArchiveInfo.TrueFalseType:
				control = new CheckBox();
				break;
			}
			control.ID = e.FieldDefinitionID.ToString();
			return control;
		}
		/// <summary>
		/// Returns how many numbered columns a key's family offers; GetColumnName tries suffixes 1
		/// up to this count. An unknown key gives 0, so GetColumnName then returns "".
		/// </summary>
		internal static int GetDataTypeSize(string e)
		{
			int num = 0;
			switch (e)
			{
			case ArchiveInfo.TextLineAKey:
				num = 10;
				break;
			case ArchiveInfo.TextLineBKey:
				num = 6;
				break;
			case ArchiveInfo.TextLineCKey:
				num = 6;
				break;
			case ArchiveInfo.TextMemoKey:
				num = 5;
				break;
			case ArchiveInfo.IntValueKey:
				num = 8;
				break;
			case ArchiveInfo.BoolValueKey:
				num = 8;
				break;
			case ArchiveInfo.DateValueKey:
				num = 8;
				break;
			case ArchiveInfo.FloatValueKey:
				num = 8;
				break;
			case ArchiveInfo.TextLineAListKey:
				num = 10;
				break;
			case ArchiveInfo.TextLineBListKey:
				num = 6;
				break;
			case ArchiveInfo.TextLineCListKey:
				num = 6;
				break;
			case ArchiveInfo.TextMemoListKey:
				num = 5;
				break;
			case ArchiveInfo.IntValueListKey:
				num = 8;
				break;
			case ArchiveInfo.BoolValueListKey:
				num = 8;
				break;
			case ArchiveInfo.DateValueListKey:
				num = 8;
				break;
			case ArchiveInfo.FloatValueListKey:
				num = 8;
				break;
			case TypeImageInfo.Text2HKey:
				num = 6;
				break;
			case TypeImageInfo.Text5HKey:
				num = 6;
				break;
			case TypeImageInfo.Text2KKey:
				num = 6;
				break;
			case TypeImageInfo.IntSettingKey:
				num = 4;
				break;
			case TypeImageInfo.BoolSettingKey:
				num = 4;
				break;
			case TypeImageInfo.DateSettingKey:
				num = 4;
				break;
			case TypeImageInfo.FloatSettingKey:
				num = 4;
				break;
			case TypeImageInfo.LocalizedText2HKey:
				num = 6;
				break;
			case TypeImageInfo.LocalizedText5HKey:
				num = 6;
				break;
			case TypeImageInfo.LocalizedText2KKey:
				num = 6;
				break;
			case TypeImageInfo.LocalizedIntKey:
				num = 4;
				break;
			case TypeImageInfo.LocalizedBoolKey:
				num = 4;
				break;
			case TypeImageInfo.LocalizedDateKey:
				num = 4;
				break;
			case TypeImageInfo.LocalizedFloatKey:
				num = 4;
				break;
			}
			return num;
		}
		/// <summary>
		/// True only for the integer and float SystemNames.
		/// </summary>
		internal static bool IsFlagValue(string e)
		{
			return e == ArchiveInfo.IntegerType || e == ArchiveInfo.FloatType;
		}
		/// <summary>
		/// Returns a validation regular expression for the given name, or "" for names with no
		/// pattern. Each pattern also accepts an empty string, since every part is optional.
		/// </summary>
		internal static string GetDisplayNameKey(string e)
		{
			string result = "";
			switch (e)
			{
			case ArchiveInfo.IntegerType:
			case "Price":
			case "Click":
				// Accepts an optional sign followed by digits, e.g. "-12" or "+7". "Price" and
				// "Click" share this pattern with the integer type.
				result = "^[-+]?[0-9]*$";
				break;
			case ArchiveInfo.FloatType:
				result = "^[-+]?[0-9]*(\\.[0-9]+)?$";
				break;
			case ArchiveInfo.EmailType:
				result = "^([\\w.%+-]+@[\\w-]+(\\.[\\w-]+)+)?$";
				break;
			case ArchiveInfo.WebsiteType:
				result = "^((https?|ftp)://[^\\s]+)?$";
				break;
			case ArchiveInfo.TimeType:
				result = "^(\\d{1,4}[-./]\\d{1,2}[-./]\\d{1,4}(\\s+\\d{1,2}:\\d{2}(:\\d{2})?(\\s*[AaPp][Mm])?)?)?$";
				break;
			}
			return result;
		}
		/// <summary>
		/// Returns false for null and for any string the pattern rejects, then reads the numbers
		/// around the separators for a day-range check.
		/// </summary>
		public static bool IsDateTime(string strValue)
		{
			int num = -1, num2 = -1, length = -1;
			if (strValue == null)
			{
				return false;
			}
			string pattern = "((((?<day>29)(?<separator>[-./])(?<month>0?2)\\3)|((?<day>30|31)(?<separator>[-./])(?<month>0?[13578]|1[02])\\6)|((?<day>0?[1-9]|1\\d|2[0-8])(?<separator>[-./])(?<month>0?[123456789]|1[012])\\9))((?<year>((1[6-9]|[2-9]\\d)?\\d{2})))|(29(?<separator>[-./])0?2\\12(?<year>(((1[6-9]|[2-9]\\d)?(0[48]|[2468][048]|[13579][26])|((16|[2468][048]|[3579][26])00)))))(\\s(((0?[1-9])|(1[0-2]))\\:([0-5][0-9])((\\s)|(\\:([0-5][0-9])\\s))([AM|PM|am|pm]{2,2})))?$";
			if (!Regex.IsMatch(strValue, pattern))
			{
				return false;
			}
			// Without a colon, num and num2 are the first two slashes and length is the first
			// space. With a colon, they are the first two colons and length is the first 'M'.
			if (-1 == (num = strValue.IndexOf(":")))
			{
				num = strValue.IndexOf("/");
				num2 = strValue.IndexOf("/", num + 1);
				length = strValue.IndexOf(" ");
			}
			else
			{
				num2 = strValue.IndexOf(":", num + 1);
				length = strValue.IndexOf("M");
			}
			// When no second separator is found, the pattern match alone decides. "29-02-2024" has
			// no '/', so num2 is -1 and true is returned; so is a time with a single colon.
			if (-1 == num2)
			{
				return true;
			}
			// With no end marker, Length + 3 makes the third substring run to the end of the
			// string. For "12/05/2024", num is 2, num2 is 5 and length is 13, so Substring(6, 4)
			// gives "2024".
			if (-1 == length)
			{
				length = strValue.Length + 3;
			}
			int num3 = Convert.ToInt32(strValue.Substring(0, num));
			int month = Convert.ToInt32(strValue.Substring(num + 1, num2 - num - 1));
			int num4 = Convert.ToInt32(strValue.Substring(num2 + 1, length - num2 - 4));
			// Months 1, 3, 5, 7, 8, 10 and 12 allow up to 31. Month 2 allows 29 or 28, using the
			// 400/4/100 leap rule applied to num3, and every other month allows 30.
			bool isLongMonth = month < 8 ? month % 2 == 1 : (month >= 8 && month % 2 == 0);
			if (isLongMonth)
			{
				return num4 < 32;
			}
			if (month == 2)
			{
				if (num3 % 400 == 0 || (num3 % 4 == 0 && num3 % 100 > 0))
				{
					return num4 < 30;
				}
				return num4 < 29;
			}
			return num4 < 31;
		}
		/// <summary>
		/// Finds the first column name in the DataBaseType family that is free for this
		/// localizability. It checks the fields of the content type and of every type above it on
		/// its TypePath. Example: if fields already use key1 and key2 with the same IsLocalizable,
		/// it returns key3.
		/// </summary>
		public string GetColumnName(int TypeId, int FieldType, int PortalId, string CultureCode, string DataBaseType, bool IsLocalizable)
		{
			int dataTypeSize = ContentTypeFieldDefController.GetDataTypeSize(DataBaseType);
			ContentTypeInfo contentType = ContentServices.ContentTypeController.GetContentType(TypeId, PortalId, CultureCode, false);
			List<ContentTypeFieldDefInfo> typeFieldsByTypePath = this.GetTypeFieldsByTypePath(contentType.TypePath, FieldType, PortalId, CultureCode);
			for (int num = 1; num <= dataTypeSize; num++)
			{
				string targetValue = DataBaseType + num;
				bool flag = false;
				foreach (ContentTypeFieldDefInfo current in typeFieldsByTypePath)
				{
					// A column counts as taken only when IsLocalizable matches, so a localizable
					// and a plain field can share the same column name.
					if (current.ColumnName == targetValue && current.IsLocalizable == IsLocalizable)
					{
						flag = true;
						break;
					}
				}
				if (!flag)
				{
					return targetValue;
				}
			}
			// "" means every slot up to GetDataTypeSize is taken, or the key is unknown.
			return "";
		}
		/// <summary>
		/// Clears the portal's cached field lists before the insert so that the next read reloads
		/// from the data provider; it returns whatever the provider's AddTypeField returns.
		/// </summary>
		public int AddTypeField(int TypeId, int FieldType, string FieldName, string DefaultValue, string HelpInfo, string DefaultCultureCode, string CultureCode, string ColumnName, bool IsRequired, bool IsLocalizable, bool IsSearchable, bool IsSortable, bool IsNumber, string VerifyExpression, string TemplateToken, string DisplayName, string SystemName, string REStringResource, int PortalId)
		{
			this.RemoveTypeFieldCache(PortalId);
			return DataProvider.Instance().AddTypeField(TypeId, FieldType, FieldName, DefaultValue, HelpInfo, DefaultCultureCode, CultureCode, ColumnName, IsRequired, IsLocalizable, IsSearchable, IsSortable, IsNumber, VerifyExpression, TemplateToken, DisplayName, SystemName, REStringResource, PortalId);
		}
		/// <summary>
		/// Same as the overload above, with every value taken from the definition object.
		/// </summary>
		public int AddTypeField(ContentTypeFieldDefInfo fdi)
		{
			this.RemoveTypeFieldCache(fdi.PortalId);
			return DataProvider.Instance().AddTypeField(fdi.TypeId, fdi.FieldType, fdi.FieldName, fdi.DefaultValue, fdi.HelpInfo, fdi.DefaultCultureCode, fdi.CultureCode, fdi.ColumnName, fdi.IsRequired, fdi.IsLocalizable, fdi.IsSearchable, fdi.IsSortable, fdi.IsNumber, fdi.VerifyExpression, fdi.TemplateToken, fdi.DisplayName, fdi.SystemName, fdi.REStringResource, fdi.PortalId);
		}
		/// <summary>
		/// Clears the cached lists, then writes every property by FieldDefinitionID. FieldType is
		/// not passed, so an update keeps the stored field type.
		/// </summary>
		public void UpdateTypeField(ContentTypeFieldDefInfo fdi)
		{
			this.RemoveTypeFieldCache(fdi.PortalId);
			DataProvider.Instance().UpdateTypeField(fdi.FieldDefinitionID, fdi.TypeId, fdi.FieldName, fdi.DefaultValue, fdi.HelpInfo, fdi.DefaultCultureCode, fdi.CultureCode, fdi.ColumnName, fdi.IsRequired, fdi.IsLocalizable, fdi.IsSearchable, fdi.IsSortable, fdi.IsNumber, fdi.VerifyExpression, fdi.TemplateToken, fdi.DisplayName, fdi.SystemName, fdi.REStringResource, fdi.PortalId);
		}
		public void UpdateTypeField(int FieldDefinitionID, int TypeId, string FieldName, string DefaultValue, string HelpInfo, string DefaultCultureCode, string CultureCode, string ColumnName, bool IsRequired, bool IsLocalizable, bool IsSearchable, bool IsSortable, bool IsNumber, string VerifyExpression, string TemplateToken, string DisplayName, string SystemName, string REStringResource, int PortalId)
		{
			this.RemoveTypeFieldCache(PortalId);
			DataProvider.Instance().UpdateTypeField(FieldDefinitionID, TypeId, FieldName, DefaultValue, HelpInfo, DefaultCultureCode, CultureCode, ColumnName, IsRequired, IsLocalizable, IsSearchable, IsSortable, IsNumber, VerifyExpression, TemplateToken, DisplayName, SystemName, REStringResource, PortalId);
		}
		/// <summary>
		/// Passes every definition property plus DeleteDisabledLanguage to the data provider. It is
		/// static and, unlike the instance writers, does not call RemoveTypeFieldCache.
		/// </summary>
		public static void SyncronizeTypeField(ContentTypeFieldDefInfo fdi, bool DeleteDisabledLanguage)
		{
			DataProvider.Instance().SyncronizeTypeField(fdi.FieldDefinitionID, fdi.TypeId, fdi.FieldName, fdi.DefaultValue, fdi.HelpInfo, fdi.DefaultCultureCode, fdi.CultureCode, fdi.ColumnName, fdi.IsRequired, fdi.IsLocalizable, fdi.IsSearchable, fdi.IsSortable, fdi.IsNumber, fdi.VerifyExpression, fdi.TemplateToken, fdi.DisplayName, fdi.SystemName, fdi.REStringResource, fdi.PortalId, DeleteDisabledLanguage);
		}
		/// <summary>
		/// Clears the portal's cached lists, then deletes the definition through the data provider.
		/// </summary>
		public void DeleteTypeField(int FieldDefinitionID, int PortalId)
		{
			this.RemoveTypeFieldCache(PortalId);
			DataProvider.Instance().DeleteTypeField(FieldDefinitionID, PortalId);
		}
		/// <summary>
		/// The cache key is built per locale of the portal and must keep the same format as the key
		/// in GetAllTypeFields, or stale lists would survive a write.
		/// </summary>
		public void RemoveTypeFieldCache(int PortalID)
		{
			foreach (Locale locale in DotNetNuke.ComponentModel.ComponentBase<DotNetNuke.Services.Localization.ILocaleController, DotNetNuke.Services.Localization.LocaleController>.Instance.GetLocales(PortalID).Values)
			{
				string strCacheKey = string.Format("GetAllContentTypeFields|{0}|{1}", PortalID, locale.Code);
				DataCache.RemoveCache(strCacheKey);
			}
		}
		/// <summary>
		/// Builds a new list of new items through the ContentTypeFieldDefInfo copy constructor, so
		/// changes to the returned list do not alter the list passed in.
		/// </summary>
		private List<ContentTypeFieldDefInfo> CloneTypeFields(List<ContentTypeFieldDefInfo> fields)
		{
			List<ContentTypeFieldDefInfo> list = new List<ContentTypeFieldDefInfo>();
			foreach (ContentTypeFieldDefInfo current in fields)
			{
				ContentTypeFieldDefInfo item = new ContentTypeFieldDefInfo(current);
				list.Add(item);
			}
			return list;
		}
		/// <summary>
		/// Returns the list cached under portal and culture; on a miss, CBO calls
		/// GetAllTypeFieldsCallBack with the two values in ParamList. The CacheItemArgs are given a
		/// timeout of 20 and high priority. The filter methods return items from this list, so
		/// changing one changes the cached entry.
		/// </summary>
		public List<ContentTypeFieldDefInfo> GetAllTypeFields(int PortalID, string CultureCode)
		{
			string text = string.Format("GetAllContentTypeFields|{0}|{1}", PortalID, CultureCode);
			CacheItemArgs cacheItem = new CacheItemArgs(text, 20, System.Web.Caching.CacheItemPriority.High, new object[]
			{
				PortalID,
				CultureCode
			});
			return CBO.GetCachedObject<List<ContentTypeFieldDefInfo>>(cacheItem, new CacheItemExpiredCallback(ContentTypeFieldDefController.GetAllTypeFieldsCallBack));
		}
		/// <summary>
		/// ParamList order must match the array built in GetAllTypeFields: portal ID first, culture
		/// code second.
		/// </summary>
		private static object GetAllTypeFieldsCallBack(CacheItemArgs e)
		{
			int portalID = (int)e.ParamList[0];
			string cultureCode = (string)e.ParamList[1];
			List<ContentTypeFieldDefInfo> result = CBO.FillCollection<ContentTypeFieldDefInfo>(DataProvider.Instance().GetAllTypeFields(portalID, cultureCode));
			return result;
		}
		/// <summary>
		/// Keeps only the definitions whose TypeId matches exactly, so fields declared on ancestor
		/// types are left out.
		/// </summary>
		public List<ContentTypeFieldDefInfo> GetTypeFieldsByType(int ContentTypeId, int PortalID, string CultureCode)
		{
			List<ContentTypeFieldDefInfo> list = null;
			list = this.GetAllTypeFields(PortalID, CultureCode);
			List<ContentTypeFieldDefInfo> list2 = new List<ContentTypeFieldDefInfo>();
			foreach (ContentTypeFieldDefInfo current in list)
			{
				if (current.TypeId == ContentTypeId)
				{
					list2.Add(current);
				}
			}
			return list2;
		}
		/// <summary>
		/// Keeps fields whose TypePath is the given path or one of its ancestors and whose
		/// FieldType matches. The added "/" stops prefix clashes: for "/1/5", fields on "/1" and
		/// "/1/5" match, but a field on "/1/50" does not match a query for "/1/5".
		/// </summary>
		public List<ContentTypeFieldDefInfo> GetTypeFieldsByTypePath(string TypePath, int FieldType, int PortalID, string CultureCode)
		{
			List<ContentTypeFieldDefInfo> list = null;
			list = this.GetAllTypeFields(PortalID, CultureCode);
			List<ContentTypeFieldDefInfo> list2 = new List<ContentTypeFieldDefInfo>();
			foreach (ContentTypeFieldDefInfo current in list)
			{
				if ((TypePath + "/").IndexOf(current.TypePath + "/") == 0 && current.FieldType == FieldType)
				{
					list2.Add(current);
				}
			}
			return list2;
		}
		/// <summary>
		/// Same ancestor-path match as the overload above, without the FieldType filter.
		/// </summary>
		public List<ContentTypeFieldDefInfo> GetTypeFieldsByTypePath(string TypePath, int PortalID, string CultureCode)
		{
			List<ContentTypeFieldDefInfo> list = null;
			list = this.GetAllTypeFields(PortalID, CultureCode);
			List<ContentTypeFieldDefInfo> list2 = new List<ContentTypeFieldDefInfo>();
			foreach (ContentTypeFieldDefInfo current in list)
			{
				if ((TypePath + "/").IndexOf(current.TypePath + "/") == 0)
				{
					list2.Add(current);
				}
			}
			return list2;
		}
		/// <summary>
		/// Exact TypeId match with a FieldType filter, so fields declared on ancestor types are
		/// left out.
		/// </summary>
		public List<ContentTypeFieldDefInfo> GetTypeFieldsByType(int ContentTypeId, int FieldType, int PortalID, string CultureCode)
		{
			List<ContentTypeFieldDefInfo> list = null;
			list = this.GetAllTypeFields(PortalID, CultureCode);
			List<ContentTypeFieldDefInfo> list2 = new List<ContentTypeFieldDefInfo>();
			foreach (ContentTypeFieldDefInfo current in list)
			{
				if (current.TypeId == ContentTypeId && current.FieldType == FieldType)
				{
					list2.Add(current);
				}
			}
			return list2;
		}
		/// <summary>
		/// Scans the cached list and returns the first matching definition itself, not a copy, or
		/// null when none matches.
		/// </summary>
		public ContentTypeFieldDefInfo GetTypeFieldsByFieldDefinitionId(int FieldDefinitionId, int PortalID, string CultureCode)
		{
			List<ContentTypeFieldDefInfo> list = null;
			list = this.GetAllTypeFields(PortalID, CultureCode);
			foreach (ContentTypeFieldDefInfo current in list)
			{
				if (current.FieldDefinitionID == FieldDefinitionId)
				{
					return current;
				}
			}
			return null;
		}
	}
}
