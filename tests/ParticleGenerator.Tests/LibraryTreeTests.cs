/*
 * The tests drive the library tree through its context menu items, the Tools menu entries, the
 * Delete and F2 keys and double-click, and the Window menu's panes. Each action is followed by a
 * comparison of the tree texts with the static MainForm.library. Key presses and double-clicks are
 * raised through UltraTree's protected On methods by reflection, so the form's own handlers run.
 * Fill builds a known library and refreshes the tree. It also sets currentLibraryFilename,
 * because, as these tests show, add-new, delete, rename and 3DS import act only while that name is
 * set. A 3DS file is built byte by byte with Chunk and Words.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTree;
using VSDComponents;
using VSDSupport;
using VSDSupport.Particles;
using Xunit;

namespace ParticleGenerator.Tests
{
    public class LibraryTreeTests
    {
        static ParticleLibrary Lib { get { return MainForm.library; } }

        /// <summary>Sprays A (two sets), B, C, behavior Rise, particle P of A, in a saved library.</summary>
        static void Fill(App app)
        {
            // Spray A gets two sets added directly to its NodeList; the duplicate, export and
            // preview tests check them by name.
            Lib.CreateSpray("A").NodeList.Nodes.AddRange(new[] { new SprayDataNode { Name = "set0" }, new SprayDataNode { Name = "set1" } });
            Lib.CreateSpray("B");
            Lib.CreateSpray("C");
            Lib.CreateBehavior("Rise");
            // Pointing particle P at spray A is what the property grid's Spray entry is checked
            // against at the end of the double-click test.
            Lib.CreateParticle("P").SprayName = "A";
            // A non-empty file name counts as a saved library for the jobs under test; the file
            // itself is never written here.
            app.Set("currentLibraryFilename", app.File("t.lib"));
            // Changes made straight to the library do not reach the tree, so the tree is rebuilt
            // from the library before any node is selected.
            app.Call("RefreshLibraryTree");
        }

        static UltraTree Tree(App app)
        {
            return app.Get<UltraTree>("library_ultraTree");
        }

        static string[] Texts(App app, string category)
        {
            // Texts reads the node texts, in tree order, under the category with that key below
            // the root node "libraryName".
            TreeNodesCollection nodes = Tree(app).Nodes["libraryName"].Nodes[category].Nodes;
            return Enumerable.Range(0, nodes.Count).Select(i => nodes[i].Text).ToArray();
        }

        static string Shown(App app, int editor)
        {
            // The editor number picks objectName1 or objectName2; which one shows the selected
            // name depends on the object's kind, as the tests below expect.
            return app.Get<Control>("objectName" + editor + "_ultraTextEditor").Text;
        }

        /// <summary>Selects a category node by key, or an object node under it by text.</summary>
        static void Select(App app, string category, string text = null)
        {
            // Nodes[0] is the root. A category is matched by the Key of the UltraTreeNode kept in
            // its TreeNode's Tag, and an object node is matched by its visible text.
            TreeNode cat = ((TreeView)Tree(app)).Nodes[0].Nodes.Cast<TreeNode>().First(n => ((UltraTreeNode)n.Tag).Key == category);
            Tree(app).SelectedNode = text == null ? cat : cat.Nodes.Cast<TreeNode>().First(n => n.Text == text);
        }

        static void Raise(App app, string method, EventArgs e)
        {
            // OnKeyDown and OnDoubleClick are protected, so reflection calls them to raise the
            // events the form handles. DoEvents then lets any dialog or redraw that was queued
            // run.
            typeof(UltraTree).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Tree(app), new object[] { e });
            Application.DoEvents();
        }

        static void Key(App app, Keys key)
        {
            Raise(app, "OnKeyDown", new KeyEventArgs(key));
        }

        static void DoubleClick(App app)
        {
            Raise(app, "OnDoubleClick", EventArgs.Empty);
        }

        static void Click(App app, string menuItem)
        {
            // The context menu items are MenuItem fields of the form; PerformClick runs their
            // Click handlers without opening the menu.
            app.Get<MenuItem>(menuItem).PerformClick();
        }

        [Fact]
        public void AddNewFromContextAndToolsMenusNamesObjectsNonameN()
        {
            using (App app = new App())
            {
                Fill(app);
                Select(app, "sprays");
                // Two adds on the sprays category give noname1 and then noname2, each taking the
                // lowest number not already used.
                Click(app, "addNew_menuItem");
                Click(app, "addNew_menuItem");
                Select(app, "meshes");
                // The Tools menu entry adds a mesh with the same naming; the meshes category is
                // selected first.
                app.Menu("addNewMesh_MenuVoice");
                Assert.Equal(new[] { "A", "B", "C", "noname1", "noname2" }, Texts(app, "sprays"));
                Assert.Equal(new[] { "noname1" }, Texts(app, "meshes"));
                Assert.True(MainForm.projectModified);
            }
        }

        [Fact]
        public void AddNewTakesTheLowestFreeNumberOnlyOnACategoryOfASavedLibrary()
        {
            using (App app = new App())
            {
                Lib.CreateParticle("noname2");
                app.Call("RefreshLibraryTree");
                Select(app, "particles");
                Click(app, "addNew_menuItem");
                // Without a file name, add-new does nothing, so only the existing noname2 remains.
                Assert.Equal(1, Lib.ParticleCount);
                app.Set("currentLibraryFilename", app.File("t.lib"));
                // The particles category is still selected, so this add gives noname1, the lowest
                // free number, since 2 is taken.
                Click(app, "addNew_menuItem");
                Select(app, "particles");
                // With 1 and 2 both taken, this add gives noname3.
                Click(app, "addNew_menuItem");
                Select(app, "particles", "noname1");
                // An object node, not a category, is selected here, so nothing is added; the three
                // names below prove it.
                Click(app, "addNew_menuItem");
                Assert.Equal(new[] { "noname2", "noname1", "noname3" }, Texts(app, "particles"));
            }
        }

        [Fact]
        public void DeleteKeyAndMenuAfterYesRemoveTheObjectAndKeepTheTreeInStep()
        {
            using (App app = new App())
            {
                Fill(app);
                Select(app, "sprays", "A");
                app.Answer(f => App.Click(f, "Yes"));
                // Delete asks a question first; the queued Yes lets the spray go.
                Key(app, Keys.Delete);
                Assert.Equal(new[] { "B", "C" }, Lib.Sprays.Select(s => s.Name));
                Select(app, "sprays", "B");
                // Double-clicking B after the deletion must show B, which shows that the remaining
                // tree nodes still map to the right objects.
                DoubleClick(app);
                Assert.Equal("B", Shown(app, 1));
                Select(app, "sprays", "C");
                app.Answer(f => App.Click(f, "Yes"));
                // The context menu's delete follows the same question-then-delete path as the key.
                Click(app, "delete_menuItem");
                Assert.Equal(new[] { "B" }, Texts(app, "sprays"));
                Assert.Equal(new[] { "B" }, Lib.Sprays.Select(s => s.Name));
            }
        }

        [Fact]
        public void DeleteAsksNothingAndKeepsAllOnACategoryOrWithoutASavedLibrary()
        {
            using (App app = new App())
            {
                Fill(app);
                Select(app, "sprays");
                Click(app, "delete_menuItem");
                // No reply is queued in this test, so any of these actions opening a dialog would
                // leave it unanswered; the point is that none asks anything.
                app.Menu("deleteSpray_MenuVoice");
                Key(app, Keys.Delete);
                // An empty file name counts as no saved library, so even with an object selected,
                // neither delete path removes it.
                app.Set("currentLibraryFilename", "");
                Select(app, "sprays", "A");
                Click(app, "delete_menuItem");
                Key(app, Keys.Delete);
                Assert.Equal(3, Lib.SprayCount);
                Assert.Equal(new[] { "A", "B", "C" }, Texts(app, "sprays"));
            }
        }

        [Fact]
        public void DuplicateAddsADeepCopyUnderAFreeName()
        {
            using (App app = new App())
            {
                Fill(app);
                Select(app, "sprays", "A");
                // A duplicate takes the original name followed by the lowest number that makes it
                // free: A becomes A1.
                Click(app, "duplicate_menuItem");
                Select(app, "behaviors", "Rise");
                app.Menu("duplicateBehavior_MenuVoice");
                Select(app, "behaviors");
                // Duplicating with only a category selected adds nothing, as the behaviors list
                // below shows.
                Click(app, "duplicate_menuItem");
                Assert.Equal(new[] { "A", "B", "C", "A1" }, Texts(app, "sprays"));
                Assert.Equal(new[] { "Rise", "Rise1" }, Texts(app, "behaviors"));
                // Renaming a set of the copy must leave the original's set unchanged, so the copy
                // has its own set objects.
                Lib.get_Spray("A1").NodeList.Nodes[1].Name = "changed";
                Assert.Equal("set1", Lib.get_Spray("A").NodeList.Nodes[1].Name);
            }
        }

        /// <summary>F2 on the selected node, then the label typed and Enter, if the edit began.</summary>
        static bool Rename(App app, string label)
        {
            // F2 starts label editing only where renaming is allowed; IsEditing tells whether it
            // began.
            Key(app, Keys.F2);
            if (!Tree(app).SelectedNode.IsEditing)
                return false;
            // While a label is edited, the tree's only TextBox child is the edit box.
            // EndEdit(false) commits the text rather than cancelling it.
            Tree(app).Controls.OfType<TextBox>().Single().Text = label;
            Tree(app).SelectedNode.EndEdit(false);
            return true;
        }

        [Fact]
        public void RenameInTheTreeRenamesTheObjectAndTheShownSelection()
        {
            using (App app = new App())
            {
                Fill(app);
                Select(app, "sprays", "B");
                // Double-clicking first makes B the shown selection, so the test can check that
                // the editor follows the rename.
                DoubleClick(app);
                Assert.True(Rename(app, "Jet"));
                Assert.Equal(new[] { "A", "Jet", "C" }, Lib.Sprays.Select(s => s.Name));
                Assert.Equal("Jet", Shown(app, 1));
            }
        }

        [Fact]
        public void RenameIsRefusedOnACategoryAndWithoutASavedLibrary()
        {
            using (App app = new App())
            {
                Fill(app);
                Select(app, "sprays");
                Assert.False(Rename(app, "Mine"));
                app.Set("currentLibraryFilename", "");
                Select(app, "sprays", "A");
                // With no saved library, the object node is refused too, and the spray keeps its
                // name.
                Assert.False(Rename(app, "Mine"));
                Assert.Equal("A", Lib.get_Spray(0).Name);
            }
        }

        [Fact]
        public void ExportedItemImportsBackIntoAnotherLibrary()
        {
            using (App app = new App())
            {
                Fill(app);
                string pgi = app.File("a.pgi");
                Select(app, "sprays", "A");
                app.Answer(f => App.FileName(f, pgi));
                Click(app, "exportItem_menuItem");
                // Clearing the flag lets Close empty the library without asking to save, so the
                // import lands in a fresh library.
                MainForm.projectModified = false;
                app.Menu("closeProject_MenuVoice");
                app.Answer(f => App.FileName(f, pgi));
                Click(app, "importItem_menuItem");
                Assert.Equal(new[] { "A" }, Texts(app, "sprays"));
                // The imported spray brings back both sets, so export writes the spray together
                // with its sets.
                Assert.Equal(new[] { "set0", "set1" }, Lib.get_Spray(0).NodeList.Nodes.Select(n => n.Name));
            }
        }

        [Fact]
        public void ExportWithoutASelectedNodeOrOnTheRootWritesNothing()
        {
            using (App app = new App())
            {
                Fill(app);
                // Nothing is selected after Fill, so the first export has nothing to write.
                Assert.Null(Tree(app).SelectedNode);
                Click(app, "exportItem_menuItem");
                Tree(app).SelectedNode = ((TreeView)Tree(app)).Nodes[0];
                // A file name reply is queued in case a dialog opens for the root. Either way, no
                // .pgi file may appear in the folder.
                app.Answer(f => App.FileName(f, app.File("root.pgi")));
                Click(app, "exportItem_menuItem");
                Assert.Empty(Directory.GetFiles(app.Dir, "*.pgi"));
            }
        }

        /// <summary>
        /// Chunk builds a 3DS chunk: a 2-byte id, then a 4-byte length counting the 6-byte header
        /// plus the body, then the body. Both numbers are in machine byte order through
        /// BitConverter. For example, Chunk(0x4120, Words(1,0,1,2,0)) has a 10-byte body and a
        /// length of 16.
        /// </summary>
        static byte[] Chunk(ushort id, params byte[][] parts)
        {
            byte[] body = parts.SelectMany(p => p).ToArray();
            return BitConverter.GetBytes(id).Concat(BitConverter.GetBytes(6 + body.Length)).Concat(body).ToArray();
        }

        static byte[] Words(params ushort[] words)
        {
            // Words writes each ushort as two bytes, in the same byte order as Chunk.
            return words.SelectMany(BitConverter.GetBytes).ToArray();
        }

        [Fact]
        public void Import3DSAddsAMeshPerObjectUnderAFreeName()
        {
            using (App app = new App())
            {
                Fill(app);
                float[] xyz = { 0, 0, 0, 1, 0, 0, 0, 1, 0.5f };
                // A triangle mesh chunk holds a vertex list (count 3, then nine floats for x, y
                // and z) and a face list (count 1, three vertex indices and a final flags word).
                byte[] mesh = Chunk(0x4100, Chunk(0x4110, Words(3), xyz.SelectMany(BitConverter.GetBytes).ToArray()), Chunk(0x4120, Words(1, 0, 1, 2, 0)));
                string path = app.File("tri.3ds");
                // The main chunk wraps the editor chunk, which wraps the object chunk; the object
                // chunk's name, ended by a zero byte, comes before the mesh.
                File.WriteAllBytes(path, Chunk(0x4D4D, Chunk(0x3D3D, Chunk(0x4000, new byte[] { 84, 114, 105, 0 }, mesh))));
                // Each import opens one file dialog, so two replies are queued for the two menus.
                app.Answer(f => App.FileName(f, path), f => App.FileName(f, path));
                Click(app, "import3DS_menuItem");
                app.Menu("import3DS_MenuVoice");
                // The second import of the same object is given the next free name rather than
                // replacing the first mesh.
                Assert.Equal(new[] { "Tri", "Tri1" }, Texts(app, "meshes"));
                PolygonContainer tri = Lib.get_PolygonContainer("Tri1");
                Assert.Equal(0.5f, tri.Vertices.Last().Z);
                Assert.Equal(new[] { 0, 1, 2 }, tri.GetPolygon(0).VertexIDs);
            }
        }

        [Fact]
        public void Import3DSMenusDoNothingWithoutASavedLibrary()
        {
            using (App app = new App())
            {
                Click(app, "import3DS_menuItem");
                app.Menu("import3DS_MenuVoice");
                // No reply is queued and no file name is set; neither import menu adds a mesh.
                Assert.Empty(Texts(app, "meshes"));
            }
        }

        [Fact]
        public void DoubleClickShowsSetsNameGridAndPreview()
        {
            using (App app = new App())
            {
                Fill(app);
                Select(app, "sprays", "A");
                DoubleClick(app);
                ListView sets = app.Get<ListView>("sets_listView");
                // Every set of the double-clicked spray is listed and checked.
                Assert.Equal(new[] { "set0", "set1" }, sets.Items.Cast<ListViewItem>().Where(i => i.Checked).Select(i => i.Text));
                Assert.Equal("A", Shown(app, 2));
                // Calling the timer handler directly draws one preview frame without waiting for
                // the timer.
                app.Call("preview_timer_Tick", null, EventArgs.Empty);
                Bitmap shown = (Bitmap)app.Get<PictureBox>("preview_pictureBox").Image;
                // A non-black pixel in the row 20 below the centre shows that the preview drew
                // into the frame it placed on the PictureBox.
                Assert.Contains(Enumerable.Range(0, shown.Width), x => shown.GetPixel(x, shown.Height / 2 + 20).R > 0);
                Select(app, "particles", "P");
                DoubleClick(app);
                // A particle has no sets, so the list is cleared.
                Assert.Empty(sets.Items);
                Assert.Equal("P", Shown(app, 1));
                VSDPropertyGrid grid = app.Get<VSDPropertyGrid>("properties_vsdPropertyGrid");
                Assert.Equal(1, ((VSDPropertyGridItemEnum)grid.GetCategory("Particle Settings").GetItem("Spray")).SelectedIndex);
            }
        }

        [Fact]
        public void WindowMenuHidesAndShowsEachPaneAndItsCloseButtonUnchecksIt()
        {
            using (App app = new App())
            {
                UltraToolbarsManager menu = app.Get<UltraToolbarsManager>("ultraToolbarsManager1");
                // Each pane name serves as the key both for its Window menu entry (with
                // "Panel_MenuVoice" appended) and for its dock pane.
                foreach (string key in new[] { "library", "preview", "sets", "properties", "testingParameters" })
                {
                    StateButtonTool entry = (StateButtonTool)menu.Tools[key + "Panel_MenuVoice"];
                    DockableControlPane pane = app.Get<UltraDockManager>("ultraDockManager1").ControlPanes[key];
                    // The first click hides the open pane and unchecks its entry.
                    app.Menu(key + "Panel_MenuVoice");
                    Assert.True(pane.Closed);
                    Assert.False(entry.Checked);
                    // The second click reopens the pane so that its own close button can be
                    // pressed next.
                    app.Menu(key + "Panel_MenuVoice");
                    ((DockableWindow)pane.Control.Parent).CloseButton.PerformClick();
                    // Closing through the pane's button must uncheck the menu entry as well.
                    Assert.True(pane.Closed);
                    Assert.False(entry.Checked);
                    // The third click reopens the pane and checks the entry again, leaving every
                    // pane as it started for the next pass of the loop.
                    app.Menu(key + "Panel_MenuVoice");
                    Assert.False(pane.Closed);
                    Assert.True(entry.Checked);
                }
            }
        }
    }
}
