namespace GalvaRio.ContentManager
{
    /// <summary>The bulk-add list's level marker: each leading one puts a name a level below the name before it.</summary>
    internal static class CyreTroCmsConstants
    {
        internal const string TAB_INDENT = ">";
    }
}
