namespace GalvaRio.ContentManager.Components.Entities
{
    /// <summary>Query-string keys of the article and category (UploadSPFile reads and sends them).</summary>
    public static class BaseConstants
    {
        public const string ARTICLE_ID = "ArticleId";
        public const string CATEGORY_ID = "CategoryId";
    }
}
