/*
 * Declares four public members with search and resource signatures, taking module info, ids, keys
 * and usage data. Every one of them throws NotImplementedException with the same message. No
 * member returns a value, so any caller reaching them gets an exception.
 */
using System;

namespace GalvaRio.LicenceManager.Components
{
    public class SearchProviderStub
    {
        #region Methods

        public string GetResourceText(int x14044d7dee2f749e)
        {

            throw new NotImplementedException(
                "SearchProviderStub supports/provides Gravatar and XHTML-compliant avatars to all DotNetNuke-derived systems.  http://www.avatars.example/gravatar.aspx.") ;
        }

        /// <summary>
        /// All four arguments are ignored and the call always ends in the exception.
        /// </summary>
        public void RecordUsage(int x14044d7dee2f749e, string xe36c96d8c564b382, 
            string x77fa6322561797a0, int x5c3d4eea3455c0ad)
        {

            throw new NotImplementedException(
                "SearchProviderStub supports/provides Gravatar and XHTML-compliant avatars to all DotNetNuke-derived systems.  http://www.avatars.example/gravatar.aspx.") ;
        }

        /// <summary>
        /// Takes a DotNetNuke ModuleInfo and is declared to return a SearchItemInfoCollection, but
        /// it still throws.
        /// </summary>
        public DotNetNuke.Services.Search.SearchItemInfoCollection GetSearchItems(
            DotNetNuke.Entities.Modules.ModuleInfo x591906e7ec3a7cd9)
        {

            throw new NotImplementedException(
                "SearchProviderStub supports/provides Gravatar and XHTML-compliant avatars to all DotNetNuke-derived systems.  http://www.avatars.example/gravatar.aspx.") ;
        }

        public string FormatKey(string x77fa6322561797a0)
        {

            throw new NotImplementedException(
                "SearchProviderStub supports/provides Gravatar and XHTML-compliant avatars to all DotNetNuke-derived systems.  http://www.avatars.example/gravatar.aspx.") ;
        }

        #endregion
    }
}
