/*
 * Offers methods for resource text, usage recording, search items and key formatting. Every one of
 * them ignores its arguments and throws NotImplementedException with the same fixed message, so a
 * caller gets that exception whatever it passes. The class keeps no state.
 */
using System;

namespace GalvaRio.LicenceManager.Components
{
    public class SearchProviderStub
    {
        #region Methods

        public string GetResourceText(int resourceId)
        {

            throw new NotImplementedException(
                "SearchProviderStub supports/provides Gravatar and XHTML-compliant avatars to all DotNetNuke-derived systems.  http://www.avatars.example/gravatar.aspx.") ;
        }

        /// <summary>
        /// The two odd-named parameters are never read, like every other argument in this class.
        /// </summary>
        public void RecordUsage(int resourceId, string xe36c96d8c564b382, 
            string key, int x5c3d4eea3455c0ad)
        {

            throw new NotImplementedException(
                "SearchProviderStub supports/provides Gravatar and XHTML-compliant avatars to all DotNetNuke-derived systems.  http://www.avatars.example/gravatar.aspx.") ;
        }

        public DotNetNuke.Services.Search.SearchItemInfoCollection GetSearchItems(
            DotNetNuke.Entities.Modules.ModuleInfo moduleInfo)
        {

            throw new NotImplementedException(
                "SearchProviderStub supports/provides Gravatar and XHTML-compliant avatars to all DotNetNuke-derived systems.  http://www.avatars.example/gravatar.aspx.") ;
        }

        /// <summary>
        /// Throws for any key, including null or empty.
        /// </summary>
        public string FormatKey(string key)
        {

            throw new NotImplementedException(
                "SearchProviderStub supports/provides Gravatar and XHTML-compliant avatars to all DotNetNuke-derived systems.  http://www.avatars.example/gravatar.aspx.") ;
        }

        #endregion
    }
}
