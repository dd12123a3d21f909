/*
 * Token replacer built around a single TypeImageInfo registered under the "imageinfo" source, with
 * object-less expressions enabled; ReplaceArchiveTokens only forwards to the base ReplaceTokens.
 */
using DotNetNuke.Services.Tokens;

namespace GalvaRio.ContentManager.Components.Business
{
    public class ImageTokenReplace : CMSBaseTokenReplace
    {
        public ImageTokenReplace(TypeImageInfo ImageInfo) : base(Scope.DefaultSettings)
        {
            UseObjectLessExpression = true;
            PropertySource["imageinfo"] = ImageInfo;
        }

        public string ReplaceArchiveTokens(string strSourceText)
        {
            return ReplaceTokens(strSourceText);
        }   
    }
}
