namespace GalvaRio.ContentManager.Components.Business
{
    /// <summary>The query keys and values the article page (ArchiveElement) reads, and the editor's control key.</summary>
    internal static class GUtil
    {
        /// <summary>The article id: the parameter the module's article links carry (ContentManagerModuleBase.PARAM_ARTICLEID).</summary>
        internal const string ArchiveId = ContentManagerModuleBase.PARAM_ARTICLEID;
        /// <summary>The resource of the article a request counts (with TypeDocument: a document download).</summary>
        internal const string ResourceId = "ResourceId";
        internal const string TypeDocument = "Document";
        /// <summary>The control key of the article editor.</summary>
        internal const string EditArchive = "EditArchive";
    }
}
