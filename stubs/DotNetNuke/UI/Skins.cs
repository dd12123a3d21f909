// Stand-in for DotNetNuke.UI.Skins (DotNetNuke.dll): module messages shown above the module, in the
// container the stand-in's page wraps each module in.
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DotNetNuke.UI.Skins.Controls;

namespace DotNetNuke.UI.Skins
{
    public class Skin
    {
        public static void AddModuleMessage(Control control, string message, ModuleMessage.ModuleMessageType moduleMessageType)
        {
            AddModuleMessage(control, "", message, moduleMessageType);
        }

        public static void AddModuleMessage(Control control, string heading, string message, ModuleMessage.ModuleMessageType moduleMessageType)
        {
            var text = new Literal { Text = "<div class=\"dnnFormMessage " + moduleMessageType + "\">" + (string.IsNullOrEmpty(heading) ? "" : "<strong>" + heading + "</strong> ") + message + "</div>" };
            for (var parent = control; parent != null; parent = parent.Parent)
            {
                var container = parent as ModuleContainer;
                if (container != null)
                {
                    container.Messages.Controls.Add(text);
                    return;
                }
            }
            control.Controls.Add(text);
        }
    }

    /// <summary>The box the stand-in's page puts around a module: its messages, then the module control. A naming
    /// container, as DNN's module containers are, so that several modules on one page keep their ids apart.</summary>
    public class ModuleContainer : Panel, INamingContainer
    {
        public ModuleContainer()
        {
            CssClass = "DnnModule";
            Messages = new PlaceHolder { ID = "Messages" };
            Controls.Add(Messages);
        }

        public PlaceHolder Messages { get; private set; }
    }
}

namespace DotNetNuke.UI.Skins.Controls
{
    public class ModuleMessage
    {
        public enum ModuleMessageType { GreenSuccess, YellowWarning, RedError, BlueInfo }
    }
}
