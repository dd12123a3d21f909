using DotNetNuke.Services.Tokens;
using TextDecoding;

namespace DownloadLinkTokens
{
    internal class DownloadLinkTokenReplacer : GalvaRio.ContentManager.Components.Business.CMSBaseTokenReplace
    {
        public DownloadLinkTokenReplacer(GalvaRio.ContentManager.Components.Business.DownloadLinkInfo AttributeInfo) : base(Scope.DefaultSettings)
        {
            UseObjectLessExpression = true;
            PropertySource[LetterCodeDecoder.DecodeLetterString("hmknfmboclioplpopkgpelnpmkeahklaflcb", 1207753305)] = AttributeInfo;
        }

        public string ProcessText(string stringToParse)
        {
            return ReplaceTokens(stringToParse);
        }
    }
}
