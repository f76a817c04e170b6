// Working replacement for the Infragistics button, label and text editor controls, written for this program;
// not the vendor's code. They are the plain Windows Forms Button, Label and TextBox.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win
{
    /// <summary>The look of a control; setting Image shows it on the owning button.</summary>
    public class Appearance
    {
        readonly ButtonBase owner;

        internal Appearance(ButtonBase owner)
        {
            this.owner = owner;
        }

        public Image Image
        {
            get { return owner.Image; }
            set { owner.Image = value; }
        }
    }
}

namespace Infragistics.Win.Misc
{
    public class UltraButton : Button
    {
        public UltraButton()
        {
            Appearance = new Appearance(this);
        }

        public Appearance Appearance { get; }
    }

    public class UltraLabel : Label
    {
    }
}

namespace Infragistics.Win.UltraWinEditors
{
    public class UltraTextEditor : TextBox, ISupportInitialize
    {
        /// <summary>Raised when focus leaves the editor, which ends its edit mode.</summary>
        public event EventHandler AfterExitEditMode;

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            AfterExitEditMode?.Invoke(this, EventArgs.Empty);
        }
    }
}
