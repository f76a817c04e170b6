/*
 * Drives the main window's preview, timeline, mesh editor and particle-bitmap dialog through an
 * App instance. Private handlers are reached by reflection, and form members through App's Get,
 * Call and Set by member name. Input is simulated in screen terms: Drag sends mouse-down, move and
 * up to the timeline or to the preview box, and Tick renders a frame. Drawn then finds where a
 * given colour landed, so assertions compare positions and sizes. Library objects are added to
 * MainForm.library, and Pick double-clicks them in the library tree so the form opens them.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using VSDComponents;
using VSDSupport;
using VSDSupport.ParticleEngine;
using VSDSupport.Particles;
using Xunit;

namespace ParticleGenerator.Tests
{
	public class PreviewTests
	{
		/// <summary>
		/// Private instance members only, so a public or static member of the same name is not
		/// found by Field or On.
		/// </summary>
		const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

		/// <summary>
		/// Reads a private field by name; a misspelt name makes GetField return null and the
		/// GetValue call throw.
		/// </summary>
		static T Field<T>(object o, string name)
		{
			return (T)o.GetType().GetField(name, Private).GetValue(o);
		}

		static void On(object target, string method, EventArgs e)
		{
			// The handler is looked up by the exact runtime type of e, so a MouseEventArgs finds
			// OnMouseDown(MouseEventArgs) and not an overload that takes EventArgs.
			target.GetType().GetMethod(method, Private, null, new[] { e.GetType() }, null).Invoke(target, new object[] { e });
		}

		// Double-clicks the first object of a tree group (0 sprays, 1 behaviors, 2 meshes).
		static void Pick(App app, int group)
		{
			// The tree is rebuilt first, so objects just added to MainForm.library are present
			// before a node is selected.
			app.Call("RefreshLibraryTree");
			TreeView tree = app.Get<TreeView>("library_ultraTree");
			// Nodes[0] is the library root, group picks its sprays, behaviors or meshes branch,
			// and the branch's first child is the node that the double-click opens.
			tree.SelectedNode = tree.Nodes[0].Nodes[group].Nodes[0];
			On(tree, "OnDoubleClick", EventArgs.Empty);
		}

		// On the timeline: mouse down on a frame's cell, a move to another frame, and up there.
		static void Drag(Timeline tl, int from, int to)
		{
			// These are the Win32 left-button-down, mouse-move and left-button-up messages, sent
			// in that order straight to the timeline's window target.
			foreach (int msg in new[] { 0x0201, 0x0200, 0x0202 })
			{
				// The x of a frame's cell is the border plus (frame minus first shown frame) times
				// the frame width, plus 2 to land inside the cell. With border 10, offset 0 and
				// spacing 8, frame 5 gives 10 + 40 + 2 = 52; down uses from, while move and up use
				// to.
				int x = tl.HorizontalBorderSpacing + ((msg == 0x0201 ? from : to) - tl.Offset) * tl.FramesSpacing + 2;
				// lParam packs y = 40 in the high word and x in the low word; wParam is 1 (left
				// button held) for down and move, and 0 for the release.
				Message m = Message.Create(tl.Handle, msg, (IntPtr)(msg == 0x0202 ? 0 : 1), (IntPtr)((40 << 16) | x));
				tl.WindowTarget.OnMessage(ref m);
			}
		}

		// A drag on the preview box between offsets from its centre (y up), a wheel turn, then a frame.
		static void Drag(App app, int x0, int y0, int x1, int y1, int wheel = 0)
		{
			PictureBox box = app.Get<PictureBox>("preview_pictureBox");
			// cx and cy mark the box centre; y offsets are subtracted because screen y grows
			// downward, so a positive y moves the pointer up.
			int cx = box.Width / 2, cy = box.Height / 2;
			On(box, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, cx + x0, cy - y0, 0));
			On(box, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, cx + x1, cy - y1, 0));
			On(box, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, cx + x1, cy - y1, 0));
			// The wheel event is sent even with a delta of 0; the tests pass 120 for one notch.
			On(box, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 0, 0, wheel));
			// Renders a frame so that the next Drawn call sees the result of the drag.
			Tick(app);
		}

		static void Tick(App app)
		{
			// Calls the preview timer's tick handler directly instead of waiting for the timer.
			app.Call("preview_timer_Tick", null, EventArgs.Empty);
		}

		static void Button(App app, string name)
		{
			app.Get<Button>(name + "_ultraButton").PerformClick();
		}

		static void Item(App app, string name)
		{
			app.Get<MenuItem>(name + "_menuItem").PerformClick();
		}

		// The bounds of the shown frame's pixels of one colour (empty if none).
		static Rectangle Drawn(App app, int rgb)
		{
			// Scans the preview's current image pixel by pixel with GetPixel.
			Bitmap b = (Bitmap)app.Get<PictureBox>("preview_pictureBox").Image;
			Rectangle r = Rectangle.Empty;
			for (int y = 0; y < b.Height; y++)
				for (int x = 0; x < b.Width; x++)
					if ((b.GetPixel(x, y).ToArgb() & 0xFFFFFF) == rgb)
						r = r.IsEmpty ? new Rectangle(x, y, 1, 1) : Rectangle.Union(r, new Rectangle(x, y, 1, 1));
			return r;
		}

		// The X row of the selected vertex in the properties grid.
		static float VertexX(App app)
		{
			Localization.SDLocalization.MsgTexts m = MainForm.messages;
			// The category and the row are found by their localized captions, so the lookup
			// depends on the en-us texts in MainForm.messages.
			VSDPropertyGridItemCategory c = app.Get<VSDPropertyGrid>("properties_vsdPropertyGrid").GetCategory(m.getMessage("TxtPGEPolygonContainerForm_VertexCoordinates"));
			return ((VSDPropertyGridItemFloat)c.GetItem(m.getMessage("TxtPGEPolygonContainerForm_XCoordinate"))).Value;
		}

		// A cue whose movement modifier has the mode and values (offset x, y, z, box size x, y, z).
		static BehaviorCue Cue(int time, int mode, params float[] values)
		{
			BehaviorCue cue = new BehaviorCue { Time = time };
			// Slot 5 is the movement modifier; its floats go at byte offsets 4·i, so values[0] is
			// written at 0, values[1] at 4, and so on.
			cue.Modifiers[5].mode = mode;
			for (int i = 0; i < values.Length; i++)
				cue.Modifiers[5].WriteFloat(4 * i, values[i]);
			return cue;
		}

		// A spray of 9 dots of palette colour 2 rising 100 units from the origin.
		static void Fountain()
		{
			Spray spray = new Spray { Name = "fountain" };
			spray.NodeList.Nodes.Add(new SprayDataNode { ColorIndex = 2, DirectionY = 1, FinalDistance = 5, Quantity = new IntRange { Max = 9 }, Duration = new IntRange { Max = 900 } });
			MainForm.library.AddSpray(spray);
		}

		// A mesh of the vertices (0,0,0), (1,0,0), (0,1,0), (1,1,0), drawn 40 pixels apart.
		static PolygonContainer Square(App app)
		{
			PolygonContainer mesh = new PolygonContainer { Name = "square" };
			for (int i = 0; i < 4; i++)
			{
				ParticleVertex v = mesh.CreateVertex();
				// For i = 0..3 this gives (0,0), (1,0), (0,1), (1,1): bit 0 is X and bit 1 is Y,
				// so vertex 1 sits 40 pixels right of the centre and vertex 2 sits 40 pixels above
				// it.
				v.X = i & 1;
				v.Y = i >> 1;
			}
			MainForm.library.AddPolygonContainer(mesh);
			// Opens the mesh from tree group 2 so the editor tools act on it.
			Pick(app, 2);
			return mesh;
		}

		[Fact]
		public void TimelineAddsDragsAndDeletesCuesAndEachModifierOfTheSelectedCue()
		{
			using (App app = new App())
			{
				Behavior behavior = new Behavior { Name = "rise" };
				MainForm.library.AddBehavior(behavior);
				Pick(app, 1);
				Timeline tl = app.Get<Timeline>("behaviors_timeline");
				Item(app, "addCue");
				// With add-cue armed, a click on frame 5 places the new cue there; the following
				// drag from 5 to 9 moves that cue.
				Drag(tl, 5, 5);
				BehaviorCue cue = (BehaviorCue)behavior.Cues[0];
				Assert.Equal(5, cue.Time);
				Drag(tl, 5, 9);
				Assert.Equal(9, cue.Time);
				Control grid = app.Get<Control>("properties_vsdPropertyGrid");
				Menu menu = app.Get<ContextMenu>("behaviorCue_contextMenu");
				// Menu item i drives slot slots[i]: the mapping is in order except that items 8
				// and 9 drive slots 10 and 11, and items 10 and 11 drive slots 8 and 9.
				int[] slots = { 0, 1, 2, 3, 4, 5, 6, 7, 10, 11, 8, 9 };
				for (int i = 0; i < slots.Length; i++)
				{
					// Item i of the first submenu adds a modifier (mode 1) and fills the property
					// grid; the same item of the second submenu removes it (mode 0) and empties
					// the grid.
					menu.MenuItems[0].MenuItems[i].PerformClick();
					Assert.Equal(1, cue.Modifiers[slots[i]].mode);
					Assert.NotEmpty(grid.Controls);
					menu.MenuItems[1].MenuItems[i].PerformClick();
					Assert.Equal(0, cue.Modifiers[slots[i]].mode);
					Assert.Empty(grid.Controls);
				}
				Item(app, "deleteCues");
				Assert.Empty(behavior.Cues);
				Assert.Equal(0, tl.GetCueCount());
			}
		}

		[Fact]
		public void EscapeDisarmsAddCueAndWithNoCueSelectedTheCueMenusChangeNothing()
		{
			using (App app = new App())
			{
				Behavior behavior = new Behavior { Name = "b" };
				behavior.Cues.Add(new BehaviorCue());
				MainForm.library.AddBehavior(behavior);
				Pick(app, 1);
				Item(app, "addCue");
				// Escape disarms add-cue, so the click on frame 7 neither creates nor selects a
				// cue, and the menus that follow find no selected cue.
				app.Call("MainForm_KeyDown", null, new KeyEventArgs(Keys.Escape));
				Drag(app.Get<Timeline>("behaviors_timeline"), 7, 7);
				Item(app, "addColorModifier");
				Item(app, "deleteCues");
				Assert.Equal(0, ((BehaviorCue)behavior.Cues[0]).Modifiers[0].mode);
				Assert.Single(behavior.Cues);
			}
		}

		[Fact]
		public void PathViewDrawsTheGroundGridTheBasesAndTheCuesArrowsInTimeOrder()
		{
			using (App app = new App())
			{
				Behavior behavior = new Behavior { Name = "path" };
				// The cues are added out of time order: time 10 is mode 3 with a 40 rise and a
				// 20-unit box, time 0 is mode 2 with a 40 x move, and time 20 is mode 1 with -99
				// in y.
				behavior.Cues.Add(Cue(10, 3, 0, 40, 0, 20, 20, 20));
				behavior.Cues.Add(Cue(0, 2, 40, 0, 0));
				behavior.Cues.Add(Cue(20, 1, 0, -99, 0));
				MainForm.library.AddBehavior(behavior);
				Pick(app, 1);
				// Clicking frame 10 selects the time-10 cue, whose arrow is then drawn in yellow.
				Drag(app.Get<Timeline>("behaviors_timeline"), 10, 10);
				Tick(app);
				Size box = app.Get<PictureBox>("preview_pictureBox").Size;
				// ground is the row where the test expects the light-grey shape under the centre:
				// 66 pixels below the middle of the box.
				int cx = box.Width / 2, ground = box.Height / 2 + 66;
				Assert.True(Drawn(app, 0x808080).Top > box.Height / 2);
				Assert.True(Drawn(app, 0xC0C0C0).Contains(cx, ground));
				Rectangle first = Drawn(app, 0x00FF00), selected = Drawn(app, 0xFFFF00);
				// The green arrow is the first in time order, from the time-0 cue even though that
				// cue was added second; it must run from cx to cx + 53 and end 9 pixels below
				// ground.
				Assert.Equal(new[] { cx, cx + 53, ground + 9 }, new[] { first.Left, first.Right, first.Bottom });
				// The yellow arrow of the selected time-10 cue must start more than 30 pixels
				// right of cx, reach above ground − 50, and end no lower than the first arrow.
				Assert.True(selected.Left > cx + 30 && selected.Top < ground - 50 && selected.Bottom <= first.Bottom);
			}
		}

		[Fact]
		public void SprayPreviewPlaysInThePaletteColourPausesStopsAndRefreshes()
		{
			using (App app = new App())
			{
				Fountain();
				Pick(app, 0);
				// Sets palette entry 2, the spray's ColorIndex, to red so that the dots can be
				// found as 0xFF0000 pixels.
				VSDPropertyGridItemCategory colours = app.Get<VSDPropertyGrid>("testingParameters_vsdPropertyGrid").GetCategory(MainForm.messages.getMessage("TxtPGEMainForm_ColorString"));
				((VSDPropertyGridItemColor)colours.GetItem(2)).Value = Color.Red;
				Button(app, "play");
				Tick(app);
				Rectangle dots = Drawn(app, 0xFF0000);
				// The dots must span more than 20 pixels vertically and stay above the centre line
				// (with 3 pixels of slack), since the spray rises along +Y.
				Assert.True(dots.Height > 20 && dots.Bottom <= app.Get<PictureBox>("preview_pictureBox").Height / 2 + 3);
				Button(app, "pause");
				Assert.Equal(PARTICLE_EXECUTER_STATUS.PAUSE, app.Get<ParticleExecuter>("particleExecuter").GetStatus());
				Button(app, "stop");
				Tick(app);
				// After stop and one more tick, no red pixel remains.
				Assert.True(Drawn(app, 0xFF0000).IsEmpty);
				Button(app, "refresh");
				// Refresh starts playback again, so the executer reports PLAY.
				Assert.Equal(PARTICLE_EXECUTER_STATUS.PLAY, app.Get<ParticleExecuter>("particleExecuter").GetStatus());
			}
		}

		[Fact]
		public void BehaviorInParticlesModePlaysItsParticleAndWithoutOneThePreviewToolsDoNothing()
		{
			using (App app = new App())
			{
				Fountain();
				MainForm.library.AddBehavior(new Behavior { Name = "b" });
				Pick(app, 1);
				// Index 1 selects the particles mode; with no particle yet, refresh, the camera
				// tool, a drag with a wheel turn and a resize must leave the executer null.
				app.Get<ComboBox>("visualizationMode_comboBox").SelectedIndex = 1;
				Button(app, "refresh");
				Button(app, "rotateCamera");
				Drag(app, 0, 0, 20, 20, 120);
				app.Call("preview_pictureBox_Resize", null, EventArgs.Empty);
				Assert.Null(app.Get<ParticleExecuter>("particleExecuter"));
				// Once a particle whose spray is the fountain exists, reopening the behavior lets
				// play draw white pixels.
				MainForm.library.AddParticle(new Particle { Name = "p", SprayName = "fountain" });
				Pick(app, 1);
				Button(app, "play");
				Tick(app);
				Assert.False(Drawn(app, 0xFFFFFF).IsEmpty);
			}
		}

		[Fact]
		public void CameraToolsAndTheWheelMoveRotateAndZoomTheView()
		{
			using (App app = new App())
			{
				Fountain();
				Pick(app, 0);
				Tick(app);
				// The 0x808080 pixels serve as a reference shape; each camera step is measured by
				// how their bounding box moves or grows.
				Rectangle start = Drawn(app, 0x808080);
				Button(app, "moveCamera");
				Drag(app, 0, 0, 40, 0);
				Rectangle moved = Drawn(app, 0x808080);
				// A 40-pixel drag to the right with the move tool shifts the box without resizing
				// it.
				Assert.True(moved.X > start.X && moved.Size == start.Size);
				Button(app, "zoomCamera");
				Drag(app, 0, 0, 0, 50);
				Rectangle zoomed = Drawn(app, 0x808080);
				// A 50-pixel upward drag with the zoom tool makes the box wider.
				Assert.True(zoomed.Width > moved.Width);
				Button(app, "rotateCamera");
				Drag(app, 0, 0, 0, -40);
				Rectangle turned = Drawn(app, 0x808080);
				// A downward drag with the rotate tool tilts the view and makes the box taller;
				// one wheel notch of 120 afterwards makes it taller still.
				Assert.True(turned.Height > zoomed.Height);
				Drag(app, 0, 0, 0, 0, 120);
				Assert.True(Drawn(app, 0x808080).Height > turned.Height);
			}
		}

		[Fact]
		public void MeshEditorSelectsVerticesWithCtrlBuildsATriangleEscapeCancelsOne()
		{
			using (App app = new App())
			{
				PolygonContainer mesh = Square(app);
				Size box = app.Get<PictureBox>("preview_pictureBox").Size;
				Button(app, "selectVertex");
				// A click 40 pixels right of centre hits vertex 1, whose marker is a 5×5 yellow
				// square centred on it, from cx + 38 and cy − 2; the grid row shows its X of 1.
				Drag(app, 40, 0, 40, 0);
				Assert.Equal(new Rectangle(box.Width / 2 + 38, box.Height / 2 - 2, 5, 5), Drawn(app, 0xFFFF00));
				Assert.Equal(1f, VertexX(app));
				// While Ctrl is held, clicks toggle vertices: vertex 2 is added to give {1, 2},
				// then clicking vertex 1 again removes it and leaves {2}.
				app.Call("MainForm_KeyDown", null, new KeyEventArgs(Keys.ControlKey | Keys.Control));
				Drag(app, 0, 40, 0, 40);
				Assert.Equal(new[] { 1, 2 }, app.Get<int[]>("selectedVertex"));
				Drag(app, 40, 0, 40, 0);
				app.Call("MainForm_KeyUp", null, new KeyEventArgs(Keys.ControlKey));
				Assert.Equal(new[] { 2 }, app.Get<int[]>("selectedVertex"));
				Button(app, "createFace");
				// Each number packs a pixel offset as x·100 + y: 0 is (0,0) vertex 0, 4000 is
				// (40,0) vertex 1, 40 is (0,40) vertex 2, 4040 is (40,40) vertex 3, then vertex 1
				// again. The first three clicks make triangle 0, 1, 2; vertices 3 and 1 start
				// another that Escape discards, and the later click on vertex 2 does not complete
				// it.
				foreach (int xy in new[] { 0, 4000, 40, 4040, 4000 })
					Drag(app, xy / 100, xy % 100, xy / 100, xy % 100);
				app.Call("MainForm_KeyDown", null, new KeyEventArgs(Keys.Escape));
				Drag(app, 0, 40, 0, 40);
				Assert.Equal(1, mesh.GetPolygonCount());
				Assert.Equal(new[] { 0, 1, 2 }, mesh.GetPolygon(0).VertexIDs);
				// A triangle behind the camera on the line of the click is not picked.
				for (int i = 0; i < 3; i++)
				{
					ParticleVertex v = mesh.CreateVertex();
					// Adds vertices 4 to 6 at (−5,−5,−10), (5,−5,−10) and (−5,5,−10).
					v.X = i == 1 ? 5 : -5;
					v.Y = i == 2 ? 5 : -5;
					v.Z = -10;
				}
				mesh.CreatePolygon().VertexIDs = new[] { 4, 5, 6 };
				Button(app, "selectPolygon");
				// The point (13,13) lies inside triangle 0, 1, 2 because 13 + 13 < 40 pixels; the
				// highlight must pass through (cx + 20, cy − 20), the midpoint of that triangle's
				// long edge.
				Drag(app, 13, 13, 13, 13);
				Assert.Equal(new[] { 0 }, app.Get<int[]>("selectedPolygon"));
				Assert.True(Drawn(app, 0xFFFF00).Contains(box.Width / 2 + 20, box.Height / 2 - 20));
			}
		}

		[Fact]
		public void MeshEditorMovesAVertexAndThePivotRotatesAboutItAndCreatesOnTheGround()
		{
			using (App app = new App())
			{
				PolygonContainer mesh = Square(app);
				Button(app, "selectVertex");
				// Vertex 1 is selected before the move tool is chosen, so the move acts on it.
				Drag(app, 40, 0, 40, 0);
				Button(app, "moveVertex");
				Tick(app);
				Drag(app, 42, 0, 142, 0);
				// A 100-pixel drag to the right moves X from 1 to 1.1, checked both in the mesh
				// and in the grid row.
				Assert.Equal(1.1f, mesh.GetVertex(1).X, 4);
				Assert.Equal(1.1f, VertexX(app), 4);
				Button(app, "movePivot");
				Tick(app);
				int pivot = Drawn(app, 0xFF00FF).X;
				Drag(app, 2, 0, 252, 0);
				// A 250-pixel drag with the pivot tool must move the magenta pivot marker between
				// 8 and 11 pixels on screen.
				Assert.InRange(Drawn(app, 0xFF00FF).X, pivot + 8, pivot + 11);
				Button(app, "rotateSelectedVertex");
				Tick(app);
				Drag(app, 12, 2, 12, 92);
				// A 90-pixel upward drag with the rotate tool turns vertex 1 about the pivot and
				// must push its Z below −0.02.
				Assert.True(mesh.GetVertex(1).Z < -0.02f);
				Button(app, "rotateCamera");
				Drag(app, 0, 0, 0, -80);
				Button(app, "createVertex");
				Drag(app, 0, -100, 0, -100);
				// After the camera is tilted, a click 100 pixels below the centre creates vertex 4
				// on the ground plane, at Y = 0.
				Assert.Equal(0f, mesh.GetVertex(4).Y);
			}
		}

		[Fact]
		public void MeshDeleteButtonsDeleteTheSelectionAfterAYesAndWithNothingSelectedAskNothing()
		{
			using (App app = new App())
			{
				PolygonContainer mesh = Square(app);
				mesh.CreatePolygon();
				// Adds an empty polygon and one whose first vertex is 3.
				mesh.CreatePolygon().set_VertexID(0, 3);
				// Nothing is selected yet, so both buttons must ask nothing and leave 4 vertices
				// and 2 polygons.
				Button(app, "deleteVertex");
				Button(app, "deleteFace");
				Assert.Equal(new[] { 4, 2 }, new[] { mesh.GetVertexCount(), mesh.GetPolygonCount() });
				app.Set("selectedPolygon", new[] { 0 });
				// Queues two Yes answers for the two confirmation boxes that follow.
				app.Answer(f => App.Click(f, "Yes"), f => App.Click(f, "Yes"));
				Button(app, "deleteFace");
				app.Set("selectedVertex", new[] { 1, 3 });
				Button(app, "deleteVertex");
				// The polygon that used vertex 3 goes with it.
				Assert.Equal(new[] { 2, 0 }, new[] { mesh.GetVertexCount(), mesh.GetPolygonCount() });
			}
		}

		static void Enter(Form form, string editor, string text)
		{
			// Each editor field is named with the _ultraTextEditor suffix, and its text is
			// committed by the Enter key delivered through OnKeyDown.
			TextBox box = Field<TextBox>(form, editor + "_ultraTextEditor");
			box.Text = text;
			On(box, "OnKeyDown", new KeyEventArgs(Keys.Enter));
		}

		[Fact]
		public void ParticleBitmapDialogSetsTilingTileFactorAndSmokeAndFramesThePickedTile()
		{
			using (App app = new App())
			{
				ParticleLibrary lib = MainForm.library;
				string png = app.File("p.png");
				using (Bitmap image = new Bitmap(64, 32))
				{
					image.SetPixel(0, 0, Color.FromArgb(200, 100, 50));
					image.Save(png, System.Drawing.Imaging.ImageFormat.Png);
				}
				using (ParticleBitmapForm form = new ParticleBitmapForm())
				{
					app.Answer(f => App.FileName(f, png));
					// Invokes the private browse handler directly; the queued answer supplies png
					// as the chosen file name.
					form.GetType().GetMethod("browse_ultraButton_Click", Private).Invoke(form, new object[] { null, EventArgs.Empty });
					// The stored bitmap is grey: 124 is what 0.299·200 + 0.587·100 + 0.114·50
					// gives, rounded down.
					Assert.Equal(Color.FromArgb(124, 124, 124), lib.ParticleBitmap.GetPixel(0, 0));
					Enter(form, "gridWidth", "4");
					Enter(form, "gridHeight", "2");
					PictureBox box = Field<PictureBox>(form, "bitmap_pictureBox");
					On(box, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 100, 200, 0));
					// In the 4 × 2 grid, the click at (100, 200) must select tile 5.
					Assert.Equal("5", Field<TextBox>(form, "selectedBitmapID_ultraTextEditor").Text);
					Enter(form, "resizingFactor", "2.5");
					Enter(form, "smokeBitmapID", "3");
					Enter(form, "smokeResizeFactor", "0.5");
					// get_TileSize(1, 1) reads tile 5's factor: column 1 of row 1 in a grid 4
					// wide, since 1·4 + 1 = 5.
					Assert.Equal(new object[] { 4, 2, 2.5f, 3, 0.5f }, new object[] { lib.TilingU, lib.TilingV, lib.get_TileSize(1, 1), lib.SmokeParticleID, lib.SmokeParticleResizeFactor });
					Bitmap b = (Bitmap)box.BackgroundImage;
					// In the redrawn background, a blue grid line crosses (w/4, 10) and the red
					// frame of tile 5 runs along its right edge at x = w/2 in the lower row.
					Assert.Equal(Color.FromArgb(0, 0, 255), b.GetPixel(box.Width / 4, 10));
					Assert.Equal(Color.FromArgb(255, 0, 0), b.GetPixel(box.Width / 2, box.Height / 2 + 10));
				}
			}
		}

		[Fact]
		public void ParticleBitmapDialogMendsBadEntriesAndFilesAndIgnoresAClickOffTheTiles()
		{
			using (App app = new App())
			{
				MainForm.library.ParticleBitmap = new Bitmap(64, 32);
				using (ParticleBitmapForm form = new ParticleBitmapForm())
				{
					// An indexed image is grayed; a file the loader cannot read is reported and changes nothing.
					string bmp = app.File("p.bmp"), pcx = app.File("p.pcx");
					using (Bitmap image = new Bitmap(64, 32, System.Drawing.Imaging.PixelFormat.Format8bppIndexed))
					{
						System.Drawing.Imaging.ColorPalette palette = image.Palette;
						palette.Entries[0] = Color.FromArgb(200, 100, 50);
						image.Palette = palette;
						image.Save(bmp, System.Drawing.Imaging.ImageFormat.Bmp);
					}
					System.IO.File.WriteAllBytes(pcx, new byte[] { 10, 5, 1, 8, 0, 0, 0, 0, 3, 0, 3, 0 });
					MethodInfo browse = form.GetType().GetMethod("browse_ultraButton_Click", Private);
					// The answers are consumed in order: the indexed BMP for the first browse,
					// then the unreadable file and OK on its error report for the second.
					app.Answer(f => App.FileName(f, bmp), f => App.FileName(f, pcx), f => App.Click(f, "OK"));
					browse.Invoke(form, new object[] { null, EventArgs.Empty });
					Bitmap gray = MainForm.library.ParticleBitmap;
					Assert.Equal(Color.FromArgb(124, 124, 124), gray.GetPixel(0, 0));
					browse.Invoke(form, new object[] { null, EventArgs.Empty });
					Assert.Same(gray, MainForm.library.ParticleBitmap);
					Enter(form, "gridWidth", "abc");
					Enter(form, "gridHeight", "40");
					// The non-numeric width "abc" is reset to 1, and the height 40 is stored as
					// 16.
					Assert.Equal("1", Field<TextBox>(form, "gridWidth_ultraTextEditor").Text);
					Assert.Equal(16, MainForm.library.TilingV);
					// A click at y = 900 falls below the tiles, so no tile is selected and the ID
					// box stays empty; the resizing factor entered afterwards changes no tile, and
					// tile (0,0) keeps 1.
					On(Field<PictureBox>(form, "bitmap_pictureBox"), "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10, 900, 0));
					Enter(form, "resizingFactor", "2");
					Assert.Equal("", Field<TextBox>(form, "selectedBitmapID_ultraTextEditor").Text);
					Assert.Equal(1f, MainForm.library.get_TileSize(0, 0));
				}
			}
		}
	}
}
