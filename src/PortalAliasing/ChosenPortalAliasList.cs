using System;
using System.Collections.Generic;
using System.Web;

using GalvaRio.ContentManager.Infomation.Entities;
using AliasResolution;

namespace PortalAliasing
{
    [Serializable]
    internal class ChosenPortalAliasList : List<ChosenPortalAlias>
    {
        private readonly CMSFriendlyUrlSettings _settings;
        private bool _browserTypeChanged;
        private bool _skinChanged;

        public ChosenPortalAliasList(CMSFriendlyUrlSettings friendlyUrlSettings)
        {
            _settings = friendlyUrlSettings;
        }

        public void AddAlias(ChosenPortalAlias chosenPortalAlias)
        {
            Add(chosenPortalAlias);
            setPartialRewriteFlags(chosenPortalAlias);
        }

        public void ClearAliases()
        {
            Clear();
            setPartialRewriteFlags(null);
        }

        private void setPartialRewriteFlags(ChosenPortalAlias chosenPortalAlias)
        {
            if (_settings != null)
            {
                if (!_settings.IsLoading)
                {
                    _settings.IsDirty = true;
                    if (!_settings.GetPostProcessPaths().Contains(Lookup.StringDecoder.rGmboZA89FE("alnmlkenkjlncicoojjoojapnjhphioppifabgmajidbdikbihbchiic", 1372835131)))
                    {
                        _settings.GetPostProcessPaths().Add(Lookup.StringDecoder.rGmboZA89FE("hnnpcneabmlajkcbfmjbfmacemhcokocglfdiimdaldekkkepjbfokif", 182320482));
                    }
                }
            }
            if (chosenPortalAlias == null)
            {
                _skinChanged = false;
                _browserTypeChanged = false;
                foreach (ChosenPortalAlias chosenPortalAliasInfo in this)
                {
                    if (chosenPortalAliasInfo.Browser != AliasKindParser.AliasKind.Normal)
                    {
                        _browserTypeChanged = true;
                    }
                    if (chosenPortalAliasInfo.Skin != "" && chosenPortalAliasInfo.Skin != null && chosenPortalAliasInfo.Skin != "-")
                    {
                        _skinChanged = true;
                    }
                    if (_skinChanged && _browserTypeChanged)
                    {
                        break;
                    }
                }
            }
            else
            {
                if (chosenPortalAlias.Browser != AliasKindParser.AliasKind.Normal)
                {
                    _browserTypeChanged = true;
                }
                if (chosenPortalAlias.Skin != "" && chosenPortalAlias.Skin != null && chosenPortalAlias.Skin != "-")
                {
                    _skinChanged = true;
                }
            }
        }

