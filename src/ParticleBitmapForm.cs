/*
 * Lets the user pick a particle image, split it into a grid of tiles and set a size factor for
 * each tile. Every change is written straight into the shared MainForm.library object, which the
 * form also reads when it is built. The constructor builds the controls, then sets the label
 * texts, then loads the grid and smoke values and draws the preview, so the library must already
 * hold a bitmap and a tiling. RefreshPictureBox is the single drawing path: it scales the library
 * bitmap into an off-screen buffer, overlays the grid and a frame around the selected tile, and
 * shows the result as the picture box background. Text editors commit on Enter or when they leave
 * edit mode. A tile click sets the selection that both the drawing and resizing-factor edits
 * depend on.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;

using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinEditors;


namespace ParticleGenerator
{
	/// <summary>
	/// Form for selecting the particle bitmap and configuring its tiling.
	/// </summary>
	
	public class ParticleBitmapForm : System.Windows.Forms.Form
	{
		// Windows Generated Controls
		
		//managed controls
		
		private Infragistics.Win.Misc.UltraLabel bitmapSelected_ultraLabel;
		
		private Infragistics.Win.Misc.UltraButton browse_ultraButton;
		
		private Infragistics.Win.Misc.UltraLabel gridWidth_ultraLabel;
		
		private Infragistics.Win.Misc.UltraLabel gridHeight_ultraLabel;
		
		private Infragistics.Win.Misc.UltraLabel selectedBitmapID_ultraLabel;
		
		private Infragistics.Win.Misc.UltraLabel resizingFactor_ultraLabel;
		
		private Infragistics.Win.UltraWinEditors.UltraTextEditor gridWidth_ultraTextEditor;
		
		private Infragistics.Win.UltraWinEditors.UltraTextEditor gridHeight_ultraTextEditor;
		
		private Infragistics.Win.UltraWinEditors.UltraTextEditor selectedBitmapID_ultraTextEditor;
		
		private Infragistics.Win.UltraWinEditors.UltraTextEditor resizingFactor_ultraTextEditor;
		
		private System.Windows.Forms.PictureBox bitmap_pictureBox;
		
		private System.ComponentModel.Container components = null;
		
		//define class variables
		private Bitmap buffer;

        private Infragistics.Win.UltraWinEditors.UltraTextEditor smokeResizeFactor_ultraTextEditor;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor smokeBitmapID_ultraTextEditor;
        private Infragistics.Win.Misc.UltraLabel smokeResizeFactor_ultraLabel;
        private Infragistics.Win.Misc.UltraLabel smokeBitmapID_ultraLabel;
        /// <summary>
        /// Row-major index of the clicked tile, u + v * TilingU, or -1 for no selection; -1 stops
        /// RefreshPictureBox from drawing a frame, and ValidateResizingFactor writes only when the
        /// index lies inside the grid.
        /// </summary>
        private int selectedBitmapID;


		public ParticleBitmapForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			// Runs after InitializeComponent because it writes to the labels that method creates;
			// the two smoke labels keep their designer texts.
			InitializeMessages();
			
			// Runs last because it reads the library and draws into the picture box, which needs
			// its designer size by then.
			InitializeComponentValues();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Child components are released only on an explicit dispose, not on the finalizer
			// path.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.bitmap_pictureBox = new System.Windows.Forms.PictureBox();
			this.bitmapSelected_ultraLabel = new Infragistics.Win.Misc.UltraLabel();
			this.browse_ultraButton = new Infragistics.Win.Misc.UltraButton();
			this.gridWidth_ultraLabel = new Infragistics.Win.Misc.UltraLabel();
			this.gridHeight_ultraLabel = new Infragistics.Win.Misc.UltraLabel();
			this.selectedBitmapID_ultraLabel = new Infragistics.Win.Misc.UltraLabel();
			this.resizingFactor_ultraLabel = new Infragistics.Win.Misc.UltraLabel();
			this.gridWidth_ultraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.gridHeight_ultraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.selectedBitmapID_ultraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.resizingFactor_ultraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.smokeResizeFactor_ultraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.smokeBitmapID_ultraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.smokeResizeFactor_ultraLabel = new Infragistics.Win.Misc.UltraLabel();
			this.smokeBitmapID_ultraLabel = new Infragistics.Win.Misc.UltraLabel();
			((System.ComponentModel.ISupportInitialize)(this.bitmap_pictureBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridWidth_ultraTextEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridHeight_ultraTextEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.selectedBitmapID_ultraTextEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.resizingFactor_ultraTextEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.smokeResizeFactor_ultraTextEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.smokeBitmapID_ultraTextEditor)).BeginInit();
			this.SuspendLayout();
			// 
			// bitmap_pictureBox
			// 
			this.bitmap_pictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.bitmap_pictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.bitmap_pictureBox.Location = new System.Drawing.Point(0, 24);
			this.bitmap_pictureBox.Name = "bitmap_pictureBox";
			this.bitmap_pictureBox.Size = new System.Drawing.Size(355, 297);
			this.bitmap_pictureBox.TabIndex = 0;
			this.bitmap_pictureBox.TabStop = false;
			this.bitmap_pictureBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.bitmap_pictureBox_MouseDown);
			// 
			// bitmapSelected_ultraLabel
			// 
			this.bitmapSelected_ultraLabel.Location = new System.Drawing.Point(0, 8);
			this.bitmapSelected_ultraLabel.Name = "bitmapSelected_ultraLabel";
			this.bitmapSelected_ultraLabel.Size = new System.Drawing.Size(192, 16);
			this.bitmapSelected_ultraLabel.TabIndex = 1;
			this.bitmapSelected_ultraLabel.Text = "Bitmap Selected:";
			// 
			// browse_ultraButton
			// 
			this.browse_ultraButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.browse_ultraButton.Location = new System.Drawing.Point(267, 321);
			this.browse_ultraButton.Name = "browse_ultraButton";
			this.browse_ultraButton.Size = new System.Drawing.Size(88, 24);
			this.browse_ultraButton.TabIndex = 2;
			this.browse_ultraButton.Text = "Browse...";
			this.browse_ultraButton.Click += new System.EventHandler(this.browse_ultraButton_Click);
			// 
			// gridWidth_ultraLabel
			// 
			this.gridWidth_ultraLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.gridWidth_ultraLabel.Location = new System.Drawing.Point(363, 24);
			this.gridWidth_ultraLabel.Name = "gridWidth_ultraLabel";
			this.gridWidth_ultraLabel.Size = new System.Drawing.Size(144, 16);
			this.gridWidth_ultraLabel.TabIndex = 3;
			this.gridWidth_ultraLabel.Text = "Grid Width:";
			// 
			// gridHeight_ultraLabel
			// 
			this.gridHeight_ultraLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.gridHeight_ultraLabel.Location = new System.Drawing.Point(363, 48);
			this.gridHeight_ultraLabel.Name = "gridHeight_ultraLabel";
			this.gridHeight_ultraLabel.Size = new System.Drawing.Size(144, 16);
			this.gridHeight_ultraLabel.TabIndex = 4;
			this.gridHeight_ultraLabel.Text = "Grid Height:";
			// 
			// selectedBitmapID_ultraLabel
			// 
			this.selectedBitmapID_ultraLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.selectedBitmapID_ultraLabel.Location = new System.Drawing.Point(363, 104);
			this.selectedBitmapID_ultraLabel.Name = "selectedBitmapID_ultraLabel";
			this.selectedBitmapID_ultraLabel.Size = new System.Drawing.Size(144, 16);
			this.selectedBitmapID_ultraLabel.TabIndex = 5;
			this.selectedBitmapID_ultraLabel.Text = "Selected Bitmap ID:";
			// 
			// resizingFactor_ultraLabel
			// 
			this.resizingFactor_ultraLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.resizingFactor_ultraLabel.Location = new System.Drawing.Point(363, 128);
			this.resizingFactor_ultraLabel.Name = "resizingFactor_ultraLabel";
			this.resizingFactor_ultraLabel.Size = new System.Drawing.Size(144, 16);
			this.resizingFactor_ultraLabel.TabIndex = 6;
			this.resizingFactor_ultraLabel.Text = "Resizing Factor:";
			// 
			// gridWidth_ultraTextEditor
			// 
			this.gridWidth_ultraTextEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.gridWidth_ultraTextEditor.AutoSize = true;
			this.gridWidth_ultraTextEditor.Location = new System.Drawing.Point(507, 24);
			this.gridWidth_ultraTextEditor.Name = "gridWidth_ultraTextEditor";
			this.gridWidth_ultraTextEditor.Size = new System.Drawing.Size(40, 21);
			this.gridWidth_ultraTextEditor.TabIndex = 7;
			this.gridWidth_ultraTextEditor.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridWidth_ultraTextEditor_KeyDown);
			this.gridWidth_ultraTextEditor.AfterExitEditMode += new System.EventHandler(this.gridWidth_ultraTextEditor_AfterExitEditMode);
			// 
			// gridHeight_ultraTextEditor
			// 
			this.gridHeight_ultraTextEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.gridHeight_ultraTextEditor.AutoSize = true;
			this.gridHeight_ultraTextEditor.Location = new System.Drawing.Point(507, 48);
			this.gridHeight_ultraTextEditor.Name = "gridHeight_ultraTextEditor";
			this.gridHeight_ultraTextEditor.Size = new System.Drawing.Size(40, 21);
			this.gridHeight_ultraTextEditor.TabIndex = 8;
			this.gridHeight_ultraTextEditor.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridHeight_ultraTextEditor_KeyDown);
			this.gridHeight_ultraTextEditor.AfterExitEditMode += new System.EventHandler(this.gridHeight_ultraTextEditor_AfterExitEditMode);
			// 
			// selectedBitmapID_ultraTextEditor
			// 
			this.selectedBitmapID_ultraTextEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.selectedBitmapID_ultraTextEditor.AutoSize = true;
			this.selectedBitmapID_ultraTextEditor.Location = new System.Drawing.Point(507, 104);
			this.selectedBitmapID_ultraTextEditor.Name = "selectedBitmapID_ultraTextEditor";
			this.selectedBitmapID_ultraTextEditor.ReadOnly = true;
			this.selectedBitmapID_ultraTextEditor.Size = new System.Drawing.Size(40, 21);
			this.selectedBitmapID_ultraTextEditor.TabIndex = 9;
			// 
			// resizingFactor_ultraTextEditor
			// 
			this.resizingFactor_ultraTextEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.resizingFactor_ultraTextEditor.AutoSize = true;
			this.resizingFactor_ultraTextEditor.Location = new System.Drawing.Point(507, 128);
			this.resizingFactor_ultraTextEditor.Name = "resizingFactor_ultraTextEditor";
			this.resizingFactor_ultraTextEditor.Size = new System.Drawing.Size(40, 21);
			this.resizingFactor_ultraTextEditor.TabIndex = 10;
			this.resizingFactor_ultraTextEditor.KeyDown += new System.Windows.Forms.KeyEventHandler(this.resizingFactor_ultraTextEditor_KeyDown);
			this.resizingFactor_ultraTextEditor.AfterExitEditMode += new System.EventHandler(this.resizingFactor_ultraTextEditor_AfterExitEditMode);
			// 
			// smokeResizeFactor_ultraTextEditor
			// 
			this.smokeResizeFactor_ultraTextEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.smokeResizeFactor_ultraTextEditor.AutoSize = true;
			this.smokeResizeFactor_ultraTextEditor.Location = new System.Drawing.Point(507, 199);
			this.smokeResizeFactor_ultraTextEditor.Name = "smokeResizeFactor_ultraTextEditor";
			this.smokeResizeFactor_ultraTextEditor.Size = new System.Drawing.Size(40, 21);
			this.smokeResizeFactor_ultraTextEditor.TabIndex = 14;
			this.smokeResizeFactor_ultraTextEditor.KeyDown += new System.Windows.Forms.KeyEventHandler(this.smokeResizeFactor_ultraTextEditor_KeyDown);
			this.smokeResizeFactor_ultraTextEditor.AfterExitEditMode += new System.EventHandler(this.smokeResizeFactor_ultraTextEditor_AfterExitEditMode);
			// 
			// smokeBitmapID_ultraTextEditor
			// 
			this.smokeBitmapID_ultraTextEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.smokeBitmapID_ultraTextEditor.AutoSize = true;
			this.smokeBitmapID_ultraTextEditor.Location = new System.Drawing.Point(507, 175);
			this.smokeBitmapID_ultraTextEditor.Name = "smokeBitmapID_ultraTextEditor";
			this.smokeBitmapID_ultraTextEditor.Size = new System.Drawing.Size(40, 21);
			this.smokeBitmapID_ultraTextEditor.TabIndex = 13;
			this.smokeBitmapID_ultraTextEditor.KeyDown += new System.Windows.Forms.KeyEventHandler(this.smokeBitmapID_ultraTextEditor_KeyDown);
			this.smokeBitmapID_ultraTextEditor.AfterExitEditMode += new System.EventHandler(this.smokeBitmapID_ultraTextEditor_AfterExitEditMode);
			// 
			// smokeResizeFactor_ultraLabel
			// 
			this.smokeResizeFactor_ultraLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.smokeResizeFactor_ultraLabel.Location = new System.Drawing.Point(363, 199);
			this.smokeResizeFactor_ultraLabel.Name = "smokeResizeFactor_ultraLabel";
			this.smokeResizeFactor_ultraLabel.Size = new System.Drawing.Size(144, 16);
			this.smokeResizeFactor_ultraLabel.TabIndex = 12;
			this.smokeResizeFactor_ultraLabel.Text = "Resizing Factor:";
			// 
			// smokeBitmapID_ultraLabel
			// 
			this.smokeBitmapID_ultraLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.smokeBitmapID_ultraLabel.Location = new System.Drawing.Point(363, 175);
			this.smokeBitmapID_ultraLabel.Name = "smokeBitmapID_ultraLabel";
			this.smokeBitmapID_ultraLabel.Size = new System.Drawing.Size(144, 16);
			this.smokeBitmapID_ultraLabel.TabIndex = 11;
			this.smokeBitmapID_ultraLabel.Text = "Smoke Bitmap ID:";
			// 
			// ParticleBitmapForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(557, 353);
			this.Controls.Add(this.smokeResizeFactor_ultraTextEditor);
			this.Controls.Add(this.smokeBitmapID_ultraTextEditor);
			this.Controls.Add(this.smokeResizeFactor_ultraLabel);
			this.Controls.Add(this.smokeBitmapID_ultraLabel);
			this.Controls.Add(this.resizingFactor_ultraTextEditor);
			this.Controls.Add(this.selectedBitmapID_ultraTextEditor);
			this.Controls.Add(this.gridHeight_ultraTextEditor);
			this.Controls.Add(this.gridWidth_ultraTextEditor);
			this.Controls.Add(this.resizingFactor_ultraLabel);
			this.Controls.Add(this.selectedBitmapID_ultraLabel);
			this.Controls.Add(this.gridHeight_ultraLabel);
			this.Controls.Add(this.gridWidth_ultraLabel);
			this.Controls.Add(this.browse_ultraButton);
			this.Controls.Add(this.bitmapSelected_ultraLabel);
			this.Controls.Add(this.bitmap_pictureBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MinimumSize = new System.Drawing.Size(408, 256);
			this.Name = "ParticleBitmapForm";
			this.Text = "Particle Bitmap";
			this.Resize += new System.EventHandler(this.ParticleBitmapForm_Resize);
			((System.ComponentModel.ISupportInitialize)(this.bitmap_pictureBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridWidth_ultraTextEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridHeight_ultraTextEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.selectedBitmapID_ultraTextEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.resizingFactor_ultraTextEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.smokeResizeFactor_ultraTextEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.smokeBitmapID_ultraTextEditor)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
		
		//InitializeMessages()
		//
		// @event
		// @description Initialize messages for the language.
		private void  InitializeMessages()
		{
			bitmapSelected_ultraLabel.Text = MainForm.messages.getMessage("TxtPGEParticleBitmapForm_BitmapSelected");
			gridWidth_ultraLabel.Text = MainForm.messages.getMessage("TxtPGEParticleBitmapForm_GridWidth");
			gridHeight_ultraLabel.Text = MainForm.messages.getMessage("TxtPGEParticleBitmapForm_GridHeight");
			selectedBitmapID_ultraLabel.Text = MainForm.messages.getMessage("TxtPGEParticleBitmapForm_SelectedBitmapID");
			resizingFactor_ultraLabel.Text = MainForm.messages.getMessage("TxtPGEParticleBitmapForm_ResizingFactor");
			browse_ultraButton.Text = MainForm.messages.getMessage("TxtPGEParticleBitmapForm_Browse");
		}
		
		//RefreshPictureBox()
		//
		// @event
		// @description Refresh the picture box.
		private void  RefreshPictureBox()
		{
			// The source image is read again on each call, so a bitmap assigned by the browse
			// handler appears on the next refresh.
			Bitmap image = MainForm.library.ParticleBitmap;
			
			//refresh buffer
			bool needsBuffer = false;
			if (buffer == null)
			{
				needsBuffer = true;
			}
			else if (buffer.Width != bitmap_pictureBox.Width || buffer.Height != bitmap_pictureBox.Height)
			{
				needsBuffer = true;
			}
			
			if (needsBuffer)
			{
				// The buffer is rebuilt only when the picture box size changes. It has the default
				// 32-bit format, because Graphics.FromImage throws for indexed pixel formats.
				if (buffer != null)
				{
					buffer.Dispose();
				}
				buffer = new Bitmap(bitmap_pictureBox.Width, bitmap_pictureBox.Height);
			}
			
			// The whole library image is stretched to fill the buffer, so the preview does not
			// keep the image's aspect ratio.
			Graphics graphics = System.Drawing.Graphics.FromImage(buffer);
			graphics.DrawImage(image, 0, 0, bitmap_pictureBox.Width, bitmap_pictureBox.Height);
			
			//draw grid
			Pen gridPen = new Pen(System.Drawing.Color.FromArgb(0, 0, 255));
			Pen selectedBitmapIDPen = new Pen(System.Drawing.Color.FromArgb(255, 0, 0));
			
			int j;
			// Lines run from x = 0 and stop before the right edge, giving TilingU lines rather
			// than TilingU + 1. With a 355-pixel buffer and TilingU = 4 they fall at 0, 88, 177
			// and 266; multiplying before dividing truncates only once per line.
			for (j = 0; j < MainForm.library.TilingU; j++)
			{
				int x = j * buffer.Width / MainForm.library.TilingU;
				graphics.DrawLine(gridPen, x, 0, x, buffer.Height);
			}
			
			for (j = 0; j < MainForm.library.TilingV; j++)
			{
				int y = j * buffer.Height / MainForm.library.TilingV;
				graphics.DrawLine(gridPen, 0, y, buffer.Width, y);
			}
			
			//draw frame around selected bitmapID
			if (selectedBitmapID != - 1)
			{
				// The index is split back into column and row with the same TilingU that built it;
				// index 6 with TilingU = 4 gives su = 2 and sv = 1.
				int su = selectedBitmapID % MainForm.library.TilingU;
				int sv = selectedBitmapID / MainForm.library.TilingU;
				
				// With a 355 by 297 buffer and 4 by 4 tiling, index 6 gives ms = 177 and mt = 74,
				// then Ms = 266 and Mt = 148; for su = 3 the far edge of 355 is clamped to 354.
				int ms = su * buffer.Width / MainForm.library.TilingU;
				int mt = sv * buffer.Height / MainForm.library.TilingV;
				
				// The far edge is taken from the next index rather than by adding a tile width.
				// This makes the frame land exactly on the grid lines even when the size does not
				// divide evenly.
				// The last column and row keep their far edge inside the buffer.
				int Ms = Math.Min((su + 1) * buffer.Width / MainForm.library.TilingU, buffer.Width - 1);
				int Mt = Math.Min((sv + 1) * buffer.Height / MainForm.library.TilingV, buffer.Height - 1);
				
				graphics.DrawLine(selectedBitmapIDPen, ms, mt, Ms, mt);
				graphics.DrawLine(selectedBitmapIDPen, Ms, mt, Ms, Mt);
				graphics.DrawLine(selectedBitmapIDPen, Ms, Mt, ms, Mt);
				graphics.DrawLine(selectedBitmapIDPen, ms, Mt, ms, mt);
			}
			
			// The Graphics and pens are released here, while the buffer stays alive as the picture
			// box background until the next rebuild.
			graphics.Dispose();
			gridPen.Dispose();
			selectedBitmapIDPen.Dispose();

			//update picturebox
			bitmap_pictureBox.BackgroundImage = buffer;
			bitmap_pictureBox.Refresh();
		}
		
		//InitializeComponentValues()
		//
		// @event
		// @description Initialize the form with the current context.
		private void  InitializeComponentValues()
		{
			gridWidth_ultraTextEditor.Text = Convert.ToString(MainForm.library.TilingU);
			gridHeight_ultraTextEditor.Text = Convert.ToString(MainForm.library.TilingV);
			selectedBitmapID_ultraTextEditor.Text = "";
			resizingFactor_ultraTextEditor.Text = "";
			// Starts with no tile selected, so the first refresh draws no frame and
			// resizing-factor edits do nothing until a tile is clicked.
			selectedBitmapID = - 1;

			smokeBitmapID_ultraTextEditor.Text = Convert.ToString(MainForm.library.SmokeParticleID);
			smokeResizeFactor_ultraTextEditor.Text = Convert.ToString(MainForm.library.SmokeParticleResizeFactor);
			
			//refresh buffer
			buffer = null;
			
			// Because buffer was just set to null, this call always allocates a fresh buffer at
			// the picture box size.
			RefreshPictureBox();
		}
		
		//ParticleBitmapForm_Resize()
		//
		// @event
		// @description Event handler for when the form is resized.
		private void  ParticleBitmapForm_Resize(object sender, EventArgs e)
		{
			// Redraws at the picture box's current size; if that differs from the buffer's size,
			// the buffer is rebuilt.
			RefreshPictureBox();
		}
		
		//bitmap_pictureBox_MouseDown()
		//
		// @event
		// @description Event handler for when the mouse is clicked over the bitmap picturebox.
		private void  bitmap_pictureBox_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Taking focus here moves it off any text editor that is being edited.
			bitmap_pictureBox.Focus();
			
			//refresh selectedbitmapID
			int u = e.X * MainForm.library.TilingU / bitmap_pictureBox.Width;
			int v = e.Y * MainForm.library.TilingV / bitmap_pictureBox.Height;
			selectedBitmapID = u + v * MainForm.library.TilingU;
			
			// Only an index inside the grid updates the ID and resizing-factor fields and triggers
			// a redraw; the tile's current factor is read by column and row.
			if (selectedBitmapID >= 0 && selectedBitmapID < MainForm.library.TilingU * MainForm.library.TilingV)
			{
				selectedBitmapID_ultraTextEditor.Text = Convert.ToString(selectedBitmapID);
				resizingFactor_ultraTextEditor.Text = Convert.ToString(MainForm.library.get_TileSize(u, v));
				
				RefreshPictureBox();
			}
		}
		
		//ValidateGridWidth()
		//
		// @event
		// @description Validate the grid width parameter.
		private void  ValidateGridWidth()
		{
			int gridWidth;
			try
			{
				// Text that does not parse falls back to 1, and the result is then clamped to
				// 1..16, so 0 becomes 1 and 40 becomes 16.
				gridWidth = System.Convert.ToInt32(gridWidth_ultraTextEditor.Text);
			}
			catch (System.Exception)
			{
				gridWidth = 1;
			}
			
			if (gridWidth < 1)
			{
				gridWidth = 1;
			}
			if (gridWidth > 16)
			{
				gridWidth = 16;
			}
			
			// The library is updated before the redraw because RefreshPictureBox reads the tiling
			// from it; the editor then shows the clamped value.
			MainForm.library.TilingU = gridWidth;
			gridWidth_ultraTextEditor.Text = Convert.ToString(gridWidth);
			
			RefreshPictureBox();
		}
		
		//ValidateGridHeight()
		//
		// @event
		// @description Validate the grid height parameter.
		private void  ValidateGridHeight()
		{
			int gridHeight;
			try
			{
				// Uses the same parse, fallback and 1..16 clamp as the width, applied to TilingV.
				gridHeight = System.Convert.ToInt32(gridHeight_ultraTextEditor.Text);
			}
			catch (System.Exception)
			{
				gridHeight = 1;
			}
			
			if (gridHeight < 1)
			{
				gridHeight = 1;
			}
			if (gridHeight > 16)
			{
				gridHeight = 16;
			}
			
			MainForm.library.TilingV = gridHeight;
			gridHeight_ultraTextEditor.Text = Convert.ToString(gridHeight);
			
			RefreshPictureBox();
		}
		
		//ValidateResizingFactor()
		//
		// @event
		// @description Validate the resizing factor for the selected bitmapID.
		private void  ValidateResizingFactor()
		{
			// Highest valid index for the current tiling, for example 15 for 4 by 4.
			int maximumBitmapID = MainForm.library.TilingU * MainForm.library.TilingV - 1;
			
			if (selectedBitmapID >= 0 && selectedBitmapID <= maximumBitmapID)
			{
				float resizingFactor;
				try
				{
					// Unparseable text becomes 1.0, and no range is applied; the editor is then
					// rewritten with the value actually stored.
					resizingFactor = System.Convert.ToSingle(resizingFactor_ultraTextEditor.Text);
				}
				catch (System.Exception)
				{
					resizingFactor = 1.0f;
				}
				
				resizingFactor_ultraTextEditor.Text = Convert.ToString(resizingFactor);
				// Column and row are both derived with TilingU, matching how the mouse handler
				// built the index: index 9 with TilingU = 4 maps to tile (1, 2).
				MainForm.library.set_TileSize(selectedBitmapID % MainForm.library.TilingU, selectedBitmapID / MainForm.library.TilingU, resizingFactor);
			}
		}

		//gridWidth_ultraTextEditor_AfterExitEditMode()
		//
		// @event
		// @description Event handler for when the grid width text field is exited.
		private void  gridWidth_ultraTextEditor_AfterExitEditMode(object sender, System.EventArgs e)
		{
			ValidateGridWidth();
		}
		
		//gridHeight_ultraTextEditor_AfterExitEditMode()
		//
		// @event
		// @description Event handler for when the grid height text field is exited.
		private void  gridHeight_ultraTextEditor_AfterExitEditMode(object sender, System.EventArgs e)
		{
			ValidateGridHeight();
		}
		
		//resizingFactor_ultraTextEditor_AfterExitEditMode()
		//
		// @event
		// @description Event handler for when the resizing factor text field is exited.
		private void  resizingFactor_ultraTextEditor_AfterExitEditMode(object sender, System.EventArgs e)
		{
			ValidateResizingFactor();
		}
		
		//browse_ultraButton_Click()
		//
		// @event
		// @description Event handler for when the browse button is clicked.
		private void  browse_ultraButton_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.OpenFileDialog dlgOpen = new System.Windows.Forms.OpenFileDialog();
			dlgOpen.Filter = "BMP files (*.bmp)|*.bmp|JPEG files (*.jpg,*.jpeg)|*.jpg;*.jpeg|PCX files (*.pcx)|*.pcx|PNG files (*.png)|*.png";
			if (dlgOpen.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				// The image is copied into a 32-bit bitmap, so indexed images can be written
				// below. A file that cannot be loaded is reported, and the library bitmap is left
				// unchanged.
				Bitmap newBitmap;
				try
				{
					// The second argument lets embedded color management data be applied;
					// disposing the source once it is copied releases the file.
					using (System.Drawing.Image image = System.Drawing.Image.FromFile(dlgOpen.FileName, true))
					{
						newBitmap = new Bitmap(image);
					}
				}
				catch (System.Exception)
				{
					// The dialog is disposed here because the early return skips the Dispose call
					// at the end.
					dlgOpen.Dispose();
					MessageBox.Show(MainForm.messages.getMessage("MsgPGEMessageBox_BitmapNotLoaded"), MainForm.messages.getMessage("MsgPGEMessageBox_Title"));
					return;
				}
				
				//convert to grayscale
				{
					int x, y;
					int xmax = newBitmap.Width;
					int ymax = newBitmap.Height;
					for (x = 0; x < xmax; x++)
					{
						for (y = 0; y < ymax; y++)
						{
							// Only the red, green and blue bytes of the packed ARGB value are
							// used, so alpha is dropped and every written pixel is opaque.
							int intensity = newBitmap.GetPixel(x, y).ToArgb();
							int r = ((intensity >> 16) & 0xFF);
							int g = ((intensity >> 8) & 0xFF);
							int b = ((intensity >> 0) & 0xFF);
							
							// Each weighted term is truncated on its own: (200, 100, 50) gives 60
							// + 59 + 5 = 124, and pure white gives 76 + 150 + 28 = 254.
							int gray = (r * 30 / 100 + g * 59 / 100 + b * 11 / 100);

                            newBitmap.SetPixel(x, y, System.Drawing.Color.FromArgb(gray, gray, gray));
						}
					}
				}
				
				//assign new bitmap
				MainForm.library.ParticleBitmap = newBitmap;
				
				//refresh buffer
				this.RefreshPictureBox();
			}
			// Reached both after a successful load and when the dialog is cancelled.
			dlgOpen.Dispose();
		}
		
		//gridWidth_ultraTextEditor_KeyDown()
		//
		// @event
		// @description Event handler for when a key is pressed in the grid width text field.
		private void  gridWidth_ultraTextEditor_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Enter commits without waiting for the editor to lose focus; the same validation is
			// also wired to leaving edit mode.
			if (e.KeyCode == System.Windows.Forms.Keys.Enter || e.KeyCode == Keys.Return)
			{
				ValidateGridWidth();
			}
		}
		
		//gridHeight_ultraTextEditor_KeyDown()
		//
		// @event
		// @description Event handler for when a key is pressed in the grid height text field.
		private void  gridHeight_ultraTextEditor_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == System.Windows.Forms.Keys.Enter || e.KeyCode == Keys.Return)
			{
				ValidateGridHeight();
			}
		}
		
		//resizingFactor_ultraTextEditor_KeyDown()
		//
		// @event
		// @description Event handler for when a key is pressed in the resizing factor text field.
		private void  resizingFactor_ultraTextEditor_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == System.Windows.Forms.Keys.Enter || e.KeyCode == Keys.Return)
			{
				ValidateResizingFactor();
			}
		}

        private void smokeBitmapID_ultraTextEditor_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Enter || e.KeyCode == Keys.Return)
            {
                // Enter calls the exit handler directly with null event data, which that handler
                // never reads.
                this.smokeBitmapID_ultraTextEditor_AfterExitEditMode(sender, null);
            }
        }
        private void smokeBitmapID_ultraTextEditor_AfterExitEditMode(object sender, EventArgs e)
        {
            // Unlike the grid fields, this value is not clamped or written back to the editor; the
            // conversion is left to VSDSupport.General.ToInt32.
            MainForm.library.SmokeParticleID = VSDSupport.General.ToInt32(this.smokeBitmapID_ultraTextEditor.Text);
        }

        private void smokeResizeFactor_ultraTextEditor_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Enter || e.KeyCode == Keys.Return)
            {
                this.smokeResizeFactor_ultraTextEditor_AfterExitEditMode(sender, null);
            }
        }
        private void smokeResizeFactor_ultraTextEditor_AfterExitEditMode(object sender, EventArgs e)
        {
            // Stored through VSDSupport.General.ToFloat, and the editor keeps the text as it was
            // typed.
            MainForm.library.SmokeParticleResizeFactor = VSDSupport.General.ToFloat(this.smokeResizeFactor_ultraTextEditor.Text);
        }
    }
}
