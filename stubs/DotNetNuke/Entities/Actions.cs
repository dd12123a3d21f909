// Stand-in for DotNetNuke.Entities.Modules.Actions, IActionable and DotNetNuke.UI.Modules.ModuleInstanceContext
// (DotNetNuke.dll): the module's menu actions (the stand-in's page shows those the user may use as links
// above the module) and the module context of a module control.
using System.Collections;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Security;

namespace DotNetNuke.Entities.Modules.Actions
{
    public class ModuleAction
    {
        public int ID { get; set; }
        public string Title { get; set; }
        public string CommandName { get; set; }
        public string CommandArgument { get; set; }
        public string Icon { get; set; }
        public string Url { get; set; }
        public bool UseActionEvent { get; set; }
        public SecurityAccessLevel Secure { get; set; }
        public bool Visible { get; set; }
        public bool NewWindow { get; set; }
    }

    public class ModuleActionCollection : CollectionBase
    {
        public ModuleAction this[int index] { get { return (ModuleAction)List[index]; } }

        public ModuleAction Add(int id, string title, string cmdName, string cmdArg, string icon, string url, bool useActionEvent, SecurityAccessLevel secure, bool visible, bool newWindow)
        {
            var action = new ModuleAction { ID = id, Title = title, CommandName = cmdName, CommandArgument = cmdArg, Icon = icon, Url = url, UseActionEvent = useActionEvent, Secure = secure, Visible = visible, NewWindow = newWindow };
            List.Add(action);
            return action;
        }
    }
}

namespace DotNetNuke.Entities.Modules
{
    public interface IActionable
    {
        ModuleActionCollection ModuleActions { get; }
    }
}

namespace DotNetNuke.UI.Modules
{
    public class ModuleInstanceContext
    {
        readonly Entities.Modules.PortalModuleBase _control;
        public ModuleInstanceContext(Entities.Modules.PortalModuleBase control) { _control = control; }

        public string EditUrl(string controlKey)
        {
            return _control.EditUrl(controlKey);
        }

        public string EditUrl(string keyName, string keyValue, string controlKey, params string[] additionalParameters)
        {
            return _control.EditUrl(keyName, keyValue, controlKey, additionalParameters);
        }
    }
}
