/*
 * Assigns one property of ArchiveInfo from a short string key and a boxed value, converting the
 * value to that property's type on the way in. Keys come in families by prefix: LS, ST, LSM and
 * STM keys fill text properties through ToString, SI and LI fill integers, SB and LB booleans, SDT
 * and LDT dates, and SFl and LFl doubles. The method keeps no state of its own and touches only
 * the property its key selects, so calls for different keys can come in any order and a repeated
 * key overwrites the earlier value. A key that matches no case is ignored without error.
 */
using System;
using System.Xml.Serialization;
using DotNetNuke.Entities.Users;
using DotNetNuke.Security;
using DotNetNuke.Security.Permissions;
using DotNetNuke.Data;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.Tokens;

namespace GalvaRio.ContentManager
{
    public partial class ArchiveInfo : BaseEntityInfo, IHydratable, IPropertyAccess
    {
        internal void SetPropertyValue(string e, object o)
        {
            // Each case writes one property and then breaks, and none falls through to another, so
            // a single call never sets more than one field.
            switch (e) 
            {
                // LS5H1 to LS5H5 fill the five LabelTextGroup5 items; any object is accepted
                // because ToString gives its text form, so the int 42 is stored as "42".
                case ("LS5H1"): 
                    LabelTextGroup5Item1 = o.ToString(); 
                    break;
                case ("LS5H2"):
                    LabelTextGroup5Item2 = o.ToString();
                    break;
                case ("LS5H3"): 
                    LabelTextGroup5Item3 = o.ToString(); 
                    break;
                case ("LS5H4"): 
                    LabelTextGroup5Item4 = o.ToString(); 
                    break;
                case("LS5H5"): 
                    LabelTextGroup5Item5 = o.ToString(); 
                    break;
                // LS5H6 does not go to a sixth label item: it sets Text1, and the LS2K1 to LS2K6
                // keys that follow set Text2 to Text7, so the Text numbering runs across two key
                // families.
                case ("LS5H6"): 
                    Text1 = o.ToString(); 
                    break;
                case ("LS2K1"): 
                    Text2 = o.ToString(); 
                    break;
                case ("LS2K2"): 
                    Text3 = o.ToString(); 
                    break;
                case ("LS2K3"): 
                    Text4 = o.ToString(); 
                    break;
                case ("LS2K4"): 
                    Text5 = o.ToString(); 
                    break;
                case ("LS2K5"): 
                    Text6 = o.ToString(); 
                    break;
                case ("LS2K6"): 
                    Text7 = o.ToString(); 
                    break;
                // LS2H1 to LS2H10 map in order to the ten LabelTextGroup2 items; LS2H10 is its own
                // key and cannot be mistaken for LS2H1, because each label is compared as a whole
                // string.
                case ("LS2H1"): 
                    LabelTextGroup2Item1 = o.ToString(); 
                    break;
                case ("LS2H2"): 
                    LabelTextGroup2Item2 = o.ToString(); 
                    break;
                case("LS2H3"): 
                    LabelTextGroup2Item3 = o.ToString(); 
                    break;
                case ("LS2H4"): 
                    LabelTextGroup2Item4 = o.ToString(); 
                    break;
                case ("LS2H5"): 
                    LabelTextGroup2Item5 = o.ToString(); 
                    break;
                case ("LS2H6"): 
                    LabelTextGroup2Item6 = o.ToString(); 
                    break;
                case ("LS2H7"): 
                    LabelTextGroup2Item7 = o.ToString(); 
                    break;
                case ("LS2H8"): 
                    LabelTextGroup2Item8 = o.ToString(); 
                    break;
                case ("LS2H9"): 
                    LabelTextGroup2Item9 = o.ToString(); 
                    break;
                case ("LS2H10"): 
                    LabelTextGroup2Item10 = o.ToString(); 
                    break;
                // The SI keys convert through Convert.ToInt32: a string such as "12" is parsed
                // with the current culture, a double is rounded to the nearest even integer (2.5
                // gives 2, 3.5 gives 4), and a value outside the int range, such as a long of
                // 3000000000, throws OverflowException.
                case("SI1"): 
                    OptionalIntItem1 = Convert.ToInt32(o); 
                    break;
                case ("SI2"): 
                    OptionalIntItem2 = Convert.ToInt32(o); 
                    break;
                case ("SI3"): 
                    OptionalIntItem3 = Convert.ToInt32(o); 
                    break;
                case ("SI4"): 
                    OptionalIntItem4 = Convert.ToInt32(o); 
                    break;
                case ("SI5"): 
                    OptionalIntItem5 = Convert.ToInt32(o); 
                    break;
                case ("SI6"): 
                    OptionalIntItem6 = Convert.ToInt32(o);
                    break;
                case ("SI7"): 
                    OptionalIntItem7 = Convert.ToInt32(o); 
                    break;
                case ("SI8"): 
                    OptionalIntItem8 = Convert.ToInt32(o); 
                    break;
                // The SB keys use Convert.ToBoolean: numbers give false for 0 and true for
                // anything else, while a string must read True or False in any letter case; a
                // string such as "1" throws FormatException.
                case("SB1"): 
                    OptionalFlagItem1 = Convert.ToBoolean(o); 
                    break;
                case ("SB2"): 
                    OptionalFlagItem2 = Convert.ToBoolean(o); 
                    break;
                case ("SB3"): 
                    OptionalFlagItem3 = Convert.ToBoolean(o); 
                    break;
                case ("SB4"): 
                    OptionalFlagItem4 = Convert.ToBoolean(o); 
                    break;
                case ("SB5"): 
                    OptionalFlagItem5 = Convert.ToBoolean(o); 
                    break;
                case ("SB6"): 
                    OptionalFlagItem6 = Convert.ToBoolean(o); 
                    break;
                case ("SB7"): 
                    OptionalFlagItem7 = Convert.ToBoolean(o); 
                    break;
                case ("SB8"): 
                    OptionalFlagItem8 = Convert.ToBoolean(o);
                    break;
                // The SDT keys use Convert.ToDateTime, which passes a DateTime through unchanged
                // and parses a string with the current culture, so the same numeric date string
                // can give different days under a day-first and a month-first culture.
                case("SDT1"): 
                    OptionalDateItem1 = Convert.ToDateTime(o);
                    break;
                case ("SDT2"): 
                    OptionalDateItem2 = Convert.ToDateTime(o);
                    break;
                case ("SDT3"): 
                    OptionalDateItem3 = Convert.ToDateTime(o); 
                    break;
                case ("SDT4"): 
                    OptionalDateItem4 = Convert.ToDateTime(o); 
                    break;
                case ("SDT5"): 
                    OptionalDateItem5 = Convert.ToDateTime(o); 
                    break;
                case ("SDT6"): 
                    OptionalDateItem6 = Convert.ToDateTime(o); 
                    break;
                case ("SDT7"): 
                    OptionalDateItem7 = Convert.ToDateTime(o); 
                    break;
                case ("SDT8"): 
                    OptionalDateItem8 = Convert.ToDateTime(o); 
                    break;
                case("SFl1"): 
                    OptionalDecimalItem1 = Convert.ToDouble(o); 
                    break;
                case ("SFl2"): 
                    OptionalDecimalItem2 = Convert.ToDouble(o); 
                    break;
                case ("SFl3"): 
                    OptionalDecimalItem3 = Convert.ToDouble(o); 
                    break;
                case ("SFl4"): 
                    OptionalDecimalItem4 = Convert.ToDouble(o); 
                    break;
                case ("SFl5"): 
                    OptionalDecimalItem5 = Convert.ToDouble(o); 
                    break;
                case ("SFl6"): 
                    OptionalDecimalItem6 = Convert.ToDouble(o); 
                    break;
                case ("SFl7"): 
                    OptionalDecimalItem7 = Convert.ToDouble(o); 
                    break;
                case ("SFl8"): 
                    OptionalDecimalItem8 = Convert.ToDouble(o); 
                    break;
                // The LI keys set IntValue1 to IntValue8 under the same Convert.ToInt32 rules as
                // the SI keys, so a fractional input is rounded the same way.
                case("LI1"): 
                    IntValue1 = Convert.ToInt32(o); 
                    break;
                case ("LI2"): 
                    IntValue2 = Convert.ToInt32(o); 
                    break;
                case ("LI3"): 
                    IntValue3 = Convert.ToInt32(o);
                    break;
                case ("LI4"): 
                    IntValue4 = Convert.ToInt32(o); 
                    break;
                case ("LI5"): 
                    IntValue5 = Convert.ToInt32(o); 
                    break;
                case ("LI6"): 
                    IntValue6 = Convert.ToInt32(o); 
                    break;
                case ("LI7"): 
                    IntValue7 = Convert.ToInt32(o); 
                    break;
                case ("LI8"): 
                    IntValue8 = Convert.ToInt32(o); 
                    break;
                // The LB keys fill BoolValue1 to BoolValue8 under the same Convert.ToBoolean rules
                // as the SB keys.
                case("LB1"): 
                    BoolValue1 = Convert.ToBoolean(o); 
                    break;
                case ("LB2"): 
                    BoolValue2 = Convert.ToBoolean(o); 
                    break;
                case ("LB3"): 
                    BoolValue3 = Convert.ToBoolean(o); 
                    break;
                case ("LB4"): 
                    BoolValue4 = Convert.ToBoolean(o); 
                    break;
                case ("LB5"): 
                    BoolValue5 = Convert.ToBoolean(o); 
                    break;
                case ("LB6"): 
                    BoolValue6 = Convert.ToBoolean(o); 
                    break;
                case ("LB7"): 
                    BoolValue7 = Convert.ToBoolean(o); 
                    break;
                case ("LB8"): 
                    BoolValue8 = Convert.ToBoolean(o);
                    break;
                // The LDT keys set Date1 to Date8; a null value stores DateTime.MinValue rather
                // than leaving the earlier date in place.
                case("LDT1"): 
                    Date1 = Convert.ToDateTime(o);
                    break;
                case ("LDT2"):
                    Date2 = Convert.ToDateTime(o); 
                    break;
                case ("LDT3"): 
                    Date3 = Convert.ToDateTime(o); 
                    break;
                case ("LDT4"): 
                    Date4 = Convert.ToDateTime(o); 
                    break;
                case ("LDT5"): 
                    Date5 = Convert.ToDateTime(o); 
                    break;
                case ("LDT6"): 
                    Date6 = Convert.ToDateTime(o); 
                    break;
                case ("LDT7"): 
                    Date7 = Convert.ToDateTime(o); 
                    break;
                case ("LDT8"): 
                    Date8 = Convert.ToDateTime(o); 
                    break;
                // The LFl keys set Amount1 to Amount8 as doubles; a boxed decimal is converted to
                // the nearest double, so a value with many decimal places can lose precision.
                case("LFl1"): 
                    Amount1 = Convert.ToDouble(o); 
                    break;
                case ("LFl2"): 
                    Amount2 = Convert.ToDouble(o); 
                    break;
                case ("LFl3"): 
                    Amount3 = Convert.ToDouble(o); 
                    break;
                case ("LFl4"): 
                    Amount4 = Convert.ToDouble(o); 
                    break;
                case ("LFl5"): 
                    Amount5 = Convert.ToDouble(o); 
                    break;
                case ("LFl6"): 
                    Amount6 = Convert.ToDouble(o); 
                    break;
                case ("LFl7"): 
                    Amount7 = Convert.ToDouble(o); 
                    break;
                case ("LFl8"): 
                    Amount8 = Convert.ToDouble(o); 
                    break;
                // ST5H has six keys, where the LS5H family has five label keys plus the one that
                // feeds Text1, so ST5H6 does set HeadingTextGroup5Item6.
                case("ST5H1"): 
                    HeadingTextGroup5Item1 = o.ToString(); 
                    break;
                case ("ST5H2"): 
                    HeadingTextGroup5Item2 = o.ToString(); 
                    break;
                case ("ST5H3"): 
                    HeadingTextGroup5Item3 = o.ToString(); 
                    break;
                case ("ST5H4"): 
                    HeadingTextGroup5Item4 = o.ToString(); 
                    break;
                case ("ST5H5"): 
                    HeadingTextGroup5Item5 = o.ToString(); 
                    break;
                case ("ST5H6"): 
                    HeadingTextGroup5Item6 = o.ToString(); 
                    break;
                // ST2H1 to ST2H10 set the ten HeadingTextGroup2 items, pairing by number with the
                // LS2H label keys.
                case("ST2H1"): 
                    HeadingTextGroup2Item1 = o.ToString(); 
                    break;
                case ("ST2H2"): 
                    HeadingTextGroup2Item2 = o.ToString(); 
                    break;
                case ("ST2H3"): 
                    HeadingTextGroup2Item3 = o.ToString(); 
                    break;
                case ("ST2H4"): 
                    HeadingTextGroup2Item4 = o.ToString(); 
                    break;
                case ("ST2H5"): 
                    HeadingTextGroup2Item5 = o.ToString(); 
                    break;
                case ("ST2H6"): 
                    HeadingTextGroup2Item6 = o.ToString(); 
                    break;
                case ("ST2H7"): 
                    HeadingTextGroup2Item7 = o.ToString(); 
                    break;
                case ("ST2H8"): 
                    HeadingTextGroup2Item8 = o.ToString(); 
                    break;
                case ("ST2H9"): 
                    HeadingTextGroup2Item9 = o.ToString(); 
                    break;
                case ("ST2H10"): 
                    HeadingTextGroup2Item10 = o.ToString(); 
                    break;
                // LSM1 to LSM5 continue the Text sequence after LS2K6, setting Text8 to Text12.
                case("LSM1"): 
                    Text8 = o.ToString(); 
                    break;
                case ("LSM2"): 
                    Text9 = o.ToString(); 
                    break;
                case ("LSM3"): 
                    Text10 = o.ToString(); 
                    break;
                case ("LSM4"): 
                    Text11 = o.ToString(); 
                    break;
                case ("LSM5"):
                    Text12 = o.ToString();
                    break;
                // ST2K1 to ST2K6 fill the KeyTextGroup2 items; unlike the LS2K keys, which feed
                // Text2 to Text7, these keys write to properties named after their group.
                case ("ST2K1"):
                    KeyTextGroup2Item1 = o.ToString();
                    break;
                case ("ST2K2"):
                    KeyTextGroup2Item2 = o.ToString();
                    break;
                case ("ST2K3"):
                    KeyTextGroup2Item3 = o.ToString();
                    break;
                case ("ST2K4"):
                    KeyTextGroup2Item4 = o.ToString();
                    break;
                case ("ST2K5"):
                    KeyTextGroup2Item5 = o.ToString();
                    break;
                case ("ST2K6"):
                    KeyTextGroup2Item6 = o.ToString();
                    break;
                // STM1 to STM5 fill the five MemoTextItem properties; as in every text case, an
                // empty-string input stores an empty string rather than null.
                case ("STM1"): 
                    MemoTextItem1 = o.ToString(); 
                    break;
                case ("STM2"): 
                    MemoTextItem2 = o.ToString(); 
                    break;
                case ("STM3"):
                    MemoTextItem3 = o.ToString();
                    break;
                case ("STM4"):
                    MemoTextItem4 = o.ToString();
                    break;
                case ("STM5"):
                    MemoTextItem5 = o.ToString();
                    break;
            }
        }
    }
}
