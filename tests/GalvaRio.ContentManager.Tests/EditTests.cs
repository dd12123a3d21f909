using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using CategoryData;
using ContentRendering;
using ContentServices;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Modules.Html;
using DotNetNuke.UI.Skins;
using GalvaRio.ContentManager.Components.Business;
using Xunit;

namespace GalvaRio.ContentManager.Tests
{
    /// <summary>Article editing (E1-E7): the editor's save path begins behind the licence gate (its screen shows the gate's
    /// message); the sub-editors' postbacks and the advanced search go through the host.</summary>
    public class EditTests
    {
        static readonly Random Ids = new Random();

        /// <summary>DNN's page holding the article editor for module 1 (form, script manager, module container); once the
        /// editor has loaded (and its gate refused), Behind runs the code the editor runs after the gate.</summary>
        public class EditorPage : Page
        {
            public EditArchive Editor;
            public ModuleContainer Container;
            public Action<EditorPage> Behind;

            protected override void OnInit(EventArgs e)
            {
                base.OnInit(e);
                var form = new HtmlForm { ID = "Form" };
                Controls.Add(form);
                form.Controls.Add(new ScriptManager { ID = "ScriptManager" });
                Container = new ModuleContainer { ID = "ctr1" };
                form.Controls.Add(Container);
                Editor = (EditArchive)LoadControl("~/DesktopModules/ContentManager/EditArchive.ascx");
                Editor.ID = "ModuleContent";
                Editor.ModuleConfiguration = new ModuleController().GetModule(1, 1);
                Container.Controls.Add(Editor);
            }

            protected override void OnLoadComplete(EventArgs e)
            {
                base.OnLoadComplete(e);
                if (Behind != null) Behind(this);
            }

            /// <summary>The module messages the editor showed (in its container, or on the page).</summary>
            public string Messages
            {
                get { return string.Concat(All(this).OfType<Literal>().Where(l => l.Text.Contains("dnnFormMessage")).Select(l => l.Text)); }
            }

            static IEnumerable<Control> All(Control control)
            {
                return new[] { control }.Concat(control.Controls.Cast<Control>().SelectMany(All));
            }

            public T Find<T>(string id) where T : Control
            {
                return (T)typeof(EditArchive).GetField(id, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Editor);
            }

            public object Call(string method, params object[] arguments)
            {
                return typeof(EditArchive).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Editor, arguments);
            }

            /// <summary>What the editor's first load does once the gate has passed: the workflow's mode, the lists, the article or the new form.</summary>
            public void PastTheGate()
            {
                var states = new WorkflowStateController().GetWorkflowStates((int)Call("GetOrCreateInstanceId"));
                Call("SetViewStateEditView", states.Count == 1 ? EditArchive.DisplayMode.DirectPublish : EditArchive.DisplayMode.ContentStaging);
                Call("LoadCategories");
                Call("BindContentTypes");
                Call("SetCommn", Editor.ContentType.TemplateDirectory);
                Call("BindArchiveTemplates", Editor.Archive);
                if (Editor.Archive != null)
                {
                    Call("BindArchive", Editor.Archive);
                    Find<DropDownList>("ddlCategories").SelectedValue = Editor.Archive.CategoryId.ToString();
                }
                else
                {
                    Call("ResetEditForm", states[0]);
                    Find<DropDownList>("ddlCategories").SelectedValue = Editor.CategoryObj.CategoryID.ToString();
                }
            }
        }

        /// <summary>Runs the editor for a request (query string) of the admin, with Behind after its load; returns the page.</summary>
        static EditorPage Edit(string query, Action<EditorPage> behind)
        {
            var page = new EditorPage { Behind = behind };
            page.ProcessRequest(InSite.Context(1, "admin", query));
            return page;
        }

        static int NewType(string name)
        {
            return ContentTypeController.AddContentType(new ContentTypeInfo { TypeName = name, PortalID = 0, CultureCode = "en-US", DefaultCultureCode = "en-US", ParentId = -1, TypePath = "/" + name + "/", IsVisible = true, TemplateDirectory = "" });
        }

