/*
 * Asks for a project's name and description in a modal dialog. NewProject opens it with empty
 * fields and ModifyProject with the current library's values, each with captions from the message
 * table. Both return true only when the Create or Apply button closed the dialog. The caller then
 * reads the two public text editors; nothing here copies them into the library.
 */
using System.Windows.Forms;

namespace ParticleGenerator
{
	public class NewProjectForm : System.Windows.Forms.Form
	{
		private Infragistics.Win.Misc.UltraLabel name_ultraLabel;
		private Infragistics.Win.Misc.UltraLabel description_ultraLabel;
		public Infragistics.Win.UltraWinEditors.UltraTextEditor name_ultraTextEditor;
		public Infragistics.Win.UltraWinEditors.UltraTextEditor description_ultraTextEditor;
		private Infragistics.Win.Misc.UltraButton cancel_ultraButton;
		private Infragistics.Win.Misc.UltraButton create_ultraButton;
		private System.ComponentModel.Container components = null;

		public NewProjectForm()
		{
			InitializeComponent();
 		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// The two buttons carry DialogResult values, so a click ends ShowDialog with OK or Cancel
		/// without any click handler.
		/// </summary>
		private void InitializeComponent()
		{
			this.name_ultraLabel = new Infragistics.Win.Misc.UltraLabel();
			this.description_ultraLabel = new Infragistics.Win.Misc.UltraLabel();
			this.name_ultraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.description_ultraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.cancel_ultraButton = new Infragistics.Win.Misc.UltraButton();
			this.create_ultraButton = new Infragistics.Win.Misc.UltraButton();
			((System.ComponentModel.ISupportInitialize)(this.name_ultraTextEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.description_ultraTextEditor)).BeginInit();
			this.SuspendLayout();
			//
			// name_ultraLabel
			//
			this.name_ultraLabel.Location = new System.Drawing.Point(8, 8);
			this.name_ultraLabel.Name = "name_ultraLabel";
			this.name_ultraLabel.Size = new System.Drawing.Size(120, 16);
			this.name_ultraLabel.TabIndex = 0;
			this.name_ultraLabel.Text = "Name:";
			//
			// description_ultraLabel
			//
			this.description_ultraLabel.Location = new System.Drawing.Point(8, 32);
			this.description_ultraLabel.Name = "description_ultraLabel";
			this.description_ultraLabel.Size = new System.Drawing.Size(120, 16);
			this.description_ultraLabel.TabIndex = 1;
			this.description_ultraLabel.Text = "Description:";
			//
			// name_ultraTextEditor
			//
			this.name_ultraTextEditor.Location = new System.Drawing.Point(128, 8);
			this.name_ultraTextEditor.Name = "name_ultraTextEditor";
			this.name_ultraTextEditor.Size = new System.Drawing.Size(200, 21);
			this.name_ultraTextEditor.TabIndex = 2;
			//
			// description_ultraTextEditor
			//
			this.description_ultraTextEditor.Location = new System.Drawing.Point(128, 32);
			this.description_ultraTextEditor.Name = "description_ultraTextEditor";
			this.description_ultraTextEditor.Size = new System.Drawing.Size(200, 21);
			this.description_ultraTextEditor.TabIndex = 3;
			//
			// cancel_ultraButton
			//
			this.cancel_ultraButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancel_ultraButton.Location = new System.Drawing.Point(248, 64);
			this.cancel_ultraButton.Name = "cancel_ultraButton";
			this.cancel_ultraButton.Size = new System.Drawing.Size(80, 24);
			this.cancel_ultraButton.TabIndex = 4;
			this.cancel_ultraButton.Text = "Cancel";
			//
			// create_ultraButton
			//
			this.create_ultraButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.create_ultraButton.Location = new System.Drawing.Point(160, 64);
			this.create_ultraButton.Name = "create_ultraButton";
			this.create_ultraButton.Size = new System.Drawing.Size(80, 24);
			this.create_ultraButton.TabIndex = 5;
			this.create_ultraButton.Text = "Create";
			//
			// NewProjectForm
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(338, 96);
			this.Controls.Add(this.create_ultraButton);
			this.Controls.Add(this.cancel_ultraButton);
			this.Controls.Add(this.description_ultraTextEditor);
			this.Controls.Add(this.name_ultraTextEditor);
			this.Controls.Add(this.description_ultraLabel);
			this.Controls.Add(this.name_ultraLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "NewProjectForm";
			this.Text = "NewProjectForm";
			((System.ComponentModel.ISupportInitialize)(this.name_ultraTextEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.description_ultraTextEditor)).EndInit();
			this.ResumeLayout(false);

		}

		#region NEW PROJECT FORM HANDLING
		public bool NewProject()
		{
			this.name_ultraLabel.Text=MainForm.messages.getMessage("TxtPGENewProjectForm_Name");
			this.description_ultraLabel.Text=MainForm.messages.getMessage("TxtPGENewProjectForm_Description");

			this.name_ultraTextEditor.Text="";
			this.description_ultraTextEditor.Text="";

			this.create_ultraButton.Text=MainForm.messages.getMessage("TxtPGECreateButton");
			this.cancel_ultraButton.Text=MainForm.messages.getMessage("TxtPGECancelButton");

			// Closing the window from its title bar also gives Cancel, so the method returns
			// false.
			DialogResult result=ShowDialog();

			if(result==DialogResult.OK)
			{
				return(true);
			}
			return(false);
		}

		public bool ModifyProject()
		{
			this.name_ultraLabel.Text=MainForm.messages.getMessage("TxtPGENewProjectForm_Name");
			this.description_ultraLabel.Text=MainForm.messages.getMessage("TxtPGENewProjectForm_Description");

			// MainForm.library must already be set; a null library throws here.
			this.name_ultraTextEditor.Text=MainForm.library.Name;
			this.description_ultraTextEditor.Text=MainForm.library.Description;

			this.create_ultraButton.Text=MainForm.messages.getMessage("TxtPGEApplyButton");
			this.cancel_ultraButton.Text=MainForm.messages.getMessage("TxtPGECancelButton");

			DialogResult result=ShowDialog();

			if(result==DialogResult.OK)
			{
				return(true);
			}
			return(false);
		}
		#endregion

 	}
}
