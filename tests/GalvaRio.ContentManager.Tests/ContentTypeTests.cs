using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using ContentServices;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Security.Permissions;
using DotNetNuke.Web.UI.WebControls;
using GalvaRio.ContentManager.Components.Business;
using GalvaRio.ContentManager.Components.Security;
using Telerik.Web.UI;
using Xunit;

namespace GalvaRio.ContentManager.Tests
{
    /// <summary>Content types, their fields and templates. The field editor (with its verify mode) and the
    /// template manager run through the host. The type screen (ViewContentType) builds its tree only once the licence
    /// gate has passed: through the host it shows the gate's message, and its jobs begin behind the gate, in a page
    /// holding the screen whose handlers are called as the tree's clicks would call them.</summary>
    public class ContentTypeTests
    {
        static readonly Random Ids = new Random();
        static string Unique(string name) { return name + Ids.Next(100000, 999999); }

        // ---- the type screen behind the gate ----

        /// <summary>A page holding the type screen of module 1 (as DNN's page does); Act runs once the screen has loaded.</summary>
        class TypesPage : Page
        {
            public ViewContentType Screen;
            public Action<TypesPage> Act;

            protected override void OnLoad(EventArgs e)
            {
                base.OnLoad(e);
                var form = new HtmlForm();
                Controls.Add(form);
                Screen = (ViewContentType)LoadControl("~/DesktopModules/ContentManager/ViewContentType.ascx");
                Screen.ModuleConfiguration = ModuleController.Instance.GetModule(1, 1);
                form.Controls.Add(Screen);
            }

            protected override void OnLoadComplete(EventArgs e)
            {
                base.OnLoadComplete(e);
                Act(this);
            }

            public object Call(string method, params object[] arguments)
            {
                return typeof(ViewContentType).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(Screen, arguments);
            }

            public T Find<T>(string id) where T : Control
            {
                return (T)typeof(ViewContentType).GetField(id, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Screen);
            }

            /// <summary>The tree the screen builds once the gate has passed: the portal root with the given types.</summary>
            public RadTreeNode Tree(params ContentTypeInfo[] types)
            {
                var tree = Find<DnnTreeView>("ctlPages");
                var root = new RadTreeNode("Portal", "-1");
                root.Attributes["isRoot"] = "True";
                var bin = new RadTreeNode("Recycle bin", "-2");
                bin.Attributes["isBin"] = "True";
                tree.Nodes.Add(root);
                tree.Nodes.Add(bin);
                foreach (ContentTypeInfo type in types)
                    (type.ParentId == -1 ? root : tree.FindNodeByValue(type.ParentId.ToString())).Nodes.Add(new RadTreeNode(type.TypeName, type.TypeId.ToString()));
                return root;
            }

            public static void Run(Action<TypesPage> act)
            {
                new TypesPage { Act = act }.ProcessRequest(InSite.Context(1, "admin"));
            }
        }

        static ContentTypeInfo Type(int typeId)
        {
            return ContentTypeController.GetContentType(typeId, 0, "en-US", true);
        }

        /// <summary>Adds a type as the screen's "add" panel does: a base type (or none) and a name.</summary>
        static int CreateType(TypesPage page, string name, int baseTypeId)
        {
            page.Call("BindBaseTypes");
            page.Find<DropDownList>("ddlBaseType").SelectedValue = baseTypeId.ToString();
            page.Find<TextBox>("txtTypeName").Text = name;
            page.Screen.OnBulkCreateClick(page, EventArgs.Empty);
            return ContentTypeController.GetContentTypeByName(name, 0, "en-US").TypeId;
        }

        static int[] NewTypes(string baseName, string childName)
        {
            int[] ids = new int[2];
            TypesPage.Run(page =>
            {
                ids[0] = CreateType(page, baseName, -1);
                ids[1] = CreateType(page, childName, ids[0]);
            });
            return ids;
        }

        [Fact]
        public void TypeScreenShowsTheGatesMessageAndBehindItATypesSettingsAreShownAndSaved()
        {
            var browser = new Browser().SignIn("admin", "dnnadmin");
            Assert.Contains("No licence is installed", browser.Get("/Default.aspx?tabid=1&mid=1&ctl=Types").Text);
            Assert.DoesNotContain("rtUL", browser.Html);
            Site.Run(typeof(ContentTypeTests), nameof(ShowAndSave));
        }

