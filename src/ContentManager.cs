namespace GalvaRio.ContentManager
{
    /// <summary>
    /// The module's data provider settings: the DNN provider configuration section it reads (as the licence
    /// data provider's ProviderType) and the provider class DataProvider.Instance() creates (ProviderTypeName).
    /// </summary>
    public static class ContentManager
    {
        public const string ProviderType = "data";
        public const string ProviderTypeName = "GalvaRio.ContentManager.SqlDataProvider, GalvaRio.ContentManager";
    }
}
