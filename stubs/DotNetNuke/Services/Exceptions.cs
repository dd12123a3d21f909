// Stand-in for DotNetNuke.Services.Exceptions and DotNetNuke.Instrumentation.DnnLog (DotNetNuke.dll): logs the exception and shows it in the
// module, as DNN does for a module that fails to load.
using System;
using System.Web;
using System.Web.UI;
using DotNetNuke.UI.Skins;
using DotNetNuke.UI.Skins.Controls;

namespace DotNetNuke.Services.Exceptions
{
    public class Exceptions
    {
        public static void LogException(Exception exc)
        {
            Console.Error.WriteLine(exc);
        }

        public static void ProcessModuleLoadException(Control ctrl, Exception exc)
        {
            LogException(exc);
            Skin.AddModuleMessage(ctrl, "Error: " + HttpUtility.HtmlEncode(exc.Message), ModuleMessage.ModuleMessageType.RedError);
        }

        public static void ProcessModuleLoadException(Control ctrl, Exception exc, bool displayErrorMessage)
        {
            if (displayErrorMessage) ProcessModuleLoadException(ctrl, exc);
            else LogException(exc);
        }

        public static void ProcessModuleLoadException(string friendlyMessage, Control ctrl, Exception exc)
        {
            LogException(exc);
            Skin.AddModuleMessage(ctrl, HttpUtility.HtmlEncode(friendlyMessage), ModuleMessage.ModuleMessageType.RedError);
        }

        public static void ProcessPageLoadException(Exception exc)
        {
            LogException(exc);
            throw new HttpException(500, exc.Message, exc);
        }
    }
}

namespace DotNetNuke.Instrumentation
{
    public static class DnnLog
    {
        public static void Error(Exception exception)
        {
            Services.Exceptions.Exceptions.LogException(exception);
        }
    }
}
