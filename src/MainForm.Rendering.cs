using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

using VSDSupport;
using VSDSupport.Particles;
using VSDSupport.ParticleEngine;
using VSDComponents;
using Localization;

namespace ParticleGenerator
{
    /// <summary>
    /// Main Class of the Application.
    /// Inherits from Form.
    /// </summary>
    public partial class MainForm : Form
    {
        /// <summary>
        /// Sets the color texts for the ParticleExecuter from the Property Grid items.
        /// </summary>
        public void SetParticleExecuterPalette()
        {
            for(int i=0;i<8;i++)
            {
                // Only the first eight items of the colour category are read, so that category
                // must hold at least eight colour items in palette order. The mask drops the alpha
                // byte: an ARGB of 0xFF336699 becomes 0x336699.
                int color = ((VSDPropertyGridItemColor)testingParameters_vsdPropertyGrid.GetCategory(messages.getMessage("TxtPGEMainForm_ColorString")).GetItem(i)).Value.ToArgb() & 0xffffff;
                // Splits the 24-bit value into red, green and blue bytes. For example, 0x336699
                // gives 51, 102 and 153 for palette slot i.
                particleExecuter.SetColor(i, (color>>16) & 0xff, (color>>8) & 0xff, color & 0xff);
            }
        }

        /// <summary>
        /// Gets the visible set of particles in a flag array
        /// </summary>
        /// <returns>
        /// A bool[] with the visible sets
        /// </returns>
        private bool[] GetVisibleSetsFlagArray()
        {
            // An empty list gives null rather than a zero-length array. InitLibrary therefore
            // receives null in that case, the same value the particle and behaviour paths pass.
            if (sets_listView.Items.Count > 0)
            {
                bool[] array = new bool[sets_listView.Items.Count];

                for (int i = 0; i < sets_listView.Items.Count; i++)
                {
                    array[i] = sets_listView.Items[i].Checked;
                }

                return array;
            }
            else
                return null;
        }

        /// <summary>
        /// Sets the current testing parameters
        /// </summary>
        public void SetTestingParameters()
        {
            // All three values come from the standard parameters category. They are looked up by
            // their localized display names, so they depend on the current message table.
            VSDPropertyGridItemInteger intItem = (VSDPropertyGridItemInteger)testingParameters_vsdPropertyGrid.GetCategory(messages.getMessage("TxtPGEMainForm_StandardParameters")).GetItem(messages.getMessage("TxtPGEMainForm_Height"));
            particleExecuter.SetTestingHeight(intItem.Value);

            intItem = (VSDPropertyGridItemInteger)testingParameters_vsdPropertyGrid.GetCategory(messages.getMessage("TxtPGEMainForm_StandardParameters")).GetItem(messages.getMessage("TxtPGEMainForm_TailLength"));
            particleExecuter.SetTestingTailLength(intItem.Value);

            intItem = (VSDPropertyGridItemInteger)testingParameters_vsdPropertyGrid.GetCategory(messages.getMessage("TxtPGEMainForm_StandardParameters")).GetItem(messages.getMessage("TxtPGEMainForm_Duration"));
            particleExecuter.SetTestingDuration(intItem.Value);
        }

