using DotNetNuke.Common;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Tabs;

namespace GalvaRio.ContentManager.Infomation.Entities
{
    #region Summary description for Constants

    public enum PageExtensionUsageTypes
    {
        AlwaysUse = 0,
        PageOnly = 1,
        Never = 2,
    }

    public enum ParameterHandlingTypes
    {
        OrderedParameters = 0,
        FirstParameterLast = 1,
    }

    public enum DNNPageForwardTypes
    {
        NoForward = 0,
        Redirect302 = 1,
        Redirect301 = 2
    }

    #endregion
}
