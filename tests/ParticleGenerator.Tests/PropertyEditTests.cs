/*
 * Drives the particle editor's main window through its own controls to check that set management,
 * property-grid edits and undo and redo reach the library. Each test builds an App with NewApp,
 * opens a library item with Pick, then acts through helpers that select list items, click buttons,
 * set grid editors or send timeline clicks. Every helper pumps the message queue after acting, so
 * the window's handlers have run before the asserts read anything. Results are read back from the
 * static MainForm.library, the same object the handlers write to. Grid rows are found by caption,
 * optionally below a group header, and a missing row comes back as null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using VSDComponents;
using VSDSupport.Particles;
using Xunit;

namespace ParticleGenerator.Tests
{
    public class PropertyEditTests
    {
        /// <summary>
        /// Flags for the protected and private members reached by reflection: the tree node's inner
        /// field and the controls' On... event methods.
        /// </summary>
        const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// The library the window edits; tests seed it and read it directly, so whatever they put
        /// here is what the handlers see.
        /// </summary>
        static ParticleLibrary Lib { get { return MainForm.library; } }

        // A saved library with a particle bitmap and sprays A, B of one set each.
        static App NewApp()
        {
            App app = new App();
            Lib.ParticleBitmap = new Bitmap(32, 32);
            // A non-empty filename makes the library count as saved; the last test shows that undo
            // does nothing while it is empty.
            app.Set("currentLibraryFilename", app.File("a.lib"));
            foreach (string name in new[] { "A", "B" })
                Lib.CreateSpray(name).NodeList.Nodes.Add(new SprayDataNode { Name = name.ToLower() });
            return app;
        }

        static void Pick(App app, string group, int index)
        {
            // The tree is rebuilt first so that items created on Lib after the window opened
            // appear under their group.
            app.Call("RefreshLibraryTree");
            DoubleClick(app, app.Get<UltraTree>("library_ultraTree").Nodes["libraryName"].Nodes[group].Nodes[index]);
        }

        static void DoubleClick(App app, UltraTreeNode node)
        {
            UltraTree tree = app.Get<UltraTree>("library_ultraTree");
            // Selection is set on the inner TreeNode held in the private field node, since the
            // tree's SelectedNode takes that type; the double-click handler then acts on that
            // node.
            tree.SelectedNode = (TreeNode)typeof(UltraTreeNode).GetField("node", Hidden).GetValue(node);
            Raise(tree, "OnDoubleClick", EventArgs.Empty);
        }

        static void Raise(Control control, string method, EventArgs e)
        {
            // Looks up the non-public instance method by name and passes the one EventArgs
            // argument, as the control's own event path would.
            control.GetType().GetMethod(method, Hidden).Invoke(control, new object[] { e });
            // Pumps pending messages so that work posted by the handler finishes before the caller
            // checks the result.
            Application.DoEvents();
        }

        // The editor of the grid row with this caption (the first below the header group, if given).
        static Control Row(App app, string caption, string group = null)
        {
            // With no group the search matches from the first row; otherwise it switches on at the
            // header label and stays on for every later row, so the first match after that header
            // wins even if it lies in a later group.
            bool inGroup = group == null;
            foreach (Control c in app.Get<VSDPropertyGrid>("properties_vsdPropertyGrid").Controls)
            {
                inGroup |= c is Label && c.Text == group;
                // Editable rows are containers of exactly two controls whose first child is the
                // editor, tagged with its grid item; every other control gives null and is
                // skipped.
                VSDPropertyGridItem item = c.Controls.Count == 2 ? c.Controls[0].Tag as VSDPropertyGridItem : null;
                if (inGroup && item != null && item.Caption == caption)
                    return c.Controls[0];
            }
            // Null means no row with that caption is shown, which the tests use to check which
            // rows a selection or a mode hides.
            return null;
        }

        static void Edit(App app, string caption, object value, string group = null)
        {
            Control editor = Row(app, caption, group);
            // Convert.ToDecimal accepts ints and doubles alike, so both Edit(app, "Y", 1.5) and
            // Edit(app, "Color Index", 3) work.
            if (editor is NumericUpDown) ((NumericUpDown)editor).Value = Convert.ToDecimal(value);
            if (editor is CheckBox) ((CheckBox)editor).Checked = (bool)value;
            // Combos take a list position, not a value; the tests check what each position maps
            // to, e.g. position 1 of the Gravity Mode list gives mode 2.
            if (editor is ComboBox) ((ComboBox)editor).SelectedIndex = (int)value;
            if (editor is TextBox) ((TextBox)editor).Text = (string)value;
            // If Row returned null, none of the type checks match and nothing is set, so a wrong
            // caption changes nothing instead of throwing.
            Application.DoEvents();
        }

        static ListView SelectSet(App app, int index)
        {
            ListView sets = app.Get<ListView>("sets_listView");
            foreach (ListViewItem item in sets.Items)
                item.Selected = item.Index == index;
            Application.DoEvents();
            return sets;
        }

        static void Click(App app, string button)
        {
            app.Get<Button>(button).PerformClick();
            Application.DoEvents();
        }

        static void ClickTimeline(App app, int frame)
        {
            Timeline tl = app.Get<Timeline>("behaviors_timeline");
            // Pixel column of a frame: with a border of 5, a spacing of 10 and an offset of 0,
            // frame 30 lands at 5 + 300 + 2 = 307, 2 pixels right of where that frame starts.
            int x = tl.HorizontalBorderSpacing + (frame - tl.Offset) * tl.FramesSpacing + 2;
            // Sends the Win32 left-button-down then left-button-up messages straight to the
            // control's window procedure.
            foreach (int msg in new[] { 0x0201, 0x0202 })
            {
                // wParam is 1 for the down message and 0 for the up; lParam packs y = 30 in the
                // high word and x in the low word.
                Message m = Message.Create(tl.Handle, msg, (IntPtr)(0x0202 - msg), (IntPtr)((30 << 16) | x));
                tl.WindowTarget.OnMessage(ref m);
            }
            Application.DoEvents();
        }

        static SprayDataNode Set(string spray, int index)
        {
            // Reads a set straight from the library, not through the window, to check what the
            // handlers stored.
            return Lib.get_Spray(spray).NodeList.Nodes[index];
        }

        [Fact]
        public void SpraySetsNewDuplicateRenameSelectAndDelete()
        {
            using (App app = NewApp())
            {
                Pick(app, "sprays", 0);
                // Two new sets are appended after "a".
                Click(app, "new_ultraButton");
                Click(app, "new_ultraButton");
                ListView sets = SelectSet(app, 1);
                // The copy of noname1 is appended at the end of the list, not next to its source.
                Click(app, "duplicate_ultraButton");
                // Renames the set at index 2 to fine through the list's label-edit handler.
                Raise(sets, "OnAfterLabelEdit", new LabelEditEventArgs(2, "fine"));
                Assert.Equal(new[] { "a", "noname1", "fine", "Copy of noname1" }, Array.ConvertAll(Lib.get_Spray("A").NodeList.Nodes.ToArray(), n => n.Name));
                Assert.Equal("Copy of noname1", sets.Items[3].Text);
                SelectSet(app, 3);
                Assert.Equal(3, app.Get<int>("selectedSetIndex"));
                // The grid shows the values of the set that is now selected.
                Assert.Equal(Set("A", 3).ColorIndex, ((NumericUpDown)Row(app, "Color Index")).Value);
                SelectSet(app, -1);
                // With nothing selected, Delete removes no set and the grid is left empty.
                Click(app, "delete_ultraButton");
                Assert.Equal(4, sets.Items.Count);
                Assert.Null(Row(app, "Color Index"));
                SelectSet(app, 2);
                // The Yes reply is arranged before the click that asks for confirmation.
                app.Answer(f => App.Click(f, "Yes"));
                Click(app, "delete_ultraButton");
                Assert.Equal(new[] { "a", "noname1", "Copy of noname1" }, Array.ConvertAll(Lib.get_Spray("A").NodeList.Nodes.ToArray(), n => n.Name));
                Assert.Equal(3, sets.Items.Count);
                Assert.True(MainForm.projectModified);
            }
        }

        [Fact]
        public void AppearanceSetsTakeFreeNamesAndRenameNeedsALabel()
        {
            using (App app = NewApp())
            {
                ParticleAppearanceContainer container = Lib.CreateAppearanceContainer("app");
                // Because noname1 is already taken, the new set gets the next free name, noname2.
                container.AddAppearance("noname1", 0, 1f);
                Pick(app, "appearances", 0);
                Click(app, "new_ultraButton");
                SelectSet(app, 0);
                // A copy becomes the selection, so the second Duplicate copies the first copy.
                Click(app, "duplicate_ultraButton");
                Click(app, "duplicate_ultraButton");
                ListView sets = SelectSet(app, 0);
                // An empty label is refused, and noname2 keeps its name.
                Raise(sets, "OnAfterLabelEdit", new LabelEditEventArgs(1, ""));
                Assert.Equal(new[] { "noname1", "noname2", "Copy of noname1", "Copy of Copy of noname1" }, Array.ConvertAll(container.Appearances.ToArray(), a => a.Name));
                Assert.Equal(4, sets.Items.Count);
                SelectSet(app, 1);
                Assert.Equal(1, app.Get<int>("selectedSetIndex"));
                // Appearance sets show their own rows, such as Bitmap.
                Assert.NotNull(Row(app, "Bitmap"));
            }
        }

        [Fact]
        public void GridEditsOfASpraySetReachTheLibraryWithTheirGroup()
        {
            using (App app = NewApp())
            {
                List<VSDPropertyValueChangedEventArgs> seen = new List<VSDPropertyValueChangedEventArgs>();
                // Records each grid change so the caption and group that come with it can be
                // checked.
                app.Get<VSDPropertyGrid>("properties_vsdPropertyGrid").OnValueChanged += e => seen.Add(e);
                Pick(app, "sprays", 1);
                SelectSet(app, 0);
                // Opening a spray and selecting a set does not mark the project modified.
                Assert.False(MainForm.projectModified);
                Edit(app, "Color Index", 3);
                // Maximum appears in more than one group, so the group decides which row is
                // edited.
                Edit(app, "Maximum", 7, "Quantity");
                Edit(app, "Maximum", 2.5, "Size");
                Edit(app, "Glittering", true);
                Edit(app, "Movement Type", 1);
                SprayDataNode set = Set("B", 0);
                // Glittering reads back as 1, and Movement Type list position 1 is stored as 1.
                Assert.Equal(new object[] { 3, 7, 2.5f, 1, 1 }, new object[] { set.ColorIndex, set.Quantity.Max, set.Size.Max, set.Glittering, set.MovementType });
                Assert.Equal(new[] { "Color Index", "Maximum", "Maximum", "Glittering", "Movement Type" }, seen.ConvertAll(e => e.Item.Caption));
                Assert.Equal(new[] { "Appearance", "Quantity", "Size", "Miscellaneous", "Movement" }, seen.ConvertAll(e => e.Parent.Caption));
                Assert.True(MainForm.projectModified);
            }
        }

        [Fact]
        public void BehaviorAndCueModifierRows()
        {
            using (App app = NewApp())
            {
                BehaviorCue cue = new BehaviorCue();
                // Modifier slots 3 and 4 are the ones behind the Gravity rows and the Spray Name
                // row.
                BehaviorModifier gravity = cue.Modifiers[3], spray = cue.Modifiers[4];
                gravity.mode = 3;
                spray.mode = 1;
                // The spray modifier keeps its spray name as a string at offset 0.
                spray.WriteString(0, "B");
                Lib.CreateBehavior("beh").Cues.Add(cue);
                Pick(app, "behaviors", 0);
                // Clicking frame 0 selects the cue, so the grid shows its modifier rows.
                ClickTimeline(app, 0);
                Assert.Equal("B", ((ComboBox)Row(app, "Spray Name")).SelectedItem);
                // Position 0 of the Spray Name list is A.
                Edit(app, "Spray Name", 0);
                VSDPropertyValueChangedEventArgs seen = null;
                // Subscribed after the spray edit, so seen holds only the latest change.
                app.Get<VSDPropertyGrid>("properties_vsdPropertyGrid").OnValueChanged += e => seen = e;
                // Gravity Factor Maximum is stored as an integer at offset 4 of the gravity
                // modifier.
                Edit(app, "Gravity Factor Maximum", 40);
                Edit(app, "'Gravity Factor Maximum' importer string", "wind");
                Assert.Equal("Importer Strings", seen.Parent.Caption);
                Assert.Equal(new object[] { "A", 40, "wind" }, new object[] { spray.ReadString(0), gravity.ReadInteger(4), gravity.importerString[1] });
                // Changed outside the grid, so the rebuild after the next edit has to read it
                // again.
                spray.WriteString(0, "gone");
                // Mode list position 1 maps to mode 2, and switching mode changes the rows:
                // Increment appears and Maximum goes.
                Edit(app, "Mode", 1, "Gravity");
                Assert.Equal(2, gravity.mode);
                Assert.NotNull(Row(app, "Gravity Factor Increment"));
                Assert.Null(Row(app, "Gravity Factor Maximum"));
                // The name gone is not in the list, so the rebuilt combo has no selection.
                Assert.Equal(-1, ((ComboBox)Row(app, "Spray Name")).SelectedIndex);
                // No cue sits at frame 30; the grid then shows the behavior's own rows, such as
                // Looping and Path Type.
                ClickTimeline(app, 30);
                Edit(app, "Looping", true);
                Edit(app, "Path Type", 1);
                Assert.True(Lib.get_Behavior(0).Looping);
                // Path Type list position 1 maps to 2.
                Assert.Equal(2, Lib.get_Behavior(0).PathType);
                Assert.True(MainForm.projectModified);
            }
        }

        [Fact]
        public void ParticleAndAppearanceRowsMapListPositions()
        {
            using (App app = NewApp())
            {
                Lib.CreateParticle("p").SprayName = "A";
                Pick(app, "particles", 0);
                // Position 0 of the Spray list is the empty name, so A sits at 1 and B at 2.
                Assert.Equal(1, ((ComboBox)Row(app, "Spray")).SelectedIndex);
                Edit(app, "Spray", 2);
                Edit(app, "Mesh Resize Factor", 2);
                Assert.Equal("B", Lib.get_Particle(0).SprayName);
                Edit(app, "Spray", 0);
                // Position 0 stores an empty spray name.
                Assert.Equal("", Lib.get_Particle(0).SprayName);
                Assert.Equal(2f, Lib.get_Particle(0).PolygonContainerResizeFactor);
                Lib.CreateAppearanceContainer("app").AddAppearance("x", 0, 1f);
                Pick(app, "appearances", 0);
                SelectSet(app, 0);
                // The grid value 50 is stored unchanged as SizePercentual.
                Edit(app, "Size (%)", 50);
                Assert.Equal(50f, Lib.get_AppearanceContainer(0).GetAppearance(0).SizePercentual);
            }
        }

        [Fact]
        public void MeshVertexRowsEditTheOneSelectedVertex()
        {
            using (App app = NewApp())
            {
                PolygonContainer mesh = Lib.CreatePolygonContainer("m");
                mesh.CreateVertex();
                Pick(app, "meshes", 0);
                // Switches the preview to vertex picking.
                Click(app, "selectVertex_ultraButton");
                PictureBox box = app.Get<PictureBox>("preview_pictureBox");
                // A left press at the preview's centre picks the mesh's only vertex, which the
                // following edit then targets.
                Raise(box, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, box.Width / 2, box.Height / 2, 0));
                Edit(app, "Y", 1.5);
                // Compared to three decimal places.
                Assert.Equal(1.5, mesh.GetVertex(0).Y, 3);
                Assert.True(MainForm.projectModified);
            }
        }

        [Fact]
        public void UndoAndRedoOfSpraySetEdits()
        {
            using (App app = NewApp())
            {
                Pick(app, "sprays", 0);
                SelectSet(app, 0);
                Edit(app, "Color Index", 3);
                Edit(app, "Color Index", 5);
                // A cancelled Open keeps the undo history.
                app.Answer(f => App.Click(f, "No"), f => App.Click(f, "Cancel"));
                app.Menu("openProject_MenuVoice");
                app.Menu("undo_MenuVoice");
                Assert.Equal(3, Set("A", 0).ColorIndex);
                // The second undo finds nothing left to undo and leaves the value at 0.
                app.Menu("undo_MenuVoice");
                app.Menu("undo_MenuVoice");
                Assert.Equal(0, Set("A", 0).ColorIndex);
                app.Menu("redo_MenuVoice");
                Assert.Equal(3, Set("A", 0).ColorIndex);
                // Likewise the extra redo stops at the last edit, 5.
                app.Menu("redo_MenuVoice");
                app.Menu("redo_MenuVoice");
                Assert.Equal(5, Set("A", 0).ColorIndex);
                // Undo and redo leave the set's name in the list unchanged.
                Assert.Equal("a", app.Get<ListView>("sets_listView").Items[0].Text);
            }
        }

        [Fact]
        public void UndoNeedsASavedLibraryDropsRedoOnANewEditAndKeepsTheTreeRight()
        {
            using (App app = NewApp())
            {
                Pick(app, "sprays", 0);
                Click(app, "new_ultraButton");
                // With no filename, undo does nothing.
                app.Set("currentLibraryFilename", "");
                app.Menu("undo_MenuVoice");
                Assert.Equal(2, Lib.get_Spray("A").NodeList.Nodes.Count);
                app.Set("currentLibraryFilename", app.File("a.lib"));
                // Once a filename is set again, the new set is undone.
                app.Menu("undo_MenuVoice");
                Assert.Single(Lib.get_Spray("A").NodeList.Nodes);
                SelectSet(app, 0);
                Edit(app, "Color Index", 4);
                // The new edit dropped the redo of the added set, so redo leaves one set and keeps
                // the edit.
                app.Menu("redo_MenuVoice");
                Assert.Single(Lib.get_Spray("A").NodeList.Nodes);
                Assert.Equal(4, Set("A", 0).ColorIndex);
                app.Menu("undo_MenuVoice");
                // After the undo, A is listed second in the sprays group.
                UltraTreeNode node = app.Get<UltraTree>("library_ultraTree").Nodes["libraryName"].Nodes["sprays"].Nodes[1];
                Assert.Equal("A", node.Text);
                DoubleClick(app, node);
                // Double-clicking that node must select the very object the library now holds for
                // A.
                Assert.Same(Lib.get_Spray("A"), app.Get<Spray>("selectedSpray"));
                Assert.Equal(0, Set("A", 0).ColorIndex);
            }
        }
    }
}
