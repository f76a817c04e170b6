/*
 * Builds Infragistics toolbars and menus by string key on top of a wrapped UltraToolbarsManager.
 * Each add method creates a tool and registers it in the manager's root Tools collection. It then
 * places an instance of that tool, by key, on a toolbar or inside a popup menu reached by walking
 * a path of keys. Calls must run in order: the toolbar first, then each parent popup menu, then
 * its children and buttons, since each step of a path looks up a tool that was already added.
 */
namespace ParticleGenerator
{
    public class ToolbarManager
    {
        /// <summary>
        /// Every Add method dereferences this field, so those methods need the constructor that
        /// takes a manager.
        /// </summary>
        Infragistics.Win.UltraWinToolbars.UltraToolbarsManager manager;
        
        public ToolbarManager()
        {
            this.manager = null;
        }

        public ToolbarManager(Infragistics.Win.UltraWinToolbars.UltraToolbarsManager man)
        {
            this.manager = man;
        }

        /// <summary>
        /// The mainToolbar flag makes the new toolbar act as the main menu bar.
        /// </summary>
        public void AddToolbar(string key,bool mainToolbar)
        {
            Infragistics.Win.UltraWinToolbars.UltraToolbar toolbar;

            toolbar = this.manager.Toolbars.AddToolbar(key);
            toolbar.IsMainMenuBar = mainToolbar;
        }

        /// <summary>
        /// With null parent keys the menu goes directly on the toolbar. Otherwise the first key is
        /// looked up on the toolbar and each later key inside the previous popup, so
        /// {"File","Recent"} nests the new menu under File, then Recent.
        /// </summary>
        public void AddPopupMenu(string toolbarKey, string[] fatherPopupMenuKeys, string popupMenuKey, string caption, bool tearAway)
        {
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool, currPopupMenuTool;
            Infragistics.Win.UltraWinToolbars.UltraToolbar toolbar;
                                 
            toolbar = this.manager.Toolbars[toolbarKey];
            popupMenuTool = new Infragistics.Win.UltraWinToolbars.PopupMenuTool(popupMenuKey);
            popupMenuTool.SharedProps.Caption = caption;
            popupMenuTool.AllowTearaway = tearAway;
            // The tool has to be in the root collection before AddTool can place an instance of it
            // by key.
            this.manager.Tools.Add(popupMenuTool);
            if (fatherPopupMenuKeys != null)
            {
                currPopupMenuTool = (Infragistics.Win.UltraWinToolbars.PopupMenuTool)toolbar.Tools[fatherPopupMenuKeys[0]];
                for (int i = 1; i < fatherPopupMenuKeys.Length; i++)
                {
                    currPopupMenuTool = (Infragistics.Win.UltraWinToolbars.PopupMenuTool)currPopupMenuTool.Tools[fatherPopupMenuKeys[i]];
                }
                currPopupMenuTool.Tools.AddTool(popupMenuKey);
            }
            else
                toolbar.Tools.AddTool(popupMenuKey);
        }

        /// <summary>
        /// Adds a plain button at the end of the popup path; with null keys nothing is created,
        /// unlike AddPopupMenu.
        /// </summary>
        public void AddMenuVoice(string toolbarKey, string[] popupMenuKeys, string menuVoiceKey, string caption)
        {
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool;
            Infragistics.Win.UltraWinToolbars.ButtonTool menuVoiceTool;
            Infragistics.Win.UltraWinToolbars.UltraToolbar toolbar;

            if (popupMenuKeys != null)
            {
                toolbar = this.manager.Toolbars[toolbarKey];
                popupMenuTool = (Infragistics.Win.UltraWinToolbars.PopupMenuTool)toolbar.Tools[popupMenuKeys[0]];
                for (int i = 1; i < popupMenuKeys.Length; i++)
                {
                    popupMenuTool = (Infragistics.Win.UltraWinToolbars.PopupMenuTool)popupMenuTool.Tools[popupMenuKeys[i]];
                }
                menuVoiceTool = new Infragistics.Win.UltraWinToolbars.ButtonTool(menuVoiceKey);
                menuVoiceTool.SharedProps.Caption = caption;
                this.manager.Tools.Add(menuVoiceTool);
                popupMenuTool.Tools.AddTool(menuVoiceKey);
            }
        }

        /// <summary>
        /// Walks the path the same way as AddMenuVoice but adds a toggle button whose initial
        /// checked state is flagChecked; null keys again add nothing.
        /// </summary>
        public void AddStateButton(string toolbarKey, string[] popupMenuKeys, string menuVoiceKey, string caption, bool flagChecked)
        {
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool;
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool;
            Infragistics.Win.UltraWinToolbars.UltraToolbar toolbar;

            if (popupMenuKeys != null)
            {
                toolbar = this.manager.Toolbars[toolbarKey];
                popupMenuTool = (Infragistics.Win.UltraWinToolbars.PopupMenuTool)toolbar.Tools[popupMenuKeys[0]];
                for (int i = 1; i < popupMenuKeys.Length; i++)
                {
                    popupMenuTool = (Infragistics.Win.UltraWinToolbars.PopupMenuTool)popupMenuTool.Tools[popupMenuKeys[i]];
                }
                stateButtonTool = new Infragistics.Win.UltraWinToolbars.StateButtonTool(menuVoiceKey);
                stateButtonTool.SharedProps.Caption = caption;
                stateButtonTool.Checked = flagChecked;
                // In menus, this button shows the tool's image.
                stateButtonTool.MenuDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonMenuDisplayStyle.DisplayToolImage;
                this.manager.Tools.Add(stateButtonTool);
                popupMenuTool.Tools.AddTool(menuVoiceKey);
            }
        }
    }
}
