using System;
using System.Collections.Generic;
using Lookup;

namespace GalvaRio.ContentManager
{
    public partial class ArchiveInfo : DotNetNuke.Entities.BaseEntityInfo, DotNetNuke.Entities.Modules.IHydratable, DotNetNuke.Services.Tokens.IPropertyAccess
    {
        private static Dictionary<string, int> fieldIndexes;

        private static Dictionary<string, int> GetFieldIndexes()
        {
            if (fieldIndexes == null)
            {
                Dictionary<string, int> indexes = new Dictionary<string, int>(118);
                indexes.Add(StringDecoder.Decode("", 1821405200), 0);
                indexes.Add(StringDecoder.Decode("", 2106604721), 1);
                indexes.Add(StringDecoder.Decode("", 650040091), 2);
                indexes.Add(StringDecoder.Decode("", 534551033), 3);
                indexes.Add(StringDecoder.Decode("", 1353966377), 4);
                indexes.Add(StringDecoder.Decode("", 2116498233), 5);
                indexes.Add(StringDecoder.Decode("", 823265405), 6);
                indexes.Add(StringDecoder.Decode("", 588926886), 7);
                indexes.Add(StringDecoder.Decode("", 1723834843), 8);
                indexes.Add(StringDecoder.Decode("", 940607622), 9);
                indexes.Add(StringDecoder.Decode("", 1864363592), 10);
                indexes.Add(StringDecoder.Decode("", 586682660), 11);
                indexes.Add(StringDecoder.Decode("", 1323498759), 12);
                indexes.Add(StringDecoder.Decode("", 2030736191), 13);
                indexes.Add(StringDecoder.Decode("", 1855394047), 14);
                indexes.Add(StringDecoder.Decode("", 1392378988), 15);
                indexes.Add(StringDecoder.Decode("", 795051201), 16);
                indexes.Add(StringDecoder.Decode("", 1551275384), 17);
                indexes.Add(StringDecoder.Decode("", 354875742), 18);
                indexes.Add(StringDecoder.Decode("", 2035568438), 19);
                indexes.Add(StringDecoder.Decode("", 1415188781), 20);
                indexes.Add(StringDecoder.Decode("", 272834321), 21);
                indexes.Add(StringDecoder.Decode("", 1858848993), 22);
                indexes.Add(StringDecoder.Decode("", 1183728890), 23);
                indexes.Add(StringDecoder.Decode("", 577392911), 24);
                indexes.Add(StringDecoder.Decode("", 954483225), 25);
                indexes.Add(StringDecoder.Decode("", 1396849495), 26);
                indexes.Add(StringDecoder.Decode("", 5951295), 27);
                indexes.Add(StringDecoder.Decode("", 1996203415), 28);
                indexes.Add(StringDecoder.Decode("", 2122568189), 29);
                indexes.Add(StringDecoder.Decode("", 470519369), 30);
                indexes.Add(StringDecoder.Decode("", 1028592419), 31);
                indexes.Add(StringDecoder.Decode("", 1834457603), 32);
                indexes.Add(StringDecoder.Decode("", 332601097), 33);
                indexes.Add(StringDecoder.Decode("", 957006489), 34);
                indexes.Add(StringDecoder.Decode("", 1031057019), 35);
                indexes.Add(StringDecoder.Decode("", 597778519), 36);
                indexes.Add(StringDecoder.Decode("", 261088467), 37);
                indexes.Add(StringDecoder.Decode("", 488709249), 38);
                indexes.Add(StringDecoder.Decode("", 1836965500), 39);
                indexes.Add(StringDecoder.Decode("", 1855842411), 40);
                indexes.Add(StringDecoder.Decode("", 1618022057), 41);
                indexes.Add(StringDecoder.Decode("", 240490173), 42);
                indexes.Add(StringDecoder.Decode("", 97448591), 43);
                indexes.Add(StringDecoder.Decode("", 376709775), 44);
                indexes.Add(StringDecoder.Decode("", 335516801), 45);
                indexes.Add(StringDecoder.Decode("", 2145170785), 46);
                indexes.Add(StringDecoder.Decode("", 728556291), 47);
                indexes.Add(StringDecoder.Decode("", 1486432768), 48);
                indexes.Add(StringDecoder.Decode("", 1589538658), 49);
                indexes.Add(StringDecoder.Decode("", 1130611296), 50);
                indexes.Add(StringDecoder.Decode("", 1440395935), 51);
                indexes.Add(StringDecoder.Decode("", 621864806), 52);
                indexes.Add(StringDecoder.Decode("", 1985235338), 53);
                indexes.Add(StringDecoder.Decode("", 566043347), 54);
                indexes.Add(StringDecoder.Decode("", 1548570879), 55);
                indexes.Add(StringDecoder.Decode("", 247755728), 56);
                indexes.Add(StringDecoder.Decode("", 1613794848), 57);
                indexes.Add(StringDecoder.Decode("", 2104641769), 58);
                indexes.Add(StringDecoder.Decode("", 399483152), 59);
                indexes.Add(StringDecoder.Decode("", 719648738), 60);
                indexes.Add(StringDecoder.Decode("", 817314110), 61);
                indexes.Add(StringDecoder.Decode("", 740207118), 62);
                indexes.Add(StringDecoder.Decode("", 1748750301), 63);
                indexes.Add(StringDecoder.Decode("", 470088253), 64);
                indexes.Add(StringDecoder.Decode("", 835771173), 65);
                indexes.Add(StringDecoder.Decode("", 899708704), 66);
                indexes.Add(StringDecoder.Decode("", 990897662), 67);
                indexes.Add(StringDecoder.Decode("", 1073729702), 68);
                indexes.Add(StringDecoder.Decode("", 824337028), 69);
                indexes.Add(StringDecoder.Decode("", 794600469), 70);
                indexes.Add(StringDecoder.Decode("", 533962734), 71);
                indexes.Add(StringDecoder.Decode("", 1062566135), 72);
                indexes.Add(StringDecoder.Decode("", 665393889), 73);
                indexes.Add(StringDecoder.Decode("", 179726027), 74);
                indexes.Add(StringDecoder.Decode("", 1944650371), 75);
                indexes.Add(StringDecoder.Decode("", 32344148), 76);
                indexes.Add(StringDecoder.Decode("", 1761400402), 77);
                indexes.Add(StringDecoder.Decode("", 807019115), 78);
                indexes.Add(StringDecoder.Decode("", 241876110), 79);
                indexes.Add(StringDecoder.Decode("", 956796087), 80);
                indexes.Add(StringDecoder.Decode("", 668293204), 81);
                indexes.Add(StringDecoder.Decode("", 667002174), 82);
                indexes.Add(StringDecoder.Decode("", 406664757), 83);
                indexes.Add(StringDecoder.Decode("", 991956893), 84);
                indexes.Add(StringDecoder.Decode("", 1177607081), 85);
                indexes.Add(StringDecoder.Decode("", 406727613), 86);
                indexes.Add(StringDecoder.Decode("", 1996705912), 87);
                indexes.Add(StringDecoder.Decode("", 1914041397), 88);
                indexes.Add(StringDecoder.Decode("", 1555919257), 89);
                indexes.Add(StringDecoder.Decode("", 783301291), 90);
                indexes.Add(StringDecoder.Decode("", 1131467318), 91);
                indexes.Add(StringDecoder.Decode("", 303930345), 92);
                indexes.Add(StringDecoder.Decode("", 89226097), 93);
                indexes.Add(StringDecoder.Decode("", 1117316762), 94);
                indexes.Add(StringDecoder.Decode("", 1038528301), 95);
                indexes.Add(StringDecoder.Decode("", 877814939), 96);
                indexes.Add(StringDecoder.Decode("", 639223519), 97);
                indexes.Add(StringDecoder.Decode("", 1774843985), 98);
                indexes.Add(StringDecoder.Decode("", 1688422249), 99);
                indexes.Add(StringDecoder.Decode("", 1583291744), 100);
                indexes.Add(StringDecoder.Decode("", 1154273123), 101);
                indexes.Add(StringDecoder.Decode("", 1802310236), 102);
                indexes.Add(StringDecoder.Decode("", 662095740), 103);
                indexes.Add(StringDecoder.Decode("", 794938189), 104);
                indexes.Add(StringDecoder.Decode("", 596648562), 105);
                indexes.Add(StringDecoder.Decode("", 377829800), 106);
                indexes.Add(StringDecoder.Decode("", 2103954564), 107);
                indexes.Add(StringDecoder.Decode("", 1805509311), 108);
                indexes.Add(StringDecoder.Decode("", 768876623), 109);
                indexes.Add(StringDecoder.Decode("", 1516226731), 110);
                indexes.Add(StringDecoder.Decode("", 633838973), 111);
                indexes.Add(StringDecoder.Decode("", 806775733), 112);
                indexes.Add(StringDecoder.Decode("", 1862765659), 113);
                indexes.Add(StringDecoder.Decode("", 1590170712), 114);
                indexes.Add(StringDecoder.Decode("", 51355534), 115);
                indexes.Add(StringDecoder.Decode("", 150311936), 116);
                indexes.Add(StringDecoder.Decode("", 333542361), 117);
                fieldIndexes = indexes;
            }
            return fieldIndexes;
        }

        internal object GetFieldValue(string fieldName)
        {
            if (fieldName == null)
            {
                return null;
            }

            int index;
            if (!GetFieldIndexes().TryGetValue(fieldName, out index))
            {
                return null;
            }

            switch (index)
            {
                case 0:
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
            return null;
        }
    }
}
