/*
 * Manages the editor's project lifecycle: creating, opening, saving and closing particle
 * libraries, the recent-projects list and its menu, saved panel layouts, undo/redo swaps of the
 * selected object, and new-object naming in the library tree. Menu and toolbar clicks all arrive
 * in one ToolClick handler, which dispatches on the tool key to the methods here. The shared state
 * is the library, the current library filename, the static modified flag and the cached particle
 * bitmaps. Most project-changing commands first call SaveProjectIfModified and run only if it
 * returns true. The recent list is written to a per-user config file and read back to rebuild the
 * menu.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;
using VSDSupport;
using VSDSupport.Particles;
using Localization;
using System.Drawing.Imaging;

namespace ParticleGenerator
{
    // ##################################################################
    // MainForm class definition :
    // ##################################################################
    /// <summary>
    /// Main Form that represents the Particle Generator workspace
    /// </summary>
    public partial class MainForm : System.Windows.Forms.Form
    {
        // #################################################
        // Recent projects methods
        // #################################################
        /// <summary>
        /// Load the last opened projects from a local disk file
        /// </summary>
        private void LoadRecentProjectsList()
        {
            StreamReader reader;
            PopupMenuTool recentProjectsPopupMenu;

            // The config file lives in a per-user application data folder. Its first line is a
            // count and each following line is one project path. When the file is missing, both
            // the list and the menu are left as they are.
            string localAppDataDir = Environment.GetEnvironmentVariable("APPDATA") + "\\ShowDirector";
            string filename = localAppDataDir + "\\PartGen.cfg";
            if (VSDSupport.General.FileExist(filename)) {
                reader = new StreamReader(filename);

                string line = reader.ReadLine();
                // Example: a file holding "3" followed by three paths, one of which no longer
                // exists, leaves two entries in recentFileList, and nameExists is 2.
                int filenum = VSDSupport.General.ToInt32(line);
                recentFileList.Clear();
                int nameExists = 0;
                for (int i = 0; i < filenum; i++) {
                    line = reader.ReadLine();
                    // Paths whose files are gone are dropped here. The next SaveRecentProjectsList
                    // therefore writes them out of the config file.
                    if (VSDSupport.General.FileExist(line)) {
                        recentFileList.Add(line);
                        nameExists++;
                    }
                }
                reader.Close();

                // Before the menu is rebuilt, the old entries are removed both from the manager's
                // tool collection and from the popup.
                recentProjectsPopupMenu = ((PopupMenuTool)(this.ultraToolbarsManager1.Tools["recentProjects_MenuVoice"]));
                int toolNum = recentProjectsPopupMenu.Tools.Count;
                for (int i = 0; i < toolNum; i++) {
                    // The loop runs once per tool counted beforehand and always reads the popup's
                    // first entry. It relies on each removal from the manager also taking that
                    // entry out of the popup.
                    this.ultraToolbarsManager1.Tools.Remove(this.ultraToolbarsManager1.Tools[recentProjectsPopupMenu.Tools[0].Key]);
                }
                recentProjectsPopupMenu.Tools.Clear();

                // The keys run recentFile_1, recentFile_2 and so on, and the caption is the full
                // path. The ToolClick handler matches the key prefix and loads the caption as the
                // file name.
                for (int i = 0; i < nameExists; i++) {
                    myManager.AddMenuVoice(
                        "MainMenu",
                        new string[] { "file_PopupMenu", "recentProjects_MenuVoice" },
                        "recentFile_" + (i + 1).ToString(),
                        (string)recentFileList[i]);
                }
            }
        }

        /// <summary>
        /// Save the last opened projects to a local disk file
        /// </summary>
        private void SaveRecentProjectsList()
        {
            StreamWriter writer;

            string localAppDataDir = Environment.GetEnvironmentVariable("APPDATA") + "\\ShowDirector";
            string filename = localAppDataDir + "\\PartGen.cfg";
            // The file is overwritten, not appended to, so it always holds exactly the current
            // list.
            writer = new StreamWriter(filename, false);

            int fileNum = recentFileList.Count;

            // This writes the same count-then-paths layout that LoadRecentProjectsList reads.
            writer.WriteLine(fileNum.ToString());
            for (int i = 0; i < fileNum; i++) {
                writer.WriteLine((string)recentFileList[i]);
            }

            writer.Close();
        }

        /// <summary>
        /// Add the selected filename to the recent projects list
        /// </summary>
        /// <param name="path"></param>
        private void AddToRecentProjectsList(string path)
        {
            int fileNum = recentFileList.Count;
            int i;

            for (i = 0; i < fileNum; i++) {
                // The comparison ignores case, because Windows paths are case-insensitive. For
                // example, C:\A.lib and c:\a.lib count as one entry.
                if (path.ToUpper() == ((string)recentFileList[i]).ToUpper()) {
                    return;
                }
            }
            // New paths go at the end. This method neither trims nor reorders the list.
            recentFileList.Add(path);
        }

        // #################################################
        // Project control methods
        // #################################################
        /// <summary>
        /// Update the main window title string including the current project filename
        /// </summary>
        private void UpdateMainTitle()
        {
            // An empty filename means the project has never been saved or loaded, so the title
            // shows a placeholder name instead.
            if (this.currentLibraryFilename == "") {
                this.Text = messages.getMessage("MsgPGEMainTitle") + " - Noname";
            } else {
                this.Text = messages.getMessage("MsgPGEMainTitle") + " - " + this.currentLibraryFilename;
            }
        }

        /// <summary>
        /// Save the library to disk asking the user where to save the file
        /// </summary>
        /// <returns>true if the file is saved, false otherwise</returns>
        private bool SaveProjectAs()
        {
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();

            saveFileDialog1.Filter = "Particle Library files (*.lib)|*.lib";

            if (saveFileDialog1.ShowDialog() == DialogResult.OK) {
                library.Save(saveFileDialog1.FileName);
                // If the dialog is cancelled, the modified flag and the current filename both stay
                // as they were. Callers use the false return to abort what they were doing.
                MainForm.projectModified = false;
                this.currentLibraryFilename = saveFileDialog1.FileName;
                UpdateMainTitle();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Save the library to the current library filename
        /// </summary>
        private void SaveProject()
        {
            // This needs a non-empty currentLibraryFilename. The shown callers check for an empty
            // name and route to SaveProjectAs instead.
            library.Save(this.currentLibraryFilename);
            MainForm.projectModified = false;
            UpdateMainTitle();
        }

        /// <summary>
        /// Open a library file from disk, update the recent projects list and its GUI
        /// </summary>
        private void OpenProject()
        {
            // If the user cancels the save prompt, the open is abandoned and the current library
            // stays loaded.
            if (!SaveProjectIfModified()) {
                return;
            }

            OpenFileDialog openFileDialog1 = new OpenFileDialog();

            openFileDialog1.Filter = "Particle Library files (*.lib)|*.lib";

            if (openFileDialog1.ShowDialog() == DialogResult.OK) {
                // The project is reinitialised before Load, so the file is read into a fresh
                // library rather than merged into the old one.
                InitializeMainProject();

                library.Load(openFileDialog1.FileName);
                this.currentLibraryFilename = openFileDialog1.FileName;
                // The list is saved and then reloaded. This persists the new entry and rebuilds
                // the recent-projects menu from the file, dropping any paths that have
                // disappeared.
                AddToRecentProjectsList(openFileDialog1.FileName);
                SaveRecentProjectsList();
                LoadRecentProjectsList();
                // Cached bitmaps built for the previous library are discarded. The operation
                // history is cleared so undo cannot bring back objects from another file.
                particleBitmaps = null;
                ClearOperationList();
            }
            // These refreshes also run when the open dialog is cancelled, so the title, tree and
            // testing parameters are redrawn for the unchanged project.
            UpdateMainTitle();
            RefreshLibraryTree();
            InitializeTestingParameters();
        }

        /// <summary>
        /// Save the current library if it has been modified
        /// </summary>
        /// <returns>true if the user wants to continue, false otherwise</returns>
        private bool SaveProjectIfModified()
        {
            // The prompt appears only when projectModified is set. Otherwise the method returns
            // true straight away.
            if (MainForm.projectModified) {
                DialogResult result = MessageBox.Show(
                    MainForm.messages.getMessage("MsgPGEMessageBox_ProjectModifiedSave"),
                    MainForm.messages.getMessage("MsgPGEMessageBox_Title"),
                    MessageBoxButtons.YesNoCancel);

                // Yes saves, using Save As when the project has no filename yet. No continues
                // without saving. Cancel, here or in the Save As dialog, returns false.
                if (result == DialogResult.Yes) {
                    if (this.currentLibraryFilename == "") {
                        if (!this.SaveProjectAs()) {
                            return false;
                        }
                    } else {
                        this.SaveProject();
                    }
                    MainForm.projectModified = false;
                } else if (result == DialogResult.Cancel) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true if an MDI child's caption equals signature followed by name. For example,
        /// signature "Spray: " and name "noname1" match a child titled "Spray: noname1".
        /// </summary>
        private bool CheckForMdiForm(string signature, string name)
        {
            for (int i = 0; i < this.MdiChildren.Length; i++) {
                if (this.MdiChildren[i].Text == signature + name) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The selected tree node's key decides the type through its prefix, so a child key such as
        /// "sprays..." still counts as a spray. A key with none of the five prefixes adds nothing,
        /// but the tree is still refreshed.
        /// </summary>
        private void AddNewObject(string key)
        {
            int newIndex;

            if (key.StartsWith("sprays")) {
                // The index in the new node key is the library count minus one, which assumes the
                // created object is appended last. With two sprays already present, the new node
                // key is spray_2.
                Spray curSpray = MainForm.library.CreateSpray(CheckForExistingObject("noname", "spray"));
                newIndex = MainForm.library.SprayCount - 1;
                this.library_ultraTree.Nodes["libraryName"].Nodes["sprays"].Nodes.Add("spray_" + System.Convert.ToString(newIndex), curSpray.Name);
                MainForm.projectModified = true;
            }
            if (key.StartsWith("behaviors")) {
                Behavior curBehavior = MainForm.library.CreateBehavior(CheckForExistingObject("noname", "behavior"));
                newIndex = MainForm.library.BehaviorCount - 1;
                this.library_ultraTree.Nodes["libraryName"].Nodes["behaviors"].Nodes.Add("behavior_" + System.Convert.ToString(newIndex), curBehavior.Name);
                MainForm.projectModified = true;
            }
            if (key.StartsWith("meshes")) {
                PolygonContainer curMesh = MainForm.library.CreatePolygonContainer(CheckForExistingObject("noname", "mesh"));
                newIndex = MainForm.library.PolygonContainerCount - 1;
                this.library_ultraTree.Nodes["libraryName"].Nodes["meshes"].Nodes.Add("mesh_" + System.Convert.ToString(newIndex), curMesh.Name);
                MainForm.projectModified = true;
            }
            if (key.StartsWith("appearances")) {
                ParticleAppearanceContainer curAppearance = MainForm.library.CreateAppearanceContainer(CheckForExistingObject("noname", "appearance"));
                newIndex = MainForm.library.AppearanceContainerCount - 1;
                this.library_ultraTree.Nodes["libraryName"].Nodes["appearances"].Nodes.Add("appearance_" + System.Convert.ToString(newIndex), curAppearance.Name);
                MainForm.projectModified = true;
            }
            if (key.StartsWith("particles")) {
                Particle curParticle = MainForm.library.CreateParticle(CheckForExistingObject("noname", "particle"));
                newIndex = MainForm.library.ParticleCount - 1;
                this.library_ultraTree.Nodes["libraryName"].Nodes["particles"].Nodes.Add("particle_" + System.Convert.ToString(newIndex), curParticle.Name);
                MainForm.projectModified = true;
            }
            // The tree is rebuilt in full, and the expansion flags are captured first so that the
            // categories stay open or closed as they were.
            bool[] nodesExpanded = SaveLibraryTreeNodesState();
            RefreshLibraryTree();
            RestoreLibraryTreeNodesState(nodesExpanded);
        }

        /// <summary>
        /// Restore the last operation selected object
        /// </summary>
        /// <param name="obj">The operation object to be restored</param>
        private void RestoreSelectedObject(object obj)
        {
            // A null obj, as returned when there is no operation to move to, leaves everything
            // unchanged.
            if (obj != null) {
                // The replaced object takes obj's place in the list, so that redo (or undo) can bring it back.
                operationList[operationList.IndexOf(obj)] = (object)selectedSpray ?? (object)selectedAppearanceContainer ?? (object)selectedParticle ?? selectedPolygonContainer;
                if (selectedSpray != null) {
                    // The current object is deleted by name and obj is added in its place. Each
                    // Show call then reloads the property panel from the newly selected instance.
                    library.DeleteSpray(selectedSpray.Name);
                    selectedSpray = (Spray)obj;
                    library.AddSpray(selectedSpray);
                    ShowSelectedSprayProperties();
                }
                if (selectedAppearanceContainer != null) {
                    library.DeleteAppearanceContainer(selectedAppearanceContainer.Name);
                    selectedAppearanceContainer = (ParticleAppearanceContainer)obj;
                    library.AddParticleAppearanceContainer(selectedAppearanceContainer);
                    ShowSelectedAppearanceContainerProperties();
                }
                if (selectedParticle != null) {
                    library.DeleteParticle(selectedParticle.Name);
                    selectedParticle = (Particle)obj;
                    library.AddParticle(selectedParticle);
                    ShowSelectedParticleProperties();
                }
                if (selectedPolygonContainer != null) {
                    library.DeletePolygonContainer(selectedPolygonContainer.Name);
                    selectedPolygonContainer = (PolygonContainer)obj;
                    library.AddPolygonContainer(selectedPolygonContainer);
                    ShowSelectedPolygonContainerProperties();
                }
                // The restored object is added last: the tree's keys follow the library's order again.
                bool[] nodesExpanded = SaveLibraryTreeNodesState();
                RefreshLibraryTree();
                RestoreLibraryTreeNodesState(nodesExpanded);
            }
        }

        /// <summary>
        /// Adds three preset behaviors, each with a single cue. Names come from
        /// CheckForExistingObject, which always appends a number, so the first Rise is named Rise1,
        /// and Rise2 if Rise1 already exists.
        /// </summary>
        private void CreateStandardBehaviors()
        {
            // Rise: the movement modifier (slot 5) in increment mode moves the particles up.
            BehaviorCue cue = new BehaviorCue();
            cue.Modifiers[5].mode = 2;
            cue.Modifiers[5].WriteFloat(4, 1.0f);
            library.CreateBehavior(CheckForExistingObject("Rise", "behavior")).Cues.Add(cue);
            // Fall: the gravity modifier (slot 3) as a direct value.
            cue = new BehaviorCue();
            cue.Modifiers[3].mode = Modifier.ModeEnum.Static;
            cue.Modifiers[3].WriteInteger(0, 10);
            library.CreateBehavior(CheckForExistingObject("Fall", "behavior")).Cues.Add(cue);
            // Fade: the advanced movement modifier's fade (slot 8, offset 4).
            cue = new BehaviorCue();
            cue.Modifiers[8].mode = Modifier.ModeEnum.Static;
            cue.Modifiers[8].WriteInteger(4, 100);
            library.CreateBehavior(CheckForExistingObject("Fade", "behavior")).Cues.Add(cue);

            bool[] nodesExpanded = SaveLibraryTreeNodesState();
            RefreshLibraryTree();
            RestoreLibraryTreeNodesState(nodesExpanded);
            // The flag is set after the tree refresh. Any later close or open then asks whether to
            // save the added behaviors.
            projectModified = true;
        }

        /// <summary>
        /// Open a layout from file and assign it to the main form
        /// </summary>
        /// <param name="filename"></param>
        private void OpenLayoutFromFile(string filename)
        {
            // The layout file holds an Int32 flag count, then one Int32 per flag, then the toolbar
            // manager's binary data, then the dock manager's binary data.
            FileStream fs = null;

            // Any exception raised while the file is opened or read is swallowed without a
            // message.
            try {
                fs = new FileStream(filename, FileMode.Open);

                BinaryReader br = new BinaryReader(fs);

                int numFlags = br.ReadInt32();
                bool[] flags = new bool[numFlags];

                for (int i = 0; i < numFlags; i++) {
                    // A flag is true only when the stored value is exactly 1, which is what
                    // SaveLayoutToFile writes for an open pane.
                    flags[i] = br.ReadInt32() == 1;
                }
                // Both managers read from the same stream position, in the same order
                // SaveLayoutToFile used to write them.
                ultraToolbarsManager1.LoadFromBinary(fs);
                ultraDockManager1.LoadFromBinary(fs);

                br.Close();
                fs.Close();
                // The pane visibility is applied after the managers have loaded their state, so
                // the saved flags decide which panes are open. Flag indexes 0 to 4 follow the same
                // pane order as SaveLayoutToFile.
                ultraDockManager1.ControlPanes["library"].Closed = !flags[0];
                ultraDockManager1.ControlPanes["preview"].Closed = !flags[1];
                ultraDockManager1.ControlPanes["sets"].Closed = !flags[2];
                ultraDockManager1.ControlPanes["properties"].Closed = !flags[3];
                ultraDockManager1.ControlPanes["testingParameters"].Closed = !flags[4];
            } catch {
            } finally {
                if (fs != null) {
                    fs.Close();
                }
            }
        }

        /// <summary>
        /// Open a layout from file and assign it to the main form
        /// </summary>
        private void OpenLayout()
        {
            // Layout files are loaded through OpenLayoutFromFile, which gives no feedback on
            // failure.
            OpenFileDialog openFileDialog1 = new OpenFileDialog();

            openFileDialog1.Filter = "Layout files (*.layout)|*.layout";

            if (openFileDialog1.ShowDialog() == DialogResult.OK) {
                OpenLayoutFromFile(openFileDialog1.FileName);
            }
        }

        /// <summary>
        /// Save a layout to the specified filename
        /// </summary>
        /// <param name="filename"></param>
        private void SaveLayoutToFile(string filename)
        {
            FileStream fs = null;
            BinaryWriter bw;
            bool[] flags;

            // Each pane's flag is true when it is open. The order library, preview, sets,
            // properties, testingParameters must match the reads in OpenLayoutFromFile.
            int numFlags = 5;
            flags = new bool[numFlags];
            flags[0] = !this.ultraDockManager1.ControlPanes["library"].Closed;
            flags[1] = !this.ultraDockManager1.ControlPanes["preview"].Closed;
            flags[2] = !this.ultraDockManager1.ControlPanes["sets"].Closed;
            flags[3] = !this.ultraDockManager1.ControlPanes["properties"].Closed;
            flags[4] = !this.ultraDockManager1.ControlPanes["testingParameters"].Closed;
            try {
                fs = new FileStream(filename, FileMode.Create);
                bw = new BinaryWriter(fs);

                bw.Write(numFlags);
                for (int i = 0; i < numFlags; i++) {
                    bw.Write(flags[i] ? 1 : 0);
                }
                // The toolbar data is written right after the flags and the dock data after that.
                // This is the exact sequence the loader expects.
                this.ultraToolbarsManager1.SaveAsBinary(fs, true);
                this.ultraDockManager1.SaveAsBinary(fs);

                bw.Close();
                fs.Close();
            } catch (Exception ex) {
                // Unlike loading, a failed save reports the exception message to the user.
                MessageBox.Show(ex.Message, MainForm.messages.getMessage("MsgPGEMessageBox_Title"));
            } finally {
                if (fs != null) {
                    fs.Close();
                }
            }
        }

        /// <summary>
        /// Save the current layout to an external file
        /// </summary>
        private void SaveLayout()
        {
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();

            saveFileDialog1.Filter = "Layout files (*.layout)|*.layout";

            if (saveFileDialog1.ShowDialog() == DialogResult.OK) {
                SaveLayoutToFile(saveFileDialog1.FileName);
            }
        }

        /// <summary>
        /// Save the current layout as default
        /// </summary>
        private void SaveLayoutAsDefault()
        {
            string localAppDataDir = Environment.GetEnvironmentVariable("APPDATA") + "\\ShowDirector";
            // The default layout is written next to the recent-projects config, under a fixed file
            // name.
            SaveLayoutToFile(localAppDataDir + "\\PartGen.layout");
        }

        /// <summary>
        /// Import a .3ds file
        /// </summary>
        private void Import3DS()
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();

            openFileDialog1.Filter = "3DS Files (*.3ds)|*.3ds";

            if (openFileDialog1.ShowDialog() == DialogResult.OK) {
                // The imported mesh is added to the library, and the tree is then rebuilt so it
                // shows up.
                library.ImportPolygonContainer(openFileDialog1.FileName);
                RefreshLibraryTree();
            }
        }

        /// <summary>
        /// Drops the current selections and the renderer and executer references, and blanks both
        /// name editors. The preview box is then repainted plain black so nothing from the closed
        /// project stays visible.
        /// </summary>
        private void ResetParticleGenerator()
        {
            this.selectedBehavior = null;
            this.selectedAppearanceContainer = null;
            this.selectedParticle = null;
            this.selectedPolygon = null;
            this.selectedPolygonContainer = null;
            this.renderer = null;
            this.particleExecuter = null;
            this.objectName1_ultraTextEditor.Text = "";
            this.objectName2_ultraTextEditor.Text = "";
            this.preview_pictureBox.BackColor = System.Drawing.Color.Black;
            this.preview_pictureBox.Refresh();
        }

        /// <summary>
        /// Handle the clicks on the menu voices and toolbar tools
        /// </summary>
        private void ultraToolbarsManager1_ToolClick(object sender, Infragistics.Win.UltraWinToolbars.ToolClickEventArgs e)
        {
            // A new project replaces the library, so unsaved changes are offered for saving first.
            // Cancelling that prompt leaves everything as it was.
            if (e.Tool.Key == "newProject_MenuVoice") {
                if (!SaveProjectIfModified()) {
                    return;
                }

                NewProjectForm frmNew = new NewProjectForm();

                if (frmNew.NewProject()) {
                    InitializeMainProject();
                    library.Name = frmNew.name_ultraTextEditor.Text;
                    library.Description = frmNew.description_ultraTextEditor.Text;

                    // The default particle bitmap is a 32 by 32 grey radial gradient: bright at
                    // the centre, fading to black at radius 15.
                    library.ParticleBitmap = new Bitmap(32, 32, PixelFormat.Format32bppRgb);
                    for (int j = 0; j < 32; j++) {
                        for (int k = 0; k < 32; k++) {
                            // The distance from (16,16) is truncated to an integer. For example,
                            // the pixel (21,21) gives sqrt(50), about 7.07, so c is 7.
                            int c = (int)System.Math.Sqrt((j - 16) * (j - 16) + (k - 16) * (k - 16));

                            if (c > 15) {
                                c = 15;
                            }
                            // The brightness is (15 - c) * 16. The centre has c of 0 and gets 240,
                            // c of 7 gives 128, and any pixel at a distance of 15 or more is
                            // black.
                            library.ParticleBitmap.SetPixel(j, k, System.Drawing.Color.FromArgb((15 - c) * 16, (15 - c) * 16, (15 - c) * 16));
                        }
                    }

                    library.TilingU = 1;
                    library.TilingV = 1;
                    library.set_TileSize(0, 0, 1f);

                    DialogResult result;

                    // The standard behaviors are created only after two Yes answers. No or Cancel
                    // at either prompt skips them.
                    result = MessageBox.Show(
                            MainForm.messages.getMessage("MsgPGEMessageBox_CreateDefaultBehaviors"),
                            MainForm.messages.getMessage("MsgPGEMessageBox_Title"),
                            MessageBoxButtons.YesNoCancel);

                    if (result == DialogResult.Yes) {
                        result = MessageBox.Show(
                            MainForm.messages.getMessage("MsgPGEMessageBox_CreateDefaultBehaviorsConfirm"),
                            MainForm.messages.getMessage("MsgPGEMessageBox_Title"),
                            MessageBoxButtons.YesNoCancel);

                        if (result == DialogResult.Yes) {
                            this.CreateStandardBehaviors();
                        }
                    }

                    // The return value is ignored, so the new project stays open even when it has
                    // no filename yet.
                    SaveProjectAs();

                    // Operation history, bitmaps, grid, sets and timeline are reset even when the
                    // Save As is cancelled, because the library has already been replaced.
                    ClearOperationList();
                    MainForm.particleBitmaps = null;
                    SetPropertyGridContent(-1);
                    RefreshLibraryTree();
                    this.sets_listView.Items.Clear();
                    ResetBehaviorsTimeline();
                }
            } else if (e.Tool.Key == "openProject_MenuVoice") {
                OpenProject();
            } else if (e.Tool.Key == "saveProject_MenuVoice") {
                // An unsaved project falls back to Save As, so a filename is always asked for
                // before writing.
                if (this.currentLibraryFilename == "") {
                    this.SaveProjectAs();
                } else {
                    this.SaveProject();
                }
            } else if (e.Tool.Key == "saveProjectAs_MenuVoice") {
                this.SaveProjectAs();
            } else if (e.Tool.Key == "quit_MenuVoice") {
                this.Close();
            } else if (e.Tool.Key == "closeProject_MenuVoice") {
                if (!SaveProjectIfModified()) {
                    return;
                }

                // The reinitialised project is left with no filename. That empty name also
                // disables the commands below that check currentLibraryFilename.
                InitializeMainProject();
                RefreshLibraryTree();

                ClearOperationList();
                MainForm.particleBitmaps = null;
                SetPropertyGridContent(-1);

                this.sets_listView.Items.Clear();
                ResetBehaviorsTimeline();
                ResetParticleGenerator();
            } else if (e.Tool.Key == "projectProperties_MenuVoice" && this.currentLibraryFilename != "") {
                NewProjectForm frmNew = new NewProjectForm();

                if (frmNew.ModifyProject()) {
                    library.Name = frmNew.name_ultraTextEditor.Text;
                    library.Description = frmNew.description_ultraTextEditor.Text;
                    MainForm.projectModified = true;
                    RefreshLibraryTree();
                }
            } else if (e.Tool.Key == "openLayout_MenuVoice") {
                this.OpenLayout();
            } else if (e.Tool.Key == "saveLayout_MenuVoice") {
                this.SaveLayout();
            } else if (e.Tool.Key == "saveLayoutAsDefault_MenuVoice") {
                this.SaveLayoutAsDefault();
            } else if (e.Tool.Key == "undo_MenuVoice" && this.currentLibraryFilename != "") {
                // The previous operation's stored object is swapped with the current selection.
                // RestoreSelectedObject does nothing when null comes back.
                RestoreSelectedObject(GetPreviousOperation());
            } else if (e.Tool.Key == "redo_MenuVoice" && this.currentLibraryFilename != "") {
                RestoreSelectedObject(GetNextOperation());
            } else if (e.Tool.Key == "libraryPanel_MenuVoice") {
                // The state button's checked value after the click decides whether the matching
                // dock pane is shown or closed.
                if (((StateButtonTool)e.Tool).Checked) {
                    this.ultraDockManager1.ControlPanes["library"].Show();
                } else {
                    this.ultraDockManager1.ControlPanes["library"].Close();
                }
            } else if (e.Tool.Key == "previewPanel_MenuVoice") {
                if (((StateButtonTool)e.Tool).Checked) {
                    this.ultraDockManager1.ControlPanes["preview"].Show();
                } else {
                    this.ultraDockManager1.ControlPanes["preview"].Close();
                }
            } else if (e.Tool.Key == "setsPanel_MenuVoice") {
                if (((StateButtonTool)e.Tool).Checked) {
                    this.ultraDockManager1.ControlPanes["sets"].Show();
                } else {
                    this.ultraDockManager1.ControlPanes["sets"].Close();
                }
            } else if (e.Tool.Key == "propertiesPanel_MenuVoice") {
                if (((StateButtonTool)e.Tool).Checked) {
                    this.ultraDockManager1.ControlPanes["properties"].Show();
                } else {
                    this.ultraDockManager1.ControlPanes["properties"].Close();
                }
            } else if (e.Tool.Key == "testingParametersPanel_MenuVoice") {
                if (((StateButtonTool)e.Tool).Checked) {
                    this.ultraDockManager1.ControlPanes["testingParameters"].Show();
                } else {
                    this.ultraDockManager1.ControlPanes["testingParameters"].Close();
                }
            } else if (e.Tool.Key.StartsWith("recentFile_") && SaveProjectIfModified()) {
                InitializeMainProject();
                // The menu caption holds the full project path, as set by LoadRecentProjectsList.
                library.Load(e.Tool.SharedProps.Caption);
                this.currentLibraryFilename = e.Tool.SharedProps.Caption;
                UpdateMainTitle();
                RefreshLibraryTree();

                ClearOperationList();
                MainForm.particleBitmaps = null;
                InitializeTestingParameters();
                ResetBehaviorsTimeline();
            } else if (e.Tool.Key == "addNewSpray_MenuVoice" ||
                e.Tool.Key == "addNewBehavior_MenuVoice" ||
                e.Tool.Key == "addNewMesh_MenuVoice" ||
                e.Tool.Key == "addNewAppearance_MenuVoice" ||
                e.Tool.Key == "addNewParticle_MenuVoice") {
                // The handler is called with null event args. The type of the new object comes
                // from the library tree's selected node, not from which menu entry was clicked.
                if (this.currentLibraryFilename != "") {
                    addNew_menuItem_Click(sender, null);
                }
            } else if (e.Tool.Key == "deleteSpray_MenuVoice" ||
                e.Tool.Key == "deleteBehavior_MenuVoice" ||
                e.Tool.Key == "deleteMesh_MenuVoice" ||
                e.Tool.Key == "deleteAppearance_MenuVoice" ||
                e.Tool.Key == "deleteParticle_MenuVoice") {
                if (this.currentLibraryFilename != "") {
                    delete_menuItem_Click(sender, null);
                }
            } else if (e.Tool.Key == "duplicateSpray_MenuVoice" ||
                e.Tool.Key == "duplicateBehavior_MenuVoice" ||
                e.Tool.Key == "duplicateMesh_MenuVoice" ||
                e.Tool.Key == "duplicateAppearance_MenuVoice" ||
                e.Tool.Key == "duplicateParticle_MenuVoice") {
                if (this.currentLibraryFilename != "") {
                    duplicate_menuItem_Click(sender, null);
                }
            } else if (e.Tool.Key == "import3DS_MenuVoice" && this.currentLibraryFilename != "") {
                this.Import3DS();
            } else if (e.Tool.Key == "particleBitmap_PopupMenu" && this.currentLibraryFilename != "") {
                // DropDown menu selected

                ParticleBitmapForm frmParticleBitmap = new ParticleBitmapForm();

                // Once the bitmap dialog closes, the cached particle bitmaps are dropped so they
                // no longer reflect the old bitmap.
                frmParticleBitmap.ShowDialog();
                MainForm.particleBitmaps = null;
            } else if (e.Tool.Key == "createStandardBehaviors_PopupMenu" && this.currentLibraryFilename != "") {
                // DropDown menu selected
                DialogResult result = MessageBox.Show(
                        MainForm.messages.getMessage("MsgPGEMessageBox_CreateDefaultBehaviorsConfirm"),
                        MainForm.messages.getMessage("MsgPGEMessageBox_Title"),
                        MessageBoxButtons.YesNoCancel);

                if (result == DialogResult.Yes) {
                    this.CreateStandardBehaviors();
                }
            }
        }

        /// <summary>
        /// Find a name, made of the base name and a number, not yet used by an object of the given type
        /// </summary>
        /// <param name="baseName"></param>
        /// <param name="objectType"></param>
        /// <returns>the new key</returns>
        private string CheckForExistingObject(string baseName, string objectType)
        {
            int numKey;
            string key;

            // Each supported type reads its own library count. Any other type string returns an
            // empty name straight away.
            if (objectType == "spray") {
                numKey = MainForm.library.SprayCount;
            } else if (objectType == "behavior") {
                numKey = MainForm.library.BehaviorCount;
            } else if (objectType == "mesh") {
                numKey = MainForm.library.PolygonContainerCount;
            } else if (objectType == "appearance") {
                numKey = MainForm.library.AppearanceContainerCount;
            } else if (objectType == "particle") {
                numKey = MainForm.library.ParticleCount;
            } else {
                return "";
            }

            // Numbers are tried from 1 upward. Whenever an existing name matches, the number is
            // raised and the whole scan starts again, because an earlier object may hold the new
            // number.
            int curNum = 1;
            bool found = true;
            while (found) {
                found = false;
                for (int i = 0; i < numKey; i++) {
                    key = "";
                    if (objectType == "spray") {
                        key = MainForm.library.get_Spray(i).Name;
                    }
                    if (objectType == "behavior") {
                        key = MainForm.library.get_Behavior(i).Name;
                    }
                    if (objectType == "mesh") {
                        key = MainForm.library.get_PolygonContainer(i).Name;
                    }
                    if (objectType == "appearance") {
                        key = MainForm.library.get_AppearanceContainer(i).Name;
                    }
                    if (objectType == "particle") {
                        key = MainForm.library.get_Particle(i).Name;
                    }
                    // Example: with objects named noname2 and noname1 in that order, the first
                    // pass matches noname1 and moves to 2. The second pass matches noname2 and
                    // moves to 3, and the third pass finds no match.
                    if (key == baseName + System.Convert.ToString(curNum)) {
                        found = true;
                        curNum++;
                        break;
                    }
                }
            }

            // The returned name always ends in a number, even when baseName itself is unused.
            return baseName + System.Convert.ToString(curNum);
        }

        // save the state of the nodes expansion in the ultraTree
        private bool[] SaveLibraryTreeNodesState()
        {
            // Slot 0 holds the root node and slots 1 to 5 hold its first five children. The tree
            // must have a root with at least five category nodes.
            bool[] nodesExpanded = new bool[1 + 5];
            nodesExpanded[0] = this.library_ultraTree.Nodes[0].Expanded;
            for (int i = 0; i < 5; i++) {
                nodesExpanded[1 + i] = this.library_ultraTree.Nodes[0].Nodes[i].Expanded;
            }
            return nodesExpanded;
        }

        // restore the state of the nodes expansion in the ultraTree
        private void RestoreLibraryTreeNodesState(bool[] nodesExpanded)
        {
            // The array must come from SaveLibraryTreeNodesState, and the tree must keep the same
            // root and category order in between.
            this.library_ultraTree.Nodes[0].Expanded = nodesExpanded[0];
            for (int i = 0; i < 5; i++) {
                this.library_ultraTree.Nodes[0].Nodes[i].Expanded = nodesExpanded[1 + i];
            }
        }

        /// <summary>
        /// Add a new object of selected type to the library
        /// </summary>
        private void addNew_menuItem_Click(object sender, System.EventArgs e)
        {
            if (this.currentLibraryFilename == "") {
                return;
            }

            // Nothing happens when no tree node is selected, because the selected node's key is
            // what picks the object type.
            if (this.library_ultraTree.SelectedNodes.Count > 0) {
                bool[] nodesExpanded = SaveLibraryTreeNodesState();
                AddNewObject(this.library_ultraTree.SelectedNodes[0].Key);
                RestoreLibraryTreeNodesState(nodesExpanded);
            }
        }
    }

}
