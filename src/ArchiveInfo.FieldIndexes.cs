/*
 * Resolves a field key such as "SB3" to the value of one of this entity's properties, returning it
 * boxed as object. A lazily built static dictionary maps each of 118 keys, case-insensitively, to
 * an integer from 0 to 117. GetFieldValue looks the key up there and then switches on that integer
 * to pick the property. The integer is the only link between a key and its property, so the table
 * and the switch must be edited together. Absent property values come back as a per-type default
 * rather than null: "" for text, 0 for numbers, false for flags and DateTime.MinValue for dates.
 */
using System;
using System.Collections.Generic;
using Lookup;

namespace GalvaRio.ContentManager
{
    public partial class ArchiveInfo : DotNetNuke.Entities.BaseEntityInfo, DotNetNuke.Entities.Modules.IHydratable, DotNetNuke.Services.Tokens.IPropertyAccess
    {
        /// <summary>
        /// Shared by all instances and null until the first call to GetFieldIndexes. After that it
        /// holds the finished key-to-index table, which is never modified again.
        /// </summary>
        private static Dictionary<string, int> fieldIndexes;

        /// <summary>
        /// Builds the table on first use and returns the same instance on every later call. Callers
        /// only read from it; adding to the returned dictionary would change lookups for every
        /// instance.
        /// </summary>
        private static Dictionary<string, int> GetFieldIndexes()
        {
            // The null check is the only guard, so the table is built once and then reused. Its
            // contents are fixed, so building it twice would give an identical table.
            if (fieldIndexes == null)
            {
                // The capacity of 118 equals the number of Add calls below, so the dictionary is
                // sized once and never grows while it is filled. With OrdinalIgnoreCase, "sb3",
                // "SB3" and "Sb3" all find index 37. Two keys that differ only in letter case
                // would make Add throw.
                Dictionary<string, int> indexes = new Dictionary<string, int>(118, StringComparer.OrdinalIgnoreCase);
                // Each block of keys takes the next run of consecutive indexes in the order added.
                // A new key needs an unused index and a matching case in the switch of
                // GetFieldValue, or its lookup falls through to the final return null.
                indexes.Add("ST2H1", 0);
                indexes.Add("ST2H2", 1);
                indexes.Add("ST2H3", 2);
                indexes.Add("ST2H4", 3);
                indexes.Add("ST2H5", 4);
                indexes.Add("ST2H6", 5);
                indexes.Add("ST2H7", 6);
                indexes.Add("ST2H8", 7);
                indexes.Add("ST2H9", 8);
                indexes.Add("ST2H10", 9);
                // ST5H1 to ST5H6 continue straight on from ST2H10 at index 10. Each later block
                // likewise starts one past the last index of the block before it.
                indexes.Add("ST5H1", 10);
                indexes.Add("ST5H2", 11);
                indexes.Add("ST5H3", 12);
                indexes.Add("ST5H4", 13);
                indexes.Add("ST5H5", 14);
                indexes.Add("ST5H6", 15);
                indexes.Add("ST2K1", 16);
                indexes.Add("ST2K2", 17);
                indexes.Add("ST2K3", 18);
                indexes.Add("ST2K4", 19);
                indexes.Add("ST2K5", 20);
                indexes.Add("ST2K6", 21);
                indexes.Add("STM1", 22);
                indexes.Add("STM2", 23);
                indexes.Add("STM3", 24);
                indexes.Add("STM4", 25);
                indexes.Add("STM5", 26);
                // Indexes 27 to 58 cover four blocks of eight keys each: SI, SB, SDT and SFl. They
                // return values that are not text, so their defaults differ from the "" used for
                // the first 27 keys.
                indexes.Add("SI1", 27);
                indexes.Add("SI2", 28);
                indexes.Add("SI3", 29);
                indexes.Add("SI4", 30);
                indexes.Add("SI5", 31);
                indexes.Add("SI6", 32);
                indexes.Add("SI7", 33);
                indexes.Add("SI8", 34);
                indexes.Add("SB1", 35);
                indexes.Add("SB2", 36);
                indexes.Add("SB3", 37);
                indexes.Add("SB4", 38);
                indexes.Add("SB5", 39);
                indexes.Add("SB6", 40);
                indexes.Add("SB7", 41);
                indexes.Add("SB8", 42);
                indexes.Add("SDT1", 43);
                indexes.Add("SDT2", 44);
                indexes.Add("SDT3", 45);
                indexes.Add("SDT4", 46);
                indexes.Add("SDT5", 47);
                indexes.Add("SDT6", 48);
                indexes.Add("SDT7", 49);
                indexes.Add("SDT8", 50);
                indexes.Add("SFl1", 51);
                indexes.Add("SFl2", 52);
                indexes.Add("SFl3", 53);
                indexes.Add("SFl4", 54);
                indexes.Add("SFl5", 55);
                indexes.Add("SFl6", 56);
                indexes.Add("SFl7", 57);
                indexes.Add("SFl8", 58);
                // The L-prefixed keys from index 59 onward repeat the S-prefixed layout in the
                // same order. In the switch, however, only indexes 59 to 73 go to properties named
                // LabelText…, while 74 to 85 go to Text1 through Text12.
                indexes.Add("LS2H1", 59);
                indexes.Add("LS2H2", 60);
                indexes.Add("LS2H3", 61);
                indexes.Add("LS2H4", 62);
                indexes.Add("LS2H5", 63);
                indexes.Add("LS2H6", 64);
                indexes.Add("LS2H7", 65);
                indexes.Add("LS2H8", 66);
                indexes.Add("LS2H9", 67);
                indexes.Add("LS2H10", 68);
                indexes.Add("LS5H1", 69);
                indexes.Add("LS5H2", 70);
                indexes.Add("LS5H3", 71);
                indexes.Add("LS5H4", 72);
                indexes.Add("LS5H5", 73);
                indexes.Add("LS5H6", 74);
                indexes.Add("LS2K1", 75);
                indexes.Add("LS2K2", 76);
                indexes.Add("LS2K3", 77);
                indexes.Add("LS2K4", 78);
                indexes.Add("LS2K5", 79);
                indexes.Add("LS2K6", 80);
                indexes.Add("LSM1", 81);
                indexes.Add("LSM2", 82);
                indexes.Add("LSM3", 83);
                indexes.Add("LSM4", 84);
                indexes.Add("LSM5", 85);
                indexes.Add("LI1", 86);
                indexes.Add("LI2", 87);
                indexes.Add("LI3", 88);
                indexes.Add("LI4", 89);
                indexes.Add("LI5", 90);
                indexes.Add("LI6", 91);
                indexes.Add("LI7", 92);
                indexes.Add("LI8", 93);
                indexes.Add("LB1", 94);
                indexes.Add("LB2", 95);
                indexes.Add("LB3", 96);
                indexes.Add("LB4", 97);
                indexes.Add("LB5", 98);
                indexes.Add("LB6", 99);
                indexes.Add("LB7", 100);
                indexes.Add("LB8", 101);
                indexes.Add("LDT1", 102);
                indexes.Add("LDT2", 103);
                indexes.Add("LDT3", 104);
                indexes.Add("LDT4", 105);
                indexes.Add("LDT5", 106);
                indexes.Add("LDT6", 107);
                indexes.Add("LDT7", 108);
                indexes.Add("LDT8", 109);
                indexes.Add("LFl1", 110);
                indexes.Add("LFl2", 111);
                indexes.Add("LFl3", 112);
                indexes.Add("LFl4", 113);
                indexes.Add("LFl5", 114);
                indexes.Add("LFl6", 115);
                indexes.Add("LFl7", 116);
                indexes.Add("LFl8", 117);
                // The static field is assigned only after all 118 entries are added. Any call that
                // finds it non-null therefore sees the complete table and never a partial one.
                fieldIndexes = indexes;
            }
            return fieldIndexes;
        }

