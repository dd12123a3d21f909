using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.UI.WebControls;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Services.Localization;
using GalvaRio.ContentManager.Components.Business;

namespace GalvaRio.ContentManager
{
    /// <summary>The lists of the category form: content types, base types, templates and pages.</summary>
    public partial class EditCategories
    {
        /// <summary>The tree node texts: the category name and its security/visibility icons.</summary>
        internal static class Resources
        {
            internal const string TaxonomyFormat = "<b>{0}</b> <span class=\"CategoryListingInfo\">{1}</span>";
            internal const string TaxonomyRestrictedFormat = TaxonomyFormat;
            internal const string TaxonomyDeletedItemOption = TaxonomyFormat;
        }

        private List<ContentTypeInfo> LiveContentTypes()
        {
            return ContentServices.ContentTypeController.GetContentTypeCollection(PortalId, PortalController.GetActivePortalLanguage(PortalId))
                .ToTypeList().Where(t => !t.IsDeleted).ToList();
        }

        private static void FillTypes(DropDownList list, List<ContentTypeInfo> types)
        {
            list.Items.Clear();
            foreach (ContentTypeInfo type in types)
                list.Items.Add(new ListItem(new string('\u3000', System.Math.Max(type.Level, 0)) + type.TypeName, type.TypeId.ToString()));
        }

        private void BindContentTypes()
        {
            FillTypes(ddlContentType, LiveContentTypes());
        }

        private void LoadBaseTypes()
        {
            FillTypes(ddlBaseType, LiveContentTypes());
        }

        /// <summary>The template files of a content type's template folder, and the list and detail pages.</summary>
        private void BindTemplates(string templateDirectory)
        {
            string folder = Server.MapPath(TemplateBasePath + (templateDirectory ?? "").Trim('/'));
            string[] files = Directory.Exists(folder)
                ? Directory.GetFiles(folder, "*.ascx").Select(Path.GetFileName).OrderBy(f => f).ToArray()
                : new string[0];
            string typeDefault = Localization.GetString("TypeDefault", LocalResourceFile);
            foreach (DropDownList list in new[] { ddlListTemplate, ddlUnauthorizedListTemplate, ddlDetailTemplate, ddlUnauthorizedDetailTemplate, ddlSpecialListTemplate })
            {
                list.Items.Clear();
                list.Items.Add(new ListItem(typeDefault, ""));
                foreach (string file in files)
                    list.Items.Add(new ListItem(file, file));
            }

            ddlListTab.Items.Clear();
            ddlListTab.Items.AddRange(CategoryAccess.GetPageTabItems(true, false, true, true, this, Localization.GetString("None_Specified", LocalResourceFile)).ToArray());
            ddlDetailTab.Items.Clear();
            ddlDetailTab.Items.Add(new ListItem(typeDefault, "0"));
            ddlDetailTab.Items.AddRange(CategoryAccess.GetPageTabItems(true, false, true, true, this, Localization.GetString("None_Specified", LocalResourceFile))
                .Where(i => i.Value != "-1").ToArray());
        }
    }
}