        public bool Contains(int portalId, string httpAlias)
        {
            foreach (ChosenPortalAlias a in this)
            {
                if (string.Compare(a.HttpAlias, httpAlias, true) == 0)
                {
                    if (portalId == -1 || a.PortalId == portalId)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public string GetCultureCode(int portalId, string httpAlias)
        {
            foreach (ChosenPortalAlias chosenPortalAliasInfo in this)
            {
                if (string.Compare(httpAlias, chosenPortalAliasInfo.HttpAlias, true) == 0)
                {
                    if (chosenPortalAliasInfo.PortalId == portalId)
                    {
                        return chosenPortalAliasInfo.CultureCode;
                    }
                }
            }
            return null;
        }

        public ChosenPortalAlias FindAlias(int portalId, string httpAlias)
        {
            foreach (ChosenPortalAlias chosenPortalAliasInfo in this)
            {
                if (string.Compare(chosenPortalAliasInfo.HttpAlias, httpAlias, true) == 0)
                {
                    if (chosenPortalAliasInfo.PortalId == portalId)
                    {
                        return chosenPortalAliasInfo;
                    }
                }
            }
            return null;
        }


        public Dictionary<string, string> ToAliasDictionary(int portalId)
        {
            var portalHttpAliases = new Dictionary<string, string>();
            foreach (ChosenPortalAlias portalHttpAliasInfo in this)
            {
                if (portalHttpAliasInfo.PortalId != portalId || portalHttpAliases.ContainsKey(portalHttpAliasInfo.HttpAlias))
                {
                    continue;
                }
                portalHttpAliases.Add(portalHttpAliasInfo.HttpAlias, portalHttpAliasInfo.CultureCode);
            }
            return portalHttpAliases;
        }

        public List<string> GetDistinctAliases(int portalId)
        {
            var portalHttpAliases = new List<string>();
            foreach (ChosenPortalAlias portalHttpAliasInfo in this)
            {
                if (portalHttpAliasInfo.PortalId == portalId && !portalHttpAliases.Contains(portalHttpAliasInfo.HttpAlias))
                {
                    portalHttpAliases.Add(portalHttpAliasInfo.HttpAlias);
                }
            }
            return portalHttpAliases;
        }

        public void TryGetAliasInfo(int portalId, string httpAlias, out string cultureCode, out AliasKindParser.AliasKind rewriteType, out string skin)
        {
            cultureCode = null;
            rewriteType = AliasKindParser.AliasKind.Normal;
            skin = "";
            foreach (ChosenPortalAlias chosenPortalAliasInfo in this)
            {
                if (chosenPortalAliasInfo.PortalId != portalId)
                {
                    continue;
                }
                if (string.Compare(httpAlias, chosenPortalAliasInfo.HttpAlias, true) == 0)
                {
                    cultureCode = chosenPortalAliasInfo.CultureCode;
                    rewriteType = chosenPortalAliasInfo.Browser;
                    skin = chosenPortalAliasInfo.Skin;
                    break;
                }
            }
        }

        public ChosenPortalAlias GetAliasForRequest(int portalId, string cultureCode, CMSFriendlyUrlSettings friendlUrlSettings)
        {
            var rewriteType = AliasKindParser.AliasKind.Normal;
            if (_browserTypeChanged)
            {
                if (HttpContext.Current != null)
                {
                    if (friendlUrlSettings != null)
                    {
                        HttpRequest request = HttpContext.Current.Request;
                        HttpResponse response = HttpContext.Current.Response;
                        rewriteType = AliasResolver.GetBrowserKind(request, response, friendlUrlSettings);
                    }
                }
            }
            return FindBestAlias(portalId, cultureCode, rewriteType);
        }

        public ChosenPortalAlias FindBestAlias(int portalId, string cultureCode, AliasKindParser.AliasKind browserType)
        {
            ChosenPortalAlias webAliasInfo = null;
            ChosenPortalAlias matchingAliasInfo = null;
            foreach (ChosenPortalAlias portalHttpAliasInfo in this)
            {
                if (portalHttpAliasInfo.CultureCode == "" && portalHttpAliasInfo.PortalId == portalId)
                {
                    if (!_browserTypeChanged || portalHttpAliasInfo.Browser == browserType)
                    {
                        webAliasInfo = portalHttpAliasInfo;
                    }
                    continue;
                }
                if (string.Compare(portalHttpAliasInfo.CultureCode, cultureCode, true) == 0 && portalHttpAliasInfo.PortalId == portalId)
                {
                    if (!_browserTypeChanged)
                    {
                        matchingAliasInfo = portalHttpAliasInfo;
                        break;
                    }
                    webAliasInfo = portalHttpAliasInfo;
                    if (portalHttpAliasInfo.Browser == browserType)
                    {
                        matchingAliasInfo = portalHttpAliasInfo;
                        break;
                    }
                    continue;
                }
                if (string.IsNullOrEmpty(cultureCode) && portalHttpAliasInfo.PortalId == portalId
                    && _browserTypeChanged && portalHttpAliasInfo.Browser == browserType)
                {
                    matchingAliasInfo = portalHttpAliasInfo;
                    break;
                }
            }
            if (matchingAliasInfo != null)
            {
                return matchingAliasInfo;
            }
            return webAliasInfo;
        }

        public string GetCultureByAlias(int portalId, string httpAlias)
        {
            foreach (ChosenPortalAlias chosenPortalAliasInfo in this)
            {
                if (chosenPortalAliasInfo.PortalId != portalId)
                {
                    continue;
                }
                if (string.Compare(httpAlias, chosenPortalAliasInfo.HttpAlias, true) != 0)
                {
                    continue;
                }
                return chosenPortalAliasInfo.CultureCode;
            }
            return null;
        }

        public bool ContainsPortalCulture(int portalId, string cultureCode)
        {
            foreach (ChosenPortalAlias chosenPortalAliasInfo in this)
            {
                if (chosenPortalAliasInfo.PortalId != portalId)
                {
                    continue;
                }
                if (string.Compare(chosenPortalAliasInfo.CultureCode, cultureCode, true) != 0)
                {
                    continue;
                }
                return true;
            }
            return false;
        }

        public void InsertAlias(int index, ChosenPortalAlias item)
        {
            Insert(index, item);
            setPartialRewriteFlags(item);
        }

        public void RemoveAlias(ChosenPortalAlias item)
        {
            Remove(item);
            setPartialRewriteFlags(null);
        }

        public void RemoveAliasAt(int index)
        {
            RemoveAt(index);
            setPartialRewriteFlags(null);
        }

        public override string ToString()
        {
            string str = "";
            foreach (ChosenPortalAlias chosenPortalAliasInfo in this)
            {
                if (str.Length > 0)
                {
                    str = $"{str}|";
                }
                string str2 = string.Concat(chosenPortalAliasInfo.PortalId.ToString(), "ä", chosenPortalAliasInfo.HttpAlias);
                str2 = chosenPortalAliasInfo.CultureCode != ""
                    ? string.Concat(str2, "ä", chosenPortalAliasInfo.CultureCode)
                    : string.Concat(str2, "ä0");
                str = string.Concat(str, str2, "ä", chosenPortalAliasInfo.Browser.ToString(), "ä", chosenPortalAliasInfo.Skin);
            }
            return str;
        }

        public bool BrowserTypeChanged()
        {
            return _browserTypeChanged;
        }

        public bool SkinChanged()
        {
            return _skinChanged;
        }
    }
}
