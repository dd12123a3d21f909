namespace GalvaRio.ContentManager.Components.Business
{
    public partial class ContentTypeFieldDefController
    {
        /// <summary>The field types (ContentTypeFieldDefInfo.SystemName, ArchiveInfo's vocabulary) by the kind of input the editors build for them.</summary>
        internal static class BELMEVELConstants
        {
            internal const string starSingleLineTextBox = ArchiveInfo.TextSingleLineType;
            internal const string starSingleLineTextBoxSelection = ArchiveInfo.TextMultipleLineType;
            internal const string starSingleLineTextBoxOrDropDownListWithEntry = ArchiveInfo.EmailType;
            internal const string starMultipleLineTextBox = ArchiveInfo.WebsiteType;
            internal const string starMultipleLineRich0TextBox = ArchiveInfo.TextHtmlType;
            internal const string starCheckbox = ArchiveInfo.TrueFalseType;
            internal const string starRadioButtonlist = ArchiveInfo.RadioButtonsType;
            internal const string starCheckBoxList = ArchiveInfo.CheckBoxesType;
            internal const string starDropdownlist = ArchiveInfo.DropDownType;
            internal const string datetimeTextbox = ArchiveInfo.TimeType;
            internal const string dateTextbox = ArchiveInfo.DateType;
            internal const string numericTextbox = ArchiveInfo.FloatType;
            internal const string numericTextboxInteger = ArchiveInfo.IntegerType;
        }
    }
}
