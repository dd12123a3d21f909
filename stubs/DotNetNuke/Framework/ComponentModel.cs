// Stand-in for DotNetNuke.ComponentModel (DotNetNuke.dll): ComponentBase<TContract, TType>.Instance gives the
// registered component, here a new TType.
namespace DotNetNuke.ComponentModel
{
    public abstract class ComponentBase<TContract, TType> where TType : class, TContract, new()
    {
        public static TContract Instance { get { return new TType(); } }
    }
}
