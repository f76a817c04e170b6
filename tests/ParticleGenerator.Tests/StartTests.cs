/*
 * Opens the main window and checks how it starts: the five top menus, the five docked panes left
 * open, the library tree's root and group nodes, and the text and image of the toolbar buttons.
 */
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinTree;
using Xunit;

namespace ParticleGenerator.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsMenusPanesAndAnEmptyLibrary()
        {
            using (App app = new App())
            {
                // The menu strip is the first child of the top toolbar dock area.
                MenuStrip menu = (MenuStrip)app.Get<Control>("_MainForm_Toolbars_Dock_Area_Top").Controls[0];
                Assert.Equal(new[] { "File", "Edit", "Window", "Tools", "Layout" }, menu.Items.Cast<ToolStripItem>().Select(i => i.Text));
                UltraDockManager dock = app.Get<UltraDockManager>("ultraDockManager1");
                foreach (string key in new[] { "library", "preview", "sets", "properties", "testingParameters" })
                    Assert.False(dock.ControlPanes[key].Closed);
                UltraTree tree = app.Get<UltraTree>("library_ultraTree");
                Assert.Equal("(noname)", tree.Nodes["libraryName"].Text);
                // An empty library still shows its five group nodes under the root.
                Assert.Equal(5, tree.Nodes["libraryName"].Nodes.Count);
                Assert.NotNull(app.Get<Infragistics.Win.Misc.UltraButton>("play_ultraButton").Appearance.Image);
                Assert.Equal("New", app.Get<Control>("new_ultraButton").Text);
            }
        }
    }
}
