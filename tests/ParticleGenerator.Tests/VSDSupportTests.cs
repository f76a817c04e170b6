/*
 * Checks the particle library model without the window: saving and reloading, exporting and
 * importing one item, importing a hand-built 3DS mesh, deep copies, and the offset-based reads and
 * writes of behavior modifiers. SampleLibrary gives the save and export tests one object of each
 * kind with non-default values, so every round trip has data to compare. Files go to unique temp
 * paths and are deleted in finally blocks, even when an assert fails. The 3DS test builds its file
 * in memory from nested chunks, each a two-byte id and a four-byte length that counts its own
 * six-byte header.
 */
using System;
using System.Drawing;
using System.IO;
using VSDSupport;
using VSDSupport.Particles;
using Xunit;

namespace ParticleGenerator.Tests
{
    public class VSDSupportTests
    {
        /// <summary>
        /// The GUID in N format (32 hex digits, no hyphens) keeps tests running in parallel from
        /// sharing a file.
        /// </summary>
        private static string TempFile(string extension)
        {
            return Path.Combine(Path.GetTempPath(), "vsdsupport_" + Guid.NewGuid().ToString("N") + extension);
        }

        /// <summary>
        /// A library with one object of each kind, a bitmap, tiling and tile sizes.
        /// </summary>
        private static ParticleLibrary SampleLibrary()
        {
            ParticleLibrary library = new ParticleLibrary();
            library.Name = "lib";
            library.Description = "a library";
            library.ParticleBitmap = new Bitmap(4, 2);
            // A single coloured pixel lets the load test check that the bitmap's contents survive,
            // not just its size.
            library.ParticleBitmap.SetPixel(1, 1, Color.FromArgb(255, 10, 20, 30));
            library.TilingU = 2;
            library.TilingV = 1;
            // Only tile (1, 0) is changed; the load test expects untouched tiles to read 1.
            library.set_TileSize(1, 0, 2.5f);
            library.SmokeParticleID = 1;
            library.SmokeParticleResizeFactor = 0.5f;

            SprayDataNode node = new SprayDataNode();
            node.Name = "set";
            node.Quantity.Min = 3;
            node.Quantity.Max = 7;
            node.DirectionY = -1f;
            library.CreateSpray("spray").NodeList.Nodes.Add(node);

            BehaviorCue cue = new BehaviorCue();
            cue.Time = 12;
            // Slot 5 gets a mode, a float at offset 4 and an importer string, so each kind of
            // modifier data is saved.
            cue.Modifiers[5].mode = Modifier.ModeEnum.Static;
            cue.Modifiers[5].WriteFloat(4, 1.25f);
            cue.Modifiers[5].importerString[1] = "speed";
            Behavior behavior = library.CreateBehavior("behavior");
            behavior.Looping = true;
            behavior.PathType = 2;
            behavior.Cues.Add(cue);

            PolygonContainer mesh = library.CreatePolygonContainer("mesh");
            for (int i = 0; i < 3; i++)
            {
                // The vertices get X = 0, 1 and 2, so their order can be checked after loading.
                mesh.CreateVertex().X = i;
            }
            ParticlePolygon polygon = mesh.CreatePolygon();
            // Corners 1 and 2 point at vertices 1 and 2; corner 0 keeps its default.
            polygon.set_VertexID(1, 1);
            polygon.set_VertexID(2, 2);

            library.CreateAppearanceContainer("appearance").AddAppearance("look", 1, 50f);

            Particle particle = library.CreateParticle("particle");
            particle.SprayName = "spray";
            particle.PolygonContainerResizeFactor = 2f;
            return library;
        }

        [Fact]
        public void SavedLibraryLoadsBackEqual()
        {
            // The second file is written from the loaded copy, so the two texts can be compared.
            string first = TempFile(".lib"), second = TempFile(".lib");
            try
            {
                SampleLibrary().Save(first);
                ParticleLibrary loaded = new ParticleLibrary();
                loaded.Load(first);
                loaded.Save(second);

                // Equal texts show that loading keeps everything the save writes.
                Assert.Equal(File.ReadAllText(first), File.ReadAllText(second));
                Assert.Equal("a library", loaded.Description);
                Assert.Equal(new[] { 1, 1, 1, 1, 1 }, new[] { loaded.SprayCount, loaded.BehaviorCount, loaded.PolygonContainerCount, loaded.AppearanceContainerCount, loaded.ParticleCount });
                Assert.Equal(7, ((SprayDataNode)loaded.get_Spray("spray").NodeList.Nodes[0]).Quantity.Max);
                BehaviorCue cue = (BehaviorCue)loaded.get_Behavior(0).Cues[0];
                Assert.Equal(12, cue.Time);
                // The Static mode set in SampleLibrary reads back as 1.
                Assert.Equal(1, cue.Modifiers[5].mode);
                Assert.Equal(1.25f, cue.Modifiers[5].ReadFloat(4));
                Assert.Equal(2, loaded.get_PolygonContainer("mesh").GetPolygon(0).get_VertexID(2));
                Assert.Equal(2f, loaded.get_PolygonContainer("mesh").GetVertex(2).X);
                Assert.Equal(50f, loaded.get_AppearanceContainer("appearance").GetAppearance(0).SizePercentual);
                Assert.Equal("spray", loaded.get_Particle("particle").SprayName);
                Assert.Equal(2.5f, loaded.get_TileSize(1, 0));
                Assert.Equal(1f, loaded.get_TileSize(0, 0));
                Assert.Equal(2, loaded.TilingU);
                // ToArgb compares only the packed colour value.
                Assert.Equal(Color.FromArgb(255, 10, 20, 30).ToArgb(), loaded.ParticleBitmap.GetPixel(1, 1).ToArgb());
            }
            finally
            {
                File.Delete(first);
                File.Delete(second);
            }
        }

