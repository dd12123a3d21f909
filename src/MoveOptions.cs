namespace GalvaRio.ContentManager
{
    /// <summary>Where a dragged tree node is placed beside its target (the category and content-type trees).</summary>
    public static class MoveOptions
    {
        public enum DropPlacement
        {
            Before,
            After,
            Up = Before,
            Down = After
        }
    }
}
