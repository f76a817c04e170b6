/*
 * Defines the main window of the particle generator as a Windows Forms form. Its fields hold the
 * docking, toolbar, tree, list, timeline, property-grid and preview controls, along with the
 * editing state shared by the form's handlers. The constructor first builds the controls and
 * paints the preview area black. It then calls a fixed series of initialization steps, restores a
 * saved window layout from the user's roaming profile, fills the library tree and loads the
 * recent-projects list. Several fields are static, so the message texts, icons, library, bitmaps
 * and modified flag are shared by every instance of the form and are reachable from other classes
 * without a form reference.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinTree;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.Misc;
using System.Threading;
using System.Resources;
using VSDSupport;
using VSDSupport.Particles;
using Localization;
using VSDSupport.ParticleEngine;

namespace ParticleGenerator
{
	public partial class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// The toolbar manager places toolbars into these four dock areas, one for each edge of the
		/// form.
		/// </summary>
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsManager ultraToolbarsManager1;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _MainForm_Toolbars_Dock_Area_Left;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _MainForm_Toolbars_Dock_Area_Right;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _MainForm_Toolbars_Dock_Area_Top;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _MainForm_Toolbars_Dock_Area_Bottom;
		/// <summary>
		/// The dock manager moves panes that are unpinned into these tab areas along each edge, and
		/// uses the auto-hide control to slide a collapsed pane out over the form.
		/// </summary>
		private Infragistics.Win.UltraWinDock.UltraDockManager ultraDockManager1;
		private Infragistics.Win.UltraWinDock.UnpinnedTabArea _MainFormUnpinnedTabAreaLeft;
		private Infragistics.Win.UltraWinDock.UnpinnedTabArea _MainFormUnpinnedTabAreaRight;
		private Infragistics.Win.UltraWinDock.UnpinnedTabArea _MainFormUnpinnedTabAreaTop;
		private Infragistics.Win.UltraWinDock.UnpinnedTabArea _MainFormUnpinnedTabAreaBottom;
		private Infragistics.Win.UltraWinDock.AutoHideControl _MainFormAutoHideControl;
        private System.Windows.Forms.Panel library_panel;
        private Infragistics.Win.UltraWinDock.WindowDockingArea windowDockingArea1;
        private Infragistics.Win.UltraWinDock.DockableWindow dockableWindow1;
        private Infragistics.Win.UltraWinTree.UltraTree library_ultraTree;
        private System.Windows.Forms.ContextMenu library_contextMenu;
        private System.Windows.Forms.MenuItem addNew_menuItem;
        private System.Windows.Forms.MenuItem delete_menuItem;
        private System.Windows.Forms.MenuItem importItem_menuItem;
        private System.Windows.Forms.MenuItem exportItem_menuItem;
        private System.Windows.Forms.MenuItem duplicate_menuItem;

        /// <summary>
        /// Container for the non-control components created by InitializeComponent; Dispose
        /// releases everything added to it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ListView sets_listView;
		private Infragistics.Win.Misc.UltraButton new_ultraButton;
		private Infragistics.Win.Misc.UltraButton delete_ultraButton;
		private Infragistics.Win.Misc.UltraButton duplicate_ultraButton;
		private System.Windows.Forms.Panel sets_panel;
		private Infragistics.Win.UltraWinDock.WindowDockingArea windowDockingArea2;
		private Infragistics.Win.UltraWinDock.DockableWindow dockableWindow3;
		private System.Windows.Forms.Panel preview_panel;
		private Infragistics.Win.Misc.UltraButton play_ultraButton;
		private Infragistics.Win.Misc.UltraButton pause_ultraButton;
		private Infragistics.Win.Misc.UltraButton stop_ultraButton;
		private Infragistics.Win.Misc.UltraButton rotateCamera_ultraButton;
		private Infragistics.Win.Misc.UltraButton moveCamera_ultraButton;
		private Infragistics.Win.Misc.UltraButton zoomCamera_ultraButton;
		private Infragistics.Win.UltraWinDock.WindowDockingArea windowDockingArea3;
		private Infragistics.Win.UltraWinDock.WindowDockingArea windowDockingArea6;
		private Infragistics.Win.UltraWinDock.DockableWindow dockableWindow7;
		private Infragistics.Win.Misc.UltraButton refresh_ultraButton;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor objectName1_ultraTextEditor;
		private Infragistics.Win.Misc.UltraLabel objectName1_ultraLabel;
		private System.Windows.Forms.Panel properties_panel;
		private Infragistics.Win.Misc.UltraLabel objectName2_ultraLabel;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor objectName2_ultraTextEditor;
		private Infragistics.Win.Misc.UltraButton createFace_ultraButton;
		private Infragistics.Win.Misc.UltraButton deleteFace_ultraButton;
		private Infragistics.Win.Misc.UltraButton selectVertex_ultraButton;
		private Infragistics.Win.Misc.UltraButton moveVertex_ultraButton;
		private Infragistics.Win.Misc.UltraButton deleteVertex_ultraButton;
		private Infragistics.Win.Misc.UltraButton createVertex_ultraButton;
		private System.Windows.Forms.ToolTip toolTip1;
        private Infragistics.Win.Misc.UltraButton movePivot_ultraButton;
        private Infragistics.Win.Misc.UltraButton rotateSelectedVertex_ultraButton;
        private VSDComponents.VSDPropertyGrid properties_vsdPropertyGrid;
        private VSDComponents.VSDPropertyGrid testingParameters_vsdPropertyGrid;
        private Infragistics.Win.UltraWinDock.DockableWindow dockableWindow4;
        private System.Windows.Forms.ImageList imageList1;
        private Infragistics.Win.UltraWinDock.DockableWindow dockableWindow5;
        private System.Windows.Forms.ContextMenu behavior_contextMenu;
        private System.Windows.Forms.Timer sentinel_timer;
        private VSDComponents.Timeline behaviors_timeline;
        private System.Windows.Forms.MenuItem addCue_menuItem;
        private System.Windows.Forms.MenuItem deleteCues_menuItem;
        private System.Windows.Forms.ContextMenu behaviorCue_contextMenu;
        private System.Windows.Forms.MenuItem addModifier_menuItem;
        private System.Windows.Forms.MenuItem deleteModifier_menuItem;
        private System.Windows.Forms.MenuItem addColorModifier_menuItem;
        private System.Windows.Forms.MenuItem addColorIndexModifier_menuItem;
        private System.Windows.Forms.MenuItem addSizeModifier_menuItem;
        private System.Windows.Forms.MenuItem addGravityModifier_menuItem;
        private System.Windows.Forms.MenuItem addSprayModifier_menuItem;
        private System.Windows.Forms.MenuItem addMovementModifier_menuItem;
        private System.Windows.Forms.MenuItem addCueTimeModifier_menuItem;
        private System.Windows.Forms.MenuItem addVectorBaseModifier_menuItem;
        private System.Windows.Forms.MenuItem deleteColorModifier_menuItem;
        private System.Windows.Forms.MenuItem deleteColorIndexModifier_menuItem;
        private System.Windows.Forms.MenuItem deleteSizeModifier_menuItem;
        private System.Windows.Forms.MenuItem deleteGravityModifier_menuItem;
        private System.Windows.Forms.MenuItem deleteSprayModifier_menuItem;
        private System.Windows.Forms.MenuItem deleteMovementModifier_menuItem;
        private System.Windows.Forms.MenuItem deleteCueTimeModifier_menuItem;
        private System.Windows.Forms.MenuItem deleteVectorBaseModifier_menuItem;
        private System.Windows.Forms.ComboBox visualizationMode_comboBox;
        private System.Windows.Forms.MenuItem import3DS_menuItem;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.MenuItem menuItem5;
        private System.Windows.Forms.MenuItem addCoreLightModifier_menuItem;
        private System.Windows.Forms.MenuItem deleteCoreLightModifier_menuItem;
        private System.Windows.Forms.MenuItem addGlowModifier_menuItem;
        private System.Windows.Forms.MenuItem deleteGlowModifier_menuItem;
        private Infragistics.Win.Misc.UltraButton selectPolygon_ultraButton;
		private string nodeEdited_key;
		private string nodeEdited_text;
        private System.Windows.Forms.PictureBox preview_pictureBox;
		private System.Windows.Forms.Timer preview_timer;
        private ParticleExecuter particleExecuter;
        private Renderer renderer;

		private bool buttonClicked;
		private int oldX, oldY;
		private int[] selectedVertex;
		private int[] selectedPolygon;

        // Mesh translate
		private int selectedVector_x, selectedVector_y;
		/// <summary>
		/// Mesh translation keeps a current and an initial pair of integer coordinates for the
		/// selected vector and for each of its X, Y and Z axes, plus one flag per axis, so a drag
		/// can compare where it started with where it is now.
		/// </summary>
		private int selectedVectorX_x, selectedVectorX_y;
		private int selectedVectorY_x, selectedVectorY_y;
        private int selectedVectorZ_x, selectedVectorZ_y;
        private int initialSelectedVector_x, initialSelectedVector_y;
        private int initialSelectedVectorX_x, initialSelectedVectorX_y;
        private int initialSelectedVectorY_x, initialSelectedVectorY_y;
        private int initialSelectedVectorZ_x, initialSelectedVectorZ_y;
        private bool vectorXSelected, vectorYSelected, vectorZSelected;

        // Pivot translate
        private int pivot_selectedVector_x, pivot_selectedVector_y;
        /// <summary>
        /// Pivot translation has its own copy of the same coordinate pairs and axis flags, so
        /// moving the pivot and moving the mesh never overwrite each other's drag state.
        /// </summary>
        private int pivot_selectedVectorX_x, pivot_selectedVectorX_y;
        private int pivot_selectedVectorY_x, pivot_selectedVectorY_y;
        private int pivot_selectedVectorZ_x, pivot_selectedVectorZ_y;
        private int pivot_initialSelectedVector_x, pivot_initialSelectedVector_y;
        private int pivot_initialSelectedVectorX_x, pivot_initialSelectedVectorX_y;
        private int pivot_initialSelectedVectorY_x, pivot_initialSelectedVectorY_y;
        private int pivot_initialSelectedVectorZ_x, pivot_initialSelectedVectorZ_y;
        private bool pivot_vectorXSelected, pivot_vectorYSelected, pivot_vectorZSelected;

		private ToolType toolType;

        private Spray selectedSpray;
		private	string selectedSprayName;
        private int selectedSetIndex;

        private Particle selectedParticle;
		private	string selectedParticleName;

        private PolygonContainer selectedPolygonContainer;
		private	string selectedPolygonContainerName;

        private ParticleAppearanceContainer selectedAppearanceContainer;
        private string selectedAppearanceContainerName;

        private Behavior selectedBehavior;
        private string selectedBehaviorName;

        private int visualizationMode;

        private int selectedParameter;

        private int oldParticleTypeForBehavior;

        private bool controlPressed;

        private float pivotX, pivotY, pivotZ;
        private float cameraX, cameraY, cameraZ;
        private float cameraRX, cameraRY, cameraRZ;

        private ArrayList operationList;
        private int operationPos;
		private int[] createPolygonVertexes;
		private int createPolygonVertexesCount;

		/// <summary>
		/// These fields are static, so one copy is shared by all MainForm instances and other
		/// classes read them through the class name; disposing a form does not clear them.
		/// </summary>
		public static SDLocalization.MsgTexts messages;
		public static SDLocalization.IconSet icons;
        public static ParticleLibrary library;
		public static ArrayList particleBitmaps;
		private string currentLibraryFilename;
		/// <summary>
		/// Being static and a bool, it starts false until some code sets it, and any form instance
		/// sees the same value.
		/// </summary>
		public static bool projectModified;
		// RECENT PROJECTS //////////////////
		private	ArrayList				recentFileList;		
		private	ToolbarManager			myManager;
		////////////////////////////////////

        private Sentinel sentinel;		
        private bool				useProtection;

		/// <summary>
		/// InitializeComponent must run first, because every control field is null until it creates
		/// the controls, and the next two lines already use preview_pictureBox.
		/// </summary>
		public MainForm()
		{
			InitializeComponent();
            // Refresh invalidates the picture box and repaints it, so it shows the new black
            // background.
            preview_pictureBox.BackColor = System.Drawing.Color.Black;
            preview_pictureBox.Refresh();

            // General initializations
            InitializeVariables();

            // Language initializations
            InitializeLocalization();
            InitializeMainMenu();

            // Main project initializations (library)
            InitializeMainProject();
            
            // Messages
            InitializeMessages();

            // Icons
            InitializeIcons();

            // Current values for paremeters tab
            InitializePropertyGrids();

            // Desktop layout
            String roaming = Environment.GetEnvironmentVariable("APPDATA");
            // APPDATA names the roaming application-data folder, for example
            // C:\Users\name\AppData\Roaming, which gives
            // C:\Users\name\AppData\Roaming\ShowDirector\PartGen.layout. If the variable is unset,
            // GetEnvironmentVariable returns null, and string concatenation treats null as empty.
            // The result is then \ShowDirector\PartGen.layout, a path rooted at the current drive.
            String layoutFolder = roaming + @"\ShowDirector";
            OpenLayoutFromFile(layoutFolder + @"\PartGen.layout");
            
            RefreshLibraryTree();

            // Recent Projects List
            LoadRecentProjectsList();

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
            // When disposing is false, the call comes from the finalizer, and managed objects such
            // as the container must not be touched. The container is also null when the designer
            // created no non-visual components.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // Runs in both cases, so the base form releases its window handle and, when disposing,
            // its child controls.
            base.Dispose(disposing);
		}
 
	}
}
