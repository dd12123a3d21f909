namespace GalvaRio.ContentManager
{
    /// <summary>
    /// A class that represents the type permission.
    /// </summary>
    public class TypePermission
    {
    }
}
