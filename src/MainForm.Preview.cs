/*
 * Draws the editor's 3D preview and turns mouse clicks on the preview picture box into edits. A
 * timer tick picks one scene per frame: the selected polygon container, the selected behavior's
 * cue path, or the particle executer's live simulation. ShowPolygonContainer and ShowCues draw
 * through shared helpers, using form state such as the selection index arrays, the pivot, the
 * camera and the current tool type. MouseDown stores the press position and then, depending on the
 * tool, selects polygons or vertexes, builds triangles from clicked vertexes, places vertexes on
 * the ground plane, or marks one of three projected axis handles as grabbed. Screen projection
 * everywhere uses the picture box centre as origin, y pointing up and a focal distance of 200.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using VSDSupport.Particles;
using VSDComponents;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinToolbars;

using Localization;

namespace ParticleGenerator
{
	/// <summary>
	/// Main Form - Particle Generator
	/// </summary>
	public partial class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Draws the selected polygon container in the preview.
		/// </summary>
		private void ShowPolygonContainer()
		{
			// Nothing is drawn without a container. Unselected polygons are drawn grey, and then
			// the selected ones are drawn yellow. Vertexes follow the same two passes, so vertex
			// markers come after all polygon edges.
			if(selectedPolygonContainer != null)
			{
				ParticlePolygon polygon;
				ParticleVertex vertex;

				for(int i = 0; i < selectedPolygonContainer.GetPolygonCount(); i++)
				{
					polygon = selectedPolygonContainer.GetPolygon(i);
					// Selected polygons are skipped here so each one is drawn only once, in
					// yellow, by the next loop.
					if(CheckForSelectedPolygon(i) == false)
						DrawPolygon(polygon, 0x808080);
				}
				// selectedPolygon holds polygon indexes into the container; null means nothing is
				// selected.
				if(selectedPolygon != null)
				{
					for(int i = 0; i < selectedPolygon.Length; i++)
						DrawPolygon(selectedPolygonContainer.GetPolygon(selectedPolygon[i]), 0xFFFF00);
				}

				// Unselected vertexes are drawn green here and selected ones yellow below, using
				// the same skip-then-redraw scheme as the polygons.
				for(int i = 0; i < selectedPolygonContainer.GetVertexCount(); i++)
				{
					vertex = selectedPolygonContainer.GetVertex(i);
					if(CheckForSelectedVertex(i) == false)
						DrawVertex(vertex, 0x008000);
				}
				if(selectedVertex != null)
				{
					for(int i = 0; i < selectedVertex.Length; i++)
					{
						DrawVertex(selectedPolygonContainer.GetVertex(selectedVertex[i]), 0xFFFF00);
						// Only the first selected vertex gets an axis base, and only while the
						// MoveVertex tool is active.
						if(i == 0 && toolType == ToolType.MoveVertex)
							DrawVectorialBase(selectedPolygonContainer.GetVertex(selectedVertex[0]), 0xFFFF00, 0);
					}
				}
				// Vertexes already clicked for a triangle still under construction are shown red.
				// Each stored index is range-checked against the current vertex count, so an index
				// that no longer fits the container is skipped instead of read.
				if(createPolygonVertexesCount > 0)
				{
					for(int i = 0; i < createPolygonVertexesCount; i++)
						if(createPolygonVertexes[i] >= 0 && createPolygonVertexes[i] < selectedPolygonContainer.GetVertexCount())
							DrawVertex(selectedPolygonContainer.GetVertex(createPolygonVertexes[i]), 0xFF0000);
				}

				// The pivot is drawn last as a magenta axis base with type 1, after every polygon
				// and vertex.
				vertex = new ParticleVertex();
				vertex.X = pivotX;
				vertex.Y = pivotY;
				vertex.Z = pivotZ;
				DrawVectorialBase(vertex, 0xFF00FF, 1);
			}
		}

		/// <summary>
		/// Writes the line through (x1,y1) and (x2,y2) as a*x + b*y + c = 0 and returns the signed
		/// value for (x,y): zero on the line, with the sign giving the side. It is not divided by
		/// the line length. Example: line (0,0)-(10,0) gives a=0, b=-10, c=0, so point (3,4) yields
		/// -40.
		/// </summary>
		private int GetPlaneDistance(int x1, int y1, int x2, int y2, int x, int y)
		{
			int a = y2 - y1;
			int b = x1 - x2;
			int c = -1 * a * x1 - b * y1;
			return a * x + b * y + c;
		}

		/// <summary>
		/// Dividing a and b by the segment length makes the result the signed perpendicular
		/// distance in pixels, truncated toward zero. Example: line (0,0)-(10,0) gives norm 10,
		/// a=0, b=-1, so (3,4) yields -4. For a zero-length segment a, b and c stay 0 and every
		/// point returns 0, which is why callers also require a positive segment length.
		/// </summary>
		private int GetPlaneDistanceNormalized(int x1, int y1, int x2, int y2, int x, int y)
		{
			float a = y2 - y1;
			float b = x1 - x2;
			float norm;
			float c;
			norm = (float)Math.Sqrt(a * a + b * b);
			if(norm > 0)
			{
				a /= norm;
				b /= norm;
			}
			c = -1 * a * x1 - b * y1;
			return (int)(a * x + b * y + c);
		}

		/// <summary>
		/// Draws the 12 edges of a box of size rx by ry by rz, centred on origin and aligned to the
		/// three axis vectors. origin is multiplied by 100 while the sizes are used as given, so
		/// callers pass positions already divided by 100 and sizes in drawing units.
		/// </summary>
		private void DrawBoundingBox(ParticleVertex origin, ParticleVertex vectX, ParticleVertex vectY, ParticleVertex vectZ, float rx, float ry, float rz, uint color, int type)
		{
			float[] x = new float[8];
			float[] y = new float[8];
			float[] z = new float[8];
			float[] newX = new float[8];
			float[] newY = new float[8];
			float[] newZ = new float[8];

			// Corners 0–3 form the face at -ry/2 and corners 4–7 the face at +ry/2, each listed in
			// order around its face so consecutive indexes share an edge. Example: with rx=2,
			// corner 1 has x=+1.
			x[0] = -rx / 2.0f;
			y[0] = -ry / 2.0f;
			z[0] = -rz / 2.0f;
			x[1] = rx / 2.0f;
			y[1] = -ry / 2.0f;
			z[1] = -rz / 2.0f;
			x[2] = rx / 2.0f;
			y[2] = -ry / 2.0f;
			z[2] = rz / 2.0f;
			x[3] = -rx / 2.0f;
			y[3] = -ry / 2.0f;
			z[3] = rz / 2.0f;
			x[4] = -rx / 2.0f;
			y[4] = ry / 2.0f;
			z[4] = -rz / 2.0f;
			x[5] = rx / 2.0f;
			y[5] = ry / 2.0f;
			z[5] = -rz / 2.0f;
			x[6] = rx / 2.0f;
			y[6] = ry / 2.0f;
			z[6] = rz / 2.0f;
			x[7] = -rx / 2.0f;
			y[7] = ry / 2.0f;
			z[7] = rz / 2.0f;

			// Each local corner becomes origin*100 plus its components along vectX, vectY and
			// vectZ.
			for(int i = 0; i < 8; i++)
			{
				newX[i] = origin.X * 100.0f + vectX.X * x[i] + vectY.X * y[i] + vectZ.X * z[i];
				newY[i] = origin.Y * 100.0f + vectX.Y * x[i] + vectY.Y * y[i] + vectZ.Y * z[i];
				newZ[i] = origin.Z * 100.0f + vectX.Z * x[i] + vectY.Z * y[i] + vectZ.Z * z[i];

				// The new values are copied back only after all three are computed, because each
				// of the three lines reads the old x[i], y[i] and z[i].
				x[i] = newX[i]; y[i] = newY[i]; z[i] = newZ[i];
			}

			// The four edges of the first face; the second face follows, then four edges joining
			// corner i to corner i+4.
			DrawLine3D(x[0], y[0], z[0], x[1], y[1], z[1], color);
			DrawLine3D(x[1], y[1], z[1], x[2], y[2], z[2], color);
			DrawLine3D(x[2], y[2], z[2], x[3], y[3], z[3], color);
			DrawLine3D(x[3], y[3], z[3], x[0], y[0], z[0], color);

			DrawLine3D(x[4], y[4], z[4], x[5], y[5], z[5], color);
			DrawLine3D(x[5], y[5], z[5], x[6], y[6], z[6], color);
			DrawLine3D(x[6], y[6], z[6], x[7], y[7], z[7], color);
			DrawLine3D(x[7], y[7], z[7], x[4], y[4], z[4], color);

			DrawLine3D(x[0], y[0], z[0], x[4], y[4], z[4], color);
			DrawLine3D(x[1], y[1], z[1], x[5], y[5], z[5], color);
			DrawLine3D(x[2], y[2], z[2], x[6], y[6], z[6], color);
			DrawLine3D(x[3], y[3], z[3], x[7], y[7], z[7], color);
		}

		/// <summary>
		/// Draws a grey reference axis base at the world origin and then the cue path. It walks the
		/// cues in time order and carries a running position and frame (three axis vectors) from
		/// cue to cue. A rotation modifier turns the frame, and a translation modifier moves the
		/// position along the current frame and draws an arrow. The selected cue is drawn yellow
		/// and the others green.
		/// </summary>
		private void ShowCues()
		{
			ParticleVertex origin;
			BehaviorCue selectedCue;
			ArrayList cues;
			float posX, posY, posZ;
			float xAxisX = 1.0f, xAxisY = 0, xAxisZ = 0;
			float yAxisX = 0, yAxisY = 1.0f, yAxisZ = 0;
			float zAxisX = 0, zAxisY = 0, zAxisZ = 1.0f;

			origin = new ParticleVertex();
			origin.X = 0;
			origin.Y = 0;
			origin.Z = 0;
			DrawVectorialBase(origin, 0xC0C0C0, 0);

			// Sort the cues by time
			cues = selectedBehavior.Cues;
			// Selection-style sort. After pass i, cues[i] holds the smallest Time among i..end,
			// and first is updated after each swap so later comparisons use the new minimum. Cues
			// with equal times are not swapped. The list returned by selectedBehavior.Cues is
			// reordered in place.
			for(int i = 0; i < cues.Count - 1; i++)
			{
				BehaviorCue first = (BehaviorCue)cues[i];
				for(int j = i + 1; j < cues.Count; j++)
				{
					BehaviorCue second = (BehaviorCue)cues[j];
					if(first.Time > second.Time)
					{
						cues[i] = second;
						cues[j] = first;
						first = second;
					}
				}
			}

			// Position starts at the origin in drawing units and the frame starts as the identity
			// from the declarations. Both carry over between cues, so each cue acts on the result
			// of all earlier ones.
			posX = 0;
			posY = 0;
			posZ = 0;
			selectedCue = GetSelectedCue();

			for(int i = 0; i < cues.Count; i++)
			{
				BehaviorCue cue;
				BehaviorModifier modifier;
				uint color = 0x00FF00;

				cue = (BehaviorCue)cues[i];
				if(cue == selectedCue)
					color = 0xFFFF00;

				// Rotation
				modifier = cue.Modifiers[7];
				// Only mode 2 of the rotation modifier is drawn. Its two angles are read as
				// integers at offsets 0 and 4, as degrees, and converted to radians.
				if(modifier.mode != 0)
				{
					if(modifier.mode == 2)
					{
						float angleA = modifier.ReadInteger(0);
						float angleB = modifier.ReadInteger(4);
						float cosA = (float)Math.Cos(angleA * (float)Math.PI / 180.0f);
						float sinA = (float)Math.Sin(angleA * (float)Math.PI / 180.0f);
						float cosB = (float)Math.Cos(angleB * (float)Math.PI / 180.0f);
						float sinB = (float)Math.Sin(angleB * (float)Math.PI / 180.0f);

						// New axes are combinations of the current axes, so the rotation is
						// relative to the current frame. Example: A=0, B=90 gives r00=0, r01=-1,
						// r10=1, r11=0, r22=1, so starting from identity the X axis becomes
						// (0,-1,0) and the Y axis becomes (1,0,0), with Z unchanged.
						float r00 = cosA * cosB;
						float r01 = -sinB;
						float r02 = -sinA * cosB;
						float r10 = cosA * sinB;
						float r11 = cosB;
						float r12 = -sinA * sinB;
						float r20 = sinA;
						float r21 = 0;
						float r22 = cosA;

						// All nine results are computed before any axis is overwritten, because
						// each line reads the old axes.
						float newXAxisX = xAxisX * r00 + yAxisX * r01 + zAxisX * r02;
						float newXAxisY = xAxisY * r00 + yAxisY * r01 + zAxisY * r02;
						float newXAxisZ = xAxisZ * r00 + yAxisZ * r01 + zAxisZ * r02;
						float newYAxisX = xAxisX * r10 + yAxisX * r11 + zAxisX * r12;
						float newYAxisY = xAxisY * r10 + yAxisY * r11 + zAxisY * r12;
						float newYAxisZ = xAxisZ * r10 + yAxisZ * r11 + zAxisZ * r12;
						float newZAxisX = xAxisX * r20 + yAxisX * r21 + zAxisX * r22;
						float newZAxisY = xAxisY * r20 + yAxisY * r21 + zAxisY * r22;
						float newZAxisZ = xAxisZ * r20 + yAxisZ * r21 + zAxisZ * r22;

						xAxisX = newXAxisX;
						xAxisY = newXAxisY;
						xAxisZ = newXAxisZ;
						yAxisX = newYAxisX;
						yAxisY = newYAxisY;
						yAxisZ = newYAxisZ;
						zAxisX = newZAxisX;
						zAxisY = newZAxisY;
						zAxisZ = newZAxisZ;

						ParticleVertex vectX = new ParticleVertex();
						ParticleVertex vectY = new ParticleVertex();
						ParticleVertex vectZ = new ParticleVertex();
						ParticleVertex position = new ParticleVertex();
						vectX.X = xAxisX;
						vectX.Y = xAxisY;
						vectX.Z = xAxisZ;
						vectY.X = yAxisX;
						vectY.Y = yAxisY;
						vectY.Z = yAxisZ;
						vectZ.X = zAxisX;
						vectZ.Y = zAxisY;
						vectZ.Z = zAxisZ;
						// The rotated frame is drawn at the current position, in cyan for the
						// selected cue and teal otherwise. color doubles as the selected flag in
						// these tests.
						position.X = posX / 100.0f;
						position.Y = posY / 100.0f;
						position.Z = posZ / 100.0f;

						if(color == 0xFFFF00)
							DrawVectorialBase(position, vectX, vectY, vectZ, 0x00FFFF, 0);
						else
							DrawVectorialBase(position, vectX, vectY, vectZ, 0x008080, 0);
					}
				}

				// Translation
				modifier = cue.Modifiers[5];
				if(modifier.mode != 0)
				{
					// In mode 2 the offsets at 0, 4 and 8 are measured along the current frame
					// axes. Example: after the 90° turn above, offset (10,0,0) moves the position
					// by (0,-10,0).
					if(modifier.mode == 2)
					{
						float offsetX = modifier.ReadFloat(0);
						float offsetY = modifier.ReadFloat(4);
						float offsetZ = modifier.ReadFloat(8);
						float newPosX = posX + xAxisX * offsetX + yAxisX * offsetY + zAxisX * offsetZ;
						float newPosY = posY + xAxisY * offsetX + yAxisY * offsetY + zAxisY * offsetZ;
						float newPosZ = posZ + xAxisZ * offsetX + yAxisZ * offsetY + zAxisZ * offsetZ;

						if(color == 0xFFFF00)
						{
							ParticleVertex vectX = new ParticleVertex();
							ParticleVertex vectY = new ParticleVertex();
							ParticleVertex vectZ = new ParticleVertex();
							ParticleVertex position = new ParticleVertex();
							vectX.X = xAxisX;
							vectX.Y = xAxisY;
							vectX.Z = xAxisZ;
							vectY.X = yAxisX;
							vectY.Y = yAxisY;
							vectY.Z = yAxisZ;
							vectZ.X = zAxisX;
							vectZ.Y = zAxisY;
							vectZ.Z = zAxisZ;
							position.X = newPosX / 100.0f;
							position.Y = newPosY / 100.0f;
							position.Z = newPosZ / 100.0f;
							DrawVectorialBase(position, vectX, vectY, vectZ, color, 0);
						}
						// The arrow runs from the old position to the new one, and the new
						// position becomes the start for the next cue.
						DrawArrow3D(posX, posY, posZ, newPosX, newPosY, newPosZ, color);
						posX = newPosX;
						posY = newPosY;
						posZ = newPosZ;
					}
					// Mode 3 moves the position exactly as mode 2 does and also reads box sizes at
					// offsets 12, 16 and 20. For the selected cue it draws that box, centred on
					// the new position and aligned to the frame.
					if(modifier.mode == 3)
					{
						float offsetX = modifier.ReadFloat(0);
						float offsetY = modifier.ReadFloat(4);
						float offsetZ = modifier.ReadFloat(8);
						float sizeX = modifier.ReadFloat(12);
						float sizeY = modifier.ReadFloat(16);
						float sizeZ = modifier.ReadFloat(20);
						float newPosX = posX + xAxisX * offsetX + yAxisX * offsetY + zAxisX * offsetZ;
						float newPosY = posY + xAxisY * offsetX + yAxisY * offsetY + zAxisY * offsetZ;
						float newPosZ = posZ + xAxisZ * offsetX + yAxisZ * offsetY + zAxisZ * offsetZ;

						if(color == 0xFFFF00)
						{
							ParticleVertex vectX = new ParticleVertex();
							ParticleVertex vectY = new ParticleVertex();
							ParticleVertex vectZ = new ParticleVertex();
							ParticleVertex position = new ParticleVertex();
							vectX.X = xAxisX;
							vectX.Y = xAxisY;
							vectX.Z = xAxisZ;
							vectY.X = yAxisX;
							vectY.Y = yAxisY;
							vectY.Z = yAxisZ;
							vectZ.X = zAxisX;
							vectZ.Y = zAxisY;
							vectZ.Z = zAxisZ;
							// Divided by 100 because DrawBoundingBox multiplies its origin by 100,
							// while the box sizes are passed unscaled.
							position.X = newPosX / 100.0f;
							position.Y = newPosY / 100.0f;
							position.Z = newPosZ / 100.0f;
							DrawVectorialBase(position, vectX, vectY, vectZ, color, 0);
							DrawBoundingBox(position, vectX, vectY, vectZ, sizeX, sizeY, sizeZ, color, 0);
						}
						DrawArrow3D(posX, posY, posZ, newPosX, newPosY, newPosZ, color);
						posX = newPosX;
						posY = newPosY;
						posZ = newPosZ;
					}
				}
			}
		}

		private void preview_timer_Tick(object sender, System.EventArgs e)
		{
			// The timer is stopped while a frame is produced and started again at the end, so the
			// next interval starts only after this frame is done.
			preview_timer.Enabled = false;

			// A selected polygon container takes priority, then a selected behavior, then the
			// executer. For renderer frames the order clear, grid, content, show is kept so each
			// frame starts blank and is presented once complete.
			if(selectedPolygonContainer != null)
			{
				if(renderer != null)
				{
					renderer.ClearScreen();
					ShowGrid();
					ShowPolygonContainer();
					renderer.ShowScreen();
				}
			}
			else if(selectedBehavior != null)
			{
				// visualizationMode 0 draws the static cue path; any other value runs and renders
				// the particle simulation instead.
				if(visualizationMode == 0)
				{
					if(renderer != null)
					{
						renderer.ClearScreen();
						ShowGrid();
						ShowCues();
						renderer.ShowScreen();
					}
				}
				else
					if(particleExecuter != null)
					{
						particleExecuter.UpdateParticles();
						particleExecuter.ShowGrid();
						particleExecuter.RenderParticles();
					}
			}
			else if(particleExecuter != null)
			{
				particleExecuter.UpdateParticles();
				particleExecuter.ShowGrid();
				particleExecuter.RenderParticles();
			}

			preview_timer.Enabled = true;
		}

		/// <summary>
		/// Returns the index of the first vertex whose projection lies within 4 pixels of (x,y) on
		/// both axes, a 9 by 9 pixel square, or -1 if none does. Each vertex is scaled by 100,
		/// rotated by the negated camera angles, then translated by the negated camera position.
		/// Vertexes with camera-space Z at or below 0 are skipped. Example: camera-space (50,0,400)
		/// projects to Width/2 + 25. Needs selectedPolygonContainer to be non-null.
		/// </summary>
		private int CheckForVertex(int x, int y)
		{
			ParticleVertex vertex = new ParticleVertex();

			for(int i = 0; i < selectedPolygonContainer.GetVertexCount(); i++)
			{
				vertex.X = selectedPolygonContainer.GetVertex(i).X * 100.0f;
				vertex.Y = selectedPolygonContainer.GetVertex(i).Y * 100.0f;
				vertex.Z = selectedPolygonContainer.GetVertex(i).Z * 100.0f;

				RotateVertex(vertex, -cameraRX, -cameraRY, -cameraRZ);
				TranslateVertex(vertex, -cameraX, -cameraY, -cameraZ);

				if(vertex.Z > 0)
				{
					int newX = preview_pictureBox.Width / 2 + (int)((vertex.X * 200.0f) / vertex.Z);
					int newY = preview_pictureBox.Height / 2 - (int)((vertex.Y * 200.0f) / vertex.Z);

					if(Math.Abs(newX - x) <= 4 && (Math.Abs(newY - y) <= 4))
						return i;
				}
			}
			return -1;
		}

		private void preview_pictureBox_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Nothing to zoom until a renderer or an executer exists.
			if(renderer == null && particleExecuter == null)
				return;

			// Zoom applies only to the particle executer view. When a behavior is selected, the
			// wheel does nothing in cue-path mode. One notch (a Delta of 120) moves 20 units.
			if(selectedSpray != null || selectedParticle != null || selectedAppearanceContainer != null || selectedBehavior != null)
			{
				if(selectedBehavior != null)
				{
					if(visualizationMode == 1)
						particleExecuter.MoveCamera(0, 0, e.Delta / 120.0f * 20.0f);
				}
				else
					particleExecuter.MoveCamera(0, 0, e.Delta / 120.0f * 20.0f);
			}
		}

		private void preview_pictureBox_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The picture box is focused before any other check, even when nothing can be drawn
			// yet.
			this.preview_pictureBox.Focus();

			if(renderer == null && particleExecuter == null)
				return;

			// The press position and buttonClicked are stored for every tool, before the
			// tool-specific handling.
			oldX = e.X;
			oldY = e.Y;
			buttonClicked = true;

			// The click is turned into centre-relative coordinates with y up and tested at the
			// projection distance 200; CheckForHitPolygon returns -1 on a miss. Without Ctrl the
			// selection is cleared first. With Ctrl the hit polygon is toggled in or out of the
			// selection. A miss without Ctrl just clears the selection.
			if(toolType == ToolType.SelectPolygon && selectedPolygonContainer != null)
			{
				float x = e.X - preview_pictureBox.Width / 2;
				float y = preview_pictureBox.Height / 2 - e.Y;
				float distance = 200.0f;

				int polygonHit = CheckForHitPolygon(x, y, distance);

				if(polygonHit != -1)
				{
					if(controlPressed == false)
						selectedPolygon = null;

					if(CheckForSelectedPolygon(polygonHit) == false)
						AddPolygonToSelectedArray(polygonHit);
					else
						DeletePolygonFromSelectedArray(polygonHit);
				}
				else
					if(controlPressed == false)
						selectedPolygon = null;

			}
			// Each click on a vertex appends its index. The third one creates a polygon from the
			// three indexes in click order, resets the counter and marks the project modified.
			// Clicks that miss every vertex are ignored.
			if(toolType == ToolType.CreatePolygon && selectedPolygonContainer != null)
			{
				int vertex = CheckForVertex(e.X, e.Y);

				if(vertex != -1)
				{
					createPolygonVertexes[createPolygonVertexesCount] = vertex;
					createPolygonVertexesCount++;

					if(createPolygonVertexesCount == 3)
					{
						ParticlePolygon polygon = selectedPolygonContainer.CreatePolygon();

						polygon.set_VertexID(0, createPolygonVertexes[0]);
						polygon.set_VertexID(1, createPolygonVertexes[1]);
						polygon.set_VertexID(2, createPolygonVertexes[2]);

						createPolygonVertexesCount = 0;
						projectModified = true;
					}
				}
			}
			// Places a new vertex where the click ray meets the ground plane. The origin and three
			// unit vectors are moved into camera space, and subtracting the transformed origin
			// leaves only their rotated directions. Note that vectX holds world Y and vectY holds
			// world X.
			if(toolType == ToolType.CreateVertex && selectedPolygonContainer != null)
			{
				ParticleVertex origin = new ParticleVertex();
				ParticleVertex vectX = new ParticleVertex();
				ParticleVertex vectY = new ParticleVertex();
				ParticleVertex vectZ = new ParticleVertex();

				origin.X = 0;
				origin.Y = 0;
				origin.Z = 0;

				vectX.X = 0;
				vectX.Y = 1.0f;
				vectX.Z = 0;

				vectY.X = 1.0f;
				vectY.Y = 0;
				vectY.Z = 0;

				vectZ.X = 0;
				vectZ.Y = 0;
				vectZ.Z = 1.0f;

				RotateVertex(origin, -cameraRX, -cameraRY, -cameraRZ);
				TranslateVertex(origin, -cameraX, -cameraY, -cameraZ);

				RotateVertex(vectX, -cameraRX, -cameraRY, -cameraRZ);
				TranslateVertex(vectX, -cameraX, -cameraY, -cameraZ);

				RotateVertex(vectY, -cameraRX, -cameraRY, -cameraRZ);
				TranslateVertex(vectY, -cameraX, -cameraY, -cameraZ);

				RotateVertex(vectZ, -cameraRX, -cameraRY, -cameraRZ);
				TranslateVertex(vectZ, -cameraX, -cameraY, -cameraZ);

				vectX.X -= origin.X;
				vectX.Y -= origin.Y;
				vectX.Z -= origin.Z;

				vectY.X -= origin.X;
				vectY.Y -= origin.Y;
				vectY.Z -= origin.Z;

				vectZ.X -= origin.X;
				vectZ.Y -= origin.Y;
				vectZ.Z -= origin.Z;

				// Plane through the world origin with normal vectX (world Y), written as a*x + b*y
				// + c*z + d = 0 in camera space.
				float a = vectX.X;
				float b = vectX.Y;
				float c = vectX.Z;
				float d = -1 * vectX.X * origin.X - vectX.Y * origin.Y - vectX.Z * origin.Z;
				float k;

				float x = e.X - preview_pictureBox.Width / 2.0f;
				float y = preview_pictureBox.Height / 2.0f - e.Y;
				float kx, ky, kz;

				// Points on the click ray are k*(x, y, 200). Substituting into the plane gives k =
				// -d/s. s of 0 means the ray runs parallel to the plane, and k of 0 or less means
				// the plane is not in front of the camera; in both cases no vertex is created.
				float s = a * x + b * y + 200.0f * c;

				if(s != 0)
				{
					k = -d / s;

					if(k > 0)
					{
						kx = x * k;
						ky = y * k;
						kz = 200.0f * k;

						ParticleVertex vertex = selectedPolygonContainer.CreateVertex();
						// The hit point is measured from the origin along world X (vectY) and
						// world Z (vectZ) and divided by 100 to get container units. Y is fixed at
						// 0.
						vertex.X = (((kx-origin.X) * vectY.X + (ky-origin.Y) * vectY.Y + (kz-origin.Z) * vectY.Z) / 100.0f);
						vertex.Y = 0;
						vertex.Z = (((kx-origin.X) * vectZ.X + (ky-origin.Y) * vectZ.Y + (kz-origin.Z) * vectZ.Z) / 100.0f);
						projectModified = true;
					}
				}
			}			
			// Tests which projected pivot axis handle was clicked. A handle counts when the click
			// lies within 5 pixels of the line through the pivot point and that axis end, and its
			// projection onto the unit axis direction lies between 0 and the handle length, so
			// clicks beyond either end are rejected. Example: start (100,100), X end (150,100),
			// click (120,103): line distance 3, projection 20 within 0..50, so X is selected. The
			// tests are independent, so a click near the shared start can mark several axes. The
			// current positions are saved as the drag starting state.
			if(toolType == ToolType.RotateSelectedVertexes || toolType == ToolType.MovePivot)
			{			
				if(selectedPolygonContainer != null)
				{
					pivot_vectorXSelected = false;
					pivot_vectorYSelected = false;
					pivot_vectorZSelected = false;

					if(Math.Abs(GetPlaneDistanceNormalized(pivot_selectedVector_x, pivot_selectedVector_y, pivot_selectedVectorX_x, pivot_selectedVectorX_y, e.X, e.Y)) <= 5)
					{
						float hypotenuse;
						float c, k;
						
						c = pivot_selectedVectorX_x - pivot_selectedVector_x;
						k = pivot_selectedVectorX_y - pivot_selectedVector_y;

						hypotenuse = (float)Math.Sqrt(c * c + k * k);
						if(hypotenuse > 0)
						{
							c /= hypotenuse;
							k /= hypotenuse;
							
							float a, b, distanceMag;
							a = e.X - pivot_selectedVector_x;
							b = e.Y - pivot_selectedVector_y;
							distanceMag = a * c + b * k;

							if(distanceMag >= 0 && distanceMag <= hypotenuse)
							{
								pivot_vectorXSelected = true;
								pivot_initialSelectedVector_x = pivot_selectedVector_x;
								pivot_initialSelectedVector_y = pivot_selectedVector_y;
								pivot_initialSelectedVectorX_x = pivot_selectedVectorX_x;
								pivot_initialSelectedVectorX_y = pivot_selectedVectorX_y;
							}
						}
					}
					if(Math.Abs(GetPlaneDistanceNormalized(pivot_selectedVector_x, pivot_selectedVector_y, pivot_selectedVectorY_x, pivot_selectedVectorY_y, e.X, e.Y)) <= 5)
					{
						float hypotenuse;
						float c, k;

						c = pivot_selectedVectorY_x - pivot_selectedVector_x;
						k = pivot_selectedVectorY_y - pivot_selectedVector_y;

						hypotenuse = (float)Math.Sqrt(c * c + k * k);
						if(hypotenuse > 0)
						{
							c /= hypotenuse;
							k /= hypotenuse;

							float a, b, distanceMag;
							a = e.X - pivot_selectedVector_x;
							b = e.Y - pivot_selectedVector_y;
							distanceMag = a * c + b * k;

							if(distanceMag >= 0 && distanceMag <= hypotenuse)
							{
								pivot_vectorYSelected = true;
								pivot_initialSelectedVector_x = pivot_selectedVector_x;
								pivot_initialSelectedVector_y = pivot_selectedVector_y;
								pivot_initialSelectedVectorY_x = pivot_selectedVectorY_x;
								pivot_initialSelectedVectorY_y = pivot_selectedVectorY_y;
							}
						}
					}
					if(Math.Abs(GetPlaneDistanceNormalized(pivot_selectedVector_x, pivot_selectedVector_y, pivot_selectedVectorZ_x, pivot_selectedVectorZ_y, e.X, e.Y)) <= 5)
					{
						float hypotenuse;
						float c, k;

						c = pivot_selectedVectorZ_x - pivot_selectedVector_x;
						k = pivot_selectedVectorZ_y - pivot_selectedVector_y;

						hypotenuse = (float)Math.Sqrt(c * c + k * k);
						if(hypotenuse > 0)
						{
							c /= hypotenuse;
							k /= hypotenuse;

							float a, b, distanceMag;
							a = e.X - pivot_selectedVector_x;
							b = e.Y - pivot_selectedVector_y;
							distanceMag = a * c + b * k;

							if(distanceMag >= 0 && distanceMag <= hypotenuse)
							{
								pivot_vectorZSelected = true;
								pivot_initialSelectedVector_x = pivot_selectedVector_x;
								pivot_initialSelectedVector_y = pivot_selectedVector_y;
								pivot_initialSelectedVectorZ_x = pivot_selectedVectorZ_x;
								pivot_initialSelectedVectorZ_y = pivot_selectedVectorZ_y;
							}
						}
					}
				}
			}		
			// Same axis-handle test for the move gizmo. It runs for the selected cue when a
			// behavior is selected and for the selected vertexes of a container; each block clears
			// all three flags first.
			if(toolType == ToolType.MoveVertex)
			{
				if(selectedBehavior != null)
				{
					BehaviorCue selectedCue = GetSelectedCue();

					if(selectedCue != null)
					{
						vectorXSelected = false;
						vectorYSelected = false;
						vectorZSelected = false;

						if(Math.Abs(GetPlaneDistanceNormalized(selectedVector_x, selectedVector_y, selectedVectorX_x, selectedVectorX_y, e.X, e.Y)) <= 5)
						{
							float hypotenuse;
							float c, k;
							
							c = selectedVectorX_x - selectedVector_x;
							k = selectedVectorX_y - selectedVector_y;

							hypotenuse = (float)Math.Sqrt(c * c + k * k);
							if(hypotenuse > 0)
							{
								c /= hypotenuse;
								k /= hypotenuse;
								
								float a, b, distanceMag;
								a = e.X - selectedVector_x;
								b = e.Y - selectedVector_y;
								distanceMag = a * c + b * k;

								if(distanceMag >= 0 && distanceMag <= hypotenuse)
								{
									vectorXSelected = true;
									initialSelectedVector_x = selectedVector_x;
									initialSelectedVector_y = selectedVector_y;
									initialSelectedVectorX_x = selectedVectorX_x;
									initialSelectedVectorX_y = selectedVectorX_y;
								}
							}
						}
						if(Math.Abs(GetPlaneDistanceNormalized(selectedVector_x, selectedVector_y, selectedVectorY_x, selectedVectorY_y, e.X, e.Y)) <= 5)
						{
							float hypotenuse;
							float c, k;

							c = selectedVectorY_x - selectedVector_x;
							k = selectedVectorY_y - selectedVector_y;

							hypotenuse = (float)Math.Sqrt(c * c + k * k);
							if(hypotenuse > 0)
							{
								c /= hypotenuse;
								k /= hypotenuse;

								float a, b, distanceMag;
								a = e.X - selectedVector_x;
								b = e.Y - selectedVector_y;
								distanceMag = a * c + b * k;

								if(distanceMag >= 0 && distanceMag <= hypotenuse)
								{
									vectorYSelected = true;
									initialSelectedVector_x = selectedVector_x;
									initialSelectedVector_y = selectedVector_y;
									initialSelectedVectorY_x = selectedVectorY_x;
									initialSelectedVectorY_y = selectedVectorY_y;
								}
							}
						}
						if(Math.Abs(GetPlaneDistanceNormalized(selectedVector_x, selectedVector_y, selectedVectorZ_x, selectedVectorZ_y, e.X, e.Y)) <= 5)
						{
							float hypotenuse;
							float c, k;

							c = selectedVectorZ_x - selectedVector_x;
							k = selectedVectorZ_y - selectedVector_y;

							hypotenuse = (float)Math.Sqrt(c * c + k * k);
							if(hypotenuse > 0)
							{
								c /= hypotenuse;
								k /= hypotenuse;

								float a, b, distanceMag;
								a = e.X - selectedVector_x;
								b = e.Y - selectedVector_y;
								distanceMag = a * c + b * k;

								if(distanceMag >= 0 && distanceMag <= hypotenuse)
								{
									vectorZSelected = true;
									initialSelectedVector_x = selectedVector_x;
									initialSelectedVector_y = selectedVector_y;
									initialSelectedVectorZ_x = selectedVectorZ_x;
									initialSelectedVectorZ_y = selectedVectorZ_y;
								}
							}
						}
					}
				}
				if(selectedPolygonContainer != null && selectedVertex != null)
				{
					vectorXSelected = false;
					vectorYSelected = false;
					vectorZSelected = false;

					if(Math.Abs(GetPlaneDistanceNormalized(selectedVector_x, selectedVector_y, selectedVectorX_x, selectedVectorX_y, e.X, e.Y)) <= 5)
					{
						float hypotenuse;
						float c, k;
						
						c = selectedVectorX_x - selectedVector_x;
						k = selectedVectorX_y - selectedVector_y;

						hypotenuse = (float)Math.Sqrt(c * c + k * k);
						if(hypotenuse > 0)
						{
							c /= hypotenuse;
							k /= hypotenuse;
							
							float a, b, distanceMag;
							a = e.X - selectedVector_x;
							b = e.Y - selectedVector_y;
							distanceMag = a * c + b * k;

							if(distanceMag >= 0 && distanceMag <= hypotenuse)
							{
								vectorXSelected = true;
								initialSelectedVector_x = selectedVector_x;
								initialSelectedVector_y = selectedVector_y;
								initialSelectedVectorX_x = selectedVectorX_x;
								initialSelectedVectorX_y = selectedVectorX_y;
							}
						}
					}
					if(Math.Abs(GetPlaneDistanceNormalized(selectedVector_x, selectedVector_y, selectedVectorY_x, selectedVectorY_y, e.X, e.Y)) <= 5)
					{
						float hypotenuse;
						float c, k;

						c = selectedVectorY_x - selectedVector_x;
						k = selectedVectorY_y - selectedVector_y;

						hypotenuse = (float)Math.Sqrt(c * c + k * k);
						if(hypotenuse > 0)
						{
							c /= hypotenuse;
							k /= hypotenuse;

							float a, b, distanceMag;
							a = e.X - selectedVector_x;
							b = e.Y - selectedVector_y;
							distanceMag = a * c + b * k;

							if(distanceMag >= 0 && distanceMag <= hypotenuse)
							{
								vectorYSelected = true;
								initialSelectedVector_x = selectedVector_x;
								initialSelectedVector_y = selectedVector_y;
								initialSelectedVectorY_x = selectedVectorY_x;
								initialSelectedVectorY_y = selectedVectorY_y;
							}
						}
					}
					if(Math.Abs(GetPlaneDistanceNormalized(selectedVector_x, selectedVector_y, selectedVectorZ_x, selectedVectorZ_y, e.X, e.Y)) <= 5)
					{
						float hypotenuse;
						float c, k;

						c = selectedVectorZ_x - selectedVector_x;
						k = selectedVectorZ_y - selectedVector_y;

						hypotenuse = (float)Math.Sqrt(c * c + k * k);
						if(hypotenuse > 0)
						{
							c /= hypotenuse;
							k /= hypotenuse;

							float a, b, distanceMag;
							a = e.X - selectedVector_x;
							b = e.Y - selectedVector_y;
							distanceMag = a * c + b * k;

							if(distanceMag >= 0 && distanceMag <= hypotenuse)
							{
								vectorZSelected = true;
								initialSelectedVector_x = selectedVector_x;
								initialSelectedVector_y = selectedVector_y;
								initialSelectedVectorZ_x = selectedVectorZ_x;
								initialSelectedVectorZ_y = selectedVectorZ_y;
							}
						}
					}
				}
			}
			// Same click and Ctrl toggle rules as polygon selection. Afterwards the property grid
			// shows the vertex when exactly one is selected and receives -1 otherwise, including
			// when the selection array is null or empty.
			if(toolType == ToolType.SelectVertex && selectedPolygonContainer != null)
			{
				int vertex = CheckForVertex(e.X, e.Y);

				if(vertex != -1)
				{
					if(controlPressed == false)
						selectedVertex = null;

					if(CheckForSelectedVertex(vertex) == false)
						AddVertexToSelectedArray(vertex);
					else
						DeleteVertexFromSelectedArray(vertex);
				}
				else
					if(controlPressed == false)
						selectedVertex = null;

				if(selectedVertex != null)
				{
					if(selectedVertex.Length == 1)
						SetPropertyGridContent(selectedVertex[0]);
					else
						SetPropertyGridContent(-1);
				}
				else
					SetPropertyGridContent(-1);
			}
		}
	}
}
