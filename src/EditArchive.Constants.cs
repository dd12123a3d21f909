namespace GalvaRio.ContentManager
{
    /// <summary>The parameters the article editor sends back to the page it came from (BuildNavigationUrl): "key={0}".</summary>
    internal static class BELMEVELConstants
    {
        /// <summary>The article, on its detail page.</summary>
        internal const string starEditArchID_v = "ArcId={0}";
        /// <summary>The category, on the article list page.</summary>
        internal const string starEditArchID = "CategoryId={0}";
        /// <summary>The category, on the content manager's page.</summary>
        internal const string starArchID = "CategoryId={0}";
        /// <summary>The page of the list the editor was opened from.</summary>
        internal const string starArchShortName = "page={0}";
        internal const string starArchPageNumber = "pagenumber={0}";
    }

    /// <summary>The field type whose value the editor takes from a rich text editor.</summary>
    internal static class DefaultContentField
    {
        internal const string CONTENT = Components.Business.ContentTypeFieldDefController.BELMEVELConstants.starMultipleLineRich0TextBox;
    }

    /// <summary>The field types whose input the editor checks against the field type's pattern.</summary>
    internal static class DefaultValidationType
    {
        internal const string URL = Components.Business.ContentTypeFieldDefController.BELMEVELConstants.starMultipleLineTextBox;
        internal const string Email = Components.Business.ContentTypeFieldDefController.BELMEVELConstants.starSingleLineTextBoxOrDropDownListWithEntry;
        internal const string Number = Components.Business.ContentTypeFieldDefController.BELMEVELConstants.numericTextbox;
        internal const string DateTime = Components.Business.ContentTypeFieldDefController.BELMEVELConstants.datetimeTextbox;
    }

    /// <summary>The query parameters of the download-link editor.</summary>
    internal static class CommonVariables
    {
        internal const string LINKID = "LinkId";
        internal const string DOCTYPECODE = "DocType";
        internal const string USERINPORT = "UserInPortal";
    }
}
