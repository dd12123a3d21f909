/*
 * Serves as a DotNetNuke module base class. Its internal helpers let derived controls post a
 * message through Skin.AddModuleMessage, and they differ only in the message type: yellow warning,
 * red error or green success.
 */
using DotNetNuke;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.FileSystem;
using DotNetNuke.UI.Skins.Controls;
using DotNetNuke.Security.Roles;
using DotNetNuke.Entities.Users;
using DotNetNuke.Entities.Profile;

namespace GalvaRio.LicenceManager
{
    public class LicenceModule : DotNetNuke.Entities.Modules.PortalModuleBase
    {

		#region Methods
        /// <summary>
        /// Passes this control as the target, so the message appears on this module's container.
        /// </summary>
        internal void ShowWarning(string message)
        {
            DotNetNuke.UI.Skins.Skin.AddModuleMessage(this, message, DotNetNuke.UI.Skins.Controls.
                ModuleMessage.ModuleMessageType.YellowWarning);
        }

		internal void ShowError(string message)
		{
			DotNetNuke.UI.Skins.Skin.AddModuleMessage(this, message, DotNetNuke.UI.Skins.Controls.
				ModuleMessage.ModuleMessageType.RedError);
		}

		internal void ShowSuccess(string message)
		{
			DotNetNuke.UI.Skins.Skin.AddModuleMessage(this, message, DotNetNuke.UI.Skins.Controls.
				ModuleMessage.ModuleMessageType.GreenSuccess);
		}
	    #endregion
    }
}
