namespace GalvaRio.ContentManager.Components.Settings
{
    public enum AvailableLinkType
    {
        LinkUrl, LinkFlag, LinkArchive
    }
}
