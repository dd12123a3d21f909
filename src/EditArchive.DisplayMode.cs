namespace GalvaRio.ContentManager
{
    public partial class EditArchive
    {
        /// <summary>The article editor's modes; the first are the workflows of DNN's HTML module (1 Direct Publish, 2 Content Staging).</summary>
        public enum DisplayMode
        {
            None = 0,
            DirectPublish = 1,
            ContentStaging = 2,
            Add = 3,
            Edit = 4
        }
    }
}
