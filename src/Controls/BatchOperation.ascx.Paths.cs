namespace GalvaRio.ContentManager.Controls
{
    /// <summary>Where the batch panel's resources are: its own beside it, the shared ones in the module's folder.</summary>
    public partial class BatchOperation
    {
        private const string LocalResourceFormat = "{0}{1}/{2}.ascx";

        private string ControlPath
        {
            get { return TemplateSourceDirectory + "/"; }
        }

        private string MyFileRoot
        {
            get { return "~/DesktopModules/ContentManager/"; }
        }
    }
}
