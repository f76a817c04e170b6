/*
 * Builds a property editor from a tree of typed items. Callers add categories to the grid and
 * items to categories, then call RefreshCategories. That call turns every category into a header
 * row and every item into a row with a caption and the editor control made by the item's
 * CreateEditor. Each editor writes user changes straight into its item's value and then calls the
 * grid's RaiseValueChanged, which raises OnValueChanged unless the item was added with notify
 * false. Changes to the tree do not reach the screen until RefreshCategories runs again, and that
 * call rebuilds every row from scratch.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace VSDComponents
{
	public enum VSDPropertyGridItemType
	{
		VPG_Integer,
		VPG_Float,
		VPG_String,
		VPG_Boolean,
		VPG_Enum,
		VPG_Color,
		VPG_BitmapArray,
		VPG_Category
	}

	public class VSDPropertyValueChangedEventArgs : EventArgs
	{
		public VSDPropertyValueChangedEventArgs(VSDPropertyGridItem item, VSDPropertyGridItem parent)
		{
			Item = item;
			Parent = parent;
		}

		public VSDPropertyGridItem Item { get; private set; }
		/// <summary>The category or nested group that holds Item.</summary>
		public VSDPropertyGridItem Parent { get; private set; }
	}

	public delegate void VSDPropertyValueChangedEventHandler(VSDPropertyValueChangedEventArgs e);

	/// <summary>
	/// A grid row. Any item can hold child items; in practice only categories do.
	/// </summary>
	public abstract class VSDPropertyGridItem
	{
		/// <summary>
		/// Child items in the order they were added; RefreshCategories shows them in this order.
		/// </summary>
		internal ArrayList items = new ArrayList();
		/// <summary>
		/// Set by AddItem to the owner. Categories made by VSDPropertyGrid.AddCategory leave it
		/// null, but they have no editor and so never reach RaiseValueChanged.
		/// </summary>
		internal VSDPropertyGridItem parent;
		internal bool notify = true;

		public string Caption { get; internal set; }
		public string Key { get; internal set; }

		public VSDPropertyGridItem AddItem(string caption, string key, string description, VSDPropertyGridItemType type)
		{
			return AddItem(caption, key, description, type, true);
		}

		/// <param name="notify">false: user edits of this item update its value without raising OnValueChanged.</param>
		public VSDPropertyGridItem AddItem(string caption, string key, string description, VSDPropertyGridItemType type, bool notify)
		{
			// The type picks the concrete class. VPG_Category and any value outside the enum both
			// give a category, whose rows are nested under this one.
			VSDPropertyGridItem item;
			switch (type)
			{
				case VSDPropertyGridItemType.VPG_Integer: item = new VSDPropertyGridItemInteger(); break;
				case VSDPropertyGridItemType.VPG_Float: item = new VSDPropertyGridItemFloat(); break;
				case VSDPropertyGridItemType.VPG_String: item = new VSDPropertyGridItemString(); break;
				case VSDPropertyGridItemType.VPG_Boolean: item = new VSDPropertyGridItemBoolean(); break;
				case VSDPropertyGridItemType.VPG_Enum: item = new VSDPropertyGridItemEnum(); break;
				case VSDPropertyGridItemType.VPG_Color: item = new VSDPropertyGridItemColor(); break;
				case VSDPropertyGridItemType.VPG_BitmapArray: item = new VSDPropertyGridItemBitmapArray(); break;
				default: item = new VSDPropertyGridItemCategory(); break;
			}
			item.Caption = caption;
			item.Key = key;
			// RaiseValueChanged later passes this parent on in the event arguments.
			item.parent = this;
			item.notify = notify;
			items.Add(item);
			return item;
		}

		public VSDPropertyGridItem GetItem(int index)
		{
			return (VSDPropertyGridItem)items[index];
		}

		public VSDPropertyGridItem GetItem(string caption)
		{
			// Searches only direct children, not nested groups, and returns the first match when
			// captions repeat.
			foreach (VSDPropertyGridItem item in items)
				if (item.Caption == caption)
					return item;
			return null;
		}

		/// <summary>Builds the row's editor, or returns null for a category.</summary>
		internal abstract Control CreateEditor(VSDPropertyGrid grid);

		internal static ComboBox CreateCombo(ArrayList texts, int index)
		{
			ComboBox combo = new ComboBox();
			// DropDownList lets the user choose only listed entries, so SelectedIndex is either a
			// valid entry or -1.
			combo.DropDownStyle = ComboBoxStyle.DropDownList;
			foreach (string text in texts)
				combo.Items.Add(text);
			// An index outside the list, such as the -1 that enum and bitmap items start with,
			// leaves nothing selected. The index is set before callers attach
			// SelectedIndexChanged, so building the editor raises no event.
			if (index >= 0 && index < texts.Count)
				combo.SelectedIndex = index;
			return combo;
		}
	}

	public class VSDPropertyGridItemCategory : VSDPropertyGridItem
	{
		internal override Control CreateEditor(VSDPropertyGrid grid)
		{
			return null;
		}
	}

	public class VSDPropertyGridItemInteger : VSDPropertyGridItem
	{
		public int Value { get; set; }

		internal override Control CreateEditor(VSDPropertyGrid grid)
		{
			NumericUpDown editor = new NumericUpDown();
			// The bounds match int, so the cast back from decimal in the handler stays in range.
			editor.Minimum = int.MinValue;
			editor.Maximum = int.MaxValue;
			// The initial value is set before ValueChanged is attached, so showing the editor
			// reports no change. Every editor here keeps this same order.
			editor.Value = Value;
			editor.ValueChanged += delegate { Value = (int)editor.Value; grid.RaiseValueChanged(this); };
			return editor;
		}
	}

	public class VSDPropertyGridItemFloat : VSDPropertyGridItem
	{
		public float Value { get; set; }

		internal override Control CreateEditor(VSDPropertyGrid grid)
		{
			NumericUpDown editor = new NumericUpDown();
			editor.Minimum = decimal.MinValue;
			editor.Maximum = decimal.MaxValue;
			editor.DecimalPlaces = 3;
			editor.Increment = 0.1m;
			editor.Value = (decimal)Value;
			editor.ValueChanged += delegate { Value = (float)editor.Value; grid.RaiseValueChanged(this); };
			return editor;
		}
	}

	public class VSDPropertyGridItemString : VSDPropertyGridItem
	{
		public string Value { get; set; }

		internal override Control CreateEditor(VSDPropertyGrid grid)
		{
			TextBox editor = new TextBox();
			editor.Text = Value;
			// TextChanged fires on every keystroke, so each typed character updates Value and
			// raises an event.
			editor.TextChanged += delegate { Value = editor.Text; grid.RaiseValueChanged(this); };
			return editor;
		}
	}

	public class VSDPropertyGridItemBoolean : VSDPropertyGridItem
	{
		public bool Value { get; set; }

		internal override Control CreateEditor(VSDPropertyGrid grid)
		{
			CheckBox editor = new CheckBox();
			editor.Checked = Value;
			editor.CheckedChanged += delegate { Value = editor.Checked; grid.RaiseValueChanged(this); };
			return editor;
		}
	}

	public class VSDPropertyGridItemEnum : VSDPropertyGridItem
	{
		ArrayList texts = new ArrayList();

		public int SelectedIndex { get; set; } = -1;

		public void Add(string text, string description)
		{
			texts.Add(text);
		}

		/// <summary>Selects the entry with this text, or nothing if there is none.</summary>
		public void SetSelectedIndexByString(string text)
		{
			// IndexOf gives -1 for a missing text, which clears the selection; when texts repeat,
			// the first one is chosen.
			SelectedIndex = texts.IndexOf(text);
		}

		/// <summary>The selected entry's text, or "" when nothing is selected.</summary>
		public string GetSelectedEnum()
		{
			return SelectedIndex >= 0 && SelectedIndex < texts.Count ? (string)texts[SelectedIndex] : "";
		}

		internal override Control CreateEditor(VSDPropertyGrid grid)
		{
			ComboBox editor = CreateCombo(texts, SelectedIndex);
			editor.SelectedIndexChanged += delegate { SelectedIndex = editor.SelectedIndex; grid.RaiseValueChanged(this); };
			return editor;
		}
	}

	public class VSDPropertyGridItemColor : VSDPropertyGridItem
	{
		public Color Value { get; set; } = Color.Black;

		internal override Control CreateEditor(VSDPropertyGrid grid)
		{
			Button editor = new Button();
			editor.FlatStyle = FlatStyle.Flat;
			// The button shows the color as its background instead of as text.
			editor.BackColor = Value;
			editor.Click += delegate
			{
				using (ColorDialog dialog = new ColorDialog())
				{
					dialog.Color = Value;
					// Cancelling leaves Value, the button and listeners untouched; only OK stores
					// the color and raises the event.
					if (dialog.ShowDialog(grid) != DialogResult.OK)
						return;
					Value = dialog.Color;
				}
				editor.BackColor = Value;
				grid.RaiseValueChanged(this);
			};
			return editor;
		}
	}

	public class VSDPropertyGridItemBitmapArray : VSDPropertyGridItem
	{
		/// <summary>
		/// These are parallel lists, so entry i of bitmaps is drawn beside entry i of names;
		/// AddBitmap grows both together.
		/// </summary>
		ArrayList bitmaps = new ArrayList();
		ArrayList names = new ArrayList();

		public int SelectedBitmapIndex { get; set; } = -1;

		public void AddBitmap(Bitmap bitmap, string description, string name)
		{
			bitmaps.Add(bitmap);
			names.Add(name);
		}

		internal override Control CreateEditor(VSDPropertyGrid grid)
		{
			ComboBox editor = CreateCombo(names, SelectedBitmapIndex);
			// Owner drawing lets each entry show its bitmap, and the DrawItem handler below does
			// all of the drawing.
			editor.DrawMode = DrawMode.OwnerDrawFixed;
			editor.DrawItem += delegate(object sender, DrawItemEventArgs e)
			{
				e.DrawBackground();
				// Index is -1 when the edit part is drawn with no selection, and then only the
				// background is drawn.
				if (e.Index >= 0)
				{
					// The icon is a square one pixel inside the item. For a 16-pixel row it is 14
					// by 14 at x+1, and the name starts at x+18.
					int side = e.Bounds.Height - 2;
					e.Graphics.DrawImage((Bitmap)bitmaps[e.Index], e.Bounds.X + 1, e.Bounds.Y + 1, side, side);
					TextRenderer.DrawText(e.Graphics, (string)names[e.Index], e.Font, new Point(e.Bounds.X + side + 4, e.Bounds.Y), e.ForeColor);
				}
			};
			editor.SelectedIndexChanged += delegate { SelectedBitmapIndex = editor.SelectedIndex; grid.RaiseValueChanged(this); };
			return editor;
		}
	}

	/// <summary>
	/// A scrollable list of categories, each a header row followed by one row (caption and
	/// editor) per item; nested groups are indented. Rows are rebuilt by RefreshCategories.
	/// </summary>
	public class VSDPropertyGrid : Panel
	{
		/// <summary>
		/// Every row, header or item, is RowHeight pixels tall. CaptionWidth is the caption column,
		/// and Indent is the extra left padding for each nesting level.
		/// </summary>
		const int RowHeight = 24, CaptionWidth = 140, Indent = 12;

		ArrayList categories = new ArrayList();
		Font headerFont;

		public event VSDPropertyValueChangedEventHandler OnValueChanged;

		public VSDPropertyGrid()
		{
			AutoScroll = true;
			BackColor = SystemColors.Window;
		}

		/// <summary>
		/// The category is not shown until RefreshCategories runs.
		/// </summary>
		public VSDPropertyGridItemCategory AddCategory(string caption, string key, string description)
		{
			VSDPropertyGridItemCategory category = new VSDPropertyGridItemCategory();
			category.Caption = caption;
			category.Key = key;
			categories.Add(category);
			return category;
		}

		public VSDPropertyGridItemCategory GetCategory(string caption)
		{
			foreach (VSDPropertyGridItemCategory category in categories)
				if (category.Caption == caption)
					return category;
			return null;
		}

		public void ClearCategories()
		{
			// Only the list is emptied; the rows stay on screen until the next RefreshCategories.
			categories.Clear();
		}

		public void RefreshCategories()
		{
			SuspendLayout();
			Control[] old = new Control[Controls.Count];
			Controls.CopyTo(old, 0);
			Controls.Clear();
			// Shown editors are disposed later: this may run inside one of their own events.
			MethodInvoker dispose = delegate { foreach (Control c in old) c.Dispose(); };
			if (IsHandleCreated)
				BeginInvoke(dispose);
			else
				dispose();
			// Resetting the scroll position first makes the client y of row i equal i * RowHeight.
			// Otherwise rows would be placed relative to the scrolled view.
			AutoScrollPosition = Point.Empty;
			foreach (VSDPropertyGridItemCategory category in categories)
			{
				// Top-level headers have no indent and their items one Indent; each deeper group
				// adds another Indent.
				AddHeader(category.Caption, 0);
				AddRows(category, Indent);
			}
			// Rows are placed by hand (docked rows do not scroll under Mono), leaving room for the scroll bar.
			int width = Width;
			// Example: 10 rows need 240 pixels, so in a 200-pixel grid the rows are narrowed by
			// the scroll bar width.
			if (Controls.Count * RowHeight > Height)
				width -= SystemInformation.VerticalScrollBarWidth;
			for (int i = 0; i < Controls.Count; i++)
			{
				Controls[i].SetBounds(0, i * RowHeight, width, RowHeight);
				// Anchoring to the right keeps the rows as wide as the grid when it is resized
				// after the refresh.
				Controls[i].Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			}
			ResumeLayout();
		}

		void AddRows(VSDPropertyGridItem owner, int indent)
		{
			foreach (VSDPropertyGridItem item in owner.items)
			{
				// A null editor marks a nested group. It gets its own header, and its children are
				// added recursively one Indent further in.
				Control editor = item.CreateEditor(this);
				if (editor == null)
				{
					AddHeader(item.Caption, indent);
					AddRows(item, indent + Indent);
					continue;
				}
				Label caption = new Label();
				caption.Text = item.Caption;
				caption.Dock = DockStyle.Left;
				caption.Width = CaptionWidth;
				// The indent goes into the caption's padding, so deeper captions have less of the
				// fixed CaptionWidth for text; AutoEllipsis cuts long ones.
				caption.Padding = new Padding(indent, 0, 0, 0);
				caption.TextAlign = ContentAlignment.MiddleLeft;
				caption.AutoEllipsis = true;
				editor.Dock = DockStyle.Fill;
				// Tag ties the editor back to the item it edits.
				editor.Tag = item;
				Panel row = new Panel();
				// The editor is added before the caption so that the Left-docked caption takes its
				// strip first and the Fill editor gets the rest.
				row.Controls.Add(editor);
				row.Controls.Add(caption);
				Controls.Add(row);
			}
		}

		void AddHeader(string text, int indent)
		{
			Label header = new Label();
			header.Text = text;
			// The bold font is made once from the grid's font and then shared by every header.
			if (headerFont == null)
				headerFont = new Font(Font, FontStyle.Bold);
			header.Font = headerFont;
			header.BackColor = SystemColors.ControlLight;
			header.Padding = new Padding(indent, 0, 0, 0);
			header.TextAlign = ContentAlignment.MiddleLeft;
			Controls.Add(header);
		}

		internal void RaiseValueChanged(VSDPropertyGridItem item)
		{
			// Items added with notify false still have their values updated by the editor; only
			// the event is skipped.
			if (item.notify && OnValueChanged != null)
				OnValueChanged(new VSDPropertyValueChangedEventArgs(item, item.parent));
		}
	}
}
