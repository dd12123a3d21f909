namespace ToggleStates
{
	internal enum ToggleState
    {
        Disabled = 0,
        Enabled = 1
    }
}
