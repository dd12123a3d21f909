/*
 * Gives ArchiveInfo typed, numbered accessors for custom values: twelve text slots, eight each of
 * integers, booleans and dates, and eight amounts. Every property is a direct pass-through to a
 * field, with no validation, conversion or change tracking, so a later read returns exactly what
 * was last written. For most groups the number in the public name differs from the field's number,
 * so mapping a property to its field means applying that group's offset. The class also reports to
 * DotNetNuke token replacement that its values are not cacheable.
 */
using System;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities;
using DotNetNuke.Services.Tokens;

namespace GalvaRio.ContentManager
{
    public partial class ArchiveInfo : BaseEntityInfo, IHydratable, IPropertyAccess
    {
        /// <summary>
        /// Text slots are offset by 42 from their fields, so TextN reads and writes
        /// customText(N+42): Text1 uses customText43 and Text12 uses customText54.
        /// </summary>
        public string Text1
        {
            // Returns the field unchanged, so a null stored there comes back as null rather than
            // as an empty string.
            get { return customText43;  }
            // Stores the given reference as is, with no trimming, length check or null
            // replacement.
            set { customText43 = value; }
        }
        public string Text2
        {
            get { return customText44;  }
            set { customText44  = value; }
        }
        public string Text3
        {
            get { return customText45;  }
            set { customText45  = value; }
        }
        public string Text4
        {
            get { return customText46;  }
            set { customText46  = value; }
        }
        public string Text5
        {
            get { return customText47;  }
            set { customText47  = value; }
        }
        public string Text6
        {
            get { return customText48;  }
            set { customText48  = value; }
        }
        public string Text7
        {
            get { return customText49;  }
            set { customText49  = value; }
        }
        public string Text8
        {
            get { return customText50;  }
            set { customText50  = value; }
        }
        public string Text9
        {
            get { return customText51;  }
            set { customText51  = value; }
        }
        /// <summary>
        /// Follows the same offset of 42: 10 + 42 gives customText52.
        /// </summary>
        public string Text10
        {
            get { return customText52;  }
            set { customText52  = value; }
        }
        public string Text11
        {
            get { return customText53;  }
            set { customText53  = value; }
        }
        public string Text12
        {
            get { return customText54;  }
            set { customText54  = value; }
        }
        /// <summary>
        /// Integer slots are offset by 8, so IntValue1 maps to customInt9 and IntValue8 to
        /// customInt16. Because the type is nullable, null means no value is set, which is distinct
        /// from 0.
        /// </summary>
        public int? IntValue1
        {
            get { return customInt9;  }
            set { customInt9  = value; }
        }
        public int? IntValue2
        {
            get { return customInt10;  }
            set { customInt10  = value; }
        }
        public int? IntValue3
        {
            get { return customInt11;  }
            set { customInt11  = value; }
        }
        public int? IntValue4
        {
            get { return customInt12;  }
            set { customInt12  = value; }
        }
        public int? IntValue5
        {
            get { return customInt13;  }
            set { customInt13  = value; }
        }
        public int? IntValue6
        {
            get { return customInt14;  }
            set { customInt14  = value; }
        }
        public int? IntValue7
        {
            get { return customInt15;  }
            set { customInt15  = value; }
        }
        public int? IntValue8
        {
            get { return customInt16;  }
            set { customInt16  = value; }
        }
        /// <summary>
        /// Boolean slots use the same offset of 8 as the integers, so BoolValue1 maps to
        /// customBool9. As a nullable flag, null means unset and is distinct from false.
        /// </summary>
        public bool? BoolValue1
        {
            get { return customBool9;  }
            set { customBool9  = value; }
        }
        public bool? BoolValue2
        {
            get { return customBool10;  }
            set { customBool10  = value; }
        }
        public bool? BoolValue3
        {
            get { return customBool11;  }
            set { customBool11  = value; }
        }
        public bool? BoolValue4
        {
            get { return customBool12;  }
            set { customBool12  = value; }
        }
        public bool? BoolValue5
        {
            get { return customBool13;  }
            set { customBool13  = value; }
        }
        public bool? BoolValue6
        {
            get { return customBool14;  }
            set { customBool14  = value; }
        }
        public bool? BoolValue7
        {
            get { return customBool15;  }
            set { customBool15  = value; }
        }
        public bool? BoolValue8
        {
            get { return customBool16;  }
            set { customBool16  = value; }
        }
        /// <summary>
        /// Date slots also use the offset of 8, so Date1 maps to customDate9 and Date8 to
        /// customDate16. Values are stored exactly as given, with no time zone or DateTimeKind
        /// conversion.
        /// </summary>
        public DateTime? Date1
        {
            get { return customDate9;  }
            set { customDate9  = value; }
        }
        public DateTime? Date2
        {
            get { return customDate10;  }
            set { customDate10  = value; }
        }
        public DateTime? Date3
        {
            get { return customDate11;  }
            set { customDate11  = value; }
        }
        public DateTime? Date4
        {
            get { return customDate12;  }
            set { customDate12  = value; }
        }
        public DateTime? Date5
        {
            get { return customDate13;  }
            set { customDate13  = value; }
        }
        public DateTime? Date6
        {
            get { return customDate14;  }
            set { customDate14  = value; }
        }
        public DateTime? Date7
        {
            get { return customDate15;  }
            set { customDate15  = value; }
        }
        public DateTime? Date8
        {
            get { return customDate16;  }
            set { customDate16  = value; }
        }
        /// <summary>
        /// Amounts are the only group whose property number matches its field number, so Amount1
        /// maps to amount1. Values are nullable doubles and are not rounded on the way in or out.
        /// </summary>
        public double? Amount1
        {
            get { return amount1;  }
            set { amount1  = value; }
        }
        public double? Amount2
        {
            get { return amount2;  }
            set { amount2  = value; }
        }
        public double? Amount3
        {
            get { return amount3;  }
            set { amount3  = value; }
        }
        public double? Amount4
        {
            get { return amount4;  }
            set { amount4  = value; }
        }
        public double? Amount5
        {
            get { return amount5;  }
            set { amount5  = value; }
        }
        public double? Amount6
        {
            get { return amount6;  }
            set { amount6  = value; }
        }
        public double? Amount7
        {
            get { return amount7;  }
            set { amount7  = value; }
        }
        public double? Amount8
        {
            get { return amount8;  }
            set { amount8  = value; }
        }
        /// <summary>
        /// Part of the DotNetNuke IPropertyAccess contract: token replacement asks this to decide
        /// whether output built from the object's properties may be cached.
        /// </summary>
        public CacheLevel Cacheability
        {
            // Returns notCacheable no matter what the fields hold, so any change to a custom value
            // is picked up the next time tokens are replaced.
            get { return CacheLevel.notCacheable; }
        }
    }
}
