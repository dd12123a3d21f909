namespace GalvaRio.ContentManager.Components.Data
{
    /// <summary>The data namespace ContentManager.cs, EditCategories and ViewCategories import; the module's data
    /// classes they use (DataProvider, SqlDataProvider) are in GalvaRio.ContentManager, so it holds no other type.</summary>
    internal static class DataNamespace
    {
    }
}