        [Fact]
        public void ExportedItemImportsIntoAnotherLibrary()
        {
            string path = TempFile(".pgi");
            try
            {
                SampleLibrary().ExportItem(path, "behavior", PARTICLE_LIBRARY_LIST.PARTICLE_LIBRARY_LIST_BEHAVIOR);
                ParticleLibrary library = new ParticleLibrary();
                // With a behavior already present, the import is appended at index 1 instead of
                // replacing it.
                library.CreateBehavior("other");
                library.ImportItem(path);

                Assert.Equal(2, library.BehaviorCount);
                // Only the exported behavior comes across, none of the sample library's other
                // objects.
                Assert.Equal(0, library.SprayCount + library.PolygonContainerCount + library.AppearanceContainerCount + library.ParticleCount);
                Behavior imported = library.get_Behavior(1);
                Assert.Equal("behavior", imported.Name);
                Assert.True(imported.Looping);
                Assert.Equal("speed", ((BehaviorCue)imported.Cues[0]).Modifiers[5].importerString[1]);
            }
            finally
            {
                File.Delete(path);
            }
        }

        private static void Chunk(BinaryWriter writer, ushort id, byte[] content)
        {
            writer.Write(id);
            // The length covers the 2-byte id, the 4-byte length itself and the content, e.g. 4
            // content bytes give 10.
            writer.Write((uint)(6 + content.Length));
            writer.Write(content);
        }

        private static byte[] Chunk(ushort id, Action<BinaryWriter> write)
        {
            // The content is written to its own stream first, because the header's length must be
            // known before the content goes out.
            MemoryStream content = new MemoryStream();
            write(new BinaryWriter(content));
            MemoryStream chunk = new MemoryStream();
            Chunk(new BinaryWriter(chunk), id, content.ToArray());
            return chunk.ToArray();
        }

