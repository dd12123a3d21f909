namespace GalvaRio.ContentManager
{
    /// <summary>Values the list settings store: sort fields and directions (columns of the article view), switches, the template style file.</summary>
    internal static class ContentManagerSettings
    {
        internal const string ORDER_FIELD_NAME = "title";
        internal const string ORDER_FIELD_SORTORDER = "ArcOrder";
        internal const string ORDER_METHOD_ASC = "ASC";
        internal const string ORDER_METHOD_DESC = "DESC";
        internal const string SCHEMA_CSS_FILE = "TemplateEditor/schema.css";

        internal static class Modes
        {
            internal const string ON = "Y";
            internal const string OFF = "N";
        }
    }
}
