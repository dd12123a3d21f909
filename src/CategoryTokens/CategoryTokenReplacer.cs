/*
 * Fills token text for one category: the constructor registers it under the "category" key with
 * object-less expressions enabled, and ReplaceTokenText runs the base replacement over given text.
 */
using DotNetNuke.Services.Tokens;
using GalvaRio.ContentManager;
using GalvaRio.ContentManager.Components.Business;

namespace CategoryTokens
{
    internal class CategoryTokenReplacer : CMSBaseTokenReplace
    {
        internal CategoryTokenReplacer(CategoryInfo category) : base(Scope.DefaultSettings)
        {
            UseObjectLessExpression = true;
            PropertySource["category"] = category;
        }

        public string ReplaceTokenText(string text)
        {
            return ReplaceTokens(text);
        }
    }
}
