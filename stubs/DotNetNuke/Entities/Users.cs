// Stand-in for DotNetNuke.Entities.Users and DotNetNuke.Security.Roles (DotNetNuke.dll): the seeded
// users and roles; the current user comes from the forms-authentication cookie set by the sign-in page.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using DotNetNuke.StandIn;

namespace DotNetNuke.Entities.Users
{
    public class UserInfo
    {
        public UserInfo() { UserID = -1; PortalID = 0; Roles = new string[0]; Username = ""; DisplayName = ""; Email = ""; }
        public int UserID { get; set; }
        public int PortalID { get; set; }
        public string Username { get; set; }
        public string DisplayName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public bool IsSuperUser { get; set; }
        public string[] Roles { get; set; }
        public UserProfile Profile { get { return _profile ?? (_profile = new UserProfile(this)); } }
        UserProfile _profile;

        public bool IsInRole(string role)
        {
            if (IsSuperUser) return true;
            if (role == "All Users") return true;
            if (role == "Unauthenticated Users") return UserID < 0;
            return Roles.Contains(role, StringComparer.OrdinalIgnoreCase);
        }
    }

    // profile properties: set here, saved by UserController.UpdateUser
    public class UserProfile
    {
        readonly UserInfo _user;
        internal readonly Dictionary<string, string> Changed = new Dictionary<string, string>();
        public UserProfile(UserInfo user) { _user = user; }

        public void SetProfileProperty(string propertyName, string propertyValue) { Changed[propertyName] = propertyValue; }

        public string GetPropertyValue(string propertyName)
        {
            string value;
            return Changed.TryGetValue(propertyName, out value) ? value : Profile.ProfileController.GetPropertyValue(_user, propertyName);
        }
    }

    public class UserMembership
    {
        public string Email { get { return UserController.GetCurrentUserInfo().Email; } }
    }

    public class UserController
    {
        public static void UpdateUser(int portalId, UserInfo user)
        {
            foreach (var change in user.Profile.Changed) Profile.ProfileController.SetPropertyValue(user, change.Key, change.Value);
            user.Profile.Changed.Clear();
        }

        public static UserInfo GetCurrentUserInfo()
        {
            var context = HttpContext.Current;
            if (context == null) return new UserInfo();
            var user = context.Items["UserInfo"] as UserInfo;
            if (user != null) return user;
            string name = context.User != null && context.User.Identity.IsAuthenticated ? context.User.Identity.Name : null;
            lock (Store.Gate) user = name == null ? null : Store.Users.FirstOrDefault(u => u.Username.Equals(name, StringComparison.OrdinalIgnoreCase));
            user = user ?? new UserInfo();
            context.Items["UserInfo"] = user;
            return user;
        }

        /// <summary>
        /// Both GetUserById and GetUserByName ignore portalId in this stub and search every seeded
        /// user. DNN looks the user up through its membership provider for the given portal.
        /// </summary>
        public static UserInfo GetUserById(int portalId, int userId)
        {
            lock (Store.Gate) return Store.Users.FirstOrDefault(u => u.UserID == userId);
        }

        public static UserInfo GetUserByName(int portalId, string username)
        {
            lock (Store.Gate) return Store.Users.FirstOrDefault(u => u.Username.Equals(username, StringComparison.OrdinalIgnoreCase));
        }

        public static bool ValidateUser(string username, string password)
        {
            string stored;
            return Store.Passwords.TryGetValue(username ?? "", out stored) && stored == password;
        }
    }
}

namespace DotNetNuke.Security.Roles
{
    public class RoleInfo
    {
        public int RoleID { get; set; }
        public int PortalID { get; set; }
        public string RoleName { get; set; }
    }
}
