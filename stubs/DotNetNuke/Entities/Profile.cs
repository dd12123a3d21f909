// Stand-in for DotNetNuke.Entities.Profile (DotNetNuke.dll): user profile property values kept in the
// stand-in's store.
using DotNetNuke.Entities.Users;
using DotNetNuke.StandIn;

namespace DotNetNuke.Entities.Profile
{
    public class ProfileController
    {
        public static string GetPropertyValue(UserInfo user, string name)
        {
            string value;
            lock (Store.Gate) return Store.Profiles.TryGetValue(user.UserID + "/" + name, out value) ? value : "";
        }

        public static void SetPropertyValue(UserInfo user, string name, string value)
        {
            lock (Store.Gate)
            {
                Store.Profiles[user.UserID + "/" + name] = value;
                Store.Save();
            }
        }
    }
}
