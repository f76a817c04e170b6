// Working replacement for the Infragistics dock manager, written for this program; not the vendor's code.
// Each pane is shown by a DockableWindow (caption bar with a close button over the pane's control),
// placed in a WindowDockingArea panel docked on a side of the form.
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Infragistics.Shared;

namespace Infragistics.Win.UltraWinDock
{
    public enum PaneButton
    {
        Close
    }

    public delegate void CancelablePaneButtonEventHandler(object sender, CancelablePaneButtonEventArgs e);

    public class CancelablePaneButtonEventArgs : CancelEventArgs
    {
        public CancelablePaneButtonEventArgs(DockableControlPane pane, PaneButton button)
        {
            Pane = pane;
            Button = button;
        }

        public DockableControlPane Pane { get; }

        public PaneButton Button { get; }
    }

    public class DockableControlPane : KeyedSubObjectBase
    {
        bool closed;

        public DockableControlPane(string key, string text, Control control) : base(key)
        {
            Text = text;
            Control = control;
        }

        public string Text { get; }

        public Control Control { get; }

        internal UltraDockManager Manager { get; set; }

        internal DockableWindow Window { get; set; }

        /// <summary>Hides or shows the pane's window; its docking area hides when all its panes are closed.</summary>
        public bool Closed
        {
            get { return closed; }
            set
            {
                closed = value;
                Window.Visible = !value;
                ((WindowDockingArea)Window.Parent).UpdateVisible();
            }
        }

        public void Show()
        {
            Closed = false;
        }

        public void Close()
        {
            Closed = true;
        }
    }

    public class DockableControlPanesCollection : KeyedList<DockableControlPane>
    {
        readonly UltraDockManager manager;

        internal DockableControlPanesCollection(UltraDockManager manager)
        {
            this.manager = manager;
        }

        protected override void InsertItem(int index, DockableControlPane pane)
        {
            base.InsertItem(index, pane);
            pane.Manager = manager;
        }
    }

    public class UltraDockManager : Component
    {
        public UltraDockManager(IContainer container)
        {
            container.Add(this);
            ControlPanes = new DockableControlPanesCollection(this);
        }

        public DockableControlPanesCollection ControlPanes { get; }

        public event CancelablePaneButtonEventHandler BeforePaneButtonClick;

        internal void OnCloseButtonClick(DockableControlPane pane)
        {
            CancelablePaneButtonEventArgs e = new CancelablePaneButtonEventArgs(pane, PaneButton.Close);
            BeforePaneButtonClick?.Invoke(this, e);
            if (!e.Cancel)
                pane.Close();
        }

        /// <summary>Writes the panes' Closed: a count, then key and flag for each.</summary>
        public void SaveAsBinary(Stream stream)
        {
            // Only each pane's Closed flag is saved, unlike Infragistics, whose SaveAsBinary
            // stores the whole dock layout, such as docked sides, positions and sizes.
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(ControlPanes.Count);
            foreach (DockableControlPane pane in ControlPanes)
            {
                writer.Write(pane.Key);
                writer.Write(pane.Closed);
            }
            writer.Flush();
        }

        /// <summary>Reads back what SaveAsBinary wrote, and no more.</summary>
        public void LoadFromBinary(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            for (int count = reader.ReadInt32(); count > 0; count--)
            {
                DockableControlPane pane = ControlPanes[reader.ReadString()];
                bool closed = reader.ReadBoolean();
                if (pane != null)
                    pane.Closed = closed;
            }
        }
    }

    public class DockableWindow : Panel
    {
        DockableControlPane pane;

        /// <summary>The caption bar's close button; clicking it asks the manager to close the pane.</summary>
        public Button CloseButton { get; private set; }

        public DockableControlPane Pane
        {
            get { return pane; }
            set
            {
                pane = value;
                pane.Window = this;
                Label caption = new Label();
                caption.Text = pane.Text;
                caption.Dock = DockStyle.Top;
                caption.Height = 20;
                caption.TextAlign = ContentAlignment.MiddleLeft;
                caption.BackColor = SystemColors.ActiveCaption;
                caption.ForeColor = SystemColors.ActiveCaptionText;
                CloseButton = new Button();
                CloseButton.Text = "x";
                CloseButton.Dock = DockStyle.Right;
                CloseButton.Width = 20;
                CloseButton.FlatStyle = FlatStyle.Flat;
                CloseButton.Padding = Padding.Empty;
                CloseButton.Font = new Font(FontFamily.GenericSansSerif, 7f);
                CloseButton.BackColor = SystemColors.Control;
                CloseButton.ForeColor = SystemColors.ControlText;
                CloseButton.Click += delegate { pane.Manager.OnCloseButtonClick(pane); };
                caption.Controls.Add(CloseButton);
                pane.Control.Dock = DockStyle.Fill;
                Controls.Add(pane.Control);
                Controls.Add(caption);
            }
        }
    }

    public class WindowDockingArea : Panel
    {
        internal void UpdateVisible()
        {
            bool any = false;
            foreach (Control c in Controls)
                if (c is DockableWindow && !((DockableWindow)c).Pane.Closed)
                    any = true;
            Visible = any;
        }
    }

    /// <summary>
    /// Empty in this stub, so no tabs of unpinned panes are shown, unlike Infragistics, where this
    /// area shows the tabs of auto-hidden panes.
    /// </summary>
    public class UnpinnedTabArea : Control
    {
    }

    /// <summary>
    /// Empty in this stub, unlike Infragistics, where it holds an auto-hidden pane while it slides
    /// out.
    /// </summary>
    public class AutoHideControl : Control
    {
    }
}
