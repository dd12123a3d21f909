/*
 * Turns delimited setting strings into working collections: a portal alias collection, a list of
 * record objects and a string-to-string rule dictionary. Aliases come from an explicit
 * "id,alias,…" list when usePortalAlias holds a decoded marker; otherwise they come from
 * ResolveSettingValue, either for the single configured portal or for every portal the
 * PortalController returns. Each parser reads fields set elsewhere in the partial class and writes
 * its result to a property, so these fields must be set before the parser is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using PortalAliasing;
using Lookup;
using StateModels;

namespace GalvaRio.LicenceManager.Licensing.Entities
{
    /// <summary>
    ///  LIC Friendly URL Settings
    /// </summary>
    public partial class LICFriendlyUrlSettings 
    {		
        #region " Private Methods "

       
        /// <summary>
        /// PortalAliases is always replaced by a new collection before any branch runs, so aliases
        /// from earlier calls are dropped.
        /// </summary>
        private void LoadPortalAliases()
        {
            PortalAliases = new ChosenPortalAliasCol(this);
            if (usePortalAlias != null && usePortalAlias.Contains(string.Intern(StringDecoder.Decode("clnl", 760200582))))
            {
                // Each ';'-separated entry is read as id,alias[,third[,kind[,fifth]]]; for example
                // "3,alias1" gives id 3, alias "alias1", a null third field, kind Normal and "" as
                // the fifth.
                string[] strArray2 = usePortalAlias.Split(new char[] { ';' });
                for (int index = 0; index < strArray2.Length; index++)
                {
                    string[] strArray = strArray2[index].Split(new char[] { ',' });
                    // An entry with a single field, such as an empty segment left by a trailing
                    // ';', has upper bound 0 and is skipped.
                    if (strArray.GetUpperBound(0) <= 0)
                    {
                        continue;
                    }
                    int itemId = -1;
                    // TryParse sets itemId to 0 when the text is not a number, so the itemId > -1
                    // check below rejects only ids that parse as negative.
                    int.TryParse(strArray[0], out itemId);
                    string str = strArray[1];
                    string str2 = null;
                    if (strArray.GetUpperBound(0) > 1)
                    {
                        str2 = strArray[2];
                    }
                    AliasKindParser.AliasKind enum2 = AliasKindParser.AliasKind.Normal;
                    if (strArray.GetUpperBound(0) > 2)
                    {
                        enum2 = AliasKindParser.Parse(strArray[3]);
                    }
                    string str3 = "";
                    if (strArray.GetUpperBound(0) > 3)
                    {
                        str3 = strArray[4];
                    }
                    if (str != null && itemId > -1)
                    {
                        PortalAliases.Add(new ChosenPortalAlias(itemId, str, str2, enum2, str3));
                    }
                }
                return;
            }
            // A portalId of -1 or less means aliases are resolved for every portal rather than for
            // one.
            if (portalId <= -1)
            {
                if (PortalAliases.Count != 0)
                {
                    return;
                }
                var controller = new global::DotNetNuke.Entities.Portals.PortalController();
                foreach (DotNetNuke.Entities.Portals.PortalInfo portal in controller.GetPortals())
                {
                    // A portal whose resolved setting is null gets no alias entry.
                    string str = ResolveSettingValue(portal.PortalID);
                    if (str != null)
                    {
                        PortalAliases.Add(new ChosenPortalAlias(portal.PortalID, str, null, AliasKindParser.AliasKind.Normal, ""));
                    }
                }
            }
            else
            {
                string httpAlias = ResolveSettingValue(portalId);
                if (httpAlias == null)
                {
                    return;
                }
                PortalAliases.Add(new ChosenPortalAlias(portalId, httpAlias, null, AliasKindParser.AliasKind.Normal, ""));
            }
        }
        /// <summary>
        /// When internalAliases is null or empty, PortalRecords is not reassigned and keeps its
        /// previous value.
        /// </summary>
        private void ParseUrlEntries()
        {
            if (internalAliases != null)
            {
                if (internalAliases != "")
                {
                    PortalRecords = new List<SerializableState>();
                    string[] strArray = internalAliases.Split(new char[] { ';' });
                    for (int i = 0; i < strArray.Length; i++)
                    {
                        string input = strArray[i];
                        if (input.Length <= 0)
                        {
                            continue;
                        }
                        var item = new SerializableState();
                        item.Payload = input;
                        // An entry is skipped when SerializableState's equality finds a matching
                        // record already in the list.
                        if (!PortalRecords.Contains(item))
                        {
                            PortalRecords.Add(item);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// CustomRules is always reset and is then filled from ';'-separated "key,value" pairs; for
        /// example "a,b;c" yields {a → b}, because "c" has no value and is skipped.
        /// </summary>
        private void ParseMappings()
        {
            CustomRules = new Dictionary<string, string>();
            if (replaceCharWithChar != null)
            {
                if (replaceCharWithChar != "")
                {
                    string[] strArray = replaceCharWithChar.Split(new char[] { ';' });
                    for (int i = 0; i < strArray.Length; i++)
                    {
                        string input = strArray[i];
                        string[] strArray2 = input.Split(new char[] { ',' });
                        string key = null;
                        string str4 = null;
                        if (strArray2.GetUpperBound(0) >= 0)
                        {
                            key = strArray2[0];
                            if (strArray2.GetUpperBound(0) < 1)
                            {
                                continue;
                            }
                            // Only the first two fields are read, so "a,b,c" maps a to b.
                            // Dictionary.Add throws if the same key appears twice.
                            str4 = strArray2[1];
                        }
                        if (key != null && str4 != null)
                        {
                            CustomRules.Add(key, str4);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Adds value only when ExcludedPaths does not already contain it, so repeated calls keep a
        /// single copy.
        /// </summary>
        private void AddUniqueValue(string value)
        {
            if (!ExcludedPaths.Contains(value))
            {
                ExcludedPaths.Add(value);
            }
        }

        #endregion
        #region " Public Methods "

        /// <summary>
        ///  Set replacement prefix setting
        /// </summary>
        /// <param name="value"></param>
        internal void SetCurrentUrl(string value)
        {
            // Only assigns the field; none of the collections built above are rebuilt from it.
            friendlyUrlProviderType = value;
        }
        #endregion
    }
}
