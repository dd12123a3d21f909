namespace GalvaRio.ContentManager.Components.Business
{
    public partial class ContentTypeFieldDefController
    {
        /// <summary>The field types (ContentTypeFieldDefInfo.SystemName) by the kind of input the editors build for them.</summary>
        internal static class BELMEVELConstants
        {
            internal const string starSingleLineTextBox = "TextSingleLine";
            internal const string starSingleLineTextBoxSelection = "TextMultipleLine";
            internal const string starSingleLineTextBoxOrDropDownListWithEntry = "Email";
            internal const string starMultipleLineTextBox = "Website";
            internal const string starMultipleLineRich0TextBox = "TextHTML";
            internal const string starCheckbox = "TrueFalse";
            internal const string starRadioButtonlist = "RadioButtons";
            internal const string starCheckBoxList = "CheckBoxes";
            internal const string starDropdownlist = "DropDown";
            internal const string datetimeTextbox = "Time";
            internal const string dateTextbox = "Date";
            internal const string numericTextbox = "Float";
            internal const string numericTextboxInteger = "Integer";
        }
    }
}
