namespace GalvaRio.ContentManager.Components.Templates
{
    /// <summary>Names the detail templates use.</summary>
    internal static class TemplateType
    {
        /// <summary>The resource file of the video template's texts.</summary>
        internal const string XML_FILE = "VideoDetailTemplate.ascx.resx";
        /// <summary>The place in a video detail template where the player goes.</summary>
        internal const string REPLACED_PLAYER_CODE = "[PLAYER]";
    }
}
