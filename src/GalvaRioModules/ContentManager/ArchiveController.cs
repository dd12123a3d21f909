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
            switch (e) 
            {
                case ("Note"): 
                    LabelTextGroup5Item1 = o.ToString(); 
                    break;
                case ("Src"):
                    LabelTextGroup5Item2 = o.ToString();
                    break;
                case ("Href"): 
                    LabelTextGroup5Item3 = o.ToString(); 
                    break;
                case ("Alt"): 
                    LabelTextGroup5Item4 = o.ToString(); 
                    break;
                case("Title"): 
                    LabelTextGroup5Item5 = o.ToString(); 
                    break;
                case ("Description"): 
                    Text1 = o.ToString(); 
                    break;
                case ("Summary"): 
                    Text2 = o.ToString(); 
                    break;
                case ("Suppliment"): 
                    Text3 = o.ToString(); 
                    break;
                case ("PageTitle"): 
                    Text4 = o.ToString(); 
                    break;
                case ("PageTag"): 
                    Text5 = o.ToString(); 
                    break;
                case ("PageSummary"): 
                    Text6 = o.ToString(); 
                    break;
                case ("PageSuppliment"): 
                    Text7 = o.ToString(); 
                    break;
                case ("PageH1"): 
                    LabelTextGroup2Item1 = o.ToString(); 
                    break;
                case ("PageH2"): 
                    LabelTextGroup2Item2 = o.ToString(); 
                    break;
                case("PageH3"): 
                    LabelTextGroup2Item3 = o.ToString(); 
                    break;
                case ("PageH4"): 
                    LabelTextGroup2Item4 = o.ToString(); 
                    break;
                case ("PageH5"): 
                    LabelTextGroup2Item5 = o.ToString(); 
                    break;
                case ("PageH6"): 
                    LabelTextGroup2Item6 = o.ToString(); 
                    break;
                case ("PageH7"): 
                    LabelTextGroup2Item7 = o.ToString(); 
                    break;
                case ("PageH8"): 
                    LabelTextGroup2Item8 = o.ToString(); 
                    break;
                case ("PageH9"): 
                    LabelTextGroup2Item9 = o.ToString(); 
                    break;
                case ("PageH10"): 
                    LabelTextGroup2Item10 = o.ToString(); 
                    break;
                case("S1"): 
                    OptionalIntItem1 = Convert.ToInt32(o); 
                    break;
                case ("S2"): 
                    OptionalIntItem2 = Convert.ToInt32(o); 
                    break;
                case ("S3"): 
                    OptionalIntItem3 = Convert.ToInt32(o); 
                    break;
                case ("S4"): 
                    OptionalIntItem4 = Convert.ToInt32(o); 
                    break;
                case ("S5"): 
                    OptionalIntItem5 = Convert.ToInt32(o); 
                    break;
                case ("S6"): 
                    OptionalIntItem6 = Convert.ToInt32(o);
                    break;
                case ("S7"): 
                    OptionalIntItem7 = Convert.ToInt32(o); 
                    break;
                case ("S8"): 
                    OptionalIntItem8 = Convert.ToInt32(o); 
                    break;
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
                case("I1"): 
                    IntValue1 = Convert.ToInt32(o); 
                    break;
                case ("I2"): 
                    IntValue2 = Convert.ToInt32(o); 
                    break;
                case ("I3"): 
                    IntValue3 = Convert.ToInt32(o);
                    break;
                case ("I4"): 
                    IntValue4 = Convert.ToInt32(o); 
                    break;
                case ("I5"): 
                    IntValue5 = Convert.ToInt32(o); 
                    break;
                case ("I6"): 
                    IntValue6 = Convert.ToInt32(o); 
                    break;
                case ("I7"): 
                    IntValue7 = Convert.ToInt32(o); 
                    break;
                case ("I8"): 
                    IntValue8 = Convert.ToInt32(o); 
                    break;
                case("B1"): 
                    BoolValue1 = Convert.ToBoolean(o); 
                    break;
                case ("B2"): 
                    BoolValue2 = Convert.ToBoolean(o); 
                    break;
                case ("B3"): 
                    BoolValue3 = Convert.ToBoolean(o); 
                    break;
                case ("B4"): 
                    BoolValue4 = Convert.ToBoolean(o); 
                    break;
                case ("B5"): 
                    BoolValue5 = Convert.ToBoolean(o); 
                    break;
                case ("B6"): 
                    BoolValue6 = Convert.ToBoolean(o); 
                    break;
                case ("B7"): 
                    BoolValue7 = Convert.ToBoolean(o); 
                    break;
                case ("B8"): 
                    BoolValue8 = Convert.ToBoolean(o);
                    break;
                case("DT1"): 
                    Date1 = Convert.ToDateTime(o);
                    break;
                case ("DT2"):
                    Date2 = Convert.ToDateTime(o); 
                    break;
                case ("DT3"): 
                    Date3 = Convert.ToDateTime(o); 
                    break;
                case ("DT4"): 
                    Date4 = Convert.ToDateTime(o); 
                    break;
                case ("DT5"): 
                    Date5 = Convert.ToDateTime(o); 
                    break;
                case ("DT6"): 
                    Date6 = Convert.ToDateTime(o); 
                    break;
                case ("DT7"): 
                    Date7 = Convert.ToDateTime(o); 
                    break;
                case ("DT8"): 
                    Date8 = Convert.ToDateTime(o); 
                    break;
                case("Fl1"): 
                    Amount1 = Convert.ToDouble(o); 
                    break;
                case ("Fl2"): 
                    Amount2 = Convert.ToDouble(o); 
                    break;
                case ("Fl3"): 
                    Amount3 = Convert.ToDouble(o); 
                    break;
                case ("Fl4"): 
                    Amount4 = Convert.ToDouble(o); 
                    break;
                case ("Fl5"): 
                    Amount5 = Convert.ToDouble(o); 
                    break;
                case ("Fl6"): 
                    Amount6 = Convert.ToDouble(o); 
                    break;
                case ("Fl7"): 
                    Amount7 = Convert.ToDouble(o); 
                    break;
                case ("Fl8"): 
                    Amount8 = Convert.ToDouble(o); 
                    break;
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
                case("SM1"): 
                    Text8 = o.ToString(); 
                    break;
                case ("SM2"): 
                    Text9 = o.ToString(); 
                    break;
                case ("SM3"): 
                    Text10 = o.ToString(); 
                    break;
                case ("SM4"): 
                    Text11 = o.ToString(); 
                    break;
                case ("SM5"):
                    Text12 = o.ToString();
                    break;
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
