namespace GalvaRio.ContentManager
{
    /// <summary>A tag of articles, as the tag procedures return it (TagID, Tag, Slug, Cnt = how many articles carry it).</summary>
    public class TagInfo
    {
        public int TagId { get; set; }
        public string Tag { get; set; }
        public string Slug { get; set; }
        public int Cnt { get; set; }
        /// <summary>The tag's size class in a tag cloud, set by whoever draws the cloud.</summary>
        public int Weight { get; set; }
    }
}