        /// <summary>
        /// Returns null in three cases: a null key, a key not in the table, or an index that has no
        /// case. Otherwise it returns the property's value or that case's default. Callers cannot
        /// use the result alone to tell a missing key from a property that is only unset.
        /// Value-type results such as int, bool and DateTime are boxed into the returned object.
        /// </summary>
        internal object GetFieldValue(string fieldName)
        {
            // Dictionary.TryGetValue throws ArgumentNullException for a null key, so a null name
            // is handled here first.
            if (fieldName == null)
            {
                return null;
            }

            int index;
            // Unknown keys give null instead of an exception. For example, "SI9" is not in the
            // table, so it returns null, while "si1" matches index 27.
            if (!GetFieldIndexes().TryGetValue(fieldName, out index))
            {
                return null;
            }

            // Every index the table holds, from 0 to 117, has a case here. The switch picks a
            // property only by this integer and ignores the key text.
            switch (index)
            {
                case 0:
                    // The ?? "" maps a null string property to an empty string. A caller therefore
                    // receives "" for both an unset value and one that was stored as empty.
                    return HeadingTextGroup2Item1 ?? "";
                case 1:
                    return HeadingTextGroup2Item2 ?? "";
                case 2:
                    return HeadingTextGroup2Item3 ?? "";
                case 3:
                    return HeadingTextGroup2Item4 ?? "";
                case 4:
                    return HeadingTextGroup2Item5 ?? "";
                case 5:
                    return HeadingTextGroup2Item6 ?? "";
                case 6:
                    return HeadingTextGroup2Item7 ?? "";
                case 7:
                    return HeadingTextGroup2Item8 ?? "";
                case 8:
                    return HeadingTextGroup2Item9 ?? "";
                case 9:
                    return HeadingTextGroup2Item10 ?? "";
                case 10:
                    return HeadingTextGroup5Item1 ?? "";
                case 11:
                    return HeadingTextGroup5Item2 ?? "";
                case 12:
                    return HeadingTextGroup5Item3 ?? "";
                case 13:
                    return HeadingTextGroup5Item4 ?? "";
                case 14:
                    return HeadingTextGroup5Item5 ?? "";
                case 15:
                    return HeadingTextGroup5Item6 ?? "";
                case 16:
                    return KeyTextGroup2Item1 ?? "";
                case 17:
                    return KeyTextGroup2Item2 ?? "";
                case 18:
                    return KeyTextGroup2Item3 ?? "";
                case 19:
                    return KeyTextGroup2Item4 ?? "";
                case 20:
                    return KeyTextGroup2Item5 ?? "";
                case 21:
                    return KeyTextGroup2Item6 ?? "";
                case 22:
                    return MemoTextItem1 ?? "";
                case 23:
                    return MemoTextItem2 ?? "";
                case 24:
                    return MemoTextItem3 ?? "";
                case 25:
                    return MemoTextItem4 ?? "";
                case 26:
                    return MemoTextItem5 ?? "";
                case 27:
                    // A null nullable int gives 0, so an unset OptionalIntItem1 cannot be told
                    // apart from a stored zero. "SI1" with no value therefore returns a boxed 0.
                    return OptionalIntItem1 ?? 0;
                case 28:
                    return OptionalIntItem2 ?? 0;
                case 29:
                    return OptionalIntItem3 ?? 0;
                case 30:
                    return OptionalIntItem4 ?? 0;
                case 31:
                    return OptionalIntItem5 ?? 0;
                case 32:
                    return OptionalIntItem6 ?? 0;
                case 33:
                    return OptionalIntItem7 ?? 0;
                case 34:
                    return OptionalIntItem8 ?? 0;
                case 35:
                    // A null flag gives false, so "SB1" reads the same whether the flag is unset
                    // or explicitly false.
                    return OptionalFlagItem1 ?? false;
                case 36:
                    return OptionalFlagItem2 ?? false;
                case 37:
                    return OptionalFlagItem3 ?? false;
                case 38:
                    return OptionalFlagItem4 ?? false;
                case 39:
                    return OptionalFlagItem5 ?? false;
                case 40:
                    return OptionalFlagItem6 ?? false;
                case 41:
                    return OptionalFlagItem7 ?? false;
                case 42:
                    return OptionalFlagItem8 ?? false;
                case 43:
                    // DateTime.MinValue is the date used when the property has no value. A caller
                    // can compare the result against it to detect an unset date.
                    return OptionalDateItem1 ?? DateTime.MinValue;
                case 44:
                    return OptionalDateItem2 ?? DateTime.MinValue;
                case 45:
                    return OptionalDateItem3 ?? DateTime.MinValue;
                case 46:
                    return OptionalDateItem4 ?? DateTime.MinValue;
                case 47:
                    return OptionalDateItem5 ?? DateTime.MinValue;
                case 48:
                    return OptionalDateItem6 ?? DateTime.MinValue;
                case 49:
                    return OptionalDateItem7 ?? DateTime.MinValue;
                case 50:
                    return OptionalDateItem8 ?? DateTime.MinValue;
                case 51:
                    // The fallback here is the double literal 0d. It is returned boxed whenever
                    // the property has no value.
                    return OptionalDecimalItem1 ?? 0d;
                case 52:
                    return OptionalDecimalItem2 ?? 0d;
                case 53:
                    return OptionalDecimalItem3 ?? 0d;
                case 54:
                    return OptionalDecimalItem4 ?? 0d;
                case 55:
                    return OptionalDecimalItem5 ?? 0d;
                case 56:
                    return OptionalDecimalItem6 ?? 0d;
                case 57:
                    return OptionalDecimalItem7 ?? 0d;
                case 58:
                    return OptionalDecimalItem8 ?? 0d;
                case 59:
                    // Indexes 59 to 73 return LabelTextGroup2Item1 to LabelTextGroup5Item5, with
                    // the same "" default as the S-prefixed text keys.
                    return LabelTextGroup2Item1 ?? "";
                case 60:
                    return LabelTextGroup2Item2 ?? "";
                case 61:
                    return LabelTextGroup2Item3 ?? "";
                case 62:
                    return LabelTextGroup2Item4 ?? "";
                case 63:
                    return LabelTextGroup2Item5 ?? "";
                case 64:
                    return LabelTextGroup2Item6 ?? "";
                case 65:
                    return LabelTextGroup2Item7 ?? "";
                case 66:
                    return LabelTextGroup2Item8 ?? "";
                case 67:
                    return LabelTextGroup2Item9 ?? "";
                case 68:
                    return LabelTextGroup2Item10 ?? "";
                case 69:
                    return LabelTextGroup5Item1 ?? "";
                case 70:
                    return LabelTextGroup5Item2 ?? "";
                case 71:
                    return LabelTextGroup5Item3 ?? "";
                case 72:
                    return LabelTextGroup5Item4 ?? "";
                case 73:
                    return LabelTextGroup5Item5 ?? "";
                case 74:
                    // Index 74 comes from the key "LS5H6". This case and those up to index 85
                    // return Text1 through Text12, which cover the keys from LS5H6 through LSM5.
                    return Text1 ?? "";
                case 75:
                    return Text2 ?? "";
                case 76:
                    return Text3 ?? "";
                case 77:
                    return Text4 ?? "";
                case 78:
                    return Text5 ?? "";
                case 79:
                    return Text6 ?? "";
                case 80:
                    return Text7 ?? "";
                case 81:
                    return Text8 ?? "";
                case 82:
                    return Text9 ?? "";
                case 83:
                    return Text10 ?? "";
                case 84:
                    return Text11 ?? "";
                case 85:
                    return Text12 ?? "";
                case 86:
                    // Indexes 86 to 93 (keys LI1 to LI8) return IntValue1 to IntValue8, using 0
                    // when a value is null, as the SI keys do.
                    return IntValue1 ?? 0;
                case 87:
                    return IntValue2 ?? 0;
                case 88:
                    return IntValue3 ?? 0;
                case 89:
                    return IntValue4 ?? 0;
                case 90:
                    return IntValue5 ?? 0;
                case 91:
                    return IntValue6 ?? 0;
                case 92:
                    return IntValue7 ?? 0;
                case 93:
                    return IntValue8 ?? 0;
                case 94:
                    // Indexes 94 to 101 (keys LB1 to LB8) return BoolValue1 to BoolValue8, using
                    // false when a value is null.
                    return BoolValue1 ?? false;
                case 95:
                    return BoolValue2 ?? false;
                case 96:
                    return BoolValue3 ?? false;
                case 97:
                    return BoolValue4 ?? false;
                case 98:
                    return BoolValue5 ?? false;
                case 99:
                    return BoolValue6 ?? false;
                case 100:
                    return BoolValue7 ?? false;
                case 101:
                    return BoolValue8 ?? false;
                case 102:
                    // Indexes 102 to 109 (keys LDT1 to LDT8) return Date1 to Date8, with
                    // DateTime.MinValue for unset dates.
                    return Date1 ?? DateTime.MinValue;
                case 103:
                    return Date2 ?? DateTime.MinValue;
                case 104:
                    return Date3 ?? DateTime.MinValue;
                case 105:
                    return Date4 ?? DateTime.MinValue;
                case 106:
                    return Date5 ?? DateTime.MinValue;
                case 107:
                    return Date6 ?? DateTime.MinValue;
                case 108:
                    return Date7 ?? DateTime.MinValue;
                case 109:
                    return Date8 ?? DateTime.MinValue;
                case 110:
                    // Indexes 110 to 117 (keys LFl1 to LFl8) return Amount1 to Amount8, with the
                    // double literal 0d as the default.
                    return Amount1 ?? 0d;
                case 111:
                    return Amount2 ?? 0d;
                case 112:
                    return Amount3 ?? 0d;
                case 113:
                    return Amount4 ?? 0d;
                case 114:
                    return Amount5 ?? 0d;
                case 115:
                    return Amount6 ?? 0d;
                case 116:
                    return Amount7 ?? 0d;
                case 117:
                    return Amount8 ?? 0d;
            }
            // This line runs only if the table holds an index that has no case above. With the
            // current table that never happens, but an entry added to the table without a matching
            // case would reach it.
            return null;
        }
    }
}