        [Fact]
        public void Imported3DSBecomesAMeshWithAUniqueName()
        {
            // Vertex list: a count of 3, then x, y and z floats for each vertex, so vertex 2 is
            // (0, 2, 0.5).
            byte[] vertices = Chunk(0x4110, w =>
            {
                w.Write((ushort)3);
                foreach (float f in new float[] { 0, 0, 0, 1, 0, 0, 0, 2, 0.5f })
                    w.Write(f);
            });
            // Face list: a count of 1, then the vertex indices 0, 2 and 1 and a fourth word,
            // followed by a sub-chunk nested inside the face data.
            byte[] faces = Chunk(0x4120, w =>
            {
                w.Write((ushort)1);
                w.Write((ushort)0);
                w.Write((ushort)2);
                w.Write((ushort)1);
                w.Write((ushort)7);
                Chunk(w, 0x4150, new byte[4]);
            });
            // Nests the mesh in an object named Box inside the top-level chunk, next to a small
            // four-byte chunk.
            byte[] file = Chunk(0x4D4D, w =>
            {
                Chunk(w, 0x0002, new byte[4]);
                w.Write(Chunk(0x3D3D, e =>
                {
                    e.Write(Chunk(0x4000, o =>
                    {
                        // The object name is a zero-terminated string placed ahead of its
                        // sub-chunks.
                        o.Write(new byte[] { (byte)'B', (byte)'o', (byte)'x', 0 });
                        o.Write(Chunk(0x4100, m =>
                        {
                            m.Write(vertices);
                            m.Write(faces);
                        }));
                    }));
                }));
            });
            string path = TempFile(".3ds");
            try
            {
                File.WriteAllBytes(path, file);
                ParticleLibrary library = new ParticleLibrary();
                // An existing Box mesh makes the import take the next free name, Box1.
                library.CreatePolygonContainer("Box");
                library.ImportPolygonContainer(path);

                Assert.Equal(2, library.PolygonContainerCount);
                PolygonContainer mesh = library.get_PolygonContainer("Box1");
                Assert.Equal(3, mesh.GetVertexCount());
                Assert.Equal(2f, mesh.GetVertex(2).Y);
                Assert.Equal(0.5f, mesh.GetVertex(2).Z);
                Assert.Equal(1, mesh.GetPolygonCount());
                ParticlePolygon polygon = mesh.GetPolygon(0);
                // The indices keep the order in which they were written in the face chunk.
                Assert.Equal(new[] { 0, 2, 1 }, new[] { polygon.get_VertexID(0), polygon.get_VertexID(1), polygon.get_VertexID(2) });
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void DuplicateChangesLeaveTheOriginal()
        {
            ParticleLibrary library = SampleLibrary();
            Spray spray = library.get_Spray(0);
            // Each copy below is changed and then the original is checked, so a list or node
            // shared between them would fail an assert.
            Spray sprayCopy = spray.Duplicate();
            ((SprayDataNode)sprayCopy.NodeList.Nodes[0]).Quantity.Max = 99;
            sprayCopy.NodeList.Nodes.Add(new SprayDataNode());
            Assert.Equal(7, ((SprayDataNode)spray.NodeList.Nodes[0]).Quantity.Max);
            Assert.Single(spray.NodeList.Nodes);

            Behavior behavior = library.get_Behavior(0);
            Behavior behaviorCopy = behavior.Duplicate();
            ((BehaviorCue)behaviorCopy.Cues[0]).Modifiers[5].WriteFloat(4, 9f);
            Assert.Equal(1.25f, ((BehaviorCue)behavior.Cues[0]).Modifiers[5].ReadFloat(4));

            PolygonContainer mesh = library.get_PolygonContainer(0);
            mesh.Duplicate().GetVertex(1).X = 42f;
            Assert.Equal(1f, mesh.GetVertex(1).X);

            ParticleAppearanceContainer appearance = library.get_AppearanceContainer(0);
            appearance.Duplicate().GetAppearance(0).BitmapID = 5;
            Assert.Equal(1, appearance.GetAppearance(0).BitmapID);

            Particle particle = library.get_Particle(0);
            particle.Duplicate().SprayName = "other";
            Assert.Equal("spray", particle.SprayName);
        }

        [Fact]
        public void ModifierValuesReadBackAtTheirOffsets()
        {
            BehaviorModifier modifier = new BehaviorModifier();
            // Six integers at offsets 0, 4 … 20 fill consecutive 4-byte slots.
            for (int i = 0; i < 6; i++)
                modifier.WriteInteger(i * 4, 100 + i);
            for (int i = 0; i < 6; i++)
                Assert.Equal(100 + i, modifier.ReadInteger(i * 4));
            // The floats overwrite the slots at 8 and 20, while their neighbours at 4 and 12 keep
            // 101 and 103, so each write stays within its own 4 bytes.
            modifier.WriteFloat(8, -3.5f);
            modifier.WriteFloat(20, 0.25f);
            Assert.Equal(-3.5f, modifier.ReadFloat(8));
            Assert.Equal(0.25f, modifier.ReadFloat(20));
            Assert.Equal(101, modifier.ReadInteger(4));
            Assert.Equal(103, modifier.ReadInteger(12));

            // A string longer than the six 4-byte values still reads back whole, and a shorter one
            // written after it leaves no tail.
            modifier.WriteString(0, "a spray name longer than the values");
            Assert.Equal("a spray name longer than the values", modifier.ReadString(0));
            modifier.WriteString(0, "short");
            Assert.Equal("short", modifier.ReadString(0));

            modifier.mode = Modifier.ModeEnum.Static;
            modifier.importerString[0] = "x";
            // Reset clears the mode, the values, the string and the importer strings.
            modifier.ResetModifier();
            Assert.Equal(0, modifier.mode);
            Assert.Equal(0, modifier.ReadInteger(20));
            Assert.Equal("", modifier.ReadString(0));
            Assert.Equal("", modifier.importerString[0]);
        }

        [Fact]
        public void ImporterStringsFollowCueAndSlotOrder()
        {
            Behavior behavior = new Behavior();
            BehaviorCue first = new BehaviorCue(), second = new BehaviorCue();
            // The strings are spread over two cues, out of slot order, with "a" used twice.
            first.Modifiers[7].importerString[1] = "b";
            first.Modifiers[0].importerString[5] = "a";
            second.Modifiers[0].importerString[0] = "c";
            second.Modifiers[11].importerString[0] = "a";
            behavior.Cues.Add(first);
            behavior.Cues.Add(second);

            // Cue order comes first, then modifier slot: slot 0's "a" comes before slot 7's "b"
            // although it was set later, the repeated "a" is kept, and unset strings are left out.
            Assert.Equal(new object[] { "a", "b", "c", "a" }, behavior.GetImporterStrings().ToArray());
            Assert.Empty(new Behavior().GetImporterStrings());
        }
    }
}
