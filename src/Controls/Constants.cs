using DotNetNuke.Services.Localization;

namespace GalvaRio.ContentManager
{
    /// <summary>The module's folder and resource file names (SharePointPanel builds its resource path from them).</summary>
    public static class Constants
    {
        public const string ModuleName = "ContentManager";
        public const string LocalResourceDirectory = Localization.LocalResourceDirectory;
        public const string LocalSharedResourceFile = "SharedResources";
    }
}
