/*
 * Token replacer that registers an ArchiveInfo under the "archive" source name and enables
 * object-less expressions. ReplaceTokens hides the base method with new, so it runs only through
 * an ArchiveTokenReplace-typed reference.
 */
using DotNetNuke.Services.Tokens;
using GalvaRio.ContentManager.Components;
using System.Web.UI;
using DotNetNuke.Common;
using DotNetNuke.Entities.Modules;
using System.Web;

using GalvaRio.ContentManager;

namespace ContentManager.Tokens
{
	class ArchiveTokenReplace : GalvaRio.ContentManager.Components.Business.CMSBaseTokenReplace
    {
		
		public ArchiveTokenReplace(ArchiveInfo objArchive) : base(Scope.DefaultSettings)
        {
            this.UseObjectLessExpression = true;
			base.PropertySource["archive"] = objArchive;
        }

		public new string ReplaceTokens(string strSourceText)
		{
			strSourceText = base.ReplaceTokens(strSourceText);
			return strSourceText;
		}
	}
}
