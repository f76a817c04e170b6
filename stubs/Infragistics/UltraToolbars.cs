// Working replacement for the Infragistics toolbars manager, written for this program; not the vendor's code.
// Each tool is a ToolStripMenuItem; the manager's toolbars are MenuStrips shown by an UltraToolbarsDockArea.
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Infragistics.Shared;

namespace Infragistics.Win.UltraWinToolbars
{
    public delegate void ToolClickEventHandler(object sender, ToolClickEventArgs e);

    public class ToolClickEventArgs : EventArgs
    {
        public ToolClickEventArgs(ToolBase tool)
        {
            Tool = tool;
        }

        public ToolBase Tool { get; }
    }

    public enum StateButtonMenuDisplayStyle
    {
        DisplayCheckmark,
        DisplayToolImage
    }

    public class SharedProps
    {
        readonly ToolStripMenuItem item;

        internal SharedProps(ToolStripMenuItem item)
        {
            this.item = item;
        }

        public string Caption
        {
            get { return item.Text; }
            set { item.Text = value; }
        }
    }

    public abstract class ToolBase : KeyedSubObjectBase
    {
        protected ToolBase(string key) : base(key)
        {
            MenuItem = new ToolStripMenuItem();
            MenuItem.Click += delegate { OnMenuClick(); };
            SharedProps = new SharedProps(MenuItem);
        }

        /// <summary>The menu entry that shows this tool; PerformClick on it clicks the tool.</summary>
        public ToolStripMenuItem MenuItem { get; }

        public SharedProps SharedProps { get; }

        internal UltraToolbarsManager Manager { get; set; }

        internal virtual void OnMenuClick()
        {
        }
    }

    public class ButtonTool : ToolBase
    {
        public ButtonTool(string key) : base(key)
        {
        }

        internal override void OnMenuClick()
        {
            Manager.OnToolClick(this);
        }
    }

    public class StateButtonTool : ButtonTool
    {
        public StateButtonTool(string key) : base(key)
        {
        }

        public bool Checked
        {
            get { return MenuItem.Checked; }
            set { MenuItem.Checked = value; }
        }

        /// <summary>
        /// Stored but unused in this stub, unlike Infragistics, where it chooses between a
        /// checkmark and the tool's image to show the checked state in menus.
        /// </summary>
        public StateButtonMenuDisplayStyle MenuDisplayStyle { get; set; }

        internal override void OnMenuClick()
        {
            Checked = !Checked;
            base.OnMenuClick();
        }
    }

    public class PopupMenuTool : ToolBase
    {
        public PopupMenuTool(string key) : base(key)
        {
        }

        /// <summary>
        /// Stored but unused here; in Infragistics it lets the user tear the popup menu off into a
        /// floating toolbar.
        /// </summary>
        public bool AllowTearaway { get; set; }

        public ToolsCollection Tools
        {
            get { return tools ?? (tools = new ToolsCollection(Manager, MenuItem.DropDownItems)); }
        }

        ToolsCollection tools;
    }

    /// <summary>
    /// The manager's collection registers tools (items is null); a toolbar's or popup menu's collection
    /// shows them in its menu. Removing a tool from the manager removes it from every toolbar and menu.
    /// </summary>
    public class ToolsCollection : KeyedList<ToolBase>
    {
        readonly UltraToolbarsManager manager;
        readonly ToolStripItemCollection items;

        internal ToolsCollection(UltraToolbarsManager manager, ToolStripItemCollection items)
        {
            this.manager = manager;
            this.items = items;
        }

        /// <summary>Shows here the manager's tool with this key.</summary>
        public ToolBase AddTool(string key)
        {
            ToolBase tool = manager.Tools[key];
            Add(tool);
            return tool;
        }

        protected override void InsertItem(int index, ToolBase tool)
        {
            base.InsertItem(index, tool);
            if (items == null)
                tool.Manager = manager;
            else
                items.Insert(index, tool.MenuItem);
        }

        protected override void RemoveItem(int index)
        {
            ToolBase tool = this[index];
            base.RemoveItem(index);
            if (items != null)
            {
                items.Remove(tool.MenuItem);
                return;
            }
            foreach (UltraToolbar toolbar in manager.Toolbars)
                toolbar.Tools.Remove(tool);
            foreach (ToolBase t in this)
                if (t is PopupMenuTool)
                    ((PopupMenuTool)t).Tools.Remove(tool);
        }

