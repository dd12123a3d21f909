using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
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
    /// <summary>Article editing: the editor's save path begins behind the licence gate (its screen shows the gate's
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

            /// <summary>What the editor's first load does once the gate has passed: the workflow's mode, the lists, the article or the new form, its fields.</summary>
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
                var fields = (Hashtable)typeof(EditArchive).GetField("fieldDefinitions", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Editor);
                foreach (DictionaryEntry field in (Hashtable)typeof(EditArchive).GetField("fieldControls", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Editor))
                    ContentTypeFieldDefController.BindArchiveFieldControl((Control)field.Value, (ContentTypeFieldDefInfo)fields[field.Key], Editor.Archive, Editor.PortalSettings);
                Find<RadioButtonList>("searchTarget").Items.Add(new ListItem("One way", ""));
                Find<RadioButtonList>("searchTarget").Items.Add(new ListItem("Both ways", "0"));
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

        static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAgAAAAECAIAAAA8r+mnAAAAEUlEQVR4nGM4ISeHFTFQTwIAbv4ggUBHKgEAAAAASUVORK5CYII=");

        /// <summary>The content type the module treats as pictures, videos or documents (a module setting): the one set, else a new one.</summary>
        static int MediaType(string setting)
        {
            int typeId = new[] { "ImageContentTypeId", "VideoContentTypeId", "DocumentContentTypeId" }.Contains(setting)
                ? (setting == "ImageContentTypeId" ? ModuleSettings.SettingsCache.GetOrCreate(0, -1).GetImageContentTypeId()
                : setting == "VideoContentTypeId" ? ModuleSettings.SettingsCache.GetOrCreate(0, -1).GetVideoContentTypeId()
                : ModuleSettings.SettingsCache.GetOrCreate(0, -1).GetDocumentContentTypeId()) : -1;
            if (typeId > 0)
                return typeId;
            typeId = NewType(setting.Replace("ContentTypeId", "") + Ids.Next(100000, 999999));
            CategoryAccess.SaveBlogModuleSetting(0, -1, setting, typeId.ToString());
            DotNetNuke.Common.Utilities.DataCache.RemoveCache("IndivCMSModuleSettings_0");
            return typeId;
        }

        /// <summary>An article of the media type a setting names, in a new category: its id and the category's.</summary>
        static int[] MediaArticle(string setting)
        {
            InSite.Context();
            int typeId = MediaType(setting);
            var category = NewCategory("Media" + Ids.Next(100000, 999999), typeId);
            var archive = new ArchiveInfo
            {
                PortalID = 0, CategoryId = category.CategoryID, ContentTypeId = typeId, CultureCode = "en-US", DefaultCultureCode = "en-US",
                Title = "Media of " + category.CategoryName, ArcContent = "<p>media</p>", IsPublished = true, Version = 1, StateID = 1,
                StartDate = DateTime.Now.AddDays(-1), EndDate = DateTime.Now.AddDays(30), PubDate = DateTime.Now
            };
            new ArchiveController().UpdateArchive(archive, 1, false);
            return new[] { archive.ArcId, category.CategoryID };
        }

        static string EditorUrl(int[] article)
        {
            return "/Default.aspx?tabid=1&mid=1&ctl=EditArchive&ArcId=" + article[0] + "&CategoryId=" + article[1];
        }

        static string[] Pictures(int arcId)
        {
            InSite.Context();
            return GalvaRio.ContentManager.TypeImages.TypeImageService.GetTypeImagesByArchiveId(arcId, 0, "en-US").OrderBy(i => i.OrderIndex)
                .Select(i => i.Title + "|" + i.FileName + "|" + i.Thumnail).ToArray();
        }

        static string[] Links(int arcId)
        {
            InSite.Context();
            return TypeDocumentController.GetDownloadLinksByArchiveId(arcId, "en-US", 0).OrderBy(l => l.OrderIndex).Select(l => l.LinkText + "|" + l.LinkUrl).ToArray();
        }

        [Fact]
        public void TwoPicturesAddedInThePictureEditorOfAGalleryArticleAreStoredWithThumbnails()
        {
            var article = (int[])Site.Run(typeof(EditTests), nameof(MediaArticle), "ImageContentTypeId");
            var browser = new Browser().SignIn("admin", "dnnadmin");
            browser.Get(EditorUrl(article));
            Assert.Contains("No licence is installed", browser.Html);
            foreach (var title in new[] { "Harbour", "Lighthouse" })
                AddPicture(browser, article, title + ".png", new Dictionary<string, string> { { "txtTitle", title } });
            var pictures = (string[])Site.Run(typeof(EditTests), nameof(Pictures), article[0]);
            Assert.Equal(new[] { "Harbour", "Lighthouse" }, pictures.Select(p => p.Split('|')[0]));
            Assert.EndsWith("Harbour.png", pictures[0].Split('|')[1]);
            Assert.Matches("^/Portals/0/.*Harbour_thumb\\.png$", pictures[0].Split('|')[2]);
            using (var thumbnail = System.Drawing.Image.FromFile(System.IO.Path.Combine(Site.Root, pictures[0].Split('|')[2].TrimStart('/'))))
                Assert.Equal("120x60", thumbnail.Width + "x" + thumbnail.Height);
            // the pictures grid is in the editor's update panel, whose answer lists both
            Assert.Contains(">Harbour</span>", browser.Html);
            Assert.Contains(">Lighthouse</span>", browser.Html);
            Assert.DoesNotContain("Error:", browser.Html);
            // a row's Delete asks to confirm in a script string that holds no line break
            Assert.Contains("Lighthouse\\n", browser.Html);
            // saved with no picture, it says why
            browser.Get(EditorUrl(article));
            browser.Submit("cmdSave", new Dictionary<string, string> { { "txtTitle", "Nameless" } }, "", "AddImagePanel");
            Assert.Contains("Picture has no value.", browser.Html);
        }

        /// <summary>As a browser adds a picture in the article editor: the picker's own button sends the file by a full postback,
        /// then the editor's Save, inside its update panel, posts the form fields alone.</summary>
        static void AddPicture(Browser browser, int[] article, string file, Dictionary<string, string> fields)
        {
            browser.Get(EditorUrl(article));
            // the picker's button is one of the script manager's full-postback controls
            Assert.Matches("_updateControls\\(\\[[^\\]]*\\], \\[[^\\]]*\\], \\[[^\\]]*\\$Picture\\$cmdUpload'", browser.Html);
            browser.Upload("Picture$cmdUpload", null, new Dictionary<string, KeyValuePair<string, byte[]>> { { "Picture$Upload", new KeyValuePair<string, byte[]>(file, Png) } });
            browser.Submit("cmdSave", fields, "", "AddImagePanel");
        }

        // A picture whose optional Date and Date-and-time fields (with defaults, as the field editor makes them) are emptied is
        // stored, and so is one whose Date-and-time field is filled: its format validator's pattern matches the text the field shows
        [Fact]
        public void APictureWithItsOptionalDateFieldsLeftEmptyOrFilledIsStored()
        {
            var type = (int[])Site.Run(typeof(EditTests), nameof(PictureType), -1);
            try
            {
                var article = (int[])Site.Run(typeof(EditTests), nameof(MediaArticle), "ImageContentTypeId");
                // a browser's User-Agent gets the validators' client script
                string page = new Browser { UserAgent = "Mozilla/5.0 (X11; Linux x86_64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/120.0 Safari/537.36" }.SignIn("admin", "dnnadmin").Get(EditorUrl(article)).Text;
                string pattern = Regex.Unescape(Regex.Match(page, "validationexpression = \"(.*)\";\\s*\\S+ = \"[^\"]*_" + type[2] + "\";").Groups[1].Value);
                Assert.True(pattern != "" && Regex.IsMatch("2026-03-04 15:30", pattern), pattern);
                var browser = new Browser().SignIn("admin", "dnnadmin");
                foreach (var date in new[] { "", "2026-03-04 15:30" })
                    AddPicture(browser, article, "Quay" + date.Length + ".png", new Dictionary<string, string> { { "txtTitle", "Quay" + date.Length }, { type[1].ToString(), "" }, { type[2].ToString(), date } });
                Assert.DoesNotContain("<li>Shown does not have the format", browser.Html);
                Assert.True(((string[])Site.Run(typeof(EditTests), nameof(Pictures), article[0])).Length == 2, browser.Html);
            }
            finally
            {
                Site.Run(typeof(EditTests), nameof(PictureType), type[0]);
            }
        }

        /// <summary>Makes the module's picture type the given one, or (-1) a new one with a Date and a Date-and-time picture field;
        /// returns the one it was and the new fields.</summary>
        static int[] PictureType(int typeId)
        {
            InSite.Context();
            var type = new[] { ModuleSettings.SettingsCache.GetOrCreate(0, -1).GetImageContentTypeId(), 0, 0 };
            if (typeId == -1)
            {
                var fields = new ContentTypeFieldDefController();
                typeId = NewType("Pictures" + Ids.Next(100000, 999999));
                type[1] = fields.AddTypeField(typeId, 2, "Taken", "2026-01-01", "Taken", "en-US", "en-US", "ISDT1", false, false, true, false, false, "", "", "Taken", ArchiveInfo.DateType, "", 0);
                type[2] = fields.AddTypeField(typeId, 2, "Shown", "2026-01-01 10:00", "Shown", "en-US", "en-US", "ISDT2", false, false, true, false, false, "", "", "Shown", ArchiveInfo.TimeType, "", 0);
                fields.RemoveTypeFieldCache(0);
            }
            CategoryAccess.SaveBlogModuleSetting(0, -1, "ImageContentTypeId", typeId.ToString());
            DotNetNuke.Common.Utilities.DataCache.RemoveCache("IndivCMSModuleSettings_0");
            return type;
        }

        [Fact]
        public void DownloadLinksAddedInTheLinkEditorOfADocumentArticleAreStoredAndMoveUp()
        {
            var article = (int[])Site.Run(typeof(EditTests), nameof(MediaArticle), "DocumentContentTypeId");
            var browser = new Browser().SignIn("admin", "dnnadmin");
            browser.Get(EditorUrl(article));
            // saved from inside the link editor's update panel, as a browser does: the links grid, in that panel, lists it at once
            browser.Submit("cmdSave", new Dictionary<string, string> { { "txtLinkText", "Mirror A" }, { "txtLinkUrl", "http://a.example.com/doc.pdf" } }, "", "AddLinkPanel");
            Assert.Contains(">Mirror A</span>", browser.Html);
            browser.Get(EditorUrl(article));
            browser.Submit("cmdSave", new Dictionary<string, string> { { "txtLinkText", "Mirror B" }, { "txtLinkUrl", "http://b.example.com/doc.pdf" } });
            Assert.Equal(new[] { "Mirror A|http://a.example.com/doc.pdf", "Mirror B|http://b.example.com/doc.pdf" }, (string[])Site.Run(typeof(EditTests), nameof(Links), article[0]));
            Assert.DoesNotContain("Error:", browser.Html);
            browser.Submit("i1$btnMoveUp");
            Assert.Equal(new[] { "Mirror B", "Mirror A" }, ((string[])Site.Run(typeof(EditTests), nameof(Links), article[0])).Select(l => l.Split('|')[0]));
        }

        static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        [Fact]
        public void TheVideoAndTheDocumentOfTheirArticlesAreStoredWhenTheArticleIsSaved()
        {
            Site.Run(typeof(EditTests), nameof(VideoAndDocument));
        }

        static void VideoAndDocument()
        {
            var video = MediaArticle("VideoContentTypeId");
            Edit("ArcId=" + video[0] + "&CategoryId=" + video[1], p =>
            {
                p.PastTheGate();
                var editor = p.Find<GalvaRio.ContentManager.Controls.EditTypeVideo>("editTypeVideoControl");
                Field<RadioButtonList>(editor, "videoTypeList").SelectedValue = "2";
                Field<TextBox>(editor, "txtVideoUrl").Text = "http://video.example.com/clip.mp4";
                Field<TextBox>(editor, "txtVideoWidth").Text = "320";
                Field<TextBox>(editor, "txtVideoHeight").Text = "240";
                p.Call("OnSaveClick", p, EventArgs.Empty);
            });
            InSite.Context();
            var stored = TypeVideoController.GetTypeVideo(0, video[0]);
            Assert.True(stored.HostedOtherServer);
            Assert.Equal("http://video.example.com/clip.mp4", stored.ExternalUrl);
            Assert.Equal(320, stored.VideoWidth);
            Assert.Equal(240, stored.VideoHeight);

            var document = MediaArticle("DocumentContentTypeId");
            var folder = DotNetNuke.Services.FileSystem.FolderManager.Instance.GetFolder(0, "") ?? DotNetNuke.Services.FileSystem.FolderManager.Instance.AddFolder(
                DotNetNuke.Services.FileSystem.FolderMappingController.Instance.GetDefaultFolderMapping(0), "");
            var file = DotNetNuke.Services.FileSystem.FileManager.Instance.AddFile(folder, "manual" + document[0] + ".txt", new System.IO.MemoryStream(new byte[2500]), true);
            Edit("ArcId=" + document[0] + "&CategoryId=" + document[1], p =>
            {
                p.PastTheGate();
                var editor = p.Find<GalvaRio.ContentManager.Controls.EditTypeDocument>("editTypeDocumentControl");
                Field<DotNetNuke.Web.UI.WebControls.DnnFilePicker>(editor, "documentPicker").FilePath = file.RelativePath;
                Field<TextBox>(editor, "txtLastDownloadTime").Text = "2026-05-04 10:00";
                Field<TextBox>(editor, "txtClicks").Text = "";
                p.Call("OnSaveClick", p, EventArgs.Empty);
            });
            InSite.Context();
            var doc = TypeDocumentController.GetTypeDocumentByArchiveId(document[0], 0);
            Assert.Equal(file.RelativePath, doc.FileName);
            Assert.Equal("txt", doc.FileType);
            Assert.Equal("2KB", doc.Size);
            Assert.Equal(new DateTime(2026, 5, 4, 10, 0, 0), doc.LastDownloadTime);

            // a document saved with no size typed and no file found opens again with its size box empty
            var bare = MediaArticle("DocumentContentTypeId");
            Edit("ArcId=" + bare[0] + "&CategoryId=" + bare[1], p => { p.PastTheGate(); p.Call("OnSaveClick", p, EventArgs.Empty); });
            Edit("ArcId=" + bare[0] + "&CategoryId=" + bare[1], p =>
            {
                p.PastTheGate();
                Assert.Equal("", Field<TextBox>(p.Find<GalvaRio.ContentManager.Controls.EditTypeDocument>("editTypeDocumentControl"), "txtSize").Text);
            });
        }

        static int NewArticle(CategoryInfo category, string title)
        {
            var archive = new ArchiveInfo
            {
                PortalID = 0, CategoryId = category.CategoryID, ContentTypeId = category.ContentTypeId, CultureCode = "en-US", DefaultCultureCode = "en-US",
                Title = title, ArcContent = "<p>" + title + "</p>", IsPublished = true, Version = 1, StateID = 1,
                StartDate = DateTime.Now.AddDays(-1), EndDate = DateTime.Now.AddDays(30), PubDate = DateTime.Now
            };
            new ArchiveController().UpdateArchive(archive, 1, false);
            return archive.ArcId;
        }

        [Fact]
        public void ArticlesFoundByTheSearchAreRelatedOneWayAndBothWaysAndSecondaryCategoriesAdded()
        {
            Site.Run(typeof(EditTests), nameof(Relations));
        }

        static void Relations()
        {
            InSite.Context();
            string name = "Rel" + Ids.Next(100000, 999999);
            int typeId = NewType(name);
            var category = NewCategory(name, typeId);
            var other = NewCategory(name + "Other", typeId);
            int edited = NewArticle(category, "Edited " + name), first = NewArticle(category, "Found one " + name), second = NewArticle(category, "Found two " + name);
            NewArticle(category, "Unrelated");
            var search = new GalvaRio.ContentManager.Controls.MyEventArgs { condition = " @[Keyword]=Found" };

            Edit("ArcId=" + edited + "&CategoryId=" + category.CategoryID, p =>
            {
                p.PastTheGate();
                var searchModule = p.Find<GalvaRio.ContentManager.Controls.AdvanceSearch>("searchModule");
                searchModule.SetCategoryId(category.CategoryID);
                searchModule.SetSearchCondition(search.condition);
                p.Call("OnSearchBegin", searchModule, search);
                p.Call("OnAddOneWayArchiveClick", p, new DotNetNuke.UI.WebControls.DualListBoxEventArgs(new List<string> { first.ToString() }));
                p.Find<RadioButtonList>("searchTarget").SelectedValue = "0";
                p.Call("OnSearchBegin", searchModule, search);
                p.Call("OnAddTwoWayArchiveClick", p, new DotNetNuke.UI.WebControls.DualListBoxEventArgs(new List<string> { second.ToString() }));
                p.Call("OnAddCategoryClick", p, new DotNetNuke.UI.WebControls.DualListBoxEventArgs(new List<string> { other.CategoryID.ToString() }));
                Assert.Equal(new[] { second + "_Found two " + name }, Field<IEnumerable<RelatedArchive>>(p.Find<DotNetNuke.UI.WebControls.DualListBox>("ctlTwoWayRelatedArchives"), "<SelectedDataSource>k__BackingField").Select(a => a.Title));
                p.Call("OnSaveClick", p, EventArgs.Empty);
            });
            InSite.Context();
            var related = new ArchiveController().GetRelatedArchives(edited, false, "en-US");
            Assert.Equal(new[] { first + ":1", second + ":2" }, related.OrderBy(r => r.RelationshipType).Select(r => r.RelatedArcId + ":" + r.RelationshipType));
            Assert.Contains(new ArchiveController().GetRelatedArchives(second, false, "en-US"), r => r.ArchiveId == edited && r.RelationshipType == 2);
            Assert.Equal(new[] { other.CategoryID }, new ArchiveController().GetViceCategories(edited, "en-US").Keys);
        }

        static int[] SearchData()
        {
            InSite.Context();
            string name = "Find" + Ids.Next(100000, 999999);
            var category = NewCategory(name, NewType(name));
            int edited = NewArticle(category, "Edited " + name);
            return new[] { edited, category.CategoryID, NewArticle(category, "Harbour walk " + name), NewArticle(category, "Harbour lights " + name), NewArticle(category, "Mountain " + name) };
        }

        [Fact]
        public void TheAdvancedSearchOfTheEditorRaisesItsConditionAndListsTheArticlesFound()
        {
            var data = (int[])Site.Run(typeof(EditTests), nameof(SearchData));
            var browser = new Browser().SignIn("admin", "dnnadmin");
            browser.Get(EditorUrl(data));
            browser.Submit("cmdSearch", new Dictionary<string, string> { { "SelectedManaul", data[1].ToString() }, { "txtKeyword", "Harbour" } });
            var available = System.Text.RegularExpressions.Regex.Match(browser.Html, "<select[^>]*ctlOneWayRelatedArchives\\$Available\"[^>]*>(.*?)</select>", System.Text.RegularExpressions.RegexOptions.Singleline).Groups[1].Value;
            Assert.Contains("value=\"" + data[2] + "\"", available);
            Assert.Contains("value=\"" + data[3] + "\"", available);
            Assert.DoesNotContain("value=\"" + data[4] + "\"", available);
            Assert.DoesNotContain("value=\"" + data[0] + "\"", available);
            Assert.DoesNotContain("Error:", browser.Html);
        }

        [Fact]
        public void TheEditorsAdvancedSearchFindsArticlesByAListFieldOfTheirType()
        {
            Site.Run(typeof(EditTests), nameof(FieldSearch));
        }

        static void FieldSearch()
        {
            InSite.Context();
            string name = "Pages" + Ids.Next(100000, 999999);
            int typeId = NewType(name);
            int pages = NewField(typeId, 0, "Pages", ArchiveInfo.IntegerType, "SI1", false);
            var category = NewCategory(name, typeId);
            int edited = NewArticle(category, "Edited " + name);
            var found = new[] { 300, 40, 90 }.ToDictionary(count => count, count =>
            {
                var archive = new ArchiveController().GetArchive(0, NewArticle(category, count + " pages " + name), true, "en-US", true);
                archive.SetPropertyValue("SI1", count);
                new ArchiveController().UpdateArchive(archive, 5, false);
                return archive.ArcId;
            });

            Edit("ArcId=" + edited + "&CategoryId=" + category.CategoryID, p =>
            {
                p.PastTheGate();
                var searchModule = p.Find<GalvaRio.ContentManager.Controls.AdvanceSearch>("searchModule");
                searchModule.SetContentTypeId(typeId);
                searchModule.BindFieldControls();
                Field<DropDownList>(searchModule, "ddlCategories").SelectedValue = category.CategoryID.ToString();
                ((TextBox)searchModule.FindControl(pages + "_start")).Text = "30";
                ((TextBox)searchModule.FindControl(pages + "_end")).Text = "100";
                searchModule.BuildSearchCondition();
                p.Call("OnSearchBegin", searchModule, new GalvaRio.ContentManager.Controls.MyEventArgs { condition = searchModule.GetSearchCondition() });
                Assert.Equal(new[] { found[40], found[90] }, p.Find<HtmlInputHidden>("availableOneWayArchiveList").Value.Split(new[] { "||" }, StringSplitOptions.None).Select(a => int.Parse(a.Split(',')[0])).OrderBy(i => i));
            });
        }

        [Fact]
        public void TheEditorListsTheDetailUnauthorizedAndSpecialListTemplatesOfTheTypesTemplateFolder()
        {
            Site.Run(typeof(EditTests), nameof(TemplateLists));
        }

        static void TemplateLists()
        {
            InSite.Context();
            string name = "Tpl" + Ids.Next(100000, 999999);
            var type = ContentTypeController.GetContentType(NewType(name), 0, "en-US", true);
            type.TemplateDirectory = "/Default";
            ContentTypeController.UpdateContentType(type, false);
            var category = NewCategory(name, type.TypeId);
            Edit("CategoryId=" + category.CategoryID, p =>
            {
                p.PastTheGate();
                Func<string, string[]> files = list => p.Find<DropDownList>(list).Items.Cast<ListItem>().Select(i => i.Value).Where(v => v != "").ToArray();
                Assert.Equal(new[] { "ArchiveDetail.ascx", "DocumentDetail.ascx", "ImageDetail.ascx", "VideoDetail.ascx" }, files("ddlDetailTemplate").OrderBy(f => f));
                Assert.Equal(new[] { "UnauthorizedDetail.ascx", "UnauthorizedList.ascx" }, files("ddlUnauthorizedDetailTemplate").OrderBy(f => f));
                Assert.Contains("ArchiveList.ascx", files("ddlSpecialListTemplate"));
            });
        }

        /// <summary>Runs work with the portal's module options for the article workflow (DNN HTML module's workflow id) and the
        /// versions kept, then puts them back.</summary>
        static void WithWorkflow(int workflowId, int versionsKept, Action work)
        {
            var settings = ModuleSettings.SettingsCache.GetOrCreate(0, -1);
            var before = new[] { settings.GetIsDirty().ToString(), settings.GetMaxRetries().ToString(), settings.GetDisplayMode().ToString() };
            Action<string, string, string> set = (keep, count, workflow) =>
            {
                CategoryAccess.SaveBlogModuleSetting(0, -1, "AllowUserReaction", keep);
                CategoryAccess.SaveBlogModuleSetting(0, -1, "VoteLimit", count);
                CategoryAccess.SaveBlogModuleSetting(0, -1, "MenuStyle", workflow);
                DotNetNuke.Common.Utilities.DataCache.RemoveCache("IndivCMSModuleSettings_0");
            };
            set("True", versionsKept.ToString(), workflowId.ToString());
            try { work(); }
            finally { set(before[0], before[1], before[2]); }
        }

        [Fact]
        public void StagedVersionsAreListedPreviewedWithTheirApprovalHistoryAndRolledBack()
        {
            Site.Run(typeof(EditTests), nameof(Versions));
        }

        static void Versions()
        {
            InSite.Context();
            string name = "Staged" + Ids.Next(100000, 999999);
            var category = NewCategory(name, NewType(name));
            WithWorkflow(2, 5, () =>
            {
                Edit("CategoryId=" + category.CategoryID, p => { p.PastTheGate(); Save(p, name, "<p>First draft</p>"); });
                int arcId = Stored(category.CategoryID).Single().ArcId;
                Edit("ArcId=" + arcId + "&CategoryId=" + category.CategoryID, p =>
                {
                    p.PastTheGate();
                    p.Find<CheckBox>("chkPublish").Checked = true;
                    Save(p, name, "<p>Approved text</p>");
                });
                InSite.Context();
                var versions = new ArchiveController().GetArchives(0, arcId, "en-US");
                Assert.Equal(new[] { "2:3", "1:2" }, versions.Select(v => v.Version + ":" + v.StateID));
                Assert.True(new ArchiveController().GetArchive(0, arcId, false, "en-US", true).IsPublished);

                Edit("ArcId=" + arcId + "&CategoryId=" + category.CategoryID, p =>
                {
                    p.PastTheGate();
                    p.Call("BindVersions", arcId, "en-US");
                    p.Call("ShowArchivePreview", p.Editor.Archive);
                    var grid = p.Find<DotNetNuke.Web.UI.WebControls.DnnGrid>("dgVersions");
                    Assert.Equal(2, grid.Items.Count);
                    Assert.Contains("Approved text", p.Find<Literal>("litPreview").Text);
                    var history = p.Find<DotNetNuke.Web.UI.WebControls.DnnGrid>("dgHistory");
                    Assert.Equal("Published", Assert.Single(history.Items).Cells[2].Text);

                    // the first version previewed, with its own history
                    var first = grid.Items[1].Cells[5].Controls.OfType<ImageButton>().Single(b => b.CommandName == "preview");
                    p.Call("OnVersionsGridItemCommand", grid, new Telerik.Web.UI.GridCommandEventArgs(grid.Items[1], first, new CommandEventArgs("preview", first.CommandArgument)));
                    Assert.Contains("First draft", p.Find<Literal>("litPreview").Text);
                    Assert.Equal("Draft", Assert.Single(history.Items).Cells[2].Text);

                    // typed text previewed as it will read
                    p.Find<DotNetNuke.UI.UserControls.TextEditor>("txtContent").Text = "<b>Typed</b>";
                    p.Call("OnPreviewClick", p, EventArgs.Empty);
                    Assert.Equal("<b>Typed</b>", p.Find<Literal>("litPreview").Text);

                    // rolled back: the first version's text becomes the newest version, back in the first state
                    p.Call("OnVersionsGridItemCommand", grid, new Telerik.Web.UI.GridCommandEventArgs(grid.Items[1], first, new CommandEventArgs("rollback", first.CommandArgument)));
                });
                InSite.Context();
                var rolledBack = new ArchiveController().GetArchive(0, arcId, true, "en-US", true);
                Assert.Equal(3, rolledBack.Version);
                Assert.Equal(2, rolledBack.StateID);
                Assert.Equal("<p>First draft</p>", System.Web.HttpUtility.HtmlDecode(rolledBack.ArcContent));

                // published, then saved with Publish ticked again: it stays published
                for (int i = 0; i < 2; i++)
                    Edit("ArcId=" + arcId + "&CategoryId=" + category.CategoryID, p =>
                    {
                        p.PastTheGate();
                        p.Find<CheckBox>("chkPublish").Checked = true;
                        Save(p, name, "<p>First draft</p>");
                    });
                InSite.Context();
                var republished = new ArchiveController().GetArchive(0, arcId, true, "en-US", true);
                Assert.Equal(3, republished.StateID);
                Assert.True(republished.IsPublished);
            });
        }

        [Fact]
        public void AnArticlesOwnPermissionsTickedInItsGridAreSavedAndDecideWhoMayViewAndEditIt()
        {
            Site.Run(typeof(EditTests), nameof(Permissions));
        }

        static void Permissions()
        {
            InSite.Context();
            string name = "Perm" + Ids.Next(100000, 999999);
            var category = NewCategory(name, NewType(name));
            Edit("CategoryId=" + category.CategoryID, p =>
            {
                p.PastTheGate();
                p.Find<CheckBox>("cbPermissionControl").Checked = true;
                var grid = p.Find<GalvaRio.ContentManager.Controls.ArchivePermissionsGrid>("dgPermissions");
                // the grid's postback: View ticked for registered users, Edit for administrators
                grid.LoadPostData(grid.UniqueID, new System.Collections.Specialized.NameValueCollection
                {
                    { grid.UniqueID, "1" }, { grid.UniqueID + "$p201r1", "on" }, { grid.UniqueID + "$p202r0", "on" }
                });
                Save(p, name, "<p>Members only</p>");
            });
            var article = Stored(category.CategoryID).Single();
            Assert.True(article.PermissionControl);
            Assert.Equal(new[] { "VIEW:1", "EDIT:0" }, ArchivePermissionController.GetArchivePermissions(article.ArcId, 0).Cast<ArchivePermissionInfo>()
                .Select(x => x.PermissionKey + ":" + x.RoleID));

            InSite.Context(1, "user");
            article = new ArchiveController().GetArchive(0, article.ArcId, true, "en-US", true);
            Assert.True(ArchivePermissionController.HasViewPermission(article));
            Assert.False(ArchivePermissionProvider.Instance().CanEditArchive(article));
            InSite.Context(1, null);
            Assert.False(ArchivePermissionController.HasViewPermission(article));
        }

        static readonly byte[] Photo = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAGQAAABQCAIAAABga0e4AAAAh0lEQVR42u3QAQ0AAAgDoCcxmImNZYUHYCMBmT1KUSBLlixZsmQpkCVLlixZshTIkiVLlixZCmTJkiVLliwFsmTJkiVLlgJZsmTJkiVLgSxZsmTJkqVAlixZsmTJUiBLlixZsmQpkCVLlixZshTIkiVLlixZCmTJkiVLliwFsmTJkiVLloLeA8gBEkoWwCKzAAAAAElFTkSuQmCC");

        [Fact]
        public void PicturesOfAnotherSiteInTheTextAreCopiedIntoThePortalAndTheFirstMadeTheListPicture()
        {
            Site.Run(typeof(EditTests), nameof(ExternalPictures));
        }

        static void ExternalPictures()
        {
            InSite.Context();
            var free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            free.Start();
            int port = ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            var web = new System.Net.HttpListener();
            web.Prefixes.Add("http://127.0.0.1:" + port + "/");
            web.Start();
            int served = 0;
            System.Threading.ThreadPool.QueueUserWorkItem(_ =>
            {
                while (web.IsListening)
                {
                    try
                    {
                        var context = web.GetContext();
                        served++;
                        if (context.Request.Url.AbsolutePath.EndsWith("gone.png"))
                            context.Response.StatusCode = 404;
                        else
                        {
                            context.Response.ContentType = "image/png";
                            context.Response.OutputStream.Write(Photo, 0, Photo.Length);
                        }
                        context.Response.Close();
                    }
                    catch (Exception) { return; }
                }
            });
            try
            {
                string name = "Pics" + Ids.Next(100000, 999999);
                var category = NewCategory(name, NewType(name));
                string url = "http://127.0.0.1:" + port + "/photos/sea.png", gone = "http://127.0.0.1:" + port + "/photos/gone.png";
                Edit("CategoryId=" + category.CategoryID, p =>
                {
                    p.PastTheGate();
                    p.Find<TextBox>("arcTitle").Text = name;
                    p.Find<DotNetNuke.UI.UserControls.TextEditor>("txtContent").Text = "<p><img src=\"" + gone + "\" /><img src=\"" + url + "\" /></p>";
                    p.Find<CheckBox>("chkDownloadImage").Checked = true;
                    p.Call("OnSaveClick", p, EventArgs.Empty);
                });
                var article = Stored(category.CategoryID).Single();
                string content = System.Web.HttpUtility.HtmlDecode(article.ArcContent);
                Assert.Equal(2, served);
                Assert.DoesNotContain(url, content);
                Assert.Contains(gone, content); // a picture the other site no longer has is left as it is
                string copy = System.Text.RegularExpressions.Regex.Match(content, "src=\"(/Portals/0/[^\"]+\\.png)\"").Groups[1].Value;
                Assert.True(System.IO.File.Exists(System.Web.Hosting.HostingEnvironment.MapPath(copy)), content);
                Assert.Equal(Photo.Length, new System.IO.FileInfo(System.Web.Hosting.HostingEnvironment.MapPath(copy)).Length);
                // the list picture: a 60 x 60 copy of the first picture
                Assert.NotEqual("", article.Litpic);
                using (var thumbnail = System.Drawing.Image.FromFile(System.Web.Hosting.HostingEnvironment.MapPath("~/Portals/0/" + article.Litpic)))
                    Assert.Equal("60x60", thumbnail.Width + "x" + thumbnail.Height);
                var images = DotNetNuke.Common.Utilities.CBO.FillCollection<ImageInfo>(DataProvider.Instance().GetArchiveImages(0, article.ArcId));
                Assert.Equal(url, Assert.Single(images).ImageUrl);
            }
            finally
            {
                web.Stop();
            }
        }

        [Fact]
        public void AnArticleMissingARequiredFieldOrWithAFieldOfTheWrongKindIsNotSavedAndTheEditorSaysWhy()
        {
            Site.Run(typeof(EditTests), nameof(Refused));
        }

        static void Refused()
        {
            InSite.Context();
            string name = "Refused" + Ids.Next(100000, 999999);
            int typeId = NewType(name);
            int subtitle = NewField(typeId, 0, "Subtitle", ArchiveInfo.TextSingleLineType, "ST2H1", true);
            int pages = NewField(typeId, 1, "Pages", ArchiveInfo.IntegerType, "SI1", false);
            var category = NewCategory(name, typeId);
            Func<string, string, string, string> attempt = (title, subtitleText, pagesText) => Edit("CategoryId=" + category.CategoryID, p =>
            {
                p.PastTheGate();
                Save(p, title, "<p>Text</p>", new Dictionary<string, string> { { subtitle.ToString(), subtitleText }, { pages.ToString(), pagesText } });
            }).Messages;

            Assert.Contains("Subtitle is required.", attempt(name, "", "3"));
            Assert.Contains("Pages is not a valid value.", attempt(name, "A subtitle", "three"));
            Assert.Contains("Title is required.", attempt("", "A subtitle", "3"));
            Assert.Empty(Stored(category.CategoryID));
            attempt(name, "A subtitle", "");
            Assert.Single(Stored(category.CategoryID));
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

        // An optional Date and an optional Date-and-time field left empty hold no value: the article is saved; so is one whose
        // Date-and-time field is filled, which its format validator passes (as the price's and clicks' pass theirs: Save validates
        // them first in a browser), and whose pattern matches the text the field shows
        [Fact]
        public void AnArticleWithItsOptionalDateFieldsLeftEmptyOrFilledIsSaved()
        {
            Site.Run(typeof(EditTests), nameof(Dates));
        }

        static void Dates()
        {
            InSite.Context();
            string name = "Dates" + Ids.Next(100000, 999999);
            int typeId = NewType(name);
            NewField(typeId, 1, "Opening", ArchiveInfo.DateType, "SDT1", false);
            int meeting = NewField(typeId, 1, "Meeting", ArchiveInfo.TimeType, "SDT2", false);
            var category = NewCategory(name, typeId);
            var page = Edit("CategoryId=" + category.CategoryID, p => { p.PastTheGate(); Save(p, "Article " + name, "<p>Text</p>"); });
            Assert.True(Stored(category.CategoryID).Count == 1, page.Messages);

            var checks = new List<bool>();
            page = Edit("CategoryId=" + category.CategoryID, p =>
            {
                p.PastTheGate();
                var box = (DotNetNuke.UI.WebControls.DateEditControl)p.Editor.FindControl(meeting.ToString());
                box.Value = new DateTime(2026, 3, 4, 15, 30, 0);
                var validator = box.Parent.Controls.OfType<RegularExpressionValidator>().Single();
                // the field's format, and the price's and clicks' (numbers the form is filled with)
                var validators = new[] { validator, p.Find<RegularExpressionValidator>("moneyValidator"), p.Find<RegularExpressionValidator>("clickValidator") };
                foreach (var v in validators) v.Validate();
                var text = new System.IO.StringWriter();
                box.RenderControl(new HtmlTextWriter(text));
                checks.Add(validators.All(v => v.IsValid));
                checks.Add(Regex.IsMatch(Regex.Match(text.ToString(), "value=\"([^\"]+)\"").Groups[1].Value, validator.ValidationExpression));
                Save(p, "Meeting " + name, "<p>Text</p>");
            });
            Assert.Equal(new[] { true, true }, checks);
            Assert.Contains("2026", Stored(category.CategoryID).Single(a => a.Title == "Meeting " + name).CustomFieldDictionary[meeting].FieldValue);
        }
    }
}
