namespace ModeKinds
{
	internal enum ModeKind
    {
        Primary = 0,
        Secondary = 1
    }
}