        protected override void ClearItems()
        {
            while (Count > 0)
                RemoveItem(Count - 1);
        }
    }

    public class UltraToolbar : KeyedSubObjectBase
    {
        internal UltraToolbar(string key, UltraToolbarsManager manager) : base(key)
        {
            MenuStrip = new MenuStrip();
            Tools = new ToolsCollection(manager, MenuStrip.Items);
        }

        /// <summary>
        /// Stored but unused in this stub, where every toolbar shows as a menu strip whatever this
        /// value is; in Infragistics it makes the toolbar the form's main menu bar.
        /// </summary>
        public bool IsMainMenuBar { get; set; }

        public ToolsCollection Tools { get; }

        internal MenuStrip MenuStrip { get; }
    }

    public class UltraToolbarsCollection : KeyedList<UltraToolbar>
    {
        readonly UltraToolbarsManager manager;

        internal UltraToolbarsCollection(UltraToolbarsManager manager)
        {
            this.manager = manager;
        }

        public UltraToolbar AddToolbar(string key)
        {
            UltraToolbar toolbar = new UltraToolbar(key, manager);
            Add(toolbar);
            manager.OnToolbarAdded(toolbar);
            return toolbar;
        }
    }

    public class UltraToolbarsManager : Component
    {
        public UltraToolbarsManager(IContainer container)
        {
            container.Add(this);
            Toolbars = new UltraToolbarsCollection(this);
            Tools = new ToolsCollection(this, null);
        }

        public UltraToolbarsCollection Toolbars { get; }

        public ToolsCollection Tools { get; }

        public event ToolClickEventHandler ToolClick;

        internal event Action<UltraToolbar> ToolbarAdded;

        internal void OnToolClick(ToolBase tool)
        {
            ToolClick?.Invoke(this, new ToolClickEventArgs(tool));
        }

        internal void OnToolbarAdded(UltraToolbar toolbar)
        {
            ToolbarAdded?.Invoke(toolbar);
        }

        /// <summary>Writes the state buttons' Checked: a count, then key and flag for each.</summary>
        public void SaveAsBinary(Stream stream, bool saveUserCustomizations)
        {
            // saveUserCustomizations is ignored and only the state buttons' Checked flags are
            // written, unlike Infragistics, which saves the toolbars' layout and, when the flag is
            // set, the user's customizations.
            BinaryWriter writer = new BinaryWriter(stream);
            int count = 0;
            foreach (ToolBase tool in Tools)
                if (tool is StateButtonTool)
                    count++;
            writer.Write(count);
            foreach (ToolBase tool in Tools)
            {
                if (tool is StateButtonTool)
                {
                    writer.Write(tool.Key);
                    writer.Write(((StateButtonTool)tool).Checked);
                }
            }
            writer.Flush();
        }

        /// <summary>Reads back what SaveAsBinary wrote, and no more.</summary>
        public void LoadFromBinary(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            for (int count = reader.ReadInt32(); count > 0; count--)
            {
                StateButtonTool tool = Tools[reader.ReadString()] as StateButtonTool;
                bool isChecked = reader.ReadBoolean();
                if (tool != null)
                    tool.Checked = isChecked;
            }
        }
    }

    /// <summary>Shows the manager's toolbars as menu bars, docked one under the other.</summary>
    public class UltraToolbarsDockArea : Panel
    {
        UltraToolbarsManager manager;

        public UltraToolbarsManager ToolbarsManager
        {
            get { return manager; }
            set
            {
                manager = value;
                Height = 0;
                foreach (UltraToolbar toolbar in manager.Toolbars)
                    AddStrip(toolbar);
                manager.ToolbarAdded += AddStrip;
            }
        }

        void AddStrip(UltraToolbar toolbar)
        {
            toolbar.MenuStrip.Dock = DockStyle.Top;
            Controls.Add(toolbar.MenuStrip);
            toolbar.MenuStrip.BringToFront();
            Height += toolbar.MenuStrip.Height;
        }
    }
}
