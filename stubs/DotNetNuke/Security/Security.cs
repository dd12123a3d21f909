// Stand-in for DotNetNuke.Security (DotNetNuke.dll): role checks of the current user and DNN's input filter.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;

namespace DotNetNuke.Security
{
    public enum SecurityAccessLevel { ControlPanel = -3, SkinObject = -2, Anonymous = -1, View = 0, Edit = 1, Admin = 2, Host = 3, ViewPermissions = 4 }

    public class PortalSecurity
    {
        [Flags]
        public enum FilterFlag { MultiLine = 1, NoMarkup = 2, NoScripting = 4, NoSQL = 8, NoAngleBrackets = 16, NoProfanity = 32 }

        static readonly Regex Scripts = new Regex(@"<script[^>]*>.*?</script\s*>|<(script|object|applet|embed|form|iframe)[^>]*>|javascript:|vbscript:|\bon\w+\s*=", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        static readonly Regex Sql = new Regex(@";|--|/\*|\*/|@@|\b(select|insert|update|delete|drop|create|alter|exec|execute|union|truncate|xp_\w*|sp_\w*)\b", RegexOptions.IgnoreCase);

        public string InputFilter(string userInput, FilterFlag filterType)
        {
            if (userInput == null) return "";
            string text = userInput;
            if ((filterType & FilterFlag.NoMarkup) != 0 && Regex.IsMatch(text, "<[^>]*>|&[a-z#0-9]+;", RegexOptions.IgnoreCase)) text = HttpUtility.HtmlEncode(text);
            else if ((filterType & FilterFlag.NoScripting) != 0) text = Scripts.Replace(text, " ");
            if ((filterType & FilterFlag.NoSQL) != 0) text = Sql.Replace(text, " ").Replace("'", "''");
            if ((filterType & FilterFlag.NoAngleBrackets) != 0) text = text.Replace("<", "").Replace(">", "");
            return text;
        }

        public static bool IsInRole(string role)
        {
            return UserController.GetCurrentUserInfo().IsInRole(role);
        }

        // roles as PermissionController.BuildPermissions writes them: "name;[userId];!deniedName;"
        public static bool IsInRoles(string roles)
        {
            var user = UserController.GetCurrentUserInfo();
            if (user.IsSuperUser) return true;
            var items = (roles ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            if (items.Any(r => r.StartsWith("!") && Matches(user, r.Substring(1)))) return false;
            return items.Any(r => !r.StartsWith("!") && Matches(user, r));
        }

        static bool Matches(UserInfo user, string item)
        {
            if (item.StartsWith("[") && item.EndsWith("]")) return item == "[" + user.UserID + "]" && user.UserID >= 0;
            return user.IsInRole(item);
        }

        public static bool IsAdmin(PortalSettings settings)
        {
            var user = UserController.GetCurrentUserInfo();
            return user.IsSuperUser || user.IsInRole(settings.AdministratorRoleName);
        }

        public static bool HasNecessaryPermission(SecurityAccessLevel accessLevel, PortalSettings settings, ModuleInfo module)
        {
            switch (accessLevel)
            {
                case SecurityAccessLevel.Anonymous:
                case SecurityAccessLevel.View: return true;
                case SecurityAccessLevel.Host: return UserController.GetCurrentUserInfo().IsSuperUser;
                case SecurityAccessLevel.Edit: return IsAdmin(settings) || Permissions.ModulePermissionController.HasModulePermission(module.ModulePermissions, "EDIT");
                default: return IsAdmin(settings);
            }
        }
    }
}
