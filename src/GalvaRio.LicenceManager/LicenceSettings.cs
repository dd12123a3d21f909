/*
 * Declares the licence module's settings control as an empty subclass of DotNetNuke's
 * ModuleSettingsBase, so all its settings behaviour comes from that base class.
 */
#region Using statements

using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DotNetNuke;
using DotNetNuke.Common;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Security;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.Localization;

#endregion


namespace GalvaRio.LicenceManager
{
    public class LicenceSettings : DotNetNuke.Entities.Modules.ModuleSettingsBase
    {
    }
}
