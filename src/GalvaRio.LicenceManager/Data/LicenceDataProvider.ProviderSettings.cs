namespace GalvaRio.LicenceManager.Data
{
    public abstract partial class LicenceDataProvider
    {
        /// <summary>The DNN provider configuration section of the licence data provider.</summary>
        private const string ProviderType = "data";

        /// <summary>The licence data provider class GetProvider() creates.</summary>
        private const string ProviderTypeName = "GalvaRio.LicenceManager.Data.SqlDataProvider, GalvaRio.ContentManager";
    }
}
