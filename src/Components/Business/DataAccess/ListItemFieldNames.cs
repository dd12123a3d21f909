namespace GalvaRio.ContentManager.Components.Business.DataAccess
{
    /// <summary>Field names of the folder list items (System.Web.UI.WebControls.ListItem) SharePointCopy binds.</summary>
    public static class RoleInfo
    {
        public const string ROLE_Name = "Text";
    }

    public static class FolderInfo
    {
        public const string Parameter_CateID = "Value";
    }
}
