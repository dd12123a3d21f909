/*
 * Turns an archive item's stored field values into display strings for token replacement.
 * GetListFieldValue reads a value through GetFieldValue and picks a formatting rule from the first
 * two letters of the property name. GetDetailOrItemFieldValue splits a semicolon-separated
 * property name into a key index, a type and a field name, then looks the value up in one of two
 * dictionaries. Both methods return an empty string when no rule matches and leave
 * propertyNotFound as the caller passed it. KeyID maps onto ItemId.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using DotNetNuke.Entities;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Services.Tokens;
using GalvaRio.ContentManager.Components.Business;
using Lookup;

namespace GalvaRio.ContentManager
{
    public partial class ArchiveInfo : IHydratable, IPropertyAccess
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetListFieldValue(string lowerPropertyName, string format, CultureInfo formatProvider, ref bool propertyNotFound)
        {
            // The lookup uses the upper-cased name, while the prefix test below upper-cases only
            // its first two letters.
            object fieldValue = GetFieldValue(lowerPropertyName.ToUpper());
            string displayString = string.Empty;

            double d;
            // Names shorter than two characters make Substring throw ArgumentOutOfRangeException;
            // a name starting with "lf" picks the float branch.
            string displayType = lowerPropertyName.Substring(0, 2).ToUpper();
            switch (displayType)
            {
                case "ST":
                case "LS":
                    propertyNotFound = false;
                    displayString = PropertyAccess.FormatString(Convert.ToString(fieldValue), format);
                    break;
                // Integer values are formatted with formatProvider only, and the format argument
                // is ignored.
                case "SI":
                case "LI":
                    propertyNotFound = false;
                    displayString = Convert.ToString(fieldValue, formatProvider);
                    break;
                case "SB":
                case "LB":
                    propertyNotFound = false;
                    displayString = PropertyAccess.Boolean2LocalizedYesNo(Convert.ToBoolean(fieldValue), formatProvider);
                    break;
                case "SD":
                case "LD":
                    propertyNotFound = false;
                    // A date at DateTime.MinValue, which Convert.ToDateTime also returns for null,
                    // leaves the result empty, so an unset date shows blank.
                    if (Convert.ToDateTime(fieldValue) > DateTime.MinValue)
                    {
                        // An empty format falls back to DateFormat, and the date is converted
                        // using the item's TimeZone.
                        displayString = CategoryAccess.FormatLocalDate(Convert.ToDateTime(fieldValue), formatProvider.Name, format.Length > 0 ? format : DateFormat, TimeZone, true);
                    }
                    break;
                case "SF":
                case "LF":
                    propertyNotFound = false;
                    if (format == string.Empty)
                    {
                        // The default shows up to ten decimals without trailing zeros: 2.50 gives
                        // "2.5" and 3.0 gives "3".
                        format = string.Intern("0.##########");
                    }
                    d = Convert.ToDouble(fieldValue);
                    displayString = d.ToString(format, formatProvider);
                    break;
            }
            return displayString;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetDetailOrItemFieldValue(string propertyName, string format, CultureInfo formatProvider, ref bool propertyNotFound)
        {
            string displayString = string.Empty;

            // The name must begin with a number followed by ";": for "3;CF;…", keyIndex is 3. With
            // no ";" present, IndexOf returns -1 and Substring throws; a non-numeric prefix makes
            // Convert.ToInt32 throw.
            int keyIndex = Convert.ToInt32(propertyName.Substring(0, propertyName.IndexOf(string.Intern(";"))));
            propertyName = propertyName.Substring(propertyName.IndexOf(string.Intern(";")) + 1);
            // After the index is cut off, a second ";" must end the type code, or Substring
            // throws.
            string type = propertyName.Substring(0, propertyName.IndexOf(string.Intern(";")));
            // The field name is the text after the last separator, upper-cased so the comparisons
            // below ignore case.
            string fieldName = propertyName.Substring(propertyName.LastIndexOf(string.Intern(StringDecoder.Decode("ideg", 330195929))) + 1).ToUpper();
            var propertyValue = default(double);
            string fieldValue = "";

            // checking first for custom fields
            if (type == string.Intern("CF"))
            {
                fieldValue = CustomFieldDictionary[keyIndex].FieldValue;
            }
            else
            {
                fieldValue = CustomLocalizedFieldDictionary[keyIndex].FieldValue;
            }

            // The branches are tested in order and the first match wins. An unmatched field name
            // returns an empty string.
            if (fieldName == StringDecoder.Decode("gcgiicnilcejjbljibckdbjknbal", 1306232285))
            {
                propertyNotFound = false;
                displayString = Convert.ToString(fieldValue, formatProvider);
            }
            else if (fieldName == FloatTypeUpper)
            {
                propertyNotFound = false;
                // An empty format is replaced with a fixed default pattern before the value is
                // parsed as a double.
                if (format == string.Empty)
                {
                    format = string.Intern(StringDecoder.Decode("llbaekia", 523567477));
                }
                propertyValue = Convert.ToDouble(fieldValue);
                displayString = propertyValue.ToString(format, formatProvider);
            }
            else if (fieldName == StringDecoder.Decode("lhlhjgcijhjichajighjngojbgfkggmkifdlmfklffbmleimpepmjegnlennpdeo", 2118810407)
                || fieldName == StringDecoder.Decode("bpaopnhopoooiofpjnmpcodainkaenbb", 680583325)
                || fieldName == StringDecoder.Decode("mbaciahciaockafdnamdnpcenakejabfgaifopofkpfgmpmg", 228073418)
                || fieldName == StringDecoder.Decode("bcbddcidnbpdibgenbnebbeflblfbccglajggbah", 740372702)
                || fieldName == DropDownTypeUpper
                || fieldName == StringDecoder.Decode("hehjfdojfefkodmkkddlncklpcbmfcimhcpmnbgnbcnnlbeonblobbcp", 1227003635)
                || fieldName == StringDecoder.Decode("jahpoaopppeaeamaeadb", 1423046340)
                || fieldName == StringDecoder.Decode("jlkeekbfojifmkpfpjgghkngfjeh", 1477200482))
            {
                propertyNotFound = false;
                displayString = PropertyAccess.FormatString(fieldValue, format);
            }
            else if (fieldName == StringDecoder.Decode("inkgcnbhcoihanph", 1339320980)
                || fieldName == StringDecoder.Decode("jhlolgcpmgjpbgaa", 65071909))
            {
                propertyNotFound = false;
                // Unlike the list path, this branch does not check for DateTime.MinValue, so an
                // unset date is still formatted.
                displayString = CategoryAccess.FormatLocalDate(Convert.ToDateTime(fieldValue), formatProvider.Name, format.Length > 0 ? format : DateFormat, TimeZone, true);
            }
            else if (fieldName == StringDecoder.Decode("cgmlnfdmnfkmkebnieinaepniegomenoldep", 216710158))
            {
                propertyNotFound = false;
                displayString = PropertyAccess.Boolean2LocalizedYesNo(Convert.ToBoolean(fieldValue), formatProvider);
            }
            return displayString;
        }


        #region IHydratable Members

        /// <summary>
        /// IHydratable reads and writes the item's identity through ItemId, so setting KeyID during
        /// hydration sets ItemId.
        /// </summary>
        public int KeyID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ItemId; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { ItemId = value; }
        }
        #endregion
    }
}
