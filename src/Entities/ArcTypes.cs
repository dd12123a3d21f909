/*
 * Declares an empty class in the entities namespace.
 */
namespace GalvaRio.ContentManager.Entities
{
    public class ArcTypes
    {
    }
}
