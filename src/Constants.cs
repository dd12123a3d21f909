using DotNetNuke.Services.Localization;

namespace GalvaRio.ContentManager
{
    /// <summary>The module's folder and resource file names (SharePointPanel builds its resource path from them).</summary>
    public static class Constants
    {
        public const string ModuleName = "ContentManager";
        public const string LocalResourceDirectory = Localization.LocalResourceDirectory;
        public const string LocalSharedResourceFile = "SharedResources";

        /// <summary>Command names of the content grid's row buttons (ViewCategories).</summary>
        public const string gsRestoreByList = "RestoreByList";
        public const string gsDownload = "Download";
        public const string gsDeleteByList = "DeleteByList";

        /// <summary>The content type a search filter (CategoryAccess.BuildFilterClause) is limited to.</summary>
        public const string SCContenterTypeSearchQueryPattern = @"ContentTypeId\s*=\s*(\d+)";
    }
}
