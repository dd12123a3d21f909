using System;
using System.Collections.Generic;
using DotNetNuke.Entities.Portals;
using PortalAliasing;

namespace GalvaRio.ContentManager.Infomation.Entities
{
    /// <summary>
    /// Holds all of the Friendly URL specific settings that the modules administrator has 
    /// the ability to specify via the CMS Settings modules Friendly URL properties.
    /// </summary>
    public partial class CMSFriendlyUrlSettings
    {
        /// <summary>
        /// Used to create the aliases from the stored alias list.
        /// </summary>
        private void LoadPortalAliases()
        {
            PortalAliases = new ChosenPortalAliasList(this);
            if (CultureListText != null && CultureListText.Contains("SERIALIZED_CHOSENPORTALALIASCOLLECTION"))
            {
                string[] aliases = CultureListText.Split(new char[] { ';' });
                foreach (string alias in aliases)
                {
                    string[] properties = alias.Split(new char[] { ',' });
                    if (properties.GetUpperBound(0) <= 0) continue;     //if we don't at least have the portalID and the portalalias, skip.
                    int currentPortalID = -1;                           //otherwise, set up a new ChosenPortalAlias
                    int.TryParse(properties[0], out currentPortalID);
                    string currentPortalAlias = properties[1];
                    string currentBrowserType = null;                   //assume we don't know what browser type the alias is.
                    if (properties.GetUpperBound(0) > 1)                //set the current alias's browser type.
                    {
                        currentBrowserType = properties[2];
                    }
                    AliasKindParser.AliasKind aliasType = AliasKindParser.AliasKind.Normal;
                    if (properties.GetUpperBound(0) > 2)
                    {
                        aliasType = AliasKindParser.Parse(properties[3]);
                    }
                    string aliasBrowserCodes = "";
                    if (properties.GetUpperBound(0) > 3)
                    {
                        aliasBrowserCodes = properties[4];
                    }
                    if (currentPortalAlias != null && currentPortalID > -1)
                    {
                        PortalAliases.AddAlias(new ChosenPortalAlias(currentPortalID, currentPortalAlias, currentBrowserType, aliasType, aliasBrowserCodes)); //add to our collection of Chosen Aliases
                    }
                }
                return;
            }
            //if we don't have any aliases to add, lets load up the aliases currently set up in DNN.
            if (PortalId > -1)
            {
                string siteUrl = GetSiteUrlValue(PortalId);
                if (siteUrl != null)
                {
                    PortalAliases.AddAlias(new ChosenPortalAlias(PortalId, siteUrl, null, AliasKindParser.AliasKind.Normal, ""));
                }
                return;
            }
            if (PortalAliases.Count != 0)
            {
                return;
            }
            PortalController portalController = new PortalController();
            foreach (PortalInfo portal in portalController.GetPortals())
            {
                string portalUrl = GetSiteUrlValue(portal.PortalID);
                if (portalUrl != null)
                {
                    PortalAliases.AddAlias(new ChosenPortalAlias(portal.PortalID, portalUrl, null, AliasKindParser.AliasKind.Normal, ""));
                }
            }
        }

        /// <summary>
        /// Used to read in and create the list of url rules.
        /// </summary>
        private void ParseUrlRules()
        {
            if (this.internalAliases != null)
            {
                if (this.internalAliases != "")
                {
                    this.urlRules = new List<UrlRules.UrlRule>();
                    string[] extensions = this.internalAliases.Split(new char[] { ';' });
                    for (int i = 0; i < extensions.Length; i++)
                    {
                        string currentExtension = extensions[i];
                        if (currentExtension.Length > 0)
                        {
                            UrlRules.UrlRule currentRule;
                            currentRule = new UrlRules.UrlRule();
                            currentRule.Extension = currentExtension;
                            if (!this.urlRules.Contains(currentRule))
                            {
                                this.urlRules.Add(currentRule);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Used to create the parameterRedirects dictionary.
        /// </summary>
        private void ParseRedirects()
        {
            parameterRedirects = new Dictionary<string, string>();
            if (PageExtension2 == null || PageExtension2 == "")
            {
                return;
            }
            string[] urlReplacements = this.PageExtension2.Split(new Char[] { ';' });
            foreach (string url in urlReplacements)
            {
                string[] replacement = url.Split(new Char[] { ',' });
                string replacementFrom = null;
                string replacementTo = null;
                if (replacement.GetUpperBound(0) < 0)
                {
                    continue;
                }
                replacementFrom = replacement[0];
                if (replacement.GetUpperBound(0) < 1)
                {
                    continue;
                }
                replacementTo = replacement[1];
                this.parameterRedirects.Add(replacementFrom, replacementTo);
            }
        }

        /// <summary>
        /// adds in a value to our collection of excluded paths
        /// </summary>
        /// <param name="value"></param>
        private void AddUniqueItem(string value)
        {
            if (!this.excludedPaths.Contains(value))
            {
                this.excludedPaths.Add(value);
            }
        }

        /// <summary>
        /// sets the default page.
        /// </summary>
        internal void SetDefaultPage(string value)
        {
            defaultPage = value;
        }
    }


}
