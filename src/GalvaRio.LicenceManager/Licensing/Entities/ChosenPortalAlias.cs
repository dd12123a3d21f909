/*
 * Keeps a list of chosen portal aliases, each holding a portal id, host alias, culture, browser
 * kind and skin, and answers lookups over it, chiefly picking the alias that best suits a portal,
 * culture and the current request's browser kind. Every change made through the collection's own
 * Add, Insert, Remove, RemoveAt and Clear runs DoCheck. DoCheck marks the parent settings dirty
 * when they are not loading and keeps two cached flags saying whether any entry has a non-Normal
 * browser kind or a set skin. GetByPortalIdAndSettings reads the browser-type flag to decide
 * whether to ask the resolver for the request's browser kind, then lets FindBestMatch scan the
 * list. All lookups are linear scans in list order.
 */
using System;
using System.Collections.Generic;
using System.Web;
using AliasDefaults = PortalAliasing.AliasKindParser.AliasKind;

namespace GalvaRio.LicenceManager.Licensing.Entities
{
    [Serializable]
    public class ChosenPortalAliasCol : List<ChosenPortalAlias>
    {
        /// <summary>
        /// These cached flags are only correct while the list is changed through the hiding members
        /// below; AddRange, indexer sets or calls made through a List&lt;ChosenPortalAlias&gt;
        /// reference bypass DoCheck and leave them as they were.
        /// </summary>
        private bool _containsSpecificBrowserTypes = false;
        private bool _containsSpecificSkins = false;
        /// <summary>
        /// May be null, in which case DoCheck still updates the flags but marks nothing dirty.
        /// </summary>
        private LICFriendlyUrlSettings _parentSettings = null;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ChosenPortalAliasCol(LICFriendlyUrlSettings parentSettings)
        {
            _parentSettings = parentSettings;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        new public void Add(ChosenPortalAlias item)
        {
            base.Add(item);
            // Passing the new item lets DoCheck update the flags incrementally, which can only
            // turn them on.
            DoCheck(item);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        new public void Clear()
        {
            base.Clear();
            // Passing null makes DoCheck rebuild both flags from the remaining entries; after
            // Clear there are none, so both end up false.
            DoCheck(null);            
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DoCheck(ChosenPortalAlias e)
        {
            // Dirty marking is skipped while the parent reports IsLoading, so filling the list
            // during a load does not count as a change.
            if (_parentSettings != null && !_parentSettings.IsLoading)
            {
                _parentSettings.IsDirty = true;
                // Appends a fixed entry to the parent's process-request entries only when the
                // checked entry is absent, so repeated changes do not keep adding to that list.
                if (_parentSettings.GetProcessRequestEntries().Contains(string.Intern("VVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVVV")) == false)
                    _parentSettings.GetProcessRequestEntries().Add(string.Intern("AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA"));
            }

            // A non-null item means an insertion: a flag is set if the new entry qualifies, and no
            // flag is ever cleared on this path.
            if (e != null)
            {
                if (e.browserType != AliasDefaults.Normal)
                    _containsSpecificBrowserTypes = true;

                // A skin counts as specific only when it is non-null, non-empty and different from
                // one fixed reserved value.
                if(e.Skin != "" && e.Skin != null)
                {
                    if (e.Skin != string.Intern("00000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000"))
                        _containsSpecificSkins = true;
                }
            }
            else
            {
                // Rebuild path used after removals and Clear: both flags are reset, then set again
                // from the entries that remain, and the scan stops once both are true.
                _containsSpecificSkins = false;
                _containsSpecificBrowserTypes = false;
                foreach (ChosenPortalAlias ch in this)
                {
                    if (ch.browserType != AliasDefaults.Normal)
                    {
                        _containsSpecificBrowserTypes = true;
                    }

                    if (ch.Skin != "" && ch.Skin != null)
                    {
                        if (ch.Skin != "00000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000")
                        {
                            _containsSpecificSkins = true;
                        }
                    }

                    if (_containsSpecificSkins && _containsSpecificBrowserTypes)
                        break;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool ContainsAlias(int portalId, string httpAlias)
        {
            foreach (ChosenPortalAlias k in this)
            {
                // Returns true on the first entry whose portal matches and whose alias is equal,
                // ignoring case.
                if (k.PortalId == portalId &&
                    string.Compare(k.HttpAlias, httpAlias, StringComparison.InvariantCultureIgnoreCase) == 0)
                    return true;
            }
            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string CultureOfSpecificAlias(int portalId, string httpAlias)
        {
            foreach (ChosenPortalAlias k in this)
            {
                if (k.PortalId == portalId &&
                    string.Compare(k.HttpAlias, httpAlias, true) == 0)
                {
                    // The constructor turns a null culture into "", so an alias without a culture
                    // yields "" and null means no alias matched.
                    return k.CultureCode;
                }
            }
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ChosenPortalAlias FindByAlias(int portalId, string httpAlias)
        {
            foreach (ChosenPortalAlias k in this)
            {
                if (k.PortalId == portalId &&
                    string.Compare(k.HttpAlias, httpAlias, true) == 0)
                {
                    return k;
                }
            }
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Dictionary<string, string> GetAliasesAndCulturesForPortalId(int portalId)
        {

            Dictionary<string, string> d = new Dictionary<string, string>();
            foreach (ChosenPortalAlias k in this)
            {
                // The while with an unconditional break works as an if. The first culture seen for
                // an alias is kept, though the dictionary's default comparer is case-sensitive, so
                // aliases that differ only in case get separate keys.
                while (k.PortalId == portalId && d.ContainsKey(k.HttpAlias) == false)
                {
                    d.Add(k.HttpAlias, k.CultureCode);
                    break;
                }
            }
            return d;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<string> GetAliasesForPortalId(int portalId)
        {
            List<string> l = new List<string>();
            foreach (ChosenPortalAlias k in this)
            {
                // Duplicates are skipped with a case-sensitive List.Contains, so each portal alias
                // appears once, in list order.
                if (k.PortalId == portalId && l.Contains(k.HttpAlias) == false)
                    l.Add(k.HttpAlias);
            }

            return l;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void GetAliasDetails(int portalId, string httpAlias, out string cultureCode, out AliasDefaults browserType, out string skin)
        {
            // Values returned when no entry matches: a null culture, Normal browser kind and an
            // empty skin.
            cultureCode = null;
            browserType = AliasDefaults.Normal;
            skin = "";
            foreach (ChosenPortalAlias k in this)
            {
                if (k.PortalId == portalId)
                {
                    if (string.Compare(httpAlias, k.HttpAlias, true) == 0)
                    {
                        cultureCode = k.CultureCode;
                        browserType = k.browserType;
                        skin = k.Skin;
                        break;
                    }
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ChosenPortalAlias GetByPortalIdAndSettings(int portalId, string cultureCode, LICFriendlyUrlSettings settings)
        {
            // The browser kind stays Normal unless some entry has a specific browser type, there
            // is a current HTTP context and settings were supplied; only then is the request
            // inspected.
            AliasDefaults v = AliasDefaults.Normal;

            if (_containsSpecificBrowserTypes == true)
            {
                if (HttpContext.Current != null)
                {
                    if (settings != null)
                        v = AliasResolution.AliasResolver.GetBrowserKind(HttpContext.Current.Request, HttpContext.Current.Response, settings);
                }
            }

            return FindBestMatch(portalId, cultureCode, v);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal ChosenPortalAlias FindBestMatch(int portalId, string cultureCode, AliasDefaults browserType)
        {
            // Example, portal 0 with entries ("", Normal) then ("fr-FR", Mobile), the browser-type
            // flag set and culture "fr-FR". For a Mobile request the second entry matches
            // outright. For a Normal request the first entry becomes the fallback, then the second
            // entry replaces it as fallback because its culture matches, and the method returns
            // the fr-FR Mobile entry.
            ChosenPortalAlias match = null;
            ChosenPortalAlias fallBack = null;

            foreach (ChosenPortalAlias p in this)
            {
                // An entry without a culture can only ever be the fallback. When several qualify,
                // the last one in the list wins.
                if (p.CultureCode == "" && p.PortalId == portalId)
                {
                    if (!_containsSpecificBrowserTypes || p.browserType == browserType)
                        fallBack = p;
                    continue;
                }

                if (string.Compare(p.CultureCode, cultureCode, true) == 0 && p.PortalId == portalId)
                {
                    if (!_containsSpecificBrowserTypes)
                    {
                        match = p;
                        break;
                    }

                    fallBack = p;
                    if (p.browserType == browserType)
                    {
                        match = p;
                        break;
                    }
                    continue;
                }

                // Reached only by entries that have a culture. String.Compare orders null before
                // "", so a null culture never equals a stored "". With no culture requested, the
                // first culture-specific entry whose browser kind matches is taken.
                if (string.IsNullOrEmpty(cultureCode) && p.PortalId == portalId &&
                    _containsSpecificBrowserTypes && p.browserType == browserType)
                {
                    match = p;
                    break;
                }
            }

            if (match != null)
                return match;

            return fallBack;
        }
        

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetCultureByPortalIdAndAlias(int portalId, string alias)
        {
            // Same result as CultureOfSpecificAlias: the first match's culture, or null when none
            // matches.
            foreach (ChosenPortalAlias p in this)
            {
                if (p.PortalId != portalId)
                    continue;
                if (string.Compare(alias, p.HttpAlias, true) != 0)
                    continue;
                return p.CultureCode;
            }
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool HasSpecificForPortalIdAndCulture(int portalId, string cultureCode)
        {
            foreach (ChosenPortalAlias k in this)
            {
                if ((k.PortalId == portalId))
                {
                    if ((string.Compare(k.CultureCode, cultureCode, true) == 0))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        new public void Insert(int index, ChosenPortalAlias item)
        {
            base.Insert(index, item);
            DoCheck(item);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        new public void Remove(ChosenPortalAlias item)
        {
            // Removal rebuilds the flags because the removed entry may have been the only one that
            // set them.
            base.Remove(item);
            DoCheck(null);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        new public void RemoveAt(int index)
        {
            base.RemoveAt(index);
            DoCheck(null);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Each entry is rendered as its portal id, a fixed separator and its alias, then the
            // culture (or fixed text when it has none), browser kind and skin; entries are joined
            // with ", ".
            string result = "";
            foreach (ChosenPortalAlias k in this)
            {
                string kk = k.PortalId + string.Intern("00000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000") + k.HttpAlias;

                if (k.CultureCode == "")
                    kk += string.Intern("00000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000");
                else
                    kk += ", " + k.CultureCode;

                kk = kk + ", " + k.browserType.ToString() + ", " + k.Skin;
                if (result.Length > 0)
                    result += ", ";

                result += kk;
            }
            return result;
        }

        /// <summary>
        /// Cached by DoCheck rather than computed on each read; FindBestMatch and
        /// GetByPortalIdAndSettings rely on the same field.
        /// </summary>
        public bool ContainsSpecificBrowserTypes
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _containsSpecificBrowserTypes; }
        }

        public bool ContainsSpecificSkins
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _containsSpecificSkins; }
        }
        
    }

    [Serializable]
    public class ChosenPortalAlias
    {
        /// <summary>
        /// Internal, so only this assembly sees or sets the browser kind; the other fields are
        /// public.
        /// </summary>
        internal AliasDefaults browserType;
        public string CultureCode;
        public string HttpAlias;
        public int PortalId;
        public string Skin;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal ChosenPortalAlias(int portalId, string httpAlias, string cultureCode, AliasDefaults browserType, string skin)
        {
            HttpAlias = httpAlias;
            PortalId = portalId;
            // Storing a null culture as "" lets FindBestMatch and the lookups treat "no culture"
            // as an empty string.
            if (cultureCode == null)
                CultureCode = "";
            else
                CultureCode = cultureCode;

            this.browserType = browserType;

            // A skin equal to this fixed reserved value is stored as "", so DoCheck does not count
            // it as a specific skin.
            if (skin == string.Intern("33333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333"))
                Skin = "";
            else
                Skin = skin;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static Dictionary<int, string> GetPortalAliasMap(ChosenPortalAliasCol chosenPortalAliases, string cultureCode, AliasDefaults browserType)
        {
            // Builds a map with one alias per portal. An entry must have exactly the requested
            // browser kind and a culture equal to the requested one, ignoring case; the first
            // qualifying entry per portal in list order wins and later ones are skipped. A null
            // culture matches no entry, because stored cultures are never null.
            Dictionary<int, string> d = new Dictionary<int, string>();
            foreach (ChosenPortalAlias cp in chosenPortalAliases)
            {
                if (cp.browserType != browserType)
                {
                    continue;
                }

                if (d.ContainsKey(cp.PortalId) == true)
                    continue;

                if (string.Compare(cp.CultureCode, cultureCode, true) != 0)
                    continue;

                d.Add(cp.PortalId, cp.HttpAlias);
            }

            return d;
        }
    }
}