        /// <summary>
        /// Initializes the ParticleExecuter for modelling and testing particle elements.
        /// </summary>
        public unsafe void InitializeParticleExecuter()
        {
            //If a polygon container is selected
            if (selectedPolygonContainer != null)
            {
                // Stop the timer before replacing the renderer so a tick cannot draw through a
                // renderer that is only half set up.
                preview_timer.Enabled = false;
                // Polygon editing draws through the renderer only. Clearing the executer keeps
                // just one of the two drawing paths active.
                particleExecuter = null;
                renderer = new Renderer();
                renderer.InitRender(preview_pictureBox.Handle.ToPointer());
                // Zero every camera value first, then pull the camera back along Z so the scaled
                // polygon lies in front of it with z > 0.
                cameraX = cameraY = cameraZ = cameraRX = cameraRY = cameraRZ = 0f;
                cameraZ = -500f;
                preview_timer.Enabled = true;
            }
            else
            {
                //If a behavior is selected
                if (selectedBehavior != null)
                {
                    // Mode 0 previews the behaviour in the plain renderer view. Any other mode
                    // runs the behaviour on a real particle through the executer.
                    if (visualizationMode == 0)
                    {
                        preview_timer.Enabled = false;
                        particleExecuter = null;
                        renderer = new Renderer();
                        renderer.InitRender(preview_pictureBox.Handle.ToPointer());
                        // This view sits closer than the polygon view and is raised 50 units in Y.
                        cameraX = cameraY = cameraZ = cameraRX = cameraRY = cameraRZ = 0f;
                        cameraZ = -150f;
                        cameraY = 50f;
                        preview_timer.Enabled = true;
                    }
                    else
                    {
                        // These category and item names are literal strings, unlike the localized
                        // names used elsewhere, so they must match the names under which the grid
                        // items were created.
                        VSDPropertyGridItemCategory pc = testingParameters_vsdPropertyGrid.GetCategory("Behavior Parameters");

                        //Validating the Particle Type property to avoid crashing
                        VSDPropertyGridItemEnum particleType_item = (VSDPropertyGridItemEnum)pc.GetItem("Particle Type");
                        // Particle Type is an index into the library. Out-of-range values skip
                        // setup and leave the previous particle preview running. The path view's
                        // renderer is dropped either way: this mode never draws with it.
                        renderer = null;
                        if ((particleType_item.SelectedIndex >= 0) && (particleType_item.SelectedIndex < library.ParticleCount))
                        {
                            //Activation time on the rendered test
                            VSDPropertyGridItem property_item = pc.GetItem("Activation Time");
                            int activationTime = ((VSDPropertyGridItemInteger)property_item).Value;

                            //Setting all the additional Importers to zero
                            int[] importers = new int[6];

                            // There are six importer slots, all starting at zero. Behaviours with
                            // fewer custom properties leave the remaining slots at zero.
                            for (int i = 0; i < 6; i++)
                                importers[i] = 0;

                            ArrayList customProperties = selectedBehavior.GetImporterStrings();
                            // Each importer string names a grid item whose integer value fills the
                            // slot at the same position. At most six importer strings fit in the
                            // array.
                            for (int i = 0; i < customProperties.Count; i++)
                            {
                                property_item = pc.GetItem((string)customProperties[i]);

                                //Setting actual importer's value
                                importers[i] = ((VSDPropertyGridItemInteger)property_item).Value;
                            }

                            // Switching to executer rendering, so the timer is held off until the
                            // executer is fully initialised.
                            preview_timer.Enabled = false;
                            particleExecuter = new ParticleExecuter();
                            // The testing height, tail length and duration are pushed into the new
                            // executer before its library is initialised.
                            SetTestingParameters();

                            // The behaviour is tested on the spray, appearance container and
                            // polygon container of the chosen particle, with a resize factor of 1
                            // and no visible-set mask.
                            Particle currentParticle = library.get_Particle(particleType_item.SelectedIndex);
                            // The executer setup order is InitLibrary, InitRender, LoadTextures,
                            // ResetParticles, ResetCamera, then the palette. It is the same order
                            // used in the spray, particle and appearance path below.
                            particleExecuter.InitLibrary(library, currentParticle.SprayName, currentParticle.AppearanceContainerName, currentParticle.PolygonContainerName, selectedBehavior.Name, activationTime, importers, 1, null);
                            particleExecuter.InitRender(preview_pictureBox.Handle.ToPointer());
                            particleExecuter.LoadTextures();
                            particleExecuter.ResetParticles();
                            particleExecuter.ResetCamera();
                            // The palette is applied last, after the executer has been rebuilt.
                            // Only then is the timer started again.
                            SetParticleExecuterPalette();
                            preview_timer.Enabled = true;
                        }
                    }
                }
                else
                {
                    //If a spray, a particle or an appearance container is selected
                    if ((selectedSpray != null) || (selectedParticle != null) || (selectedAppearanceContainer != null))
                    {
                        // A spray, a particle or an appearance container is shown through the
                        // executer, so the plain renderer is dropped.
                        renderer = null;
                        preview_timer.Enabled = false;
                        particleExecuter = new ParticleExecuter();
                        SetTestingParameters();

                        // The three checks are independent. If several selections are set at once,
                        // InitLibrary is called once for each, in the order spray, particle,
                        // appearance.
                        if (selectedSpray != null)
                        {
                            // A spray alone is previewed with empty names for the other parts.
                            // Sets unchecked in the list are passed as false in the visible-set
                            // mask.
                            particleExecuter.InitLibrary(library, selectedSpray.Name, "", "", "", 0, null, 1, GetVisibleSetsFlagArray());
                        }

                        if (selectedParticle != null)
                        {
                            // Only the particle path passes its own polygon resize factor. Every
                            // other path uses 1.
                            particleExecuter.InitLibrary(library, selectedParticle.SprayName, selectedParticle.AppearanceContainerName, selectedParticle.PolygonContainerName, "", 0, null, selectedParticle.PolygonContainerResizeFactor, null);
                        }

                        if (selectedAppearanceContainer != null)
                        {
                            // An appearance container alone is previewed with empty spray and
                            // polygon names, again masked by the checked sets.
                            particleExecuter.InitLibrary(library, "", selectedAppearanceContainer.Name, "", "", 0, null, 1, GetVisibleSetsFlagArray());
                        }

                        particleExecuter.InitRender(preview_pictureBox.Handle.ToPointer());
                        particleExecuter.LoadTextures();
                        particleExecuter.ResetParticles();
                        particleExecuter.ResetCamera();

                        SetParticleExecuterPalette();
                        preview_timer.Enabled = true;
                    }
                    else
                    {
                        // With nothing previewable selected, both drawing paths are cleared. The
                        // timer is left as it was.
                        particleExecuter = null;
                        renderer = null;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first number that is an empty set name on the selected spray.
        /// </summary>
        /// <param name="counter">Test number</param>
        /// <returns>First number that is an empty set name on the selected spray</returns>
        private int CheckForSprayEmptySet(int counter)
        {
            // Starts true so the scan runs at least once.
            bool found = true;
            int i;

            int count = selectedSpray.NodeList.Nodes.Count;

            // After any match the counter is raised and the whole list is scanned again, because
            // an earlier node may hold the new name. For example, nodes "noname1" and "noname0"
            // with counter 0 give 1, then 2, and 2 is returned. The loop ends because the node
            // count is finite and each pass either raises the counter or finds no match.
            while (found)
            {
                found = false;
                for (i = 0; i < count; i++)
                {
                    if (selectedSpray.NodeList.Nodes[i].Name == "noname" + Convert.ToString(counter))
                    {
                        found = true;
                        counter++;
                        break;
                    }
                }
            }
            return counter;
        }

        /// <summary>
        /// Returns the first number that is an empty set name on the selected appearance.
        /// </summary>
        /// <param name="counter">Test number</param>
        /// <returns>First number that is an empty set name on the selected appearance</returns>
        private int CheckForAppearanceEmptySet(int counter)
        {
            // Same search as CheckForSprayEmptySet, run over the appearances of the selected
            // appearance container.
            bool found = true;
            int i;

            // The count is read once. The container must not change while the search runs.
            int count = selectedAppearanceContainer.GetAppearanceCount();

            // Each match restarts the scan with the next number, so the result is the lowest free
            // "noname" number that is at least the starting counter.
            while (found)
            {
                found = false;
                for (i = 0; i < count; i++)
                {
                    if (selectedAppearanceContainer.GetAppearance(i).Name == "noname" + Convert.ToString(counter))
                    {
                        found = true;
                        counter++;
                        break;
                    }
                }
            }
            return counter;
        }

        /// <summary>
        /// Computes a 2D rotated vector.
        /// </summary>
        /// <param name="x1">x vector component</param>
        /// <param name="x2">y vector component</param>
        /// <param name="angle">Rotation angle</param>
        private void RotateVertex2D(ref float x1, ref float x2, float angle)
        {
            float nx1, nx2, cos, sen;

            // The angle is in degrees. With 90, (x1, x2) = (1, 0) becomes (0, -1).
            cos = (float)Math.Cos((angle * (float)Math.PI) / (180f));
            sen = (float)Math.Sin((angle * (float)Math.PI) / (180f));
            // The result is written through temporaries because both new components depend on both
            // old values.
            nx1 = (x1 * cos) + (x2 * sen);
            nx2 = ((x1 * (-sen)) + (x2 * cos));

            x1 = nx1;
            x2 = nx2;
        }

        /// <summary>
        /// Rotates a vertex around the origin
        /// </summary>
        /// <param name="vertex">Reference to the source vertex. The result will be overwrite the source.</param>
        /// <param name="rx">Rotation angle in X</param>
        /// <param name="ry">Rotation angle in Y</param>
        /// <param name="rz">Rotation angle in Z</param>
        private void RotateVertex(ParticleVertex vertex, float rx, float ry, float rz)
        {
            float cs, sn;

            // The vertex is rotated about X, then Y, then Z, in place. Changing this order changes
            // the result for combined angles and would no longer match the per-axis order in
            // ShowGrid.
            cs = (float)Math.Cos((rx * (float)Math.PI) / (180f));
            sn = (float)Math.Sin((rx * (float)Math.PI) / (180f));
            // Rotation about X mixes Z and Y.
            float nz2 = (vertex.Z * cs) + (vertex.Y * sn);
            float ny2 = ((vertex.Z * (-sn)) + (vertex.Y * cs));
            vertex.Z = nz2;
            vertex.Y = ny2;

            cs = (float)Math.Cos((ry * (float)Math.PI) / (180f));
            sn = (float)Math.Sin((ry * (float)Math.PI) / (180f));
            // Rotation about Y mixes X and Z, using the Z from the first step.
            float nx2 = (vertex.X * cs) + (vertex.Z * sn);
            nz2 = ((vertex.X * (-sn)) + (vertex.Z * cs));
            vertex.X = nx2;
            vertex.Z = nz2;

            cs = (float)Math.Cos((rz * (float)Math.PI) / (180f));
            sn = (float)Math.Sin((rz * (float)Math.PI) / (180f));
            // Rotation about Z mixes X and Y, using the values after both earlier steps.
            nx2 = (vertex.X * cs) + (vertex.Y * sn);
            ny2 = ((vertex.X * (-sn)) + (vertex.Y * cs));
            vertex.X = nx2;
            vertex.Y = ny2;
        }

        /// <summary>
        /// Moves a Vertex that represents the distance from the origin to a specified amount in x, y and z.
        /// </summary>
        /// <param name="vertex">Reference to the source vertex. The result will be overwrite the source.</param>
        /// <param name="x">Amount to move in x</param>
        /// <param name="y">Amount to move in y</param>
        /// <param name="z">Amount to move in z</param>
        private void TranslateVertex(ParticleVertex vertex, float x, float y, float z)
        {
            vertex.X += x;
            vertex.Y += y;
            vertex.Z += z;
        }

        /// <summary>
        /// Limits a point to the clipping area given a frame.
        /// </summary>
        /// <param name="x">X coordinate of the point</param>
        /// <param name="y">Y coordinate of the point</param>
        /// <param name="a">A in the equation ax+by+c=0</param>
        /// <param name="b">B in the equation ax+by+c=0</param>
        /// <param name="c">C in the equation ax+by+c=0</param>
        /// <param name="w">Width of the clipping area</param>
        /// <param name="h">Height of the clipping area</param>
        private void LimitPoint(ref int x, ref int y, int a, int b, int c, int w, int h)
        {
            // The point is moved along the line ax+by+c=0 onto the frame edge it crosses. Later
            // checks can move it again, so a point past two edges ends on the last edge it
            // violates.
            if (x < 0)
            {
                x = 0;
                // At x = 0 the line gives y = -c/b.
                y = -(int)(((float)c) / ((float)b));
            }

            if (y < 0)
            {
                // At y = 0 the line gives x = -c/a.
                x = -(int)(((float)c) / ((float)a));
                y = 0;
            }

            if (x > (w - 1))
            {
                x = (w - 1);
                // At x = w-1 the line gives y = (-c - a(w-1))/b, written here as (-c - a*w + a)/b.
                y = (int)(((float)(((-c) - (a * w)) + a)) / ((float)(b)));
            }

            if (y > (h - 1))
            {
                // At y = h-1 the line gives x = (-c - b(h-1))/a.
                x = (int)(((float)(((-c) - (b * h)) + b)) / ((float)(a)));
                y = (h - 1);
            }
        }

        /// <summary>
        /// Clips and draws a side.
        /// </summary>
        /// <param name="x1">X coordinate of the first point</param>
        /// <param name="y1">Y coordinate of the first point</param>
        /// <param name="x2">X coordinate of the second point</param>
        /// <param name="y2">Y coordinate of the second point</param>
        /// <param name="color">BGRA color of the line</param>
        private void DrawClippedSide(int x1, int y1, int x2, int y2, uint color)
        {
            // This is the line through both endpoints as ax+by+c=0. For (0,0) to (10,5), a = 5, b
            // = -10 and c = 0, and both points satisfy it.
            int a = y2 - y1;
            int b = x1 - x2;
            int c = (-(a) * x1) - (b * y1);

            int width = preview_pictureBox.Width;
            int height = preview_pictureBox.Height;

            // Each endpoint is pulled onto the preview frame along the same line, so the drawn
            // segment keeps its direction.
            LimitPoint(ref x1, ref y1, a, b, c, width, height);
            LimitPoint(ref x2, ref y2, a, b, c, width, height);

            renderer.DrawLine(x1, y1, x2, y2, color);
        }

        /// <summary>
        /// Shows the ground grid on the preview window
        /// </summary>
        private void ShowGrid()
        {
            // The grid is 21 by 21 cells of 20 units on the plane y = 0. The cell corners start at
            // -200 and the last cell reaches 220.
            for (int xc = -200; xc <= 200; xc = xc + 20)
                for (int zc = -200; zc <= 200; zc = zc + 20)
                {
                    // The corners of one cell are visited in order, and (i + 1) & 3 wraps corner 3
                    // back to corner 0 to close the square.
                    int[] xs = new int[4] { 0, 20, 20, 0 };
                    int[] zs = new int[4] { 0, 0, 20, 20 };

                    for (int i = 0; i < 4; i++)
                    {
                        float x1 = xs[i] + xc;
                        float y1 = 0;
                        float z1 = zs[i] + zc;

                        float x2 = xs[(i + 1) & 0x3] + xc;
                        float y2 = 0;
                        float z2 = zs[(i + 1) & 0x3] + zc;

                        // The camera rotation is undone per axis, in the order X, Y, Z, as in
                        // RotateVertex. It must happen before the translation below to match the
                        // polygon drawing.
                        RotateVertex2D(ref z1, ref y1, -cameraRX);
                        RotateVertex2D(ref x1, ref z1, -cameraRY);
                        RotateVertex2D(ref x1, ref y1, -cameraRZ);

                        RotateVertex2D(ref z2, ref y2, -cameraRX);
                        RotateVertex2D(ref x2, ref z2, -cameraRY);
                        RotateVertex2D(ref x2, ref y2, -cameraRZ);

                        x1 = x1 - cameraX;
                        y1 = y1 - cameraY;
                        z1 = z1 - cameraZ;

                        x2 = x2 - cameraX;
                        y2 = y2 - cameraY;
                        z2 = z2 - cameraZ;

                        // An edge is drawn only when both ends are in front of the camera. This
                        // also keeps z out of the divisions below.
                        if ((z1 > 0) && (z2 > 0))
                        {
                            // This is a perspective projection with focal factor 200, centred on
                            // the picture box, with screen Y flipped. A point at x = 100 and z =
                            // 200 lands 100 pixels right of centre.
                            int zx1 = preview_pictureBox.Width / 2 + (int)((x1 * 200) / z1);
                            int zy1 = preview_pictureBox.Height / 2 - (int)((y1 * 200) / z1);

                            int zx2 = preview_pictureBox.Width / 2 + (int)((x2 * 200) / z2);
                            int zy2 = preview_pictureBox.Height / 2 - (int)((y2 * 200) / z2);

                            DrawClippedSide(zx1, zy1, zx2, zy2, 0x808080);
                        }
                    }
                }
        }

        /// <summary>
        /// Process a plane formed by 3 points to compute its normal and d coefficients.
        /// </summary>
        /// <param name="x1">X coordinate of the first point</param>
        /// <param name="y1">Y coordinate of the first point</param>
        /// <param name="z1">Z coordinate of the first point</param>
        /// <param name="x2">X coordinate of the second point</param>
        /// <param name="y2">Y coordinate of the second point</param>
        /// <param name="z2">Z coordinate of the second point</param>
        /// <param name="x3">X coordinate of the third point</param>
        /// <param name="y3">Y coordinate of the third point</param>
        /// <param name="z3">Z coordinate of the third point</param>
        /// <param name="a">A in the equation ax+by+cz+d=0</param>
        /// <param name="b">B in the equation ax+by+cz+d=0</param>
        /// <param name="c">C in the equation ax+by+cz+d=0</param>
        /// <param name="d">D in the equation ax+by+cz+d=0</param>
        private void ComputePlane(float x1, float y1, float z1, float x2, float y2, float z2, float x3, float y3, float z3, out float a, out float b, out float c, out float d)
        {
            // U and V are the two edge vectors from the first point. They are normalised before
            // the cross product, and a zero-length edge is left unscaled.
            float ux = x2 - x1;
            float uy = y2 - y1;
            float uz = z2 - z1;
            float vx = x3 - x1;
            float vy = y3 - y1;
            float vz = z3 - z1;
            float nmx, nmy, nmz;

            float n = (float)Math.Sqrt(((ux * ux) + (uy * uy) + (uz * uz)));

            if (n != 0)
            {
                ux /= n;
                uy /= n;
                uz /= n;
            }

            n = (float)Math.Sqrt(((vx * vx) + (vy * vy) + (vz * vz)));

            if (n != 0)
            {
                vx /= n;
                vy /= n;
                vz /= n;
            }

            // The plane normal is the cross product U × V. Three collinear points give a zero
            // normal, which stays zero because of the n != 0 guard.
            nmx = (uy * vz) - (uz * vy);
            nmy = (uz * vx) - (ux * vz);
            nmz = (ux * vy) - (uy * vx);

            n = (float)Math.Sqrt(((nmx * nmx) + (nmy * nmy) + (nmz * nmz)));

            if (n != 0)
            {
                nmx /= n;
                nmy /= n;
                nmz /= n;
            }

            a = nmx;
            b = nmy;
            c = nmz;
            // D places the first point on the plane.
            d = -(a * x1) - (b * y1) - (c * z1);
        }

        /// <summary>
        /// Check for a hit on the polygon from the mouse coordinates using a ray.
        /// </summary>
        /// <param name="lx">Mouse X Coordinate</param>
        /// <param name="ly">Mouse Y Coordinate</param>
        /// <param name="lz">Mouse Z Coordinate</param>
        /// <returns>-1 if no hit, index of the hitted polygon otherwise</returns>
        private int CheckForHitPolygon(float lx, float ly, float lz)
        {
            // The ray starts at the camera origin and runs in direction (lx, ly, lz) in camera
            // space. It returns the hit polygon nearest in camera Z, or -1.
            ParticlePolygon polygon;
            ParticleVertex a, b, c;
            float na, nb, nc, d, nbx, nby, nbz, dx, t, nax, nay, naz, da, nby2, nbz2, db, nbx2, xp, yp, zp;
            xp = yp = zp = 0;
            float lastdp = 0;
            int idx;
            int rp = -1;
            bool first = true;

            a = new ParticleVertex();
            b = new ParticleVertex();
            c = new ParticleVertex();

            if (selectedPolygonContainer != null)
            {
                for (idx = 0; idx < selectedPolygonContainer.GetPolygonCount(); idx++)
                {
                    polygon = selectedPolygonContainer.GetPolygon(idx);

                    // Only the first three vertex IDs of each polygon are tested. Coordinates are
                    // scaled by 100, the same scale DrawPolygon draws with, so hits match what is
                    // on screen.
                    a.X = selectedPolygonContainer.GetVertex(polygon.get_VertexID(0)).X * 100;
                    a.Y = selectedPolygonContainer.GetVertex(polygon.get_VertexID(0)).Y * 100;
                    a.Z = selectedPolygonContainer.GetVertex(polygon.get_VertexID(0)).Z * 100;
                    b.X = selectedPolygonContainer.GetVertex(polygon.get_VertexID(1)).X * 100;
                    b.Y = selectedPolygonContainer.GetVertex(polygon.get_VertexID(1)).Y * 100;
                    b.Z = selectedPolygonContainer.GetVertex(polygon.get_VertexID(1)).Z * 100;
                    c.X = selectedPolygonContainer.GetVertex(polygon.get_VertexID(2)).X * 100;
                    c.Y = selectedPolygonContainer.GetVertex(polygon.get_VertexID(2)).Y * 100;
                    c.Z = selectedPolygonContainer.GetVertex(polygon.get_VertexID(2)).Z * 100;

                    // The same camera transform as drawing is applied, so the ray and the polygon
                    // share camera space.
                    RotateVertex(a, -cameraRX, -cameraRY, -cameraRZ);
                    RotateVertex(b, -cameraRX, -cameraRY, -cameraRZ);
                    RotateVertex(c, -cameraRX, -cameraRY, -cameraRZ);

                    TranslateVertex(a, -cameraX, -cameraY, -cameraZ);
                    TranslateVertex(b, -cameraX, -cameraY, -cameraZ);
                    TranslateVertex(c, -cameraX, -cameraY, -cameraZ);

                    ComputePlane(a.X, a.Y, a.Z,
                        b.X, b.Y, b.Z,
                        c.X, c.Y, c.Z,
                        out na, out nb, out nc, out d);

                    // This is the dot product of the plane normal with the ray. Zero means the ray
                    // is parallel to the plane, and that polygon is skipped.
                    dx = (na * lx) + (nb * ly) + (nc * lz);
                    if (dx != 0)
                    {
                        // The hit point is t·L. With d = -10 and dx = 2, t = 5.
                        t = -d / dx;

                        xp = (lx * t);
                        yp = (ly * t);
                        zp = (lz * t);

                        // Each edge gets a plane that contains the edge and the face normal. dx is
                        // reused from here on as that plane's D term.
                        ComputePlane(a.X, a.Y, a.Z,
                        b.X, b.Y, b.Z,
                        a.X + na, a.Y + nb, a.Z + nc,
                        out nbx, out nby, out nbz, out dx);

                        ComputePlane(b.X, b.Y, b.Z,
                        c.X, c.Y, c.Z,
                        b.X + na, b.Y + nb, b.Z + nc,
                        out nax, out nay, out naz, out da);

                        ComputePlane(c.X, c.Y, c.Z,
                        a.X, a.Y, a.Z,
                        c.X + na, c.Y + nb, c.Z + nc,
                        out nbx2, out nby2, out nbz2, out db);

                        dx = (nbx * xp) + (nby * yp) + (nbz * zp) + dx;
                        da = (nax * xp) + (nay * yp) + (naz * zp) + da;
                        db = (nbx2 * xp) + (nby2 * yp) + (nbz2 * zp) + db;

                        // Inside means the hit point is on the same side of all three edge planes.
                        // Both sign cases are accepted so that either winding order counts. Points
                        // exactly on an edge count as inside. A hit behind the camera (t < 0) does
                        // not count.
                        if ((t >= 0) && (((dx >= 0) && (da >= 0) && (db >= 0)) || ((dx <= 0) && (da <= 0) && (db <= 0))))
                        {
                            if (first)
                            {
                                lastdp = zp;
                                rp = idx;
                                first = false;
                            }
                            else
                            {
                                // Among the hits, the smallest camera Z wins, meaning the polygon
                                // closest to the viewer.
                                if (zp < lastdp)
                                {
                                    lastdp = zp;
                                    rp = idx;
                                }
                            }
                        }
                    }
                }
            }

            return rp;
        }

        /// <summary>
        /// Draws a polygon of the selected polygon container.
        /// </summary>
        /// <param name="polygon">Source Polygon</param>
        /// <param name="color">Color of the lines</param>
        private void DrawPolygon(ParticlePolygon polygon, uint color)
        {
            ParticleVertex a = new ParticleVertex();
            ParticleVertex b = new ParticleVertex();
            ParticleVertex c = new ParticleVertex();

            // The same ×100 scale and camera transform are used as in CheckForHitPolygon, so the
            // drawn triangle and the pick test agree.
            a.X = selectedPolygonContainer.GetVertex(polygon.get_VertexID(0)).X * 100;
            a.Y = selectedPolygonContainer.GetVertex(polygon.get_VertexID(0)).Y * 100;
            a.Z = selectedPolygonContainer.GetVertex(polygon.get_VertexID(0)).Z * 100;
            b.X = selectedPolygonContainer.GetVertex(polygon.get_VertexID(1)).X * 100;
            b.Y = selectedPolygonContainer.GetVertex(polygon.get_VertexID(1)).Y * 100;
            b.Z = selectedPolygonContainer.GetVertex(polygon.get_VertexID(1)).Z * 100;
            c.X = selectedPolygonContainer.GetVertex(polygon.get_VertexID(2)).X * 100;
            c.Y = selectedPolygonContainer.GetVertex(polygon.get_VertexID(2)).Y * 100;
            c.Z = selectedPolygonContainer.GetVertex(polygon.get_VertexID(2)).Z * 100;

            RotateVertex(a, -cameraRX, -cameraRY, -cameraRZ);
            RotateVertex(b, -cameraRX, -cameraRY, -cameraRZ);
            RotateVertex(c, -cameraRX, -cameraRY, -cameraRZ);

            TranslateVertex(a, -cameraX, -cameraY, -cameraZ);
            TranslateVertex(b, -cameraX, -cameraY, -cameraZ);
            TranslateVertex(c, -cameraX, -cameraY, -cameraZ);

            // The whole triangle is skipped unless all three corners are in front of the camera.
            if ((a.Z > 0) && (b.Z > 0) && (c.Z > 0))
            {
                int pzax = preview_pictureBox.Width / 2 + (int)((a.X * 200) / a.Z);
                int pzay = preview_pictureBox.Height / 2 - (int)((a.Y * 200) / a.Z);

                int pzbx = preview_pictureBox.Width / 2 + (int)((b.X * 200) / b.Z);
                int pzby = preview_pictureBox.Height / 2 - (int)((b.Y * 200) / b.Z);

                int pzcx = preview_pictureBox.Width / 2 + (int)((c.X * 200) / c.Z);
                int pzcy = preview_pictureBox.Height / 2 - (int)((c.Y * 200) / c.Z);

                DrawClippedSide(pzax, pzay, pzbx, pzby, color);
                DrawClippedSide(pzbx, pzby, pzcx, pzcy, color);
                DrawClippedSide(pzcx, pzcy, pzax, pzay, color);
            }
        }

        /// <summary>
        /// Draws a vertex as a small bar.
        /// </summary>
        /// <param name="vertex">Vertex to draw</param>
        /// <param name="color">Color of the bar</param>
        private void DrawVertex(ParticleVertex vertex, uint color)
        {
            ParticleVertex a = new ParticleVertex();

            // The ×100 scale is the same one used for polygons, so the bar sits on the drawn
            // corners.
            a.X = vertex.X * 100;
            a.Y = vertex.Y * 100;
            a.Z = vertex.Z * 100;

            RotateVertex(a, -cameraRX, -cameraRY, -cameraRZ);

            TranslateVertex(a, -cameraX, -cameraY, -cameraZ);

            if (a.Z > 0)
            {
                int pzax = preview_pictureBox.Width / 2 + (int)((a.X * 200) / a.Z);
                int pzay = preview_pictureBox.Height / 2 - (int)((a.Y * 200) / a.Z);

                // The bar is a 5 by 5 pixel square centred on the projected point.
                renderer.DrawBar(pzax - 2, pzay - 2, pzax + 2, pzay + 2, color);
            }
        }

        /// <summary>
        /// draw method for the axis
        /// </summary>
        /// <param name="x1">x coordinate of axis 1</param>
        /// <param name="y1">y coordinate of axis 1</param>
        /// <param name="z1">z coordinate of axis 1</param>
        /// <param name="x2">x coordinate of axis 2</param>
        /// <param name="y2">y coordinate of axis 2</param>
        /// <param name="z2">z coordinate of axis 2</param>
        /// <param name="color">color to draw</param>
        private void DrawLine3D(float x1, float y1, float z1, float x2, float y2, float z2, uint color)
        {
            ParticleVertex a = new ParticleVertex();
            ParticleVertex b = new ParticleVertex();

            // Coordinates here are used as given with no ×100 scale, so callers pass values
            // already in drawing units.
            a.X = x1;
            a.Y = y1;
            a.Z = z1;

            RotateVertex(a, -cameraRX, -cameraRY, -cameraRZ);

            TranslateVertex(a, -cameraX, -cameraY, -cameraZ);

            b.X = x2;
            b.Y = y2;
            b.Z = z2;

            RotateVertex(b, -cameraRX, -cameraRY, -cameraRZ);

            TranslateVertex(b, -cameraX, -cameraY, -cameraZ);

            if ((a.Z > 0) && (b.Z > 0))
            {
                int pzax = preview_pictureBox.Width / 2 + (int)((a.X * 200) / a.Z);
                int pzay = preview_pictureBox.Height / 2 - (int)((a.Y * 200) / a.Z);

                int pzbx = preview_pictureBox.Width / 2 + (int)((b.X * 200) / b.Z);
                int pzby = preview_pictureBox.Height / 2 - (int)((b.Y * 200) / b.Z);

                renderer.DrawLine(pzax, pzay, pzbx, pzby, color);
            }
        }

        /// <summary>
        /// draw method for the arrow on the screen
        /// </summary>
        /// <param name="x1">x coordinate of axis 1</param>
        /// <param name="y1">y coordinate of axis 1</param>
        /// <param name="z1">z coordinate of axis 1</param>
        /// <param name="x2">x coordinate of axis 2</param>
        /// <param name="y2">y coordinate of axis 2</param>
        /// <param name="z2">z coordinate of axis 2</param>
        /// <param name="color">color to draw</param>
        private void DrawArrow3D(float x1, float y1, float z1, float x2, float y2, float z2, uint color)
        {
            ParticleVertex a = new ParticleVertex();
            ParticleVertex b = new ParticleVertex();

            // Like DrawLine3D, the input is already in drawing units. Only the screen-space arrow
            // drawing differs.
            a.X = x1;
            a.Y = y1;
            a.Z = z1;

            RotateVertex(a, -cameraRX, -cameraRY, -cameraRZ);

            TranslateVertex(a, -cameraX, -cameraY, -cameraZ);

            b.X = x2;
            b.Y = y2;
            b.Z = z2;

            RotateVertex(b, -cameraRX, -cameraRY, -cameraRZ);

            TranslateVertex(b, -cameraX, -cameraY, -cameraZ);

            if ((a.Z > 0) && (b.Z > 0))
            {
                int pzax = preview_pictureBox.Width / 2 + (int)((a.X * 200) / a.Z);
                int pzay = preview_pictureBox.Height / 2 - (int)((a.Y * 200) / a.Z);

                int pzbx = preview_pictureBox.Width / 2 + (int)((b.X * 200) / b.Z);
                int pzby = preview_pictureBox.Height / 2 - (int)((b.Y * 200) / b.Z);

                DrawArrow(pzax, pzay, pzbx, pzby, color);
            }
        }

        /// <summary>
        /// draw method for an arrow
        /// </summary>
        /// <param name="x1">x coordinate of axis 1</param>
        /// <param name="y1">y coordinate of axis 1</param>
        /// <param name="x2">x coordinate of axis 2</param>
        /// <param name="y2">y coordinate of axis 2</param>
        /// <param name="color">color to draw</param>
        private void DrawArrow(int x1, int y1, int x2, int y2, uint color)
        {
            float scos, ssin;
            float len, posx, posy;
            float ux = x2 - x1;
            float uy = y2 - y1;
            int retX, retY;

            // The direction is normalised for the arrowhead. A zero-length arrow keeps ux and uy
            // at 0, so the head collapses onto the tip.
            len = (float)Math.Sqrt((ux * ux) + (uy * uy));

            if (len > 0)
            {
                ux /= len;
                uy /= len;
            }

            renderer.DrawLine(x1, y1, x2, y2, color);

            // The head length is 16 pixels, or a quarter of the arrow length when the arrow is 16
            // pixels or shorter.
            if (len > 16)
            {
                posx = ux * 16;
                posy = uy * 16;
            }
            else
            {
                posx = ux * (len / 4);
                posy = uy * (len / 4);
            }

            // The two head strokes are the head vector turned 45° either way and scaled by about
            // 0.71. For a rightward arrow with a 16-pixel head (posx 16, posy 0), this gives
            // offsets (8, -8) and (8, 8). The strokes then end at x2-8, y2±8.
            retX = (int)(posx - ((posx - posy) / 2));
            retY = (int)(posy - ((posy + posx) / 2));

            renderer.DrawLine(x2, y2, x2 - retX, y2 - retY, color);

            retX = (int)(posx - ((posx + posy) / 2));
            retY = (int)(posy - ((posy - posx) / 2));

            renderer.DrawLine(x2, y2, x2 - retX, y2 - retY, color);
        }

        /// <summary>
        /// Draws the vectorial base for rotations given the coordinates for the origin and the color of the lines.
        /// </summary>
        /// <param name="x">X coordinate of the origin of the transformation</param>
        /// <param name="y">Y coordinate of the origin of the transformation</param>
        /// <param name="z">Z coordinate of the origin of the transformation</param>
        /// <param name="color">Color of the vectors</param>
        /// <param name="type">0 for the selection base, otherwise the pivot base</param>
        private void DrawVectorialBase(float x, float y, float z, uint color, int type)
        {
            ParticleVertex vertex = new ParticleVertex();
            // Divided by 100 because the overload called below multiplies by 100 again. Callers
            // pass drawing units.
            vertex.X = x / 100;
            vertex.Y = y / 100;
            vertex.Z = z / 100;
            DrawVectorialBase(vertex, color, type);
        }

        /// <summary>
        /// Draws three arrows from the origin along the given vectors. Each is 0.0625 long in model
        /// units, which is 6.25 drawing units after the ×100 scale. The projected screen points are
        /// kept for later hit tests on the arrows.
        /// </summary>
        private void DrawVectorialBase(ParticleVertex origin, ParticleVertex vectX, ParticleVertex vectY, ParticleVertex vectZ, uint color, int type)
        {
            ParticleVertex o = new ParticleVertex();
            ParticleVertex x = new ParticleVertex();
            ParticleVertex y = new ParticleVertex();
            ParticleVertex z = new ParticleVertex();

            o.X = origin.X * 100;
            o.Y = origin.Y * 100;
            o.Z = origin.Z * 100;

            x.X = (origin.X + (vectX.X * 0.0625f)) * 100;
            x.Y = (origin.Y + (vectX.Y * 0.0625f)) * 100;
            x.Z = (origin.Z + (vectX.Z * 0.0625f)) * 100;

            y.X = (origin.X + (vectY.X * 0.0625f)) * 100;
            y.Y = (origin.Y + (vectY.Y * 0.0625f)) * 100;
            y.Z = (origin.Z + (vectY.Z * 0.0625f)) * 100;

            z.X = (origin.X + (vectZ.X * 0.0625f)) * 100;
            z.Y = (origin.Y + (vectZ.Y * 0.0625f)) * 100;
            z.Z = (origin.Z + (vectZ.Z * 0.0625f)) * 100;

            RotateVertex(o, -cameraRX, -cameraRY, -cameraRZ);
            TranslateVertex(o, -cameraX, -cameraY, -cameraZ);

            RotateVertex(x, -cameraRX, -cameraRY, -cameraRZ);
            TranslateVertex(x, -cameraX, -cameraY, -cameraZ);

            RotateVertex(y, -cameraRX, -cameraRY, -cameraRZ);
            TranslateVertex(y, -cameraX, -cameraY, -cameraZ);

            RotateVertex(z, -cameraRX, -cameraRY, -cameraRZ);
            TranslateVertex(z, -cameraX, -cameraY, -cameraZ);

            // If any of the four points is behind the camera, nothing is drawn. The stored screen
            // coordinates then keep their values from the last frame in which the base was
            // visible.
            if ((o.Z > 0) && (x.Z > 0) && (y.Z > 0) && (z.Z > 0))
            {
                Int32[] x1 = new Int32[4];
                Int32[] y1 = new Int32[4];

                int pzox = preview_pictureBox.Width / 2 + (int)((o.X * 200) / o.Z);
                int pzoy = preview_pictureBox.Height / 2 - (int)((o.Y * 200) / o.Z);

                int pzxx = preview_pictureBox.Width / 2 + (int)((x.X * 200) / x.Z);
                int pzxy = preview_pictureBox.Height / 2 - (int)((x.Y * 200) / x.Z);

                int pzyx = preview_pictureBox.Width / 2 + (int)((y.X * 200) / y.Z);
                int pzyy = preview_pictureBox.Height / 2 - (int)((y.Y * 200) / y.Z);

                int pzzx = preview_pictureBox.Width / 2 + (int)((z.X * 200) / z.Z);
                int pzzy = preview_pictureBox.Height / 2 - (int)((z.Y * 200) / z.Z);

                DrawArrow(pzox, pzoy, pzxx, pzxy, color);
                DrawArrow(pzox, pzoy, pzyx, pzyy, color);
                DrawArrow(pzox, pzoy, pzzx, pzzy, color);

                // Type 0 stores the points for the selection base, and any other type stores them
                // for the pivot base, so the two can be picked apart.
                if (type == 0)
                {
                    selectedVectorX_x = pzxx;
                    selectedVectorX_y = pzxy;
                    selectedVectorY_x = pzyx;
                    selectedVectorY_y = pzyy;
                    selectedVectorZ_x = pzzx;
                    selectedVectorZ_y = pzzy;
                    selectedVector_x = pzox;
                    selectedVector_y = pzoy;
                }
                else
                {
                    pivot_selectedVectorX_x = pzxx;
                    pivot_selectedVectorX_y = pzxy;
                    pivot_selectedVectorY_x = pzyx;
                    pivot_selectedVectorY_y = pzyy;
                    pivot_selectedVectorZ_x = pzzx;
                    pivot_selectedVectorZ_y = pzzy;
                    pivot_selectedVector_x = pzox;
                    pivot_selectedVector_y = pzoy;
                }
            }
        }

        /// <summary>
        /// Draws the vectorial base for rotations with default unitary vectors given the origin and the color of the lines.
        /// </summary>
        /// <param name="vertex">Origin of the rotation vectors</param>
        /// <param name="color">Color of the vectors</param>
        /// <param name="type">0 for the selection base, otherwise the pivot base</param>
        private void DrawVectorialBase(ParticleVertex vertex, uint color, int type)
        {
            // Arrows for X, Y, and Z axis...
            ParticleVertex x = new ParticleVertex();
            ParticleVertex y = new ParticleVertex();
            ParticleVertex z = new ParticleVertex();

            // These are the unit axis vectors, so the base shows the untransformed X, Y and Z
            // directions.
            x.X = 1.0f;
            x.Y = 0.0f;
            x.Z = 0.0f;

            y.X = 0.0f;
            y.Y = 1.0f;
            y.Z = 0.0f;

            z.X = 0.0f;
            z.Y = 0.0f;
            z.Z = 1.0f;

            DrawVectorialBase(vertex, x, y, z, color, type);
        }

        /// <summary>
        /// Checks for a polygon index into the selected scenario.
        /// </summary>
        /// <param name="idx">The index of the polygon to check</param>
        /// <returns>If the polygon is selected</returns>
        private bool CheckForSelectedPolygon(int idx)
        {
            // A null array means an empty selection. It is never a zero-length array, because
            // removing the last index sets it to null.
            if (selectedPolygon != null)
            {
                for (int i = 0; i < selectedPolygon.Length; i++)
                {
                    if (selectedPolygon[i] == idx)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks for a vertex index into the selected scenario.
        /// </summary>
        /// <param name="idx">The index of the vertex to check</param>
        /// <returns>If the vertex is selected</returns>
        private bool CheckForSelectedVertex(int idx)
        {
            if (selectedVertex != null)
            {
                for (int i = 0; i < selectedVertex.Length; i++)
                {
                    if (selectedVertex[i] == idx)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Removes a vertex index from the array of selected vertices.
        /// </summary>
        /// <param name="idx">Index to remove</param>
        private void DeleteVertexFromSelectedArray(int idx)
        {
            // The index is removed at its first occurrence only. The add methods keep the array
            // free of duplicates, so this removes it fully.
            if (selectedVertex != null)
            {
                for (int i = 0; i < selectedVertex.Length; i++)
                {
                    if (selectedVertex[i] == idx)
                    {
                        if (selectedVertex.Length > 1)
                        {

                            // A new array one shorter is built, copying the elements before the
                            // match and then shifting the elements after it down by one, so the
                            // order is kept.
                            int[] tempArray = new int[selectedVertex.Length - 1];
                            int j;

                            for (j = 0; j < i; j++)
                            {
                                tempArray[j] = selectedVertex[j];
                            }

                            for (j = i + 1; j < selectedVertex.Length; j++)
                            {
                                tempArray[j - 1] = selectedVertex[j];
                            }

                            selectedVertex = tempArray;
                        }
                        else
                        {
                            // Removing the only element returns the array to null, the empty state
                            // the checks rely on.
                            selectedVertex = null;
                        }

                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Removes a polygon index from the array of selected polygons.
        /// </summary>
        /// <param name="idx">Index to remove</param>
        private void DeletePolygonFromSelectedArray(int idx)
        {
            // This mirrors DeleteVertexFromSelectedArray for polygons, including null as the empty
            // state.
            if (selectedPolygon != null)
            {
                for (int i = 0; i < selectedPolygon.Length; i++)
                {
                    if (selectedPolygon[i] == idx)
                    {
                        if (selectedPolygon.Length > 1)
                        {
                            int[] tempArray = new int[selectedPolygon.Length - 1];
                            int j;

                            for (j = 0; j < i; j++)
                            {
                                tempArray[j] = selectedPolygon[j];
                            }

                            for (j = i + 1; j < selectedPolygon.Length; j++)
                            {
                                tempArray[j - 1] = selectedPolygon[j];
                            }

                            selectedPolygon = tempArray;
                        }
                        else
                        {
                            selectedPolygon = null;
                        }

                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Adds a vertex index to the array of selected vertices.
        /// </summary>
        /// <param name="idx">Index to add</param>
        private void AddVertexToSelectedArray(int idx)
        {
            // Indices already present are ignored, so each index appears at most once.
            if (!CheckForSelectedVertex(idx))
            {
                if (selectedVertex == null)
                {
                    selectedVertex = new int[1];
                    selectedVertex[0] = idx;
                }
                else
                {
                    // The array grows by one on each add, keeping the order of selection, with the
                    // new index last.
                    int[] tempArray = new int[selectedVertex.Length + 1];
                    for (int i = 0; i < selectedVertex.Length; i++)
                    {
                        tempArray[i] = selectedVertex[i];
                    }
                    tempArray[selectedVertex.Length] = idx;

                    selectedVertex = tempArray;
                }
            }
        }

        /// <summary>
        /// Adds a polygon index to the array of selected polygons.
        /// </summary>
        /// <param name="idx">Index to add</param>
        private void AddPolygonToSelectedArray(int idx)
        {
            // This mirrors AddVertexToSelectedArray: there are no duplicates, and null becomes a
            // one-element array.
            if (!CheckForSelectedPolygon(idx))
            {
                if (selectedPolygon == null)
                {
                    selectedPolygon = new int[1];
                    selectedPolygon[0] = idx;
                }
                else
                {
                    int[] tempArray = new int[selectedPolygon.Length + 1];
                    for (int i = 0; i < selectedPolygon.Length; i++)
                    {
                        tempArray[i] = selectedPolygon[i];
                    }
                    tempArray[selectedPolygon.Length] = idx;

                    selectedPolygon = tempArray;
                }
            }
        }
    }
}
