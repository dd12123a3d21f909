using System;
using GalvaRio.ContentManager.Infomation.Entities;
using System.Collections.Generic;

using PortalAliasing;

namespace GalvaRio.ContentManager.Infomation.Entities
{
    [Serializable]
    public class ChosenPortalAlias
    {
        internal AliasKindParser.AliasKind Browser;
        public string CultureCode;
        public string HttpAlias;
        public int PortalId;
        public string Skin;

        internal ChosenPortalAlias(int portalId, string httpAlias, string cultureCode, AliasKindParser.AliasKind browserType, string skin)
        {
            HttpAlias = httpAlias;
            PortalId = portalId;
            if (cultureCode == null)
            {
                CultureCode = "";
            }
            else
            {
                CultureCode = cultureCode;
            }
            if (skin == "-")
            {
                Skin = "";
            }
            else
            {
                Skin = skin;
            }
            Browser = browserType;
        }

        internal static Dictionary<int, string> GetPortalAliasMap(ChosenPortalAliasList chosenPortalAliasCollection,
                                                                         string cultureCode,
                                                                         AliasKindParser.AliasKind browserType)
        {
            var portalHttpAliases = new Dictionary<int, string>();
            foreach (ChosenPortalAlias portalHttpAliasInfo in chosenPortalAliasCollection)
            {
                if (!portalHttpAliases.ContainsKey(portalHttpAliasInfo.PortalId))
                {
                    if (portalHttpAliasInfo.Browser == browserType)
                    {
                        if (string.Compare(portalHttpAliasInfo.CultureCode, cultureCode, true) == 0)
                        {
                            portalHttpAliases.Add(portalHttpAliasInfo.PortalId, portalHttpAliasInfo.HttpAlias);
                        }
                    }
                }
            }
            return portalHttpAliases;
        }
    }
}
