// Stand-in for DotNetNuke.Entities.Profile (DotNetNuke.dll): user profile property values kept in the
// stand-in's store.
using System.Collections.Generic;
using DotNetNuke.Entities.Users;

namespace DotNetNuke.Entities.Profile
{
    public class ProfileController
    {
        static readonly Dictionary<string, string> Values = new Dictionary<string, string>();

        public static string GetPropertyValue(UserInfo user, string name)
        {
            string value;
            lock (Values) return Values.TryGetValue(user.UserID + "/" + name, out value) ? value : "";
        }

        public static void SetPropertyValue(UserInfo user, string name, string value)
        {
            lock (Values) Values[user.UserID + "/" + name] = value;
        }
    }
}
