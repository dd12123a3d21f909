/*
 * Extends the DotNetNuke token replacer with a "substr|N" format that shortens a token's value.
 * When a format begins with "substr|", the format is cleared before the base lookup so the raw
 * value comes back, and that value is then cut to N through CategoryAccess.TruncateWithEllipsis.
 * Any other format goes to the base unchanged.
 */
using System;
using DotNetNuke.Common;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Entities.Content;
using DotNetNuke.Security.Permissions;
using DotNetNuke.Services.Localization;
using System.Web.Services;
using DotNetNuke.Services.Tokens;
using GalvaRio.ContentManager.Components;
using DotNetNuke.Entities.Users;
using DotNetNuke.Security.Roles;
using DotNetNuke.Entities.Users.Social;
using DotNetNuke.Common.Utilities;

namespace GalvaRio.ContentManager.Components.Business
{
	public class CMSBaseTokenReplace : TokenReplace
	{ 
		#region Constructors
		/// <summary>
		/// The AccessLevel argument is not passed on; the base is always given
		/// Scope.DefaultSettings.
		/// </summary>
		public CMSBaseTokenReplace(Scope AccessLevel) : base(Scope.DefaultSettings) { }
		
        #endregion

		#region Methods
		protected override string replacedTokenValue(string strObjectName, string strPropertyName, string strFormat)
        {
			// Only the first "|" splits the format, and the type is lowercased, so "SubStr|20"
			// gives type "substr" and arguments "20".
			int i = strFormat.IndexOf("|");
			string strFormatType = "";
			string strFormatArguments = "";
			bool blCustomFormat = false;

			if (i != -1)
			{
				strFormatType = strFormat.Substring(0, i).ToLower();
				strFormatArguments = strFormat.Substring(i + 1);
				switch (strFormatType)
				{
					case "substr":
						blCustomFormat = true;
						break;
				}
			}

			if (blCustomFormat)
				strFormat = "";

            string strReturnValue = base.replacedTokenValue(strObjectName, strPropertyName, strFormat);

			if (blCustomFormat)
			{
				switch (strFormatType)
					{
						case "substr":
						// Convert.ToInt32 throws FormatException for arguments such as "abc" or an
						// empty string from "substr|".
						strReturnValue = CategoryAccess.TruncateWithEllipsis(strReturnValue, Convert.ToInt32(strFormatArguments));
                            break;						
					}
			}

			return strReturnValue;
		}
		#endregion
	}
}