        static int NewField(int typeId, int fieldType, string name, string systemName, string column, bool required)
        {
            var fields = new ContentTypeFieldDefController();
            int id = fields.AddTypeField(typeId, fieldType, name, "", name, "en-US", "en-US", column, required, false, true, false, false, "", "", name, systemName, "", 0);
            fields.RemoveTypeFieldCache(0);
            return id;
        }

        static CategoryInfo NewCategory(string name, int typeId)
        {
            var category = new CategoryInfo { CategoryName = name, Title = name, PortalID = 0, ContentTypeId = typeId, ParentId = -1, IsVisible = true, CultureCode = "en-US", CategoryPath = "/" + name, ArchiveTitle = "" };
            new CategoryController().CreateCategory(category);
            return new CategoryController().GetCategory(category.CategoryID, 0, true, "en-US");
        }

        /// <summary>Fills the editor's form as a user does and saves it (OnSaveClick, the save behind the gate).</summary>
        static void Save(EditorPage page, string title, string content, Dictionary<string, string> fields = null, string tags = "")
        {
            page.Find<TextBox>("arcTitle").Text = title;
            page.Find<TextBox>("txtSEOTitle").Text = title;
            page.Find<DotNetNuke.UI.UserControls.TextEditor>("txtContent").Text = content;
            page.Find<DotNetNuke.UI.UserControls.TextEditor>("txtSummary").Text = "Summary of " + title;
            page.Find<TextBox>("tbTags").Text = tags;
            page.Find<CheckBox>("chkDownloadImage").Checked = false;
            foreach (var field in fields ?? new Dictionary<string, string>())
                ((TextBox)page.Editor.FindControl(field.Key)).Text = field.Value;
            page.Call("OnSaveClick", page, EventArgs.Empty);
        }

        /// <summary>The articles of a category as MariaDB holds them (every version's newest, published or not).</summary>
        static List<ArchiveInfo> Stored(int categoryId)
        {
            return DotNetNuke.Common.Utilities.CBO.FillCollection<ArchiveInfo>(DataProvider.Instance().GetAllArchivesByCategoryId(0, categoryId, true, "en-US"))
                .Select(a => new ArchiveController().GetArchive(0, a.ArcId, true, "en-US", true)).ToList();
        }

        [Fact]
        public void AnArticleWithCustomFieldsAndTagsIsSavedAndReadsBackAsSaved()
        {
            Site.Run(typeof(EditTests), nameof(CreateArticle));
        }

        static void CreateArticle()
        {
            InSite.Context();
            string name = "News" + Ids.Next(100000, 999999);
            int typeId = NewType(name);
            int subtitle = NewField(typeId, 0, "Subtitle", ArchiveInfo.TextSingleLineType, "ST2H1", true);
            int pages = NewField(typeId, 1, "Pages", ArchiveInfo.IntegerType, "SI1", false);
            var category = NewCategory(name, typeId);
            string title = "Article " + name;

            var page = Edit("CategoryId=" + category.CategoryID, p =>
            {
                p.PastTheGate();
                Save(p, title, "<p>Body of the article</p>", new Dictionary<string, string> { { subtitle.ToString(), "A subtitle" }, { pages.ToString(), "12" } }, "alpha,beta");
            });
            Assert.Contains("licence", page.Messages, StringComparison.OrdinalIgnoreCase);

            var stored = Stored(category.CategoryID);
            Assert.True(stored.Count == 1, page.Messages);
            var article = stored[0];
            Assert.Equal(title, article.Title);
            Assert.Equal("<p>Body of the article</p>", System.Web.HttpUtility.HtmlDecode(article.ArcContent));
            Assert.True(article.IsPublished);
            Assert.Equal("A subtitle", article.GetFieldValue("ST2H1"));
            Assert.Equal("12", article.CustomFieldDictionary[pages].FieldValue);
            Assert.Equal("alpha, beta", ContentTagHelpers.TagQueries.JoinArchiveTagNames(article.ArcId, "en-US"));
        }
    }
}
