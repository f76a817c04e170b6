/*
 * Sets up the main editor window's state and its controls. It resets the form's selection and tool
 * fields, creates an empty particle library, loads localized texts and icons, and fills the
 * buttons, tooltips, main menu, library tree and testing-parameter grid from them.
 * InitializeLocalization assigns the shared messages and icons objects, which every routine that
 * reads captions or bitmaps uses. The library tree and the testing grid read the library that
 * InitializeMainProject creates. An undo/redo history is kept as a list of operation objects plus
 * a cursor, operationPos, that separates done steps from redoable ones.
 */
namespace ParticleGenerator
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Windows.Forms;
    using Infragistics.Win;
    using Infragistics.Win.Misc;
    using Infragistics.Win.UltraWinDock;
    using Infragistics.Win.UltraWinEditors;
    using Infragistics.Win.UltraWinToolbars;
    using Infragistics.Win.UltraWinTree;
    using VSDSupport;
    using VSDSupport.Particles;

    public partial class MainForm : Form
    {
        /// <summary>
        /// Creates a new Sentinel on each call. Only when useProtection is set does it call Init,
        /// passing the form's native window handle as a raw pointer (hence unsafe), and return
        /// Init's result. Otherwise it returns true without calling Init. Reading Handle makes
        /// Windows Forms create the window handle if it does not exist yet.
        /// </summary>
        private unsafe bool InitializeSentinel()
        {
            this.sentinel = new Sentinel();
            if (this.useProtection)
            {
                return this.sentinel.Init(this.Handle.ToPointer(), 0x40, false);
            }
            return true;
        }

        /// <summary>
        /// Puts the form's editing state back to "nothing selected". Object references become null,
        /// names become empty strings and index fields become -1. Tool and key-state flags are
        /// cleared, the pivot returns to the origin, and the recent-file and operation lists are
        /// replaced with new empty lists.
        /// </summary>
        private void InitializeVariables()
        {
            this.nodeEdited_key = "";
            this.selectedSpray = null;
            this.selectedParticle = null;
            this.selectedPolygonContainer = null;
            this.selectedAppearanceContainer = null;
            this.selectedBehavior = null;
            this.particleExecuter = null;
            this.renderer = null;
            particleBitmaps = null;
            this.buttonClicked = false;
            this.toolType = ToolType.None;
            projectModified = false;
            this.vectorXSelected = false;
            this.vectorYSelected = false;
            this.vectorZSelected = false;
            this.pivot_vectorXSelected = false;
            this.pivot_vectorYSelected = false;
            this.pivot_vectorZSelected = false;
            this.selectedSprayName = "";
            this.selectedParticleName = "";
            this.selectedPolygonContainerName = "";
            this.selectedAppearanceContainerName = "";
            // -1 stands for no set selected, as it does for selectedParameter and
            // oldParticleTypeForBehavior below.
            this.selectedSetIndex = -1;
            this.recentFileList = new ArrayList();
            this.operationList = new ArrayList();
            // Holds up to three vertex indexes collected while a polygon is being created.
            // createPolygonVertexesCount tells how many of the three slots are filled, starting
            // from zero.
            this.createPolygonVertexes = new int[3];
            this.createPolygonVertexesCount = 0;
            this.selectedVertex = null;
            this.selectedPolygon = null;
            this.controlPressed = false;
            this.selectedBehavior = null;
            this.selectedBehaviorName = "";
            this.selectedParameter = -1;
            this.oldParticleTypeForBehavior = -1;
            this.pivotX = 0f;
            this.pivotY = 0f;
            this.pivotZ = 0f;
            this.visualizationMode = 0;
        }

        /// <summary>
        /// Replaces the current library with a new empty one named "(noname)", clears the file name
        /// so no file is associated with it, and marks the project unmodified. UpdateMainTitle is
        /// called last so it reads the new name, flag and file name.
        /// </summary>
        private void InitializeMainProject()
        {
            library = new ParticleLibrary();
            library.Name = "(noname)";
            projectModified = false;
            this.currentLibraryFilename = "";
            this.UpdateMainTitle();
        }

        /// <summary>
        /// Gives each toolbar button its image by looking up a key in the icon set. icons must
        /// already have been assigned, as InitializeLocalization does, and the bitmaps come from
        /// the "ParticleGenerator" set chosen there.
        /// </summary>
        private void InitializeIcons()
        {
            this.play_ultraButton.Appearance.Image = icons.getBitmap("play");
            this.pause_ultraButton.Appearance.Image = icons.getBitmap("pause");
            this.stop_ultraButton.Appearance.Image = icons.getBitmap("stop");
            this.refresh_ultraButton.Appearance.Image = icons.getBitmap("refresh");
            this.createFace_ultraButton.Appearance.Image = icons.getBitmap("create_polygon");
            this.createVertex_ultraButton.Appearance.Image = icons.getBitmap("create_vertex");
            this.deleteFace_ultraButton.Appearance.Image = icons.getBitmap("delete_polygon");
            this.deleteVertex_ultraButton.Appearance.Image = icons.getBitmap("delete_vertex");
            this.selectPolygon_ultraButton.Appearance.Image = icons.getBitmap("polygon_selection");
            this.selectVertex_ultraButton.Appearance.Image = icons.getBitmap("vertex_selection");
            this.moveCamera_ultraButton.Appearance.Image = icons.getBitmap("move_camera");
            this.rotateCamera_ultraButton.Appearance.Image = icons.getBitmap("rotate_camera");
            this.zoomCamera_ultraButton.Appearance.Image = icons.getBitmap("zoom_camera");
            this.movePivot_ultraButton.Appearance.Image = icons.getBitmap("move_pivot");
            this.rotateSelectedVertex_ultraButton.Appearance.Image = icons.getBitmap("rotate_selected_vertex");
            this.moveVertex_ultraButton.Appearance.Image = icons.getBitmap("move_vertex");
        }

        /// <summary>
        /// Sets button and label captions and button tooltips from message keys. Both object-name
        /// labels use the same key, so they always show the same text.
        /// </summary>
        private void InitializeMessages()
        {
            this.new_ultraButton.Text = messages.getMessage("TxtPGESprayForm_NewSet");
            this.delete_ultraButton.Text = messages.getMessage("TxtPGESprayForm_DeleteSet");
            this.duplicate_ultraButton.Text = messages.getMessage("TxtPGESprayForm_DuplicateSet");
            this.objectName1_ultraLabel.Text = messages.getMessage("TxtPGEMainForm_Object");
            this.objectName2_ultraLabel.Text = messages.getMessage("TxtPGEMainForm_Object");
            this.toolTip1.SetToolTip(this.play_ultraButton, messages.getMessage("TooltipPGE_Play"));
            this.toolTip1.SetToolTip(this.pause_ultraButton, messages.getMessage("TooltipPGE_Pause"));
            this.toolTip1.SetToolTip(this.stop_ultraButton, messages.getMessage("TooltipPGE_Stop"));
            this.toolTip1.SetToolTip(this.refresh_ultraButton, messages.getMessage("TooltipPGE_Refresh"));
            this.toolTip1.SetToolTip(this.selectVertex_ultraButton, messages.getMessage("TooltipPGE_SelectVertex"));
            this.toolTip1.SetToolTip(this.selectPolygon_ultraButton, messages.getMessage("TooltipPGE_SelectPolygon"));
            this.toolTip1.SetToolTip(this.createVertex_ultraButton, messages.getMessage("TooltipPGE_CreateVertex"));
            this.toolTip1.SetToolTip(this.createFace_ultraButton, messages.getMessage("TooltipPGE_CreatePolygon"));
            this.toolTip1.SetToolTip(this.deleteVertex_ultraButton, messages.getMessage("TooltipPGE_DeleteVertex"));
            this.toolTip1.SetToolTip(this.deleteFace_ultraButton, messages.getMessage("TooltipPGE_DeletePolygon"));
            this.toolTip1.SetToolTip(this.moveVertex_ultraButton, messages.getMessage("TooltipPGE_MoveVertex"));
            this.toolTip1.SetToolTip(this.rotateCamera_ultraButton, messages.getMessage("TooltipPGE_RotateCamera"));
            this.toolTip1.SetToolTip(this.moveCamera_ultraButton, messages.getMessage("TooltipPGE_MoveCamera"));
            this.toolTip1.SetToolTip(this.zoomCamera_ultraButton, messages.getMessage("TooltipPGE_ZoomCamera"));
            this.toolTip1.SetToolTip(this.movePivot_ultraButton, messages.getMessage("TooltipPGE_MovePivot"));
            this.toolTip1.SetToolTip(this.rotateSelectedVertex_ultraButton, messages.getMessage("TooltipPGE_RotateVertex"));
        }

        /// <summary>
        /// Rebuilds the testing-parameter grid from scratch in three categories: standard
        /// parameters, colors and behavior parameters. Before clearing the grid, it reads the index
        /// chosen in the old "Particle Type" enum so that choice can survive the rebuild.
        /// </summary>
        private void InitializeTestingParameters()
        {
            // The default -1 stays when the grid has no such category or item yet, as on the first
            // call.
            this.oldParticleTypeForBehavior = -1;
            VSDComponents.VSDPropertyGridItemCategory category = this.testingParameters_vsdPropertyGrid.GetCategory("Behavior Parameters");
            VSDComponents.VSDPropertyGridItem item = null;
            if (category != null)
            {
                item = category.GetItem("Particle Type");
                if (item != null)
                {
                    this.oldParticleTypeForBehavior = ((VSDComponents.VSDPropertyGridItemEnum) item).SelectedIndex;
                }
            }
            // The saved index was read above, so it is safe to clear the grid now.
            this.testingParameters_vsdPropertyGrid.ClearCategories();
            // This title and the color category title are localized, unlike the behavior category
            // below.
            category = this.testingParameters_vsdPropertyGrid.AddCategory(messages.getMessage("TxtPGEMainForm_StandardParameters"), "", "");
            // Standard parameters are given their default values in order: height 100, tail length
            // 50, and duration 2000.
            item = category.AddItem(messages.getMessage("TxtPGEMainForm_Height"), "", "", VSDComponents.VSDPropertyGridItemType.VPG_Integer);
            ((VSDComponents.VSDPropertyGridItemInteger) item).Value = 100;
            item = category.AddItem(messages.getMessage("TxtPGEMainForm_TailLength"), "", "", VSDComponents.VSDPropertyGridItemType.VPG_Integer);
            ((VSDComponents.VSDPropertyGridItemInteger) item).Value = 50;
            item = category.AddItem(messages.getMessage("TxtPGEMainForm_Duration"), "", "", VSDComponents.VSDPropertyGridItemType.VPG_Integer);
            ((VSDComponents.VSDPropertyGridItemInteger) item).Value = 2000;
            // Colors 0 to 3 start as white (255, 255, 255). Colors 4 to 7 get no value here, so
            // they keep whatever default the grid item gives them.
            category = this.testingParameters_vsdPropertyGrid.AddCategory(messages.getMessage("TxtPGEMainForm_ColorString"), "", "");
            item = category.AddItem(messages.getMessage("TxtPGEMainForm_Color") + " 0", "", "", VSDComponents.VSDPropertyGridItemType.VPG_Color);
            ((VSDComponents.VSDPropertyGridItemColor) item).Value = Color.FromArgb(0xff, 0xff, 0xff);
            item = category.AddItem(messages.getMessage("TxtPGEMainForm_Color") + " 1", "", "", VSDComponents.VSDPropertyGridItemType.VPG_Color);
            ((VSDComponents.VSDPropertyGridItemColor) item).Value = Color.FromArgb(0xff, 0xff, 0xff);
            item = category.AddItem(messages.getMessage("TxtPGEMainForm_Color") + " 2", "", "", VSDComponents.VSDPropertyGridItemType.VPG_Color);
            ((VSDComponents.VSDPropertyGridItemColor) item).Value = Color.FromArgb(0xff, 0xff, 0xff);
            item = category.AddItem(messages.getMessage("TxtPGEMainForm_Color") + " 3", "", "", VSDComponents.VSDPropertyGridItemType.VPG_Color);
            item = category.AddItem(messages.getMessage("TxtPGEMainForm_Color") + " 4", "", "", VSDComponents.VSDPropertyGridItemType.VPG_Color);
            item = category.AddItem(messages.getMessage("TxtPGEMainForm_Color") + " 5", "", "", VSDComponents.VSDPropertyGridItemType.VPG_Color);
            item = category.AddItem(messages.getMessage("TxtPGEMainForm_Color") + " 6", "", "", VSDComponents.VSDPropertyGridItemType.VPG_Color);
            item = category.AddItem(messages.getMessage("TxtPGEMainForm_Color") + " 7", "", "", VSDComponents.VSDPropertyGridItemType.VPG_Color);
            // Recreated with the same literal title and item name that the lookup at the top
            // searches for. Changing one of those strings without the other would lose the saved
            // particle choice on every rebuild.
            category = this.testingParameters_vsdPropertyGrid.AddCategory("Behavior Parameters", "", "");
            item = category.AddItem("Particle Type", "", "", VSDComponents.VSDPropertyGridItemType.VPG_Enum);
            // Enum entries follow library order, so entry i names particle i.
            int particleCount = library.ParticleCount;
            for (int i = 0; i < particleCount; i++)
            {
                ((VSDComponents.VSDPropertyGridItemEnum) item).Add(library.get_Particle(i).Name, "");
            }
            // On the first call, or when no earlier selection was found, the first particle is
            // chosen.
            if (this.oldParticleTypeForBehavior == -1)
            {
                this.oldParticleTypeForBehavior = 0;
            }
            // A saved index is reapplied only if it still fits the current list. For example, if
            // index 2 was selected and the library now has two particles, 2 < 2 fails and no
            // SelectedIndex is set. With zero particles, even the default 0 is skipped.
            if ((this.oldParticleTypeForBehavior >= 0) && (this.oldParticleTypeForBehavior < particleCount))
            {
                ((VSDComponents.VSDPropertyGridItemEnum) item).SelectedIndex = this.oldParticleTypeForBehavior;
            }
            // The activation time and one integer item per importer string of the selected
            // behavior are added only when at least one particle exists and a behavior is
            // selected. Each of these items starts at 0.
            if ((library.ParticleCount > 0) && (this.selectedBehavior != null))
            {
                item = category.AddItem("Activation Time", "", "", VSDComponents.VSDPropertyGridItemType.VPG_Integer, false);
                ((VSDComponents.VSDPropertyGridItemInteger) item).Value = 0;
                ArrayList importerStrings = this.selectedBehavior.GetImporterStrings();
                for (int j = 0; j < importerStrings.Count; j++)
                {
                    item = category.AddItem((string) importerStrings[j], "", "", VSDComponents.VSDPropertyGridItemType.VPG_Integer, false);
                    ((VSDComponents.VSDPropertyGridItemInteger) item).Value = 0;
                }
            }
            // Called once, after every category and item is added, so the grid shows the whole
            // rebuilt contents.
            this.testingParameters_vsdPropertyGrid.RefreshCategories();
        }

        /// <summary>
        /// Empties the properties grid, then rebuilds the testing grid. The library must exist
        /// first because InitializeTestingParameters reads its particle list.
        /// </summary>
        private void InitializePropertyGrids()
        {
            this.properties_vsdPropertyGrid.ClearCategories();
            this.properties_vsdPropertyGrid.RefreshCategories();
            this.InitializeTestingParameters();
        }

        /// <summary>
        /// Records a new operation at the cursor. Entries at or past operationPos are steps that
        /// were undone, and they are removed first, so a new action discards the redo tail.
        /// Example: with [A, B, C] and operationPos 1 after two undos, adding D removes B and C,
        /// giving [A, D] with operationPos 2.
        /// </summary>
        private void AddToOperationList(object obj)
        {
            // Removing at the same index shifts later entries down each time, so this loop clears
            // everything from operationPos to the end.
            while (this.operationPos < this.operationList.Count)
            {
                this.operationList.RemoveAt(this.operationPos);
            }
            this.operationList.Add(obj);
            this.operationPos++;
        }

        /// <summary>
        /// Returns the entry just before the cursor, the most recent done operation, and moves the
        /// cursor back one. It returns null when the cursor is at 0, so callers must handle null.
        /// Example: [A, D] with pos 2 returns D and leaves pos 1.
        /// </summary>
        private object GetPreviousOperation()
        {
            if (this.operationPos > 0)
            {
                object operation = this.operationList[this.operationPos - 1];
                this.operationPos--;
                return operation;
            }
            return null;
        }

        /// <summary>
        /// Returns the entry at the cursor, the last undone operation, and advances the cursor. It
        /// returns null when the cursor is at the end of the list. Example: [A, D] with pos 1
        /// returns D and leaves pos 2.
        /// </summary>
        private object GetNextOperation()
        {
            if (this.operationPos < this.operationList.Count)
            {
                object operation = this.operationList[this.operationPos];
                this.operationPos++;
                return operation;
            }
            return null;
        }

        /// <summary>
        /// Resets the list and the cursor together, because the other history methods assume
        /// operationPos lies between 0 and the list's count.
        /// </summary>
        private void ClearOperationList()
        {
            this.operationList.Clear();
            this.operationPos = 0;
        }

        /// <summary>
        /// Discards all nodes and rebuilds the tree. The root is keyed "libraryName" and shows the
        /// library name, with five group nodes keyed sprays, behaviors, meshes, appearances and
        /// particles. Each group holds one node per library item, keyed by a type prefix plus the
        /// item's index; for example, the third spray gets "spray_2". Because keys are positions,
        /// the tree must be rebuilt after items are added, removed or reordered, or the keys stop
        /// matching the library.
        /// </summary>
        private void RefreshLibraryTree()
        {
            this.library_ultraTree.Nodes.Clear();
            this.library_ultraTree.Nodes.Add("libraryName", library.Name);
            this.library_ultraTree.Nodes["libraryName"].Nodes.Add("sprays", messages.getMessage("MnuPGESprays"));
            this.library_ultraTree.Nodes["libraryName"].Nodes.Add("behaviors", messages.getMessage("MnuPGEBehaviors"));
            this.library_ultraTree.Nodes["libraryName"].Nodes.Add("meshes", messages.getMessage("MnuPGEMeshes"));
            this.library_ultraTree.Nodes["libraryName"].Nodes.Add("appearances", messages.getMessage("MnuPGEAppearances"));
            this.library_ultraTree.Nodes["libraryName"].Nodes.Add("particles", messages.getMessage("MnuPGEParticles"));
            for (int i = 0; i < library.SprayCount; i++)
            {
                this.library_ultraTree.Nodes["libraryName"].Nodes["sprays"].Nodes.Add("spray_" + Convert.ToString(i), library.get_Spray(i).Name);
            }
            for (int j = 0; j < library.BehaviorCount; j++)
            {
                this.library_ultraTree.Nodes["libraryName"].Nodes["behaviors"].Nodes.Add("behavior_" + Convert.ToString(j), library.get_Behavior(j).Name);
            }
            // The "meshes" group lists the library's polygon containers.
            for (int k = 0; k < library.PolygonContainerCount; k++)
            {
                this.library_ultraTree.Nodes["libraryName"].Nodes["meshes"].Nodes.Add("mesh_" + Convert.ToString(k), library.get_PolygonContainer(k).Name);
            }
            for (int m = 0; m < library.AppearanceContainerCount; m++)
            {
                this.library_ultraTree.Nodes["libraryName"].Nodes["appearances"].Nodes.Add("appearance_" + Convert.ToString(m), library.get_AppearanceContainer(m).Name);
            }
            for (int n = 0; n < library.ParticleCount; n++)
            {
                this.library_ultraTree.Nodes["libraryName"].Nodes["particles"].Nodes.Add("particle_" + Convert.ToString(n), library.get_Particle(n).Name);
            }
        }

        /// <summary>
        /// Builds the main menu bar through a ToolbarManager wrapper over ultraToolbarsManager1.
        /// Top-level popups are added first because later entries name them as parents. Each string
        /// array is a path of parent popup keys from the top level down. For example, {
        /// "tools_PopupMenu", "sprays_PopupMenu" } places an entry in the Sprays submenu of Tools,
        /// and that submenu must already have been added under tools_PopupMenu.
        /// </summary>
        private void InitializeMainMenu()
        {
            this.myManager = new ToolbarManager(this.ultraToolbarsManager1);
            this.myManager.AddToolbar("MainMenu", true);
            this.myManager.AddPopupMenu("MainMenu", null, "file_PopupMenu", messages.getMessage("MnuPGEFile"), true);
            this.myManager.AddPopupMenu("MainMenu", null, "edit_PopupMenu", messages.getMessage("MnuPGEEdit"), true);
            this.myManager.AddPopupMenu("MainMenu", null, "window_PopupMenu", messages.getMessage("MnuPGEWindow"), true);
            this.myManager.AddPopupMenu("MainMenu", null, "tools_PopupMenu", messages.getMessage("MnuPGETools"), true);
            this.myManager.AddPopupMenu("MainMenu", null, "layout_PopupMenu", messages.getMessage("MnuPGELayout"), true);
            this.myManager.AddMenuVoice("MainMenu", new string[] { "edit_PopupMenu" }, "undo_MenuVoice", messages.getMessage("MnuPGEUndo"));
            this.myManager.AddMenuVoice("MainMenu", new string[] { "edit_PopupMenu" }, "redo_MenuVoice", messages.getMessage("MnuPGERedo"));
            this.myManager.AddMenuVoice("MainMenu", new string[] { "file_PopupMenu" }, "newProject_MenuVoice", messages.getMessage("MnuPGENewProject"));
            this.myManager.AddMenuVoice("MainMenu", new string[] { "file_PopupMenu" }, "openProject_MenuVoice", messages.getMessage("MnuPGEOpenProject"));
            this.myManager.AddMenuVoice("MainMenu", new string[] { "file_PopupMenu" }, "saveProject_MenuVoice", messages.getMessage("MnuPGESaveProject"));
            this.myManager.AddMenuVoice("MainMenu", new string[] { "file_PopupMenu" }, "saveProjectAs_MenuVoice", messages.getMessage("MnuPGESaveProjectAs"));
            this.myManager.AddMenuVoice("MainMenu", new string[] { "file_PopupMenu" }, "closeProject_MenuVoice", messages.getMessage("MnuPGECloseProject"));
            this.myManager.AddMenuVoice("MainMenu", new string[] { "file_PopupMenu" }, "projectProperties_MenuVoice", messages.getMessage("MnuPGEProjectProperties"));
            // Recent projects is added as a popup, and no entries are added to it in this method.
            this.myManager.AddPopupMenu("MainMenu", new string[] { "file_PopupMenu" }, "recentProjects_MenuVoice", messages.getMessage("MnuPGERecentProjects"), false);
            this.myManager.AddMenuVoice("MainMenu", new string[] { "file_PopupMenu" }, "quit_MenuVoice", messages.getMessage("MnuPGEQuit"));
            // The Window entries are state buttons rather than plain menu items, one per panel.
            this.myManager.AddStateButton("MainMenu", new string[] { "window_PopupMenu" }, "libraryPanel_MenuVoice", messages.getMessage("MnuPGELibraryPanel"), true);
            this.myManager.AddStateButton("MainMenu", new string[] { "window_PopupMenu" }, "previewPanel_MenuVoice", messages.getMessage("MnuPGEPreviewPanel"), true);
            this.myManager.AddStateButton("MainMenu", new string[] { "window_PopupMenu" }, "setsPanel_MenuVoice", messages.getMessage("MnuPGESetsPanel"), true);
            this.myManager.AddStateButton("MainMenu", new string[] { "window_PopupMenu" }, "propertiesPanel_MenuVoice", messages.getMessage("MnuPGEPropertiesPanel"), true);
            this.myManager.AddStateButton("MainMenu", new string[] { "window_PopupMenu" }, "testingParametersPanel_MenuVoice", messages.getMessage("MnuPGETestingParametersPanel"), true);
            // The five object submenus under Tools repeat the same add, delete and duplicate
            // captions. Only the entry keys tell them apart, and Meshes alone also offers a 3DS
            // import entry.
            this.myManager.AddPopupMenu("MainMenu", new string[] { "tools_PopupMenu" }, "sprays_PopupMenu", messages.getMessage("MnuPGESprays"), false);
            this.myManager.AddMenuVoice("MainMenu", new string[] { "tools_PopupMenu", "sprays_PopupMenu" }, "addNewSpray_MenuVoice", messages.getMessage("MnuPGEAddNewObject"));
            this.myManager.AddMenuVoice("MainMenu", new string[] { "tools_PopupMenu", "sprays_PopupMenu" }, "deleteSpray_MenuVoice", messages.getMessage("MnuPGEDeleteObject"));
            this.myManager.AddMenuVoice("MainMenu", new string[] { "tools_PopupMenu", "sprays_PopupMenu" }, "duplicateSpray_MenuVoice", messages.getMessage("MnuPGEDuplicateObject"));
            this.myManager.AddPopupMenu("MainMenu", new string[] { "tools_PopupMenu" }, "behaviors_PopupMenu", messages.getMessage("MnuPGEBehaviors"), false);
            this.myManager.AddMenuVoice("MainMenu", new string[] { "tools_PopupMenu", "behaviors_PopupMenu" }, "addNewBehavior_MenuVoice", messages.getMessage("MnuPGEAddNewObject"));
            this.myManager.AddMenuVoice("MainMenu", new string[] { "tools_PopupMenu", "behaviors_PopupMenu" }, "deleteBehavior_MenuVoice", messages.getMessage("MnuPGEDeleteObject"));
            this.myManager.AddMenuVoice("MainMenu", new string[] { "tools_PopupMenu", "behaviors_PopupMenu" }, "duplicateBehavior_MenuVoice", messages.getMessage("MnuPGEDuplicateObject"));
            this.myManager.AddPopupMenu("MainMenu", new string[] { "tools_PopupMenu" }, "meshes_PopupMenu", messages.getMessage("MnuPGEMeshes"), false);
            this.myManager.AddMenuVoice("MainMenu", new string[] { "tools_PopupMenu", "meshes_PopupMenu" }, "addNewMesh_MenuVoice", messages.getMessage("MnuPGEAddNewObject"));
            this.myManager.AddMenuVoice("MainMenu", new string[] { "tools_PopupMenu", "meshes_PopupMenu" }, "deleteMesh_MenuVoice", messages.getMessage("MnuPGEDeleteObject"));
            this.myManager.AddMenuVoice("MainMenu", new string[] { "tools_PopupMenu", "meshes_PopupMenu" }, "duplicateMesh_MenuVoice", messages.getMessage("MnuPGEDuplicateObject"));
            this.myManager.AddMenuVoice("MainMenu", new string[] { "tools_PopupMenu", "meshes_PopupMenu" }, "import3DS_MenuVoice", messages.getMessage("MnuPGEImport3DS"));
            this.myManager.AddPopupMenu("MainMenu", new string[] { "tools_PopupMenu" }, "appearances_PopupMenu", messages.getMessage("MnuPGEAppearances"), false);
            this.myManager.AddMenuVoice("MainMenu", new string[] { "tools_PopupMenu", "appearances_PopupMenu" }, "addNewAppearance_MenuVoice", messages.getMessage("MnuPGEAddNewObject"));
            this.myManager.AddMenuVoice("MainMenu", new string[] { "tools_PopupMenu", "appearances_PopupMenu" }, "deleteAppearance_MenuVoice", messages.getMessage("MnuPGEDeleteObject"));
            this.myManager.AddMenuVoice("MainMenu", new string[] { "tools_PopupMenu", "appearances_PopupMenu" }, "duplicateAppearance_MenuVoice", messages.getMessage("MnuPGEDuplicateObject"));
            this.myManager.AddPopupMenu("MainMenu", new string[] { "tools_PopupMenu" }, "particles_PopupMenu", messages.getMessage("MnuPGEParticles"), false);
            this.myManager.AddMenuVoice("MainMenu", new string[] { "tools_PopupMenu", "particles_PopupMenu" }, "addNewParticle_MenuVoice", messages.getMessage("MnuPGEAddNewObject"));
            this.myManager.AddMenuVoice("MainMenu", new string[] { "tools_PopupMenu", "particles_PopupMenu" }, "deleteParticle_MenuVoice", messages.getMessage("MnuPGEDeleteObject"));
            this.myManager.AddMenuVoice("MainMenu", new string[] { "tools_PopupMenu", "particles_PopupMenu" }, "duplicateParticle_MenuVoice", messages.getMessage("MnuPGEDuplicateObject"));
            this.myManager.AddMenuVoice("MainMenu", new string[] { "tools_PopupMenu" }, "particleBitmap_PopupMenu", messages.getMessage("MnuPGEParticleBitmap"));
            this.myManager.AddMenuVoice("MainMenu", new string[] { "tools_PopupMenu" }, "createStandardBehaviors_PopupMenu", messages.getMessage("MnuPGECreateStandardBehaviors"));
            this.myManager.AddMenuVoice("MainMenu", new string[] { "layout_PopupMenu" }, "openLayout_MenuVoice", messages.getMessage("MnuPGEOpenLayout"));
            this.myManager.AddMenuVoice("MainMenu", new string[] { "layout_PopupMenu" }, "saveLayout_MenuVoice", messages.getMessage("MnuPGESaveLayout"));
            this.myManager.AddMenuVoice("MainMenu", new string[] { "layout_PopupMenu" }, "saveLayoutAsDefault_MenuVoice", messages.getMessage("MnuPGESaveLayoutAsDefault"));
            // Captions for the context-menu items are set here too. Each add/delete modifier pair
            // shares one caption key, so both color modifier items, for example, show the same
            // text.
            this.addCue_menuItem.Text = messages.getMessage("TxtPGEPopupMenu_AddCue");
            this.deleteCues_menuItem.Text = messages.getMessage("TxtPGEPopupMenu_DeleteCues");
            this.addModifier_menuItem.Text = messages.getMessage("TxtPGEPopupMenu_Add");
            this.deleteModifier_menuItem.Text = messages.getMessage("TxtPGEPopupMenu_Delete");
            this.addColorModifier_menuItem.Text = messages.getMessage("TxtPGEColorModifier_Caption");
            this.addColorIndexModifier_menuItem.Text = messages.getMessage("TxtPGEColorIndexModifier_Caption");
            this.addSizeModifier_menuItem.Text = messages.getMessage("TxtPGESizeModifier_Caption");
            this.addGravityModifier_menuItem.Text = messages.getMessage("TxtPGEGravityModifier_Caption");
            this.addSprayModifier_menuItem.Text = messages.getMessage("TxtPGESprayModifier_Caption");
            this.addMovementModifier_menuItem.Text = messages.getMessage("TxtPGEMovementModifier_Caption");
            this.addCueTimeModifier_menuItem.Text = messages.getMessage("TxtPGECueTimeModifier_Caption");
            this.addVectorBaseModifier_menuItem.Text = messages.getMessage("TxtPGEVectorBaseModifier_Caption");
            this.deleteColorModifier_menuItem.Text = messages.getMessage("TxtPGEColorModifier_Caption");
            this.deleteColorIndexModifier_menuItem.Text = messages.getMessage("TxtPGEColorIndexModifier_Caption");
            this.deleteSizeModifier_menuItem.Text = messages.getMessage("TxtPGESizeModifier_Caption");
            this.deleteGravityModifier_menuItem.Text = messages.getMessage("TxtPGEGravityModifier_Caption");
            this.deleteSprayModifier_menuItem.Text = messages.getMessage("TxtPGESprayModifier_Caption");
            this.deleteMovementModifier_menuItem.Text = messages.getMessage("TxtPGEMovementModifier_Caption");
            this.deleteCueTimeModifier_menuItem.Text = messages.getMessage("TxtPGECueTimeModifier_Caption");
            this.deleteVectorBaseModifier_menuItem.Text = messages.getMessage("TxtPGEVectorBaseModifier_Caption");
        }

        /// <summary>
        /// Creates the message-text and icon-set objects. It selects the "ParticleGenerator"
        /// message file, the en-us language and the "ParticleGenerator" icon set. This must run
        /// before any method here that calls messages.getMessage or icons.getBitmap.
        /// </summary>
        private void InitializeLocalization()
        {
            messages = new Localization.SDLocalization.MsgTexts();
            messages.messageFileName = "ParticleGenerator";
            messages.language("en-us");
            icons = new Localization.SDLocalization.IconSet();
            icons.CurrentIconSet = "ParticleGenerator";
        }
    }
}
