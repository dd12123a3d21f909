/*
 * Two thin wrappers over CMSBaseTokenReplace. Each registers one info object as a property source
 * under a fixed lowercase key, then runs the base ReplaceTokens on the text it is given.
 */
using DotNetNuke.Data;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Users;
using DotNetNuke.Services.Tokens;
using GalvaRio.ContentManager.Components;
using GalvaRio.ContentManager.Components.Business;
using GalvaRio.ContentManager.Components.Controls;
using GalvaRio.ContentManager.Components.Templates;
using GalvaRio.ContentManager.Models;
using GalvaRio.ContentManager.Models.AdvertisementSettings;
using GalvaRio.ContentManager.Models.BannerSettings;
using GalvaRio.ContentManager.Models.ConstantString;
using GalvaRio.ContentManager.Models.HtmlTemplateSettings;

namespace DocumentTypeTokens
{
    class TypeDocumentTokenReplace : CMSBaseTokenReplace
    {
        public TypeDocumentTokenReplace(TypeDocumentInfo objInfo)
            : base(Scope.DefaultSettings)
        {
            base.UseObjectLessExpression = true;
            // Templates use this key to reach the object's properties; the download class
            // registers under downloadlinkinfo the same way.
            PropertySource["typedocumentinfo"] = objInfo;
        }

        public string ReplaceDocumentTokens(string sourceText)
        {
            // Returns whatever ReplaceTokens produces, with no extra processing.
            return ReplaceTokens(sourceText);
        }
    }
}

namespace DownloadLinkTokens
{
    class DownloadLinkTokenReplace : CMSBaseTokenReplace
    {
        public DownloadLinkTokenReplace(DownloadLinkInfo objInfo)
            : base(Scope.DefaultSettings)
        {
            base.UseObjectLessExpression = true;
            PropertySource["downloadlinkinfo"] = objInfo;
        }

        public string ReplaceDownloadTokens(string sourceText)
        {
            return ReplaceTokens(sourceText);
        }
    }
}
