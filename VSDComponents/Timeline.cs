using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace VSDComponents
{
	public enum CursorViewType
	{
		Default,
		Arrow,
		/// <summary>A vertical-line cursor, shown while a cue is being placed.</summary>
		Vertical
	}

	public class TimelineCue
	{
		public TimelineCue(int time, object tag)
		{
			Time = time;
			Tag = tag;
		}

		/// <summary>The frame the cue sits on.</summary>
		public int Time { get; set; }
		public object Tag { get; set; }
	}

	/// <summary>
	/// A frame ruler with cues. Frame n starts at x = HorizontalBorderSpacing + (n - Offset) * FramesSpacing
	/// and spans FramesSpacing pixels. Clicking a cue selects it (Ctrl adds to the selection),
	/// clicking elsewhere clears the selection, and dragging moves the selected cues by whole frames.
	/// Selection and times are updated before the MouseDown and MouseUp events are raised.
	/// </summary>
	public class Timeline : Control
	{
		const int RulerHeight = 18;

		ArrayList cues = new ArrayList();
		ArrayList selectedCues = new ArrayList();
		CursorViewType cursorType;
		bool dragging;
		int dragFrame;

		public Timeline()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
			BackColor = SystemColors.Window;
		}

		public int HorizontalBorderSpacing { get; set; } = 10;
		public int FramesSpacing { get; set; } = 8;
		/// <summary>The first frame shown.</summary>
		public int Offset { get; set; }

		/// <summary>The selected TimelineCue objects.</summary>
		public ArrayList SelectedCues
		{
			get { return selectedCues; }
		}

		public CursorViewType CursorType
		{
			get { return cursorType; }
			set
			{
				cursorType = value;
				Cursor = value == CursorViewType.Vertical ? Cursors.VSplit : value == CursorViewType.Arrow ? Cursors.Arrow : Cursors.Default;
			}
		}

		public void AddCue(TimelineCue cue)
		{
			cues.Add(cue);
			Invalidate();
		}

		public void ClearCues()
		{
			cues.Clear();
			selectedCues.Clear();
			dragging = false;
			Invalidate();
		}

		public int GetCueCount()
		{
			return cues.Count;
		}

		public TimelineCue GetCue(int index)
		{
			return (TimelineCue)cues[index];
		}

		int FrameX(int frame)
		{
			return HorizontalBorderSpacing + (frame - Offset) * FramesSpacing;
		}

		int FrameAt(int x)
		{
			return (x - HorizontalBorderSpacing) / FramesSpacing + Offset;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.FillRectangle(SystemBrushes.Control, 0, 0, Width, RulerHeight);
			for (int frame = Offset; FrameX(frame) < Width; frame++)
			{
				int x = FrameX(frame);
				if (frame % 10 == 0)
				{
					g.DrawLine(SystemPens.ControlDarkDark, x, RulerHeight - 8, x, Height);
					g.DrawString(frame.ToString(), Font, SystemBrushes.ControlText, x + 1, 0);
				}
				else
					g.DrawLine(SystemPens.ControlDark, x, RulerHeight - 3, x, RulerHeight);
			}
			foreach (TimelineCue cue in cues)
			{
				Rectangle r = new Rectangle(FrameX(cue.Time), RulerHeight + 2, FramesSpacing, Height - RulerHeight - 4);
				g.FillRectangle(selectedCues.Contains(cue) ? Brushes.OrangeRed : Brushes.SteelBlue, r);
				g.DrawRectangle(Pens.Black, r);
			}
			base.OnPaint(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			TimelineCue hit = null;
			int frame = FrameAt(e.X);
			foreach (TimelineCue cue in cues)
				if (cue.Time == frame && e.X >= HorizontalBorderSpacing)
					hit = cue;
			if ((ModifierKeys & Keys.Control) == 0 && !selectedCues.Contains(hit))
				selectedCues.Clear();
			if (hit != null && !selectedCues.Contains(hit))
				selectedCues.Add(hit);
			dragging = hit != null && e.Button == MouseButtons.Left;
			dragFrame = frame;
			Invalidate();
			base.OnMouseDown(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			int frame = FrameAt(e.X);
			if (dragging && frame != dragFrame)
			{
				int delta = frame - dragFrame;
				foreach (TimelineCue cue in selectedCues)
					if (cue.Time + delta < 0)
						delta = -cue.Time;
				foreach (TimelineCue cue in selectedCues)
					cue.Time += delta;
				dragFrame += delta;
				Invalidate();
			}
			base.OnMouseMove(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			dragging = false;
			base.OnMouseUp(e);
		}
	}
}
