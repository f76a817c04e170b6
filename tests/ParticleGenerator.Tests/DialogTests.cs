/*
 * The tests run MainForm's New, Open, Close and Quit menu jobs. App.Answer supplies the replies to
 * the modal dialogs those jobs open, one reply per dialog in the order the dialogs appear. Each
 * test then checks the library tree, the window title, the file written, the recent-projects
 * config and the modified flag. MainForm.library and MainForm.projectModified are static, so the
 * tests set and read them directly rather than through the form. Each test starts its own App with
 * a fresh APPDATA folder, and Dispose clears the modified flag before closing the form.
 */
using System.IO;
using System.Linq;
using Infragistics.Win.UltraWinTree;
using VSDSupport.Particles;
using Xunit;

namespace ParticleGenerator.Tests
{
    /// <summary>The jobs whose answers come only from their dialogs, answered as a user would.</summary>
    public class DialogTests
    {
        [Fact]
        public void NewProjectAsksNameAndBehaviorsThenSavesAs()
        {
            using (App app = new App())
            {
                // A spray in the open library shows afterwards whether the new project replaced
                // it, because the tree's sprays category must end up empty.
                MainForm.library.CreateSpray("old");
                string path = app.File("new.lib");
                // The first reply fills the name and description and clicks Create. The third
                // reply answers the behaviors question; as the second test shows, a No there adds
                // no behaviors, so this Yes is what gives the three behaviors checked below. The
                // last reply types the path into the Save As dialog.
                app.Answer(
                    f => { ((NewProjectForm)f).name_ultraTextEditor.Text = "Fireworks"; ((NewProjectForm)f).description_ultraTextEditor.Text = "night show"; App.Click(f, "Create"); },
                    f => App.Click(f, "Yes"),
                    f => App.Click(f, "Yes"),
                    f => App.FileName(f, path));
                // Menu clicks the entry and then pumps events; the replies are given by App's
                // timer while the menu's handler is still running its dialogs.
                app.Menu("newProject_MenuVoice");

                UltraTreeNode root = app.Get<UltraTree>("library_ultraTree").Nodes["libraryName"];
                Assert.Equal("Fireworks", root.Text);
                Assert.Equal(0, root.Nodes["sprays"].Nodes.Count);
                // A title ending in " - " plus the path shows that Save As took the typed file
                // name.
                Assert.EndsWith(" - " + path, app.Form.Text);
                // The file is read back through a separate ParticleLibrary, so these checks see
                // what was written to disk, not the form's copy.
                ParticleLibrary saved = new ParticleLibrary();
                saved.Load(path);
                Assert.Equal("night show", saved.Description);
                Assert.Equal(32, saved.ParticleBitmap.Width);
                Assert.Equal(new[] { "Rise1", "Fall1", "Fade1" }, saved.Behaviors.Select(b => b.Name));
                // Saving the new project leaves it unmodified.
                Assert.False(MainForm.projectModified);
            }
        }

        [Fact]
        public void NewProjectCancelledAtTheNameKeepsTheLibraryAndAtTheBehaviorsQuestionAddsNone()
        {
            using (App app = new App())
            {
                // Cancel at the name keeps the open library.
                MainForm.library.CreateSpray("old");
                app.Answer(f => App.Click(f, "Cancel"));
                app.Menu("newProject_MenuVoice");
                // The spray count is still 1, so the library was neither cleared nor replaced.
                Assert.Equal(1, MainForm.library.SprayCount);

                // This run answers No to the behaviors question and Cancel at Save As, so the
                // project is created but never written.
                app.Answer(
                    f => { ((NewProjectForm)f).name_ultraTextEditor.Text = "Plain"; App.Click(f, "Create"); },
                    f => App.Click(f, "Yes"),
                    f => App.Click(f, "No"),
                    f => App.Click(f, "Cancel"));
                app.Menu("newProject_MenuVoice");

                Assert.Equal("Plain", MainForm.library.Name);
                Assert.Equal("Plain", app.Get<UltraTree>("library_ultraTree").Nodes["libraryName"].Text);
                Assert.Equal(0, MainForm.library.BehaviorCount);
                // Cancelling Save As leaves the current file name empty, even though the library
                // and the tree root already carry the new name.
                Assert.Equal("", app.Get<string>("currentLibraryFilename"));
            }
        }

        [Fact]
        public void OpenProjectLoadsTheChosenFileAndAddsItToRecentProjects()
        {
            using (App app = new App())
            {
                string path = app.File("b.lib");
                ParticleLibrary lib = new ParticleLibrary();
                lib.Name = "LibB";
                lib.CreateSpray("jet");
                // The library file is written directly with ParticleLibrary and then opened only
                // through the Open dialog.
                lib.Save(path);

                app.Answer(f => App.FileName(f, path));
                app.Menu("openProject_MenuVoice");

                UltraTreeNode root = app.Get<UltraTree>("library_ultraTree").Nodes["libraryName"];
                Assert.Equal("LibB", root.Text);
                Assert.Equal("jet", root.Nodes["sprays"].Nodes[0].Text);
                // PartGen.cfg holds the number of recent files on its first line, followed by one
                // path per line; one opened file gives "1" and its path.
                Assert.Equal(new[] { "1", path }, File.ReadAllLines(app.File("ShowDirector/PartGen.cfg")));
                Assert.Equal(path, app.Get<Infragistics.Win.UltraWinToolbars.UltraToolbarsManager>("ultraToolbarsManager1").Tools["recentFile_1"].SharedProps.Caption);
            }
        }

        [Fact]
        public void CloseProjectAsksToSaveAModifiedProject()
        {
            using (App app = new App())
            {
                string path = app.File("a.lib");
                MainForm.library.CreateSpray("s");
                // Setting the flag by hand makes Close ask whether to save, even though nothing
                // was edited through the form.
                MainForm.projectModified = true;

                // A Yes whose Save As is cancelled keeps the never saved project.
                app.Answer(f => App.Click(f, "Yes"), f => App.Click(f, "Cancel"));
                app.Menu("closeProject_MenuVoice");
                // The project stays open with its spray and is still marked modified.
                Assert.Equal(1, MainForm.library.SprayCount);
                Assert.True(MainForm.projectModified);

                // With a current file name, Yes would save without asking for a path, so here only
                // the question itself is answered, and Cancel keeps the project.
                app.Set("currentLibraryFilename", path);
                app.Answer(f => App.Click(f, "Cancel"));
                app.Menu("closeProject_MenuVoice");
                Assert.Equal(1, MainForm.library.SprayCount);

                // No discards the project without saving: the library is emptied and no file
                // appears at the path.
                app.Answer(f => App.Click(f, "No"));
                app.Menu("closeProject_MenuVoice");
                Assert.Equal(0, MainForm.library.SprayCount);
                Assert.False(File.Exists(path));

                app.Set("currentLibraryFilename", path);
                // The library was emptied by the close above, so "t" becomes spray 0 and is the
                // one expected in the saved file.
                MainForm.library.CreateSpray("t");
                MainForm.projectModified = true;
                // A single reply suffices because Quit saves to the current file name without a
                // Save As dialog, then closes and disposes the form.
                app.Answer(f => App.Click(f, "Yes"));
                app.Menu("quit_MenuVoice");
                Assert.True(app.Form.IsDisposed);
                ParticleLibrary saved = new ParticleLibrary();
                saved.Load(path);
                Assert.Equal("t", saved.get_Spray(0).Name);
            }
        }
    }
}