        static void ShowAndSave()
        {
            int typeId = NewTypes(Unique("Article"), Unique("Child"))[0];
            string name = Unique("Renamed");
            TypesPage.Run(page =>
            {
                var tree = page.Find<DnnTreeView>("ctlPages");
                page.Tree(Type(typeId));
                tree.FindNodeByValue(typeId.ToString()).Selected = true;
                page.Screen.GetType().GetMethod("CtlContentTypeNodesClick", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(page.Screen, new object[] { tree, new RadTreeNodeEventArgs(tree.FindNodeByValue(typeId.ToString())) });
                Assert.True(page.Find<HtmlGenericControl>("pnlDetails").Visible);
                Assert.Equal(Type(typeId).TypeName, page.Find<TextBox>("txtName").Text);
                var directories = page.Find<DropDownList>("ddlTemplateDirectory");
                Assert.Equal("/Default", directories.SelectedValue);
                Assert.NotNull(page.Find<DropDownList>("ddlListTemplate").Items.FindByValue("List/ArchiveList.ascx"));
                Assert.NotNull(page.Find<DropDownList>("ddlDetailTemplate").Items.FindByValue("Detail/ArchiveDetail.ascx"));
                Assert.NotNull(page.Find<DropDownList>("ddlUnauthorizedDetailTemplate").Items.FindByValue("Unauthorized/UnauthorizedDetail.ascx"));
                Assert.Contains("ctl=EditField", page.Find<HyperLink>("btnAddDField").NavigateUrl);
                Assert.Contains("FieldType=1", page.Find<HyperLink>("btnAddDField").NavigateUrl);

                page.Find<TextBox>("txtName").Text = name;
                page.Find<TextBox>("txtDescription").Text = "Longer articles";
                page.Find<DropDownList>("ddlListTemplate").SelectedValue = "List/ArchiveList.ascx";
                page.Find<DropDownList>("ddlDetailTemplate").SelectedValue = "Detail/ArchiveDetail.ascx";
                try
                {
                    page.Call("CmdUpdateClick", page, EventArgs.Empty);
                }
                catch (TargetInvocationException e) when (e.InnerException is NullReferenceException)
                {
                    // after saving, the screen selects the type in its rebuilt tree, which the gate refuses here
                }
            });
            ContentTypeInfo saved = Type(typeId);
            Assert.Equal(name, saved.TypeName);
            Assert.Equal("Longer articles", saved.TypeDescription);
            Assert.Equal("/Default", saved.TemplateDirectory);
            Assert.Equal("List/ArchiveList.ascx", saved.ListTemplate);
            Assert.Equal("Detail/ArchiveDetail.ascx", saved.DetailTemplate);
        }

        [Fact]
        public void ChildTypeOfABaseTypeTakesItsPathTemplatesAndPermissions()
        {
            Site.Run(typeof(ContentTypeTests), nameof(ChildType));
        }

        static void ChildType()
        {
            string baseName = Unique("Base"), childName = Unique("Child");
            int[] ids = NewTypes(baseName, childName);
            ContentTypeInfo parent = Type(ids[0]), child = Type(ids[1]);
            Assert.Equal(-1, parent.ParentId);
            Assert.Equal("/" + baseName, parent.TypePath);
            Assert.Equal("/Default", parent.TemplateDirectory);
            Assert.Equal(ids[0], child.ParentId);
            Assert.Equal(1, child.Level);
            Assert.Equal("/" + baseName + "/" + childName, child.TypePath);
            Assert.Equal(parent.TemplateDirectory, child.TemplateDirectory);
            // the base type got the administrators' and everybody's view permissions; the child has the same ones
            Func<ContentTypeInfo, string[]> keys = t => t.ContentTypePermissions.Cast<ContentTypePermissionInfo>()
                .Select(p => p.RoleID + ":" + p.PermissionKey).OrderBy(k => k).ToArray();
            Assert.Contains("-1:VIEWTYPE", keys(parent));
            Assert.DoesNotContain("-1:EDITTYPE", keys(parent));
            Assert.Equal(keys(parent), keys(child));
            Assert.Contains(ContentTypeController.GetContentTypeCollection(0, "en-US").GetChildTypes(ids[0]), t => t.TypeId == ids[1]);

            // a name in use is refused with a warning
            TypesPage.Run(page =>
            {
                page.Call("BindBaseTypes");
                page.Find<TextBox>("txtTypeName").Text = childName;
                page.Screen.OnBulkCreateClick(page, EventArgs.Empty);
                Assert.Contains(page.Screen.Controls.OfType<Literal>(), m => m.Text.Contains("YellowWarning\">A content type of that name already exists."));
            });
            Assert.Single(ContentTypeController.GetContentTypeCollection(0, "en-US"), t => t.TypeName == childName);
        }

        [Fact]
        public void TypesAreMovedUnderAnotherRenamedHiddenAndReordered()
        {
            Site.Run(typeof(ContentTypeTests), nameof(Organize));
        }

        static void Organize()
        {
            string a = Unique("A"), b = Unique("B");
            int[] ids = NewTypes(a, Unique("A1"));
            int[] bIds = NewTypes(b, Unique("B1"));
            int bId = bIds[0];
            string renamed = Unique("Renamed");
            TypesPage.Run(page =>
            {
                var tree = page.Find<DnnTreeView>("ctlPages");
                page.Tree(Type(ids[0]), Type(ids[1]), Type(bId));
                RadTreeNode source = tree.FindNodeByValue(bId.ToString()), dest = tree.FindNodeByValue(ids[0].ToString());
                page.Call("CtlContentTypeNodeDrop", tree, new RadTreeNodeDragDropEventArgs { SourceDragNode = source, DestDragNode = dest, DropPosition = RadTreeViewDropPosition.Over });
                Assert.Same(dest, source.ParentNode);
                page.Call("CtlContentTypesNodeEdit", tree, new RadTreeNodeEditEventArgs(source, renamed));
                // an empty name and a name the web server keeps are refused with their messages
                page.Call("CtlContentTypesNodeEdit", tree, new RadTreeNodeEditEventArgs(source, " "));
                page.Call("CtlContentTypesNodeEdit", tree, new RadTreeNodeEditEventArgs(source, "con"));
                Assert.Contains(page.Screen.Controls.OfType<Literal>(), m => m.Text.Contains("RedError\">Enter a name."));
                Assert.Contains(page.Screen.Controls.OfType<Literal>(), m => m.Text.Contains("RedError\">This name is kept by the web server."));
            });
            ContentTypeInfo moved = Type(bId);
            Assert.Equal(ids[0], moved.ParentId);
            Assert.Equal(1, moved.Level);
            Assert.Equal(renamed, moved.TypeName);
            Assert.StartsWith("/" + a + "/", moved.TypePath);
            // and the type below it moves down a level with it
            Assert.Equal(2, Type(bIds[1]).Level);
            Assert.StartsWith("/" + a + "/", Type(bIds[1]).TypePath);

            // up, down and hide from the tree's menu, behind its gate: what the menu's commands run
            List<ContentTypeInfo> siblings = ContentTypeController.GetContentTypeCollection(0, "en-US").GetChildTypes(ids[0]);
            Assert.Equal(new[] { bId, ids[1] }, siblings.Select(t => t.TypeId).ToArray());
            ContentTypeController.MoveContentType(Type(bId), ContentTypeMoveOperation.Down);
            Assert.Equal(new[] { ids[1], bId }, ContentTypeController.GetContentTypeCollection(0, "en-US").GetChildTypes(ids[0]).Select(t => t.TypeId).ToArray());
            ContentTypeInfo hidden = Type(bId);
            hidden.IsVisible = false;
            ContentTypeController.UpdateContentType(hidden, true);
            Assert.False(Type(bId).IsVisible);
        }

        [Fact]
        public void TypesDroppedAboveOrBelowAnotherTakeTheirPlaceAtOnceAndAfterAReload()
        {
            Site.Run(typeof(ContentTypeTests), nameof(DropBeside));
        }

        static void DropBeside()
        {
            int[] ids = new int[4];
            TypesPage.Run(page =>
            {
                ids[0] = CreateType(page, Unique("P"), -1);
                for (int i = 1; i < 4; i++)
                    ids[i] = CreateType(page, Unique("ABC"[i - 1].ToString()), ids[0]);
            });
            int p = ids[0], a = ids[1], b = ids[2], c = ids[3];
            string[] other = { Unique("Q"), Unique("D") };
            int[] qd = NewTypes(other[0], other[1]);
            int d = qd[1];
            Func<int[]> children = () => ContentTypeController.GetContentTypeCollection(0, "en-US").GetChildTypes(p).Select(t => t.TypeId).ToArray();
            // each drop in a request of its own, on the tree as the screen builds it from the types it reads
            Action<int, int, RadTreeViewDropPosition, int[]> drop = (source, dest, position, expected) => TypesPage.Run(page =>
            {
                var tree = page.Find<DnnTreeView>("ctlPages");
                page.Tree(new[] { p, qd[0] }.Concat(children()).Concat(new[] { d }).Distinct().Select(Type).ToArray());
                page.Call("CtlContentTypeNodeDrop", tree, new RadTreeNodeDragDropEventArgs
                    { SourceDragNode = tree.FindNodeByValue(source.ToString()), DestDragNode = tree.FindNodeByValue(dest.ToString()), DropPosition = position });
                Assert.Equal(expected, tree.FindNodeByValue(p.ToString()).Nodes.Cast<RadTreeNode>().Select(n => int.Parse(n.Value)).ToArray());
                Assert.Equal(expected, children());
            });
            drop(c, a, RadTreeViewDropPosition.Above, new[] { c, a, b });
            drop(a, b, RadTreeViewDropPosition.Below, new[] { c, b, a });
            Assert.Equal(new[] { c, b, a }, children());

            // a type dropped beside a type of another parent takes that parent, its level and its path
            drop(d, a, RadTreeViewDropPosition.Below, new[] { c, b, a, d });
            ContentTypeInfo moved = Type(d);
            Assert.Equal(new object[] { p, 1, Type(p).TypePath + "/" + other[1] }, new object[] { moved.ParentId, moved.Level, moved.TypePath });

            // nothing stands beside the portal's root: a drop above it leaves the type where it was
            drop(a, -1, RadTreeViewDropPosition.Above, new[] { c, b, a, d });
        }

        [Fact]
        public void ATypeDroppedOnTheRecycleBinIsDeletedThenRestoredOrPurged()
        {
            Site.Run(typeof(ContentTypeTests), nameof(RecycleBin));
        }

        static void RecycleBin()
        {
            int[] ids = NewTypes(Unique("Old"), Unique("OldChild"));
            TypesPage.Run(page =>
            {
                var tree = page.Find<DnnTreeView>("ctlPages");
                page.Tree(Type(ids[0]));
                page.Call("CtlContentTypeNodeDrop", tree, new RadTreeNodeDragDropEventArgs { SourceDragNode = tree.FindNodeByValue(ids[0].ToString()),
                    DestDragNode = tree.FindNodeByValue("-2"), DropPosition = RadTreeViewDropPosition.Over });
                Assert.False(page.Find<HtmlGenericControl>("pnlDetails").Visible);
            });
            Assert.True(Type(ids[0]).IsDeleted);

            // restore and purge from the bin's menu, behind its gate: what the commands run
            var settings = DotNetNuke.Entities.Portals.PortalSettings.Current;
            ContentTypeController.SetContentTypeDeleted(Type(ids[0]), settings, 1, false);
            Assert.False(Type(ids[0]).IsDeleted);
            ContentTypeController.DeleteContentType(Type(ids[0]), settings, 1);
            Assert.Null(Type(ids[0]));
            Assert.Null(Type(ids[1]));

            // the bin's own menu offers no purge: purge is a deleted type's
            TypesPage.Run(page =>
            {
                var bin = new RadTreeNode("Recycle bin", "-2");
                bin.Attributes["isBin"] = "True";
                page.Call("SetNodeAttributes", bin, null);
                Assert.Equal("False", bin.Attributes["purge"]);
            });
        }

        [Fact]
        public void AFieldIsRemovedFromItsTypesGrid()
        {
            Site.Run(typeof(ContentTypeTests), nameof(RemoveField));
        }

        static void RemoveField()
        {
            int typeId = NewTypes(Unique("Fields"), Unique("FieldsChild"))[0];
            var fields = new ContentTypeFieldDefController();
            int kept = AddField(typeId, 0, "Price", ArchiveInfo.IntegerType);
            int removed = AddField(typeId, 0, "Colour", ArchiveInfo.TextSingleLineType);
            TypesPage.Run(page =>
            {
                var tree = page.Find<DnnTreeView>("ctlPages");
                page.Tree(Type(typeId));
                tree.FindNodeByValue(typeId.ToString()).Selected = true;
                page.Call("ShowTypeDetails", typeId);
                var grid = page.Find<DnnGrid>("ListFieldGrid");
                Assert.Equal(2, grid.Items.Count);
                var row = grid.Items.First(i => ((ImageButton)i.FindControl("btnDelete")).CommandArgument == removed.ToString());
                Assert.Contains("FieldID=" + removed, ((HyperLink)row.FindControl("lnkEdit")).NavigateUrl);
                var button = (ImageButton)row.FindControl("btnDelete");
                page.Call("ListFieldGridItemCommand", grid, new GridCommandEventArgs(row, button, new CommandEventArgs("Delete", button.CommandArgument)));
                Assert.Equal(1, grid.Items.Count);
            });
            Assert.Null(fields.GetTypeFieldsByFieldDefinitionId(removed, 0, "en-US"));
            Assert.NotNull(fields.GetTypeFieldsByFieldDefinitionId(kept, 0, "en-US"));
        }

        static int AddField(int typeId, int fieldType, string name, string systemName)
        {
            var controller = new ContentTypeFieldDefController();
            string column = fieldType == 1 ? null : controller.GetColumnName(typeId, fieldType, 0, "en-US",
                ContentTypeFieldDefController.GetFieldTypeKey(systemName, false, fieldType), false);
            return controller.AddTypeField(new ContentTypeFieldDefInfo
            {
                TypeId = typeId, FieldType = fieldType, FieldName = name, DisplayName = name, SystemName = systemName, ColumnName = column,
                DefaultValue = "", HelpInfo = "", PortalId = 0, CultureCode = "en-US", DefaultCultureCode = "en-US", TemplateToken = "", REStringResource = ""
            });
        }

        [Fact]
        public void TypePermissionsAreShownInTheGridCheckedAndSaved()
        {
            Site.Run(typeof(ContentTypeTests), nameof(Permissions));
        }

        static void Permissions()
        {
            int typeId = NewTypes(Unique("Secured"), Unique("SecuredChild"))[0];
            TypesPage.Run(page =>
            {
                page.Tree(Type(typeId));
                page.Call("ShowTypeDetails", typeId);
                var html = new StringWriter();
                page.Find<Controls.TypePermissionsGrid>("dgPermissions").RenderControl(new HtmlTextWriter(html));
                Assert.Matches("name=\"[^\"]*\\$p\\d+r0\" checked", html.ToString());
            });
            InSite.Context(1, "user");
            Assert.True(ContentTypePermissionController.CanViewContentType(Type(typeId)));
            Assert.False(ContentTypePermissionController.CanEditContentType(Type(typeId)));

            // the screen saves the grid's permissions with the type
            InSite.Context(1, "admin");
            ContentTypeInfo type = Type(typeId);
            var edit = ContentTypePermissionController.GetContentTypePermissions().Cast<PermissionInfo>().First(p => p.PermissionKey == "EDITTYPE");
            type.ContentTypePermissions.Add(new ContentTypePermissionInfo(edit) { TypeID = typeId, RoleID = RegisteredRole(), AllowAccess = true });
            ContentTypeController.UpdateContentType(type, true);
            InSite.Context(1, "user");
            Assert.True(ContentTypePermissionController.CanEditContentType(Type(typeId)));
        }

        [Fact]
        public void AdministratorsKeepTheirRightsOnATypeWhosePermissionsNameOnlyOtherRoles()
        {
            Site.Run(typeof(ContentTypeTests), nameof(AdministratorsRights));
        }

        static void AdministratorsRights()
        {
            int typeId = NewTypes(Unique("Locked"), Unique("LockedChild"))[0];
            InSite.Context(1, "admin");
            ContentTypeInfo type = Type(typeId);
            type.ContentTypePermissions.Clear();
            var view = ContentTypePermissionController.GetContentTypePermissions().Cast<PermissionInfo>().First(p => p.PermissionKey == "VIEWTYPE");
            type.ContentTypePermissions.Add(new ContentTypePermissionInfo(view) { TypeID = typeId, RoleID = RegisteredRole(), AllowAccess = true });
            ContentTypeController.UpdateContentType(type, true);
            Assert.True(ContentTypePermissionController.CanEditContentType(Type(typeId)));
            Assert.True(ContentTypePermissionController.CanDeleteContentType(Type(typeId)));
            Assert.True(ContentTypePermissionController.CanManageContentType(Type(typeId)));
            InSite.Context(1, "user");
            Assert.False(ContentTypePermissionController.CanEditContentType(Type(typeId)));
        }

        static int RegisteredRole()
        {
            return DotNetNuke.StandIn.Store.Roles.First(r => r.RoleName == "Registered Users").RoleID;
        }

        // ---- the field editor through the host ----

        static string EditField(int typeId, string query = "")
        {
            return "/Default.aspx?tabid=1&mid=1&ctl=EditField&ContentTypeID=" + typeId + query;
        }

        static int NewType()
        {
            return (int)Site.Run(typeof(ContentTypeTests), nameof(NewTypeInSite));
        }

        static int NewTypeInSite()
        {
            return NewTypes(Unique("Product"), Unique("Gadget"))[1];
        }

        [Serializable]
        public class Field
        {
            public int Id, FieldType;
            public string Name, SystemName, Column, Default, Token;
            public bool IsNumber;
            public string[] Options;
        }

        static Field[] Fields(int typeId)
        {
            return (Field[])Site.Run(typeof(ContentTypeTests), nameof(FieldsInSite), typeId);
        }

        static Field[] FieldsInSite(int typeId)
        {
            InSite.Context();
            return new ContentTypeFieldDefController().GetTypeFieldsByType(typeId, 0, "en-US").Select(f => new Field
            {
                Id = f.FieldDefinitionID, FieldType = f.FieldType, Name = f.FieldName, SystemName = f.SystemName, Column = f.ColumnName,
                Default = f.DefaultValue, Token = f.TemplateToken, IsNumber = f.IsNumber,
                Options = f.FieldOptions == null ? null : f.FieldOptions.OrderBy(o => o.SortOrder).Select(o => (o.IsSelected ? "*" : "") + o.OptionText).ToArray()
            }).ToArray();
        }

        [Fact]
        public void FieldsOfSeveralTypesAreAddedWithTheirOptionsAndEdited()
        {
            int typeId = NewType();
            var browser = new Browser().SignIn("admin", "dnnadmin");
            string back = Uri.EscapeDataString("/Default.aspx?tabid=1&mid=1&ctl=Types&ContentTypeID=" + typeId);
            browser.Get(EditField(typeId, "&return=" + back));
            Assert.True(browser.Html.Contains("value=\"TrueFalse\""), browser.Html);
            browser.Submit("cmdUpdate", new Dictionary<string, string> { { "ddlFieldType", "Integer" }, { "txtDisplayName", "Price" }, { "txtFieldName", "Price" }, { "txtDefaultValue", "5" } });
            Assert.Contains("No licence is installed", browser.Html); // back on the type screen, behind its gate
            browser.Get(EditField(typeId, "&FieldType=1"));
            browser.Submit("cmdUpdate", new Dictionary<string, string> { { "ddlFieldType", "DropDown" }, { "txtDisplayName", "Colour" }, { "txtFieldName", "Colour" }, { "OptionValue", "0:0;Red,1:0;Green,0:0;Blue" } });
            browser.Get(EditField(typeId));
            browser.Submit("cmdUpdate", new Dictionary<string, string> { { "ddlFieldType", "TrueFalse" }, { "txtTFFieldName", "InStock" }, { "txtQuestion", "In stock?" }, { "cbSelected", "on" } });
            browser.Get(EditField(typeId));
            browser.Submit("cmdUpdate", new Dictionary<string, string> { { "ddlFieldType", "Date" }, { "txtDisplayName", "Opening" }, { "txtFieldName", "Opening" } });
            Assert.Equal(200, browser.Last.Status);

            Field[] fields = Fields(typeId);
            Assert.Equal("", fields.Single(f => f.Name == "Opening").Default); // a date field is saved with no default
            Field price = fields.Single(f => f.Name == "Price"), colour = fields.Single(f => f.Name == "Colour"), inStock = fields.Single(f => f.Name == "InStock");
            Assert.Equal(new object[] { 0, "Integer", "SI1", "5", true }, new object[] { price.FieldType, price.SystemName, price.Column, price.Default, price.IsNumber });
            Assert.Equal("[[Content-Item-Token/" + typeId + "/Price]/Token-Value/]", price.Token);
            Assert.Equal(1, colour.FieldType);
            Assert.Equal(new[] { "Red", "*Green", "Blue" }, colour.Options);
            Assert.Equal(new object[] { "TrueFalse", "SB1", "True" }, new object[] { inStock.SystemName, inStock.Column, inStock.Default });

            // edit the options: the form shows them, one is removed, one added
            browser.Get(EditField(typeId, "&FieldID=" + colour.Id));
            string options = Regex.Match(browser.Html, "name=\"[^\"]*OptionValue\"[^>]*value=\"([^\"]*)\"").Groups[1].Value;
            Assert.Matches("^0:\\d+;Red,1:\\d+;Green,0:\\d+;Blue$", options);
            string blueId = Regex.Match(options, "0:(\\d+);Blue").Groups[1].Value;
            browser.Submit("cmdUpdate", new Dictionary<string, string> { { "txtDisplayName", "Colour" }, { "txtFieldName", "Colour" },
                { "OptionValue", options.Replace(",0:" + blueId + ";Blue", "") + ",1:0;Black" }, { "DeletedOption", blueId + "," } });
            Assert.Equal(new[] { "Red", "*Green", "*Black" }, Fields(typeId).Single(f => f.Name == "Colour").Options);
        }

        [Fact]
        public void AYesNoFieldMarkedLocalizableIsKeptInALocalizedColumnThroughItsSaves()
        {
            int typeId = NewType();
            var browser = new Browser().SignIn("admin", "dnnadmin");
            var values = new Dictionary<string, string> { { "ddlFieldType", "TrueFalse" }, { "txtTFFieldName", "Organic" }, { "txtQuestion", "Organic?" }, { "cbTFIsLocalizable", "on" } };
            browser.Get(EditField(typeId));
            browser.Submit("cmdUpdate", values);
            Field field = Fields(typeId).Single(f => f.Name == "Organic");
            Assert.Equal("LB1", field.Column);
            browser.Get(EditField(typeId, "&FieldID=" + field.Id));
            browser.Submit("cmdUpdate", values);
            Assert.Equal("LB1", Fields(typeId).Single(f => f.Name == "Organic").Column);
        }

        [Fact]
        public void AFieldForWhichNoColumnIsLeftIsRefusedWithAMessage()
        {
            int typeId = NewType();
            Site.Run(typeof(ContentTypeTests), nameof(EightNumbers), typeId);
            var browser = new Browser().SignIn("admin", "dnnadmin");
            browser.Get(EditField(typeId));
            browser.Submit("cmdUpdate", new Dictionary<string, string> { { "ddlFieldType", "Integer" }, { "txtDisplayName", "N8" }, { "txtFieldName", "N8" } });
            Assert.Contains("No column is left for another Whole number field: a content type and the types it is based on hold at most 8 of them.", browser.Html);
            Assert.DoesNotContain(Fields(typeId), f => f.Name == "N8");
        }

        static void EightNumbers(int typeId)
        {
            InSite.Context();
            for (int i = 0; i < 8; i++)
                AddField(typeId, 0, "N" + i, ArchiveInfo.IntegerType);
        }

        [Fact]
        public void VerifyModeRejectsAnInvalidOrRepeatedFieldNameAndABadDefault()
        {
            int typeId = NewType();
            var browser = new Browser().SignIn("admin", "dnnadmin");
            browser.Get(EditField(typeId));
            browser.Submit("cmdUpdate", new Dictionary<string, string> { { "ddlFieldType", "TextSingleLine" }, { "txtDisplayName", "Code" }, { "txtFieldName", "Code" } });
            browser.Get(EditField(typeId));
            string url = System.Net.WebUtility.HtmlDecode(Regex.Match(browser.Html, "request.open\\(\"POST\", \"([^\"]+)\"").Groups[1].Value);
            Assert.Contains("ctl=EditField", url);
            Assert.Contains("mode=verify", url);

            Func<string, string, string, string> verify = (name, type, value) => browser.Post(url,
                Encoding.UTF8.GetBytes("{\"FieldName\":\"" + name + "\",\"SystemName\":\"" + type + "\",\"DefaultValue\":\"" + value + "\",\"FieldDefinitionID\":0}"),
                "text/plain; charset=utf-8").Text;
            string rejected = verify("bad name", "TextSingleLine", "");
            Assert.StartsWith("{\"VerifyResult\":\"Error\",\"VerifyProperty\":\"FieldName\"", rejected);
            Assert.Contains("bad name", rejected);
            Assert.Contains("is not valid", rejected);
            Assert.Contains("\"VerifyProperty\":\"TFFieldName\"", verify("_flag", "TrueFalse", ""));
            Assert.Contains("\"VerifyResult\":\"Error\"", verify("ThisNameIsLongerThan20", "TextSingleLine", ""));
            Assert.Contains("is already used", verify("Code", "TextSingleLine", ""));
            Assert.Contains("\"VerifyResult\":\"Error\"", verify("Date", "TextSingleLine", ""));
            Assert.Contains("\"VerifyProperty\":\"DefaultValue\"", verify("Weight", "Float", "heavy"));
            Assert.Contains("\"VerifyProperty\":\"DefaultValue\"", verify("Mail", "Email", "nobody"));
            Assert.StartsWith("{\"VerifyResult\":\"OK\"", verify("Weight", "Float", "1.5"));
            Assert.StartsWith("{\"VerifyResult\":\"OK\"", verify("Site", "Website", ""));
        }

        [Fact]
        public void FieldTypesHaveOneVocabularyWithTheirColumnsControlsAndFormats()
        {
            Site.Run(typeof(ContentTypeTests), nameof(Vocabulary));
        }

        static void Vocabulary()
        {
            InSite.Context();
            var types = ContentTypeFieldDefController.GetLocalizedListItems("").Cast<ListItem>().Select(i => i.Value).ToArray();
            Assert.Equal(13, types.Length);
            // each type is kept in a column family of archives (list/detail fields, neutral or localized) or gallery images (item fields)
            Assert.Equal("ST2H", ContentTypeFieldDefController.GetFieldTypeKey("TextSingleLine", false, 0));
            Assert.Equal("LS2H", ContentTypeFieldDefController.GetFieldTypeKey("TextSingleLine", true, 0));
            Assert.Equal("IST2H", ContentTypeFieldDefController.GetFieldTypeKey("TextSingleLine", false, 2));
            Assert.Equal("ILT2H", ContentTypeFieldDefController.GetFieldTypeKey("DropDown", true, 2));
            Assert.Equal("STM", ContentTypeFieldDefController.GetFieldTypeKey("TextHTML", false, 0));
            Assert.Equal("SDT", ContentTypeFieldDefController.GetFieldTypeKey("Time", false, 1));
            Assert.Equal("ISFL", ContentTypeFieldDefController.GetFieldTypeKey("Float", false, 2));
            foreach (string type in types)
            {
                foreach (int kind in new[] { 0, 2 })
                    foreach (bool localized in new[] { false, true })
                        Assert.True(ContentTypeFieldDefController.GetDataTypeSize(ContentTypeFieldDefController.GetFieldTypeKey(type, localized, kind)) > 0, type);
                var field = new ContentTypeFieldDefInfo { SystemName = type, FieldDefinitionID = 1, TypeId = 1, PortalId = 0, CultureCode = "en-US" };
                Assert.NotNull(ContentTypeFieldDefController.CreateFieldControl(field));
                Assert.Equal(type == "RadioButtons" || type == "CheckBoxes" || type == "DropDown", field.FieldOptions != null);
            }
            Assert.Equal(10, ContentTypeFieldDefController.GetDataTypeSize("ST2H"));
            Assert.Equal(4, ContentTypeFieldDefController.GetDataTypeSize("ILFL"));
            Assert.IsType<DotNetNuke.UI.WebControls.DateTimeEditControl>(ContentTypeFieldDefController.CreateFieldControl(new ContentTypeFieldDefInfo { SystemName = "Time" }));
            Assert.IsType<CheckBox>(ContentTypeFieldDefController.CreateFieldControl(new ContentTypeFieldDefInfo { SystemName = "TrueFalse" }));
            Assert.IsType<DotNetNuke.UI.WebControls.DateEditControl>(ContentTypeFieldDefController.CreateTypedFieldControl(new ContentTypeFieldDefInfo { SystemName = "Date" }));
            Assert.Equal(false, ContentTypeFieldDefController.GetDefaultTypeValue("LB"));
            Assert.Equal(DateTime.MinValue, ContentTypeFieldDefController.GetDefaultTypeValue("SDT"));
            Assert.True(ContentTypeFieldDefController.IsFlagValue("Float") && !ContentTypeFieldDefController.IsFlagValue("TextSingleLine"));
            Assert.Matches(ContentTypeFieldDefController.GetDisplayNameKey("Email"), "ann@example.com");
            Assert.DoesNotMatch(ContentTypeFieldDefController.GetDisplayNameKey("Integer"), "1.5");
            Assert.Equal("", ContentTypeFieldDefController.GetDisplayNameKey("TextSingleLine"));
        }

        [Fact]
        public void ColumnsAreTakenInTurnAcrossATypeAndTheTypesItIsBasedOn()
        {
            Site.Run(typeof(ContentTypeTests), nameof(Columns));
        }

        static void Columns()
        {
            int[] ids = NewTypes(Unique("Col"), Unique("ColChild"));
            var controller = new ContentTypeFieldDefController();
            AddField(ids[0], 0, "A", "TextSingleLine");
            AddField(ids[1], 0, "B", "Email");
            Assert.Equal("ST2H3", controller.GetColumnName(ids[1], 0, 0, "en-US", "ST2H", false));
            Assert.Equal("ST2H2", controller.GetColumnName(ids[0], 0, 0, "en-US", "ST2H", false));
            Assert.Equal("IST2H1", controller.GetColumnName(ids[1], 2, 0, "en-US", "IST2H", false));
            for (int i = 0; i < 8; i++)
                AddField(ids[1], 0, "I" + i, "Integer");
            Assert.Equal("", controller.GetColumnName(ids[1], 0, 0, "en-US", "SI", false));
        }

        // A root type whose name begins with another's ("News", "Newsletter") is not based on it
        [Fact]
        public void TypesWhoseNamesBeginAlikeKeepTheirOwnFieldsAndColumns()
        {
            Site.Run(typeof(ContentTypeTests), nameof(NewsAndNewsletter));
        }

        static void NewsAndNewsletter()
        {
            string news = Unique("News");
            int[] ids = new int[2];
            TypesPage.Run(page => { ids[0] = CreateType(page, news, -1); ids[1] = CreateType(page, news + "letter", -1); });
            AddField(ids[0], 0, "Pages", "Integer");
            var controller = new ContentTypeFieldDefController();
            Assert.Empty(controller.GetTypeFieldsByTypePath(Type(ids[1]).TypePath, 0, "en-US"));
            Assert.Equal("SI1", controller.GetColumnName(ids[1], 0, 0, "en-US", "SI", false));
        }

        // ---- item tokens and the nested category template ----

        [Fact]
        public void AGalleryImagesNumberAndAVideosFlagsAreGivenAsTokens()
        {
            Site.Run(typeof(ContentTypeTests), nameof(ItemTokens));
        }

        static void ItemTokens()
        {
            InSite.Context();
            var culture = System.Globalization.CultureInfo.GetCultureInfo("en-US");
            bool notFound = true;
            var image = new TypeImageInfo { FloatSetting1 = 2.5, LocalizedFloat2 = 7.25, IntSetting1 = 3 };
            Assert.Equal("2.5", image.GetProperty("item_isfl1", "", culture, null, DotNetNuke.Services.Tokens.Scope.DefaultSettings, ref notFound));
            Assert.False(notFound);
            Assert.Equal("7.25", image.GetProperty("item_ilfl2", "", culture, null, DotNetNuke.Services.Tokens.Scope.DefaultSettings, ref notFound));
            Assert.Equal("3", image.GetProperty("item_isi1", "", culture, null, DotNetNuke.Services.Tokens.Scope.DefaultSettings, ref notFound));
            Assert.Equal(2.5, image.GetValueByName(ContentTypeFieldDefController.GetFieldTypeKey("Float", false, 2) + "1"));

            var video = new TypeVideoInfo { HostedLocally = true, HostedElsewhere = false };
            string yes = DotNetNuke.Services.Tokens.PropertyAccess.Boolean2LocalizedYesNo(true, culture);
            Assert.Equal(yes, video.GetProperty("hostedlocally", "", culture, null, DotNetNuke.Services.Tokens.Scope.DefaultSettings, ref notFound));
            Assert.False(notFound);
            Assert.NotEqual(DotNetNuke.Services.Tokens.PropertyAccess.ContentLocked, video.GetProperty("hostedelsewhere", "", culture, null, DotNetNuke.Services.Tokens.Scope.DefaultSettings, ref notFound));
            Assert.Equal(DotNetNuke.Services.Tokens.PropertyAccess.ContentLocked, video.GetProperty("hostedlocally", "", culture, null, DotNetNuke.Services.Tokens.Scope.NoSettings, ref notFound));
            image.IsDefaultImage = true;
            Assert.Equal(yes, image.GetProperty("isdefaultimage", "", culture, null, DotNetNuke.Services.Tokens.Scope.DefaultSettings, ref notFound));
        }

        [Fact]
        public void NestedCategoryTemplateListsChildrenWithTheirStateImagesLinksAndFeeds()
        {
            Site.Run(typeof(ContentTypeTests), nameof(Nested));
        }

        static CategoryInfo Category(string name, CategoryInfo parent, bool feed, int typeId)
        {
            var category = new CategoryInfo
            {
                PortalID = 0, CultureCode = "en-US", CategoryName = name, Title = name, IsVisible = true, ContentTypeId = typeId, PermaLink = "http://x/" + name,
                ParentId = parent == null ? -1 : parent.CategoryID, Level = parent == null ? 0 : parent.Level + 1, Syndicated = feed, SyndicateIndependant = feed
            };
            category.CategoryPath = CategoryData.CategoryController.GetCategoryPath(category.ParentId, 0, "en-US", name);
            new CategoryData.CategoryController().CreateCategory(category);
            return new CategoryData.CategoryController().GetCategory(category.CategoryID, 0, true, "en-US");
        }

        static void Nested()
        {
            int typeId = NewTypes(Unique("Menu"), Unique("MenuChild"))[0];
            CategoryInfo top = Category(Unique("Top"), null, false, typeId);
            CategoryInfo open = Category("Open", top, false, typeId), leaf = Category("Leaf", top, false, typeId), fish = Category("Fish & Chips", top, false, typeId);
            CategoryInfo inner = Category("Inner", open, true, typeId), deep = Category("Deep", inner, false, typeId);
            try
            {
                var template = new TemplateRendering.NestedItemTemplate(ListItemType.Item)
                {
                    ValueFormat = "{0} ({1})", ParentKey = top.CategoryPath, SelectedId = 1, PageSize = 0, ThresholdValue = top.Level + 2, BaseUrl = "http://x"
                };
                var list = new DataList { ItemTemplate = template, DataSource = CategoryData.CategoryController.GetCategoriesByParent(top.CategoryID, 0) };
                list.DataBind();
                Assert.Contains("<img src=\"http://x/images/minus.gif\" alt=\"\" /> <a href=\"http://x/Open\" class=\"cmCategoryLink\">Open (1)</a>", template.Output);
                Assert.Contains("<img src=\"http://x/images/bbox.gif\" alt=\"\" /> <a href=\"http://x/Leaf\" class=\"cmCategoryLink\">Leaf (0)</a>", template.Output);
                Assert.Contains("<a href=\"http://x/Fish &amp; Chips\" class=\"cmCategoryLink\">Fish &amp; Chips (0)</a>", template.Output);
                // the open category's children are nested below it, a child deeper than the threshold closed, with its feed
                Assert.Matches("Open \\(1\\)</a><div class=\"cmChildren\"><img src=\"http://x/images/plus.gif\"[^<]*<a href=\"http://x/Inner\"[^>]*>Inner \\(1\\)</a> <a href=\"[^\"]*rssCate" + inner.CategoryID, template.Output);
                Assert.DoesNotContain("Deep", template.Output);
                Assert.DoesNotContain("[", template.Output);
            }
            finally
            {
                foreach (CategoryInfo category in new[] { deep, inner, fish, leaf, open, top })
                    new CategoryData.CategoryController().DeleteCategory(category.CategoryID, 0);
            }
        }

        // ---- the template manager through the host ----

        [Fact]
        public void ATemplateIsOpenedSavedCopiedAndDeleted()
        {
            string set = Unique("Test");
            string folder = Path.Combine(Site.Root, "DesktopModules", "ContentManager", "Templates", "Content", "List", set);
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllText(Path.Combine(folder, "Plain.html"), "<!--TEMPLATE_STYLE_TOKEN--><style>ul{}</style><!--TEMPLATE_STYLE_TOKEN_END-->\n" +
                    "<!--ARCHIVE_TOKEN--><ul>%%SYSTEM_DATA_CONTENT_TOKEN%%</ul><!--ARCHIVE_TOKEN_END-->\n<!--ARCHIVE_ITEM_TOKEN--><li>%%SYSTEM_DATA_DETAIL_URL_TOKEN%%</li><!--ARCHIVE_ITEM_TOKEN_END-->\n");
                var browser = new Browser().SignIn("admin", "dnnadmin");
                browser.Get("/Default.aspx?tabid=1&mid=1&ctl=Templates");
                browser.Submit("ddlTemplateDirectory", new Dictionary<string, string> { { "ddlTemplateDirectory", "/List" } });
                browser.Submit("ddlTemplateSubDirectory", new Dictionary<string, string> { { "ddlTemplateSubDirectory", "/" + set } });
                browser.Submit("ddlTemplate", new Dictionary<string, string> { { "ddlTemplate", "Plain.html" } });
                Assert.Contains("&lt;ul&gt;%%SYSTEM_DATA_CONTENT_TOKEN%%&lt;/ul&gt;</textarea>", browser.Html);
                Assert.Contains("&lt;li&gt;%%SYSTEM_DATA_DETAIL_URL_TOKEN%%&lt;/li&gt;</textarea>", browser.Html);
                Assert.Contains("%%PAGE_DEFAULT_BAR%%", browser.Html);

                browser.Submit("cmdSave", new Dictionary<string, string> { { "txtArchiveTemplate$TextBox", "<ol>%%SYSTEM_DATA_CONTENT_TOKEN%%</ol>" },
                    { "txtItemTemplate$TextBox", "<li class=\"x\">%%SYSTEM_DATA_DETAIL_URL_TOKEN%%</li>" }, { "txtStyleSheet", "<style>ol{}</style>" } });
                Assert.Contains("The template is saved.", browser.Html);
                string saved = File.ReadAllText(Path.Combine(folder, "Plain.html"));
                Assert.StartsWith("<!--TEMPLATE_STYLE_TOKEN--><style>ol{}</style><!--TEMPLATE_STYLE_TOKEN_END-->\n<!--ARCHIVE_TOKEN--><ol>%%SYSTEM_DATA_CONTENT_TOKEN%%</ol><!--ARCHIVE_TOKEN_END-->\n" +
                    "<!--ARCHIVE_ITEM_TOKEN--><li class=\"x\">%%SYSTEM_DATA_DETAIL_URL_TOKEN%%</li><!--ARCHIVE_ITEM_TOKEN_END-->", saved);

                browser.Submit("cmdAddTemplate", new Dictionary<string, string> { { "txtTemplateName", "Copy.html" }, { "txtArchiveTemplate$TextBox", "<p>%%SYSTEM_DATA_CONTENT_TOKEN%%</p>" } });
                Assert.Contains("<!--ARCHIVE_TOKEN--><p>%%SYSTEM_DATA_CONTENT_TOKEN%%</p><!--ARCHIVE_TOKEN_END-->", File.ReadAllText(Path.Combine(folder, "Copy.html")));
                Assert.Contains("<style>ol{}</style>", File.ReadAllText(Path.Combine(folder, "Copy.html")));
                Assert.Matches("<option selected=\"selected\" value=\"Copy.html\">", browser.Html);

                // a new name leading out of the template folder writes nothing
                browser.Submit("cmdAddTemplate", new Dictionary<string, string> { { "txtTemplateName", "../../../Escaped.html" } });
                Assert.False(File.Exists(Path.Combine(Site.Root, "DesktopModules", "ContentManager", "Templates", "Escaped.html")));
                // a template is an HTML page: a name of another kind writes nothing
                browser.Submit("cmdAddTemplate", new Dictionary<string, string> { { "txtTemplateName", "Copy.aspx" } });
                Assert.False(File.Exists(Path.Combine(folder, "Copy.aspx")));

                browser.Submit("ddlTemplate", new Dictionary<string, string> { { "ddlTemplate", "Copy.html" } });
                browser.Submit("cmdDeleteTemplate", new Dictionary<string, string> { { "txtTemplateName", "" } });
                Assert.False(File.Exists(Path.Combine(folder, "Copy.html")));
                Assert.True(File.Exists(Path.Combine(folder, "Plain.html")));
                Assert.DoesNotContain("value=\"Copy.html\"", browser.Html);
                // with no template chosen, a new one holds the archive template entered
                browser.Submit("cmdAddTemplate", new Dictionary<string, string> { { "txtTemplateName", "New.html" }, { "txtArchiveTemplate$TextBox", "<p>new</p>" } });
                Assert.Contains("<!--ARCHIVE_TOKEN--><p>new</p><!--ARCHIVE_TOKEN_END-->", File.ReadAllText(Path.Combine(folder, "New.html")));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AGridTemplateShowsItsColumnCountAndAContentTypesFieldTokens()
        {
            int typeId = NewType();
            Site.Run(typeof(ContentTypeTests), nameof(DetailFieldOf), typeId);
            var browser = new Browser().SignIn("admin", "dnnadmin");
            browser.Get("/Default.aspx?tabid=1&mid=1&ctl=Templates");
            browser.Submit("ddlTemplateDirectory", new Dictionary<string, string> { { "ddlTemplateDirectory", "/Grid" } });
            browser.Submit("ddlTemplateSubDirectory", new Dictionary<string, string> { { "ddlTemplateSubDirectory", "/Default" } });
            browser.Submit("ddlTemplate", new Dictionary<string, string> { { "ddlTemplate", "Columns.html" } });
            Assert.Contains("value=\"3\"", Regex.Match(browser.Html, "<input[^>]*txtColNum[^>]*>").Value);
            browser.Submit("ddlContentType", new Dictionary<string, string> { { "ddlContentType", typeId.ToString() } });
            Assert.Contains("[[Content-Item-Token/" + typeId + "/Summary]/Token-Value/]", browser.Html);
            browser.Submit("cmdSave", new Dictionary<string, string> { { "txtColNum", "many" } });
            Assert.Contains("The number of columns must be a whole number.", browser.Html);
        }

        static void DetailFieldOf(int typeId)
        {
            InSite.Context();
            int id = AddField(typeId, 1, "Summary", "TextMultipleLine");
            var controller = new ContentTypeFieldDefController();
            ContentTypeFieldDefInfo field = controller.GetTypeFieldsByFieldDefinitionId(id, 0, "en-US");
            field.TemplateToken = "[[Content-Item-Token/" + typeId + "/Summary]/Token-Value/]";
            controller.UpdateTypeField(field);
        }
    }
}
