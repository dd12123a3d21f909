namespace GalvaRio.ContentManager
{
    public enum RssViews
    {
        None, ArchivEntries, BlogEntries, RecentEntries, SingleEntry,
    }
}
