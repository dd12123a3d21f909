using System.Globalization;
using DotNetNuke.Entities.Users;
using DotNetNuke.Services.Localization;
using DotNetNuke.Services.Tokens;

namespace GalvaRio.ContentManager
{
    /// <summary>
    /// Replaces resource tokens ([Resx:key], or [key] with object-less expressions on) with the text of the key in the
    /// custom resource file, else in the control's local resource file.
    /// </summary>
    internal class ResourceTokenReplace : Components.Business.CMSBaseTokenReplace
    {
        public ResourceTokenReplace() : base(Scope.DefaultSettings)
        {
            var resources = new ResourceSource(this);
            PropertySource["resx"] = resources;
            PropertySource[ObjectLessToken] = resources;
        }

        public new bool UseObjectLessExpression
        {
            get { return base.UseObjectLessExpression; }
            set { base.UseObjectLessExpression = value; }
        }

        public string LocalResourceFile { get; set; }
        public string CustomResourceFile { get; set; }

        private class ResourceSource : IPropertyAccess
        {
            private readonly ResourceTokenReplace _owner;
            public ResourceSource(ResourceTokenReplace owner) { _owner = owner; }

            public string GetProperty(string propertyName, string format, CultureInfo formatProvider, UserInfo accessingUser, Scope accessLevel, ref bool propertyNotFound)
            {
                string text = string.IsNullOrEmpty(_owner.CustomResourceFile) ? null : Localization.GetString(propertyName, _owner.CustomResourceFile);
                if (string.IsNullOrEmpty(text) || text == propertyName)
                    text = Localization.GetString(propertyName, _owner.LocalResourceFile);
                propertyNotFound = false;
                return text;
            }

            public CacheLevel Cacheability { get { return CacheLevel.notCacheable; } }
        }
    }
}
