/*
 * Exercises the main window's project commands: standard behaviors, saving, the recent-projects
 * list kept in ShowDirector/PartGen.cfg, closing, quitting, project properties, dock layouts and
 * the protection check at load. Tests reach the form through App and run toolbar entries with
 * app.Menu. They read the library tree through Root and Names, where the root node keyed
 * libraryName holds group nodes such as behaviors. LibFile writes real .lib files with
 * ParticleLibrary.Save, so opening them goes through the program's own loader. Tests that depend
 * on settings create a fresh settings folder and pass it to App.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTree;
using VSDSupport.Particles;
using Xunit;

namespace ParticleGenerator.Tests
{
    public class ProjectTests
    {
        static UltraTreeNode Root(App app)
        {
            return app.Get<UltraTree>("library_ultraTree").Nodes["libraryName"];
        }

        static string[] Names(UltraTreeNode group)
        {
            // Returns the children's texts in tree order.
            return Enumerable.Range(0, group.Nodes.Count).Select(i => group.Nodes[i].Text).ToArray();
        }

        static string[] Recent(App app)
        {
            PopupMenuTool menu = (PopupMenuTool)app.Get<UltraToolbarsManager>("ultraToolbarsManager1").Tools["recentProjects_MenuVoice"];
            // Each menu entry is given as key=caption, for example "recentFile_1=" followed by the
            // path.
            return menu.Tools.Select(t => t.Key + "=" + t.SharedProps.Caption).ToArray();
        }

        /// <summary>A .lib file with the given name, tiling and behaviors, written as the program writes it.</summary>
        static string LibFile(string path, string name, int tiling, params string[] behaviors)
        {
            ParticleLibrary lib = new ParticleLibrary();
            lib.Name = name;
            // The bitmap is 32 pixels wide per tile, so tiling 2 gives 64 × 32 and tiling 1 gives
            // 32 × 32.
            lib.ParticleBitmap = new System.Drawing.Bitmap(32 * tiling, 32);
            lib.TilingU = tiling;
            foreach (string b in behaviors)
                lib.CreateBehavior(b);
            lib.Save(path);
            return path;
        }

        [Fact]
        public void CreateStandardBehaviorsAddsRiseFallFadeUnderFreeNamesKeepingTheTreeExpanded()
        {
            using (App app = new App())
            {
                // Rise1 is taken, so the rise behavior gets the next free number, Rise2, while
                // Fall1 and Fade1 are free.
                MainForm.library.CreateBehavior("Rise1");
                app.Call("RefreshLibraryTree");
                // Both nodes are expanded before the call to check that rebuilding the tree keeps
                // them expanded.
                Root(app).Expanded = true;
                Root(app).Nodes["behaviors"].Expanded = true;
                app.Call("CreateStandardBehaviors");

                Assert.Equal(new[] { "Rise1", "Rise2", "Fall1", "Fade1" }, Names(Root(app).Nodes["behaviors"]));
                Assert.True(Root(app).Nodes["behaviors"].Expanded);
                Assert.True(MainForm.projectModified);
                BehaviorCue rise = (BehaviorCue)MainForm.library.get_Behavior("Rise2").Cues[0];
                // Rise2's movement modifier (slot 5) is in mode 2 with a positive float at byte 4,
                // the y offset in the layout that PreviewTests.Cue writes; Fall1 uses slot 3, and
                // Fade1 stores 100 as an integer at byte 4 of slot 8.
                Assert.Equal(2, rise.Modifiers[5].mode);
                Assert.True(rise.Modifiers[5].ReadFloat(4) > 0);
                Assert.Equal(1, ((BehaviorCue)MainForm.library.get_Behavior("Fall1").Cues[0]).Modifiers[3].mode);
                Assert.Equal(100, ((BehaviorCue)MainForm.library.get_Behavior("Fade1").Cues[0]).Modifiers[8].ReadInteger(4));
            }
        }

        [Fact]
        public void CreateStandardBehaviorsMenuDoesNothingBeforeTheLibraryIsSaved()
        {
            using (App app = new App())
            {
                // A new App has no library file name, so the menu entry adds no behavior and
                // leaves the project unmodified.
                app.Menu("createStandardBehaviors_PopupMenu");
                Assert.Equal(0, MainForm.library.BehaviorCount);
                Assert.False(MainForm.projectModified);
            }
        }

        [Fact]
        public void SaveWritesTheLibraryToItsFileAndClearsModified()
        {
            using (App app = new App())
            {
                MainForm.library.CreateSpray("fountain");
                MainForm.library.CreateBehavior("rise").Cues.Add(new BehaviorCue { Time = 40 });
                MainForm.projectModified = true;
                string path = app.File("saved.lib");
                // With the file name already set, save writes to that path.
                app.Set("currentLibraryFilename", path);
                app.Menu("saveProject_MenuVoice");

                Assert.False(MainForm.projectModified);
                // Once saved, the window title ends with " - " and the path.
                Assert.EndsWith(" - " + path, app.Form.Text);
                ParticleLibrary saved = new ParticleLibrary();
                // Loading into a fresh library checks that the spray, the behavior and its cue
                // time survived the round trip.
                saved.Load(path);
                Assert.Equal("fountain", saved.get_Spray(0).Name);
                Assert.Equal(40, ((BehaviorCue)saved.get_Behavior("rise").Cues[0]).Time);
            }
        }

        [Fact]
        public void RecentProjectsListFromPartGenCfgOpensItsEntries()
        {
            string dir = App.NewSettingsFolder();
            string a = LibFile(Path.Combine(dir, "a.lib"), "LibA", 2);
            string b = LibFile(Path.Combine(dir, "b.lib"), "LibB", 1, "spin", "drop");
            // The file holds the count 3 and then one path per line; gone.lib is never created.
            File.WriteAllLines(Path.Combine(dir, "ShowDirector", "PartGen.cfg"), new[] { "3", a, Path.Combine(dir, "gone.lib"), b });
            using (App app = new App(dir))
            {
                // The file that no longer exists is left out of the menu.
                Assert.Equal(new[] { "recentFile_1=" + a, "recentFile_2=" + b }, Recent(app));
                app.Menu("recentFile_1");
                // Between the two openings, tiles are cut from LibA, whose 64-pixel bitmap at
                // tiling 2 yields two.
                app.Call("RecomputeBitmaps");
                app.Menu("recentFile_2");

                Assert.Equal("LibB", Root(app).Text);
                Assert.Equal(new[] { "spin", "drop" }, Names(Root(app).Nodes["behaviors"]));
                Assert.Equal(b, app.Get<string>("currentLibraryFilename"));
                Assert.EndsWith(" - " + b, app.Form.Text);
                // The tiles the grids show are cut from the opened library's bitmap, not the previous one's.
                app.Call("RecomputeBitmaps");
                // LibB's 32 × 32 bitmap at tiling 1 yields exactly one tile.
                Assert.Single(MainForm.particleBitmaps);
            }
        }

        [Fact]
        public void RecentProjectsListKeepsOnePathPerFileAndRebuildsTheMenuFromDisk()
        {
            using (App app = new App())
            {
                string a = LibFile(app.File("a.lib"), "A", 1);
                string b = LibFile(app.File("b.lib"), "B", 1);
                app.Call("AddToRecentProjectsList", a);
                app.Call("AddToRecentProjectsList", b);
                // The upper-cased path names the same file, so it adds no second entry.
                app.Call("AddToRecentProjectsList", a.ToUpper());
                app.Call("SaveRecentProjectsList");
                // Saving and then loading rebuilds the menu from the file; after b is deleted,
                // loading again drops it from the menu.
                app.Call("LoadRecentProjectsList");
                File.Delete(b);
                app.Call("LoadRecentProjectsList");

                Assert.Equal(new[] { "recentFile_1=" + a }, Recent(app));
                // The file still holds the count and lists a and then b in their first spelling,
                // because loading does not rewrite it.
                Assert.Equal(new[] { "2", a, b }, File.ReadAllLines(app.File(Path.Combine("ShowDirector", "PartGen.cfg"))));
            }
        }

        [Fact]
        public void CloseProjectOfAnUnmodifiedLibraryStartsAnEmptyNoname()
        {
            using (App app = new App())
            {
                string path = LibFile(app.File("a.lib"), "LibA", 1, "spin");
                // The library loaded from disk and named by its file is unmodified, so closing
                // asks nothing.
                MainForm.library.Load(path);
                app.Set("currentLibraryFilename", path);
                app.Call("RefreshLibraryTree");
                // A set entry is added so the test can check that closing clears the sets list
                // too.
                app.Get<ListView>("sets_listView").Items.Add("set 1");
                app.Menu("closeProject_MenuVoice");

                Assert.Equal("(noname)", Root(app).Text);
                Assert.Equal(0, Root(app).Nodes["behaviors"].Nodes.Count);
                Assert.Equal("", app.Get<string>("currentLibraryFilename"));
                Assert.EndsWith(" - Noname", app.Form.Text);
                Assert.Empty(app.Get<ListView>("sets_listView").Items);
            }
        }

        [Fact]
        public void QuitClosesTheWindowOfAnUnmodifiedProject()
        {
            using (App app = new App())
            {
                // With no changes, quit disposes the form without a prompt.
                app.Menu("quit_MenuVoice");
                Assert.True(app.Form.IsDisposed);
            }
        }

        [Fact]
        public void ProjectPropertiesRenameAndDescribeASavedLibraryOnly()
        {
            using (App app = new App())
            {
                // Without a saved library the entry opens no dialog.
                app.Menu("projectProperties_MenuVoice");
                Assert.Equal("(noname)", Root(app).Text);
                // Once a file name exists the dialog opens; the queued answer records the name it
                // first showed, fills in new values and applies them.
                app.Set("currentLibraryFilename", app.File("a.lib"));
                string shown = null;
                app.Answer(f =>
                {
                    shown = ((NewProjectForm)f).name_ultraTextEditor.Text;
                    ((NewProjectForm)f).name_ultraTextEditor.Text = "Renamed";
                    ((NewProjectForm)f).description_ultraTextEditor.Text = "about";
                    App.Click(f, "Apply");
                });
                app.Menu("projectProperties_MenuVoice");
                Assert.Equal("(noname)", shown);
                Assert.Equal("Renamed", Root(app).Text);
                Assert.Equal("about", MainForm.library.Description);
                Assert.True(MainForm.projectModified);
            }
        }

        [Fact]
        public void LayoutSavedAsDefaultIsReadAgainAtStart()
        {
            string dir = App.NewSettingsFolder();
            using (App app = new App(dir))
            {
                // Toggles the sets pane closed and saves the layout as the default in dir; the
                // second App on the same folder must start with sets closed, library open and the
                // sets toggle unchecked.
                app.Menu("setsPanel_MenuVoice");
                app.Menu("saveLayoutAsDefault_MenuVoice");
            }
            using (App app = new App(dir))
            {
                Assert.True(app.Get<UltraDockManager>("ultraDockManager1").ControlPanes["sets"].Closed);
                Assert.False(app.Get<UltraDockManager>("ultraDockManager1").ControlPanes["library"].Closed);
                Assert.False(((StateButtonTool)app.Get<UltraToolbarsManager>("ultraToolbarsManager1").Tools["setsPanel_MenuVoice"]).Checked);
            }
        }

        [Fact]
        public void LayoutFileRestoresPanesAndAMissingOrShortFileChangesNothing()
        {
            using (App app = new App())
            {
                UltraDockManager dock = app.Get<UltraDockManager>("ultraDockManager1");
                string path = app.File("my.layout");
                dock.ControlPanes["preview"].Close();
                app.Call("SaveLayoutToFile", path);
                dock.ControlPanes["preview"].Show();
                // The 8-byte file is too short to be a layout; neither it nor the missing file may
                // change the panes.
                File.WriteAllBytes(app.File("short.layout"), new byte[] { 1, 0, 0, 0, 0, 0, 0, 0 });
                app.Call("OpenLayoutFromFile", app.File("none.layout"));
                app.Call("OpenLayoutFromFile", app.File("short.layout"));
                Assert.False(dock.ControlPanes["preview"].Closed);
                Assert.False(dock.ControlPanes["library"].Closed);

                // Opening the saved layout closes preview again and leaves properties open.
                app.Call("OpenLayoutFromFile", path);
                Assert.True(dock.ControlPanes["preview"].Closed);
                Assert.False(dock.ControlPanes["properties"].Closed);
            }
        }

        [Fact]
        public void ProtectionKeyRefusedAtLoadClosesTheForm()
        {
            using (App app = new App())
            {
                app.Set("useProtection", true);
                // With protection on, the load handler must close the form.
                app.Call("MainForm_Load", app.Form, System.EventArgs.Empty);
                // IsDisposed is captured first; protection is then switched off and the sentinel
                // timer stopped before the assertion, so they are reset even when the assertion
                // fails.
                bool closed = app.Form.IsDisposed;
                app.Set("useProtection", false);
                app.Get<Timer>("sentinel_timer").Enabled = false;
                Assert.True(closed);
            }
        }

        [Fact]
        public void WithoutProtectionTheFormStaysOpenAndTheTimerRuns()
        {
            using (App app = new App())
            {
                app.Call("MainForm_Load", app.Form, System.EventArgs.Empty);
                // One sentinel tick without protection must leave the form open and visible and
                // the timer enabled.
                app.Call("sentinel_timer_Tick", app.Form, System.EventArgs.Empty);
                Assert.False(app.Form.IsDisposed);
                Assert.True(app.Form.Visible);
                Assert.True(app.Get<Timer>("sentinel_timer").Enabled);
            }
        }
    }
}
