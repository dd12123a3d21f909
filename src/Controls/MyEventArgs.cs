/*
 * Event data that carries a single string, condition, from a control to the handlers of its event.
 */
using System;

namespace GalvaRio.ContentManager.Controls
{
    using System;
    using DotNetNuke;
    using DotNetNuke.Common;
    using DotNetNuke.Common.Utilities;
    using DotNetNuke.Entities.Modules;
    using DotNetNuke.Entities.Modules.Actions;
    using DotNetNuke.Entities.Modules.Communications;
    using DotNetNuke.Entities.Portals;
    using DotNetNuke.Entities.Users;
    using DotNetNuke.Framework;
    using DotNetNuke.Security;
    using DotNetNuke.Services.Exceptions;
    using DotNetNuke.Services.Localization;

    public class MyEventArgs : EventArgs
    {
        /// <summary>
        /// The raiser of the event sets this value, and it stays null until someone assigns it.
        /// </summary>
        public string condition { get; set; }
    }
}
