namespace GalvaRio.ContentManager
{
    public enum CategoryMoveOperation
    {
        Up = 0,
        Down = 1,
        Top = 2,
        Bottom = 3,
        Promote = 4,
        Demote = 5,
    }

    public enum ContentTypeMoveOperation
    {
        Up = 0,
        Down = 1,
        Top = 2,
        Bottom = 3,
        Promote = 4,
        Demote = 5,
    }
}
