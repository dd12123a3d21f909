/*
 * Builds drop-down lists of portal pages and answers permission questions about modules,
 * categories, archives and content types. The list builders query TabController, turn each tab
 * into a ListItem of indented name and tab id, and append a trailing entry that wraps the caller's
 * noneText. Every permission check starts with a role test that returns true at once. After that
 * it loads the category and content type for the portal and its active language, and combines
 * their permission controllers. Archive-level permissions decide alone in the view and manage
 * checks when the archive sets PermissionControl. Three string helpers rewrite a URL query
 * parameter, slice text between two markers and normalize links in encoded HTML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Entities.Users;
using DotNetNuke.Security;
using GalvaRio.ContentManager;
using GalvaRio.ContentManager.Components.Business;
using GalvaRio.ContentManager.Components.Security;

internal partial class CategoryAccess
{
    /// <summary>
    /// Lists the direct children of tab, or the top-level pages of portalId when tab is null,
    /// filtered by culture, then one trailing none item. When tab has no culture code, the portal's
    /// active language is used instead, so the culture filter always receives a value.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal static List<ListItem> GetTabListItems(TabInfo tab, int portalId, string noneText) {
        List<TabInfo> tabs;
        // A null tab selects pages whose parent is Null.NullInteger, meaning pages with no parent.
        if (tab == null) {
            tabs = new TabController()
                .GetTabsByPortal(portalId)
                .WithCulture(PortalController.GetActivePortalLanguage(portalId), true)
                .WithParentId(Null.NullInteger);
        } else {
            string cultureCode = tab.CultureCode;
            if (string.IsNullOrEmpty(cultureCode)) {
                cultureCode = PortalController.GetActivePortalLanguage(tab.PortalID);
            }

            tabs = new TabController()
                .GetTabsByPortal(tab.PortalID)
                .WithCulture(cultureCode, true)
                .WithParentId(tab.TabID);
        }

        List<ListItem> items = new List<ListItem>();
        // Each item shows IndentedTabName and carries the tab id as text, so the selected value
        // parses back to a tab id.
        foreach (TabInfo child in tabs) {
            items.Add(new ListItem(child.IndentedTabName, child.TabID.ToString()));
        }

        // The trailing none entry always comes last: noneText sits between two fixed strings, and
        // its value is a fixed string rather than a tab id.
        items.Add(new ListItem(
            string.Intern(Lookup.StringDecoder.Decode("jkbh", 562655597)) + noneText +
            string.Intern(Lookup.StringDecoder.Decode("jnhk", 265594779)),
            string.Intern(Lookup.StringDecoder.Decode("mcchncjh", 72184319))));
        return items;
    }

    /// <summary>
    /// Builds the page picker for a module. When the active tab is a super tab, the list is a
    /// synthetic none tab followed by every tab that GetTabsByPortal(Null.NullInteger) returns, and
    /// includeUrls, includeParentTab and includeActiveTabPath are not applied. Otherwise
    /// GetPortalTabs supplies the module portal's tabs, and later steps may add the active tab's
    /// parent, add all tabs for super users, and drop tabs on the active path.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal static List<ListItem> GetPageTabItems(
        bool includeActiveTab, bool includeUrls, bool includeParentTab,
        bool includeActiveTabPath, PortalModuleBase module, string noneText) {
        TabFilter filter = new TabFilter();
        filter.PortalSettings = module.PortalSettings;
        UserInfo user = module.UserInfo;
        int portalId = module.PortalId;
        int tabId = module.TabId;
        List<TabInfo> tabs = new List<TabInfo>();
        TabController tabController = new TabController();
        // Null.NullInteger here means no tab is excluded. It is replaced by the active tab's id
        // only when includeActiveTab is false.
        int excludeTabId = Null.NullInteger;
        // noneText is wrapped once, before either branch, so the synthetic tab, the none option
        // from GetPortalTabs and the trailing item all get the same wrapped text.
        noneText = string.Concat(
            string.Intern(Lookup.StringDecoder.Decode("ndfj", 759207169)),
            noneText,
            string.Intern(Lookup.StringDecoder.Decode("alob", 1999052402)));
        if (!includeActiveTab) {
            excludeTabId = filter.PortalSettings.ActiveTab.TabID;
        }

        if (filter.PortalSettings.ActiveTab.IsSuperTab) {
            // Synthetic entry with id -1, added before any real tab so it heads the list.
            TabInfo noneTab = new TabInfo {
                TabID = -1,
                TabName = noneText,
                TabOrder = 0,
                ParentId = -2
            };
            tabs.Add(noneTab);
            AddAllPortalTabs(tabs);
        } else {
            // The none option is requested when the current user has the role looked up here, or
            // when the active tab is top-level (its ParentId is Null.NullInteger).
            bool includeNoneSpecified =
                PortalSecurity.IsInRole(string.Intern(Lookup.StringDecoder.Decode(
                    "hcbnheinnepngegoienoaeephelpfecaaejamcabmdhbedobedfccdmc", 969724134))) ||
                filter.PortalSettings.ActiveTab.ParentId == Null.NullInteger;
            tabs = TabController.GetPortalTabs(portalId, excludeTabId, includeNoneSpecified, noneText, true, false,
                includeUrls, false, true);
            // activeParentTab is the first tab matching filter.IsActiveParentTab. The parent is
            // fetched and appended only when nothing matched, so it is not listed twice.
            TabInfo activeParentTab = tabs.Where(filter.IsActiveParentTab).FirstOrDefault();
            if (includeParentTab &&
                filter.PortalSettings.ActiveTab.ParentId != Null.NullInteger &&
                activeParentTab == null) {
                // Appended at the end of the list, after the ordered GetPortalTabs results, not at
                // its place in the tree.
                tabs.Add(tabController.GetTab(filter.PortalSettings.ActiveTab.ParentId, portalId, false));
            }

            // Only when the module's TabId is Null.NullInteger does a super user also get every
            // tab from AddAllPortalTabs, appended after the existing entries.
            if (user.IsSuperUser && tabId == Null.NullInteger) {
                AddAllPortalTabs(tabs);
            }

            // This filter runs last, so it can also remove a parent tab or all-portal tabs added
            // above that fail filter.IsOutsideActiveTabPath.
            if (!includeActiveTabPath) {
                tabs = tabs.Where(filter.IsOutsideActiveTabPath).ToList();
            }
        }

        List<ListItem> items = new List<ListItem>();
        foreach (TabInfo tab in tabs) {
            items.Add(new ListItem(tab.IndentedTabName, tab.TabID.ToString()));
        }

        // The trailing item reuses the noneText already wrapped above instead of wrapping it
        // again.
        items.Add(new ListItem(noneText, string.Intern(Lookup.StringDecoder.Decode("ljnomjep", 1517022574))));
        return items;
    }

    /// <summary>
    /// Appends every tab returned by GetTabsByPortal(Null.NullInteger) to the caller's list in
    /// place, with no duplicate check against tabs already there.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static void AddAllPortalTabs(List<TabInfo> tabs) {
        foreach (KeyValuePair<int, TabInfo> entry in
                 new TabController().GetTabsByPortal(Null.NullInteger)) {
            tabs.Add(entry.Value);
        }
    }

    /// <summary>
    /// Sets name to value in url. If url has a '?' and contains name followed by a fixed separator,
    /// the old value after it is overwritten. Otherwise the pair is appended with one of two
    /// separator pairs, chosen by whether url contains another fixed string.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal static string ReplaceQueryParameter(string url, string name, string value) {
        string result = url;
        // Plain substring search: the first occurrence of name plus the separator anywhere in url
        // is used.
        int valueStart = result.IndexOf(name + string.Intern(Lookup.StringDecoder.Decode("cmkc", 626010757)));
        if (result.IndexOf('?') != -1 && valueStart != -1) {
            // Skips name plus one character. Example: name "id" found at index 10 gives valueStart
            // 13.
            valueStart += name.Length + 1;
            int valueEnd = result.IndexOf('&', valueStart);
            // With no later '&', the value runs to the end of url, so everything from valueStart
            // on is replaced.
            if (valueEnd == -1) {
                result = result.Substring(0, valueStart) + value;
            } else {
                // Substring(valueEnd) keeps the '&' and the rest of the query unchanged.
                result = result.Substring(0, valueStart) + value + result.Substring(valueEnd);
            }
        } else if (result.IndexOf(string.Intern(Lookup.StringDecoder.Decode("paic", 1176774608))) != -1) {
            result = string.Concat(
                result,
                string.Intern(Lookup.StringDecoder.Decode("chbg", 135291212)),
                name,
                string.Intern(Lookup.StringDecoder.Decode("kakf", 611408333)),
                value);
        } else {
            result = result + string.Intern(Lookup.StringDecoder.Decode("jiii", 906135626)) + name +
                     string.Intern(Lookup.StringDecoder.Decode("hgfp", 962589994)) + value;
        }

        return result;
    }

    /// <summary>
    /// Grants when the user has the role looked up here, else when the module passes an Edit-level
    /// check under the request's PortalSettings, else when the user is in the portal's
    /// administrator role. Checks run against the current request user through PortalSecurity. The
    /// module is loaded with Null.NullInteger as tab id.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal static bool CanEditModule(int userId, int moduleId) {
        if (PortalSecurity.IsInRole(string.Intern(Lookup.StringDecoder.Decode(
                "lckclebdbfidkepdmegeeeneleefjelfeecgadjgaeahidhhidohgdfi", 194783722)))) {
            return true;
        }

        // PortalSettings is read from HttpContext.Current.Items, so this only works inside a
        // request where that item was stored.
        PortalSettings settings = (PortalSettings)HttpContext.Current.Items[string.Intern(Lookup.StringDecoder.Decode(
            "clmcomddomkdnmbehlieplpedkgfclnfoleglllgnkchpkjhfkaiokhi", 1373318242))];
        ModuleController moduleController = new ModuleController();
        ModuleInfo module = moduleController.GetModule(moduleId, Null.NullInteger);
        if (PortalSecurity.HasNecessaryPermission(SecurityAccessLevel.Edit, settings, module)) {
            return true;
        }

        return PortalSecurity.IsInRole(settings.AdministratorRoleName);
    }

    /// <summary>
    /// Unlike CanEditModule, module edit rights or the administrator role act only as a gate here:
    /// the category loaded by categoryId and its content type must then both grant view permission.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal static bool CanAccessContentType(int userId, int categoryId, int moduleId) {
        if (PortalSecurity.IsInRole(string.Intern(Lookup.StringDecoder.Decode(
                "mleomnlococplnjpnnaafnhamnoaknfbfnmbbmdcbnkcjmbdjmidhmpd", 174908539)))) {
            return true;
        }

        PortalSettings settings = (PortalSettings)HttpContext.Current.Items[string.Intern(Lookup.StringDecoder.Decode(
            "njjbjlacjlhcilocckfdkkmdoidenjkejkbfgkifijpfkjggajngjjeh", 840505677))];
        ModuleController moduleController = new ModuleController();
        ModuleInfo module = moduleController.GetModule(moduleId, Null.NullInteger);
        if (!PortalSecurity.HasNecessaryPermission(SecurityAccessLevel.Edit, settings, module) &&
            !PortalSecurity.IsInRole(settings.AdministratorRoleName)) {
            return false;
        }

        // The portal id comes from the loaded module, not from the request settings, so both
        // lookups use the module's portal.
        int portalId = module.PortalID;
        CategoryInfo category =
            new CategoryData.CategoryController().GetCategory(categoryId, portalId, false, "");
        ContentTypeInfo contentType =
            ContentServices.ContentTypeController.GetContentType(
                category.ContentTypeId, portalId, PortalController.GetActivePortalLanguage(portalId), false);
        if (!CategoryPermissionController.HasViewPermission(category)) {
            return false;
        }

        return ContentTypePermissionController.CanViewContentType(contentType);
    }

    /// <summary>
    /// After the role shortcut, an archive must be published and now must not be before StartDate
    /// or after EndDate. Because both comparisons are strict, a StartDate equal to now passes. Then
    /// archive permission decides alone if PermissionControl is set. Otherwise category view and
    /// content type view are both required.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal static bool CanViewArchive(int userId, ArchiveInfo archive, int portalId) {
        if (PortalSecurity.IsInRole(string.Intern(Lookup.StringDecoder.Decode(
                "ceaecgheigoebgffdgmflfdgcgkgagbhlfihhephhfgipenipeejnelj", 1567571969)))) {
            return true;
        }

        if (!archive.IsPublished) {
            return false;
        }

        // Compared with DateTime.Now, local server time. A StartDate one minute ahead hides the
        // archive until that minute passes.
        if (archive.StartDate > DateTime.Now) {
            return false;
        }

        if (archive.EndDate < DateTime.Now) {
            return false;
        }

        CategoryInfo category = new CategoryData.CategoryController().GetCategory(archive.CategoryId, portalId, false, "");
        ContentTypeInfo contentType = ContentServices.ContentTypeController.GetContentType(archive.ContentTypeId, portalId,
            PortalController.GetActivePortalLanguage(portalId), false);
        // Category and content type are loaded before this test even though this branch does not
        // read them.
        if (archive.PermissionControl) {
            return ArchivePermissionController.HasViewPermission(archive);
        }

        if (!CategoryPermissionController.HasViewPermission(category)) {
            return false;
        }

        return ContentTypePermissionController.CanViewContentType(contentType);
    }

    /// <summary>
    /// Has no publish or date checks, so unpublished or expired archives can still be managed.
    /// Archive permission decides alone under PermissionControl. Otherwise category and content
    /// type must both allow managing archives.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal static bool CanManageArchive(int userId, ArchiveInfo archive, int portalId) {
        if (PortalSecurity.IsInRole(string.Intern(Lookup.StringDecoder.Decode(
                "nlninnejdoljmnckonjkgnalnnhllnolgnfmcmmmcndnkmknkmboimio", 1540918652)))) {
            return true;
        }

        CategoryInfo category = new CategoryData.CategoryController().GetCategory(archive.CategoryId, portalId, false, "");
        ContentTypeInfo contentType = ContentServices.ContentTypeController.GetContentType(archive.ContentTypeId, portalId,
            PortalController.GetActivePortalLanguage(portalId), false);
        if (archive.PermissionControl) {
            return ArchivePermissionController.HasManagePermission(archive);
        }

        if (!CategoryPermissionController.HasManageArchivesPermission(category)) {
            return false;
        }

        return ContentTypePermissionController.HasManageArchivesPermission(contentType);
    }

    /// <summary>
    /// An archive-level add grant is enough on its own, whatever PermissionControl says. Otherwise
    /// category and content type must both allow adding. Example: if the category allows adding but
    /// the content type does not, the result is false.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal static bool CanAddArchive(int userId, ArchiveInfo archive, int portalId) {
        if (PortalSecurity.IsInRole(string.Intern(Lookup.StringDecoder.Decode(
                "dkghdmnhjmeicmliemcjmljjdmakbmhkmlokikflilmlaldmalkmokbn", 693073506)))) {
            return true;
        }

        CategoryInfo category = new CategoryData.CategoryController().GetCategory(archive.CategoryId, portalId, false, "");
        ContentTypeInfo contentType = ContentServices.ContentTypeController.GetContentType(
            archive.ContentTypeId, portalId, PortalController.GetActivePortalLanguage(
                portalId), false);
        if (ArchivePermissionController.HasAddPermission(archive)) {
            return true;
        }

        if (CategoryPermissionController.HasAddArchivePermission(category)) {
            return ContentTypePermissionController.HasAddArchivePermission(contentType);
        }

        return false;
    }

    /// <summary>
    /// Decodes HTML entities first, so links inside entity-encoded markup are matched. It then
    /// normalizes links twice against the portal home directory with two fixed strings and
    /// re-encodes, so the output is always encoded even if the input was not.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal static string NormalizeHtmlLinks(PortalSettings settings, string html) {
        string text = HttpUtility.HtmlDecode(html);
        text = ContentRendering.ArchiveController.NormalizeLinks(text, settings.HomeDirectory,
            string.Intern(Lookup.StringDecoder.Decode("lbanhbhnfaon", 688508840)), settings.PortalId);
        text = ContentRendering.ArchiveController.NormalizeLinks(text, settings.HomeDirectory,
            string.Intern(Lookup.StringDecoder.Decode("apdhmokhlobiapiijopibpgjlonjooekeolkhncl", 2127393678)), settings.PortalId);
        return HttpUtility.HtmlEncode(text);
    }

    /// <summary>
    /// Returns the text between the first startMarker and the first endMarker after it, or an empty
    /// string when either is missing. Example: "a[bc]d" with "[" and "]" gives startIndex 2 and
    /// endIndex 4, so Substring(2, 2) returns "bc". The end search starts after the start marker,
    /// so identical markers such as "|x|" still yield "x".
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal static string ExtractBetween(string text, string startMarker, string endMarker) {
        string result = "";
        int startIndex = text.IndexOf(startMarker);
        if (startIndex > -1) {
            startIndex += startMarker.Length;
            int endIndex = text.IndexOf(endMarker, startIndex);
            if (endIndex > -1) {
                text = text.Substring(startIndex, endIndex - startIndex);
                result = text;
            }
        }

        return result;
    }

    /// <summary>
    /// The role shortcut runs before the null check, so that role gets true even for a null
    /// category. Otherwise the category's edit permission and the content type's edit check must
    /// both pass.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static bool CanEditCategory(int userId, CategoryInfo category, int portalId) {
        if (PortalSecurity.IsInRole(string.Intern(Lookup.StringDecoder.Decode(
                "cponcbgoibnobbepdblplacacbjaabablahbhpnbhafcpplcppcdnpjd", 1625022129)))) {
            return true;
        }

        if (category == null) {
            return false;
        }

        ContentTypeInfo contentType = ContentServices.ContentTypeController.GetContentType(category.ContentTypeId, portalId,
            PortalController.GetActivePortalLanguage(portalId), false);
        if (!CategoryPermissionController.HasEditPermission(category)) {
            return false;
        }

        return ContentTypePermissionController.CanEditContentType(contentType);
    }

    /// <summary>
    /// Same order as CanEditCategory, using view permissions: the role shortcut first, then false
    /// for a null category, then category view and content type view must both pass.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static bool CanViewCategory(int userId, CategoryInfo category, int portalId) {
        if (PortalSecurity.IsInRole(string.Intern(Lookup.StringDecoder.Decode(
                "bampbcdahckaacbbccibkbpbbcgcpbnckbedgaldgbceoajeoaafmahf", 1888156608)))) {
            return true;
        }

        if (category == null) {
            return false;
        }

        ContentTypeInfo contentType = ContentServices.ContentTypeController.GetContentType(category.ContentTypeId, portalId,
            PortalController.GetActivePortalLanguage(portalId), false);
        if (!CategoryPermissionController.HasViewPermission(category)) {
            return false;
        }

        return ContentTypePermissionController.CanViewContentType(contentType);
    }

    /// <summary>
    /// Same order as CanEditCategory, using manage permissions on the category and on its content
    /// type, loaded for portalId in the portal's active language.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static bool CanManageCategory(int userId, CategoryInfo category, int portalId) {
        if (PortalSecurity.IsInRole(string.Intern(Lookup.StringDecoder.Decode(
                "hfaihhhinhoighfjihmjahdkhhkkfhblahilmfplmggmegnmegencgln", 1841070102)))) {
            return true;
        }

        if (category == null) {
            return false;
        }

        ContentTypeInfo contentType =
            ContentServices.ContentTypeController.GetContentType(
                category.ContentTypeId, portalId, PortalController.GetActivePortalLanguage(
                    portalId), false);
        if (!CategoryPermissionController.HasManagePermission(category)) {
            return false;
        }

        return ContentTypePermissionController.CanManageContentType(
            contentType);
    }
}
