/*
 * Holds a particle library in memory and moves it to and from files. The library has five lists
 * (sprays, behaviors, meshes, appearances and particles), each reachable by index or by name, plus
 * the particle bitmap, its tiling and per-tile sizes. Save and Load go through XmlFile, with the
 * public fields as the file content. ExportItem and ImportItem use the same format for a library
 * that holds single objects. ImportPolygonContainer reads a binary .3ds file chunk by chunk and
 * builds meshes through CreatePolygonContainer, CreateVertex and CreatePolygon.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;

namespace VSDSupport.Particles
{
	/// <summary>
	/// The particle library: its five lists, the particle bitmap with its tiling, and the smoke
	/// settings. Its public fields are what Save writes to the .lib file.
	/// </summary>
	public class ParticleLibrary
	{
		/// <summary>
		/// The largest tiling in each direction. TileSizes has room for a full 16 by 16 grid
		/// whatever TilingU and TilingV are.
		/// </summary>
		private const int MaxTiling = 16;

		public string Name;
		public string Description;
		public List<Spray> Sprays = new List<Spray>();
		public List<Behavior> Behaviors = new List<Behavior>();
		public List<PolygonContainer> PolygonContainers = new List<PolygonContainer>();
		public List<ParticleAppearanceContainer> AppearanceContainers = new List<ParticleAppearanceContainer>();
		public List<Particle> Particles = new List<Particle>();

		/// <summary>Blank until a project or the particle bitmap dialog gives it an image.</summary>
		[XmlIgnore]
		public Bitmap ParticleBitmap = new Bitmap(32, 32);
		/// <summary>Tiles across and down the particle bitmap, 1 to 16.</summary>
		public int TilingU = 1;
		public int TilingV = 1;
		/// <summary>The resize factor of tile (u, v) is at v * 16 + u.</summary>
		public float[] TileSizes = NewTileSizes();
		public int SmokeParticleID;
		public float SmokeParticleResizeFactor = 1f;

		/// <summary>The particle bitmap as PNG, as the .lib file keeps it.</summary>
		[XmlElement("ParticleBitmap")]
		public byte[] ParticleBitmapData
		{
			get
			{
				// A null bitmap is written as no data, and the setter turns missing data back into
				// null.
				if (ParticleBitmap == null)
				{
					return null;
				}
				using (MemoryStream stream = new MemoryStream())
				{
					// PNG keeps the pixels lossless, and the serializer stores the byte array as
					// base64 text in the XML.
					ParticleBitmap.Save(stream, ImageFormat.Png);
					return stream.ToArray();
				}
			}
			// Deserialization fills ParticleBitmap through this setter, even though the field
			// itself is marked XmlIgnore.
			set { ParticleBitmap = value == null ? null : new Bitmap(new MemoryStream(value)); }
		}

		public float get_TileSize(int u, int v)
		{
			// The sizes are stored row by row with a fixed row length of 16: tile (3, 2) is at 2 *
			// 16 + 3 = 35. Nothing checks the index against TilingU or TilingV.
			return TileSizes[v * MaxTiling + u];
		}

		public void set_TileSize(int u, int v, float size)
		{
			TileSizes[v * MaxTiling + u] = size;
		}

		#region Sprays
		public int SprayCount { get { return Sprays.Count; } }
		public Spray get_Spray(int index) { return Sprays[index]; }
		/// <summary>
		/// Find returns the first object with that name, or null when none has it; names are not
		/// kept unique.
		/// </summary>
		public Spray get_Spray(string name) { return Sprays.Find(o => o.Name == name); }
		public void AddSpray(Spray spray) { Sprays.Add(spray); }
		public void DeleteSpray(int index) { Sprays.RemoveAt(index); }
		/// <summary>
		/// Removing a name that is not in the list does nothing, because Remove of null finds no
		/// match.
		/// </summary>
		public void DeleteSpray(string name) { Sprays.Remove(get_Spray(name)); }

		public Spray CreateSpray(string name)
		{
			// The Create methods always append, even when an object of that name already exists.
			Spray spray = new Spray();
			spray.Name = name;
			Sprays.Add(spray);
			return spray;
		}
		#endregion

		#region Behaviors
		public int BehaviorCount { get { return Behaviors.Count; } }
		public Behavior get_Behavior(int index) { return Behaviors[index]; }
		public Behavior get_Behavior(string name) { return Behaviors.Find(o => o.Name == name); }
		public void AddBehavior(Behavior behavior) { Behaviors.Add(behavior); }
		public void DeleteBehavior(int index) { Behaviors.RemoveAt(index); }
		public void DeleteBehavior(string name) { Behaviors.Remove(get_Behavior(name)); }

		public Behavior CreateBehavior(string name)
		{
			Behavior behavior = new Behavior();
			behavior.Name = name;
			Behaviors.Add(behavior);
			return behavior;
		}
		#endregion

		#region Meshes
		public int PolygonContainerCount { get { return PolygonContainers.Count; } }
		public PolygonContainer get_PolygonContainer(int index) { return PolygonContainers[index]; }
		public PolygonContainer get_PolygonContainer(string name) { return PolygonContainers.Find(o => o.Name == name); }
		public void AddPolygonContainer(PolygonContainer mesh) { PolygonContainers.Add(mesh); }
		public void DeletePolygonContainer(int index) { PolygonContainers.RemoveAt(index); }
		public void DeletePolygonContainer(string name) { PolygonContainers.Remove(get_PolygonContainer(name)); }

		public PolygonContainer CreatePolygonContainer(string name)
		{
			PolygonContainer mesh = new PolygonContainer();
			mesh.Name = name;
			PolygonContainers.Add(mesh);
			return mesh;
		}
		#endregion

		#region Appearances
		public int AppearanceContainerCount { get { return AppearanceContainers.Count; } }
		public ParticleAppearanceContainer get_AppearanceContainer(int index) { return AppearanceContainers[index]; }
		public ParticleAppearanceContainer get_AppearanceContainer(string name) { return AppearanceContainers.Find(o => o.Name == name); }
		public void AddParticleAppearanceContainer(ParticleAppearanceContainer appearance) { AppearanceContainers.Add(appearance); }
		public void DeleteAppearanceContainer(int index) { AppearanceContainers.RemoveAt(index); }
		public void DeleteAppearanceContainer(string name) { AppearanceContainers.Remove(get_AppearanceContainer(name)); }

		public ParticleAppearanceContainer CreateAppearanceContainer(string name)
		{
			ParticleAppearanceContainer appearance = new ParticleAppearanceContainer();
			appearance.Name = name;
			AppearanceContainers.Add(appearance);
			return appearance;
		}
		#endregion

		#region Particles
		public int ParticleCount { get { return Particles.Count; } }
		public Particle get_Particle(int index) { return Particles[index]; }
		public Particle get_Particle(string name) { return Particles.Find(o => o.Name == name); }
		public void AddParticle(Particle particle) { Particles.Add(particle); }
		public void DeleteParticle(int index) { Particles.RemoveAt(index); }
		public void DeleteParticle(string name) { Particles.Remove(get_Particle(name)); }

		public Particle CreateParticle(string name)
		{
			Particle particle = new Particle();
			particle.Name = name;
			Particles.Add(particle);
			return particle;
		}
		#endregion

		#region Files
		public void Save(string path)
		{
			XmlFile.Save(path, this);
		}

		/// <summary>
		/// Replaces the whole content of this library with the one saved in the file.
		/// </summary>
		public void Load(string path)
		{
			// Copying every public field, the bitmap included, swaps all the content while this
			// instance, and any reference to it, stays in place.
			ParticleLibrary loaded = XmlFile.Load<ParticleLibrary>(path);
			foreach (FieldInfo field in typeof(ParticleLibrary).GetFields())
			{
				field.SetValue(this, field.GetValue(loaded));
			}
		}

		/// <summary>
		/// Writes the named object to a .pgi file: a library file that holds only that object.
		/// </summary>
		public void ExportItem(string path, string name, PARTICLE_LIBRARY_LIST list)
		{
			// A fresh library keeps its default blank bitmap, tiling and smoke settings, so the
			// exported file carries those rather than this library's.
			ParticleLibrary item = new ParticleLibrary();
			switch (list)
			{
				case PARTICLE_LIBRARY_LIST.PARTICLE_LIBRARY_LIST_SPRAY:
					// The object itself is added, not a copy, and is serialized as it is now.
					item.Sprays.Add(get_Spray(name));
					break;
				case PARTICLE_LIBRARY_LIST.PARTICLE_LIBRARY_LIST_BEHAVIOR:
					item.Behaviors.Add(get_Behavior(name));
					break;
				case PARTICLE_LIBRARY_LIST.PARTICLE_LIBRARY_LIST_MESH:
					item.PolygonContainers.Add(get_PolygonContainer(name));
					break;
				case PARTICLE_LIBRARY_LIST.PARTICLE_LIBRARY_LIST_APPEARANCE:
					item.AppearanceContainers.Add(get_AppearanceContainer(name));
					break;
				case PARTICLE_LIBRARY_LIST.PARTICLE_LIBRARY_LIST_PARTICLE:
					item.Particles.Add(get_Particle(name));
					break;
			}
			item.Save(path);
		}

		/// <summary>
		/// Adds the objects of a .pgi file to this library.
		/// </summary>
		public void ImportItem(string path)
		{
			// Only the five lists are merged; the file's bitmap, tiling and smoke settings are
			// ignored. Names are not checked, so an imported object may share a name with an
			// existing one.
			ParticleLibrary item = XmlFile.Load<ParticleLibrary>(path);
			Sprays.AddRange(item.Sprays);
			Behaviors.AddRange(item.Behaviors);
			PolygonContainers.AddRange(item.PolygonContainers);
			AppearanceContainers.AddRange(item.AppearanceContainers);
			Particles.AddRange(item.Particles);
		}

		/// <summary>
		/// Adds a mesh for each mesh object of a .3ds file, named after the object, with a
		/// number added when a mesh of that name already exists.
		/// </summary>
		public void ImportPolygonContainer(string path)
		{
			using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
			{
				// The whole file is read as one chunk range. The empty name and null mesh are
				// filled in as named-object and mesh chunks are met.
				Read3DSChunks(reader, reader.BaseStream.Length, "", null);
			}
		}

		private void Read3DSChunks(BinaryReader reader, long end, string objectName, PolygonContainer mesh)
		{
			// Each chunk starts with a 6-byte header: a 2-byte id and a 4-byte length that
			// includes the header. The loop stops when no full header fits before end.
			while (reader.BaseStream.Position + 6 <= end)
			{
				long start = reader.BaseStream.Position;
				ushort id = reader.ReadUInt16();
				long next = start + reader.ReadUInt32();
				int count;

				// Container chunks recurse with their own end. Any id not listed here is skipped
				// whole by the seek after the switch.
				switch (id)
				{
					case 0x4D4D: // main
					case 0x3D3D: // editor
						Read3DSChunks(reader, next, objectName, mesh);
						break;
					case 0x4000: // named object
						// The object name is a zero-terminated string right after the header, and
						// the sub-chunks follow it.
						Read3DSChunks(reader, next, ReadCString(reader), mesh);
						break;
					case 0x4100: // mesh
						string name = objectName;
						// A free name is found by appending 1, 2 and so on: with Box and Box1
						// taken, the mesh becomes Box2.
						for (int n = 1; get_PolygonContainer(name) != null; n++)
						{
							name = objectName + n;
						}
						Read3DSChunks(reader, next, objectName, CreatePolygonContainer(name));
						break;
					case 0x4110: // vertex list
						// Counts are 16-bit, so one chunk holds at most 65535 vertices or faces.
						// BinaryReader reads little-endian, the order .3ds uses for numbers.
						count = reader.ReadUInt16();
						for (int i = 0; i < count; i++)
						{
							ParticleVertex vertex = mesh.CreateVertex();
							vertex.X = reader.ReadSingle();
							vertex.Y = reader.ReadSingle();
							vertex.Z = reader.ReadSingle();
						}
						break;
					case 0x4120: // face list: three vertex ids and a flags word each
						count = reader.ReadUInt16();
						for (int i = 0; i < count; i++)
						{
							ParticlePolygon polygon = mesh.CreatePolygon();
							for (int k = 0; k < 3; k++)
							{
								// The ids index this mesh's own vertex list, which is how
								// ParticlePolygon refers to vertices.
								polygon.set_VertexID(k, reader.ReadUInt16());
							}
							// The flags word is read only to advance to the next face.
							reader.ReadUInt16();
						}
						break;
				}
				// Seeking to the chunk end skips any unread sub-chunks, such as those stored
				// inside a face list.
				reader.BaseStream.Position = next;
			}
		}

		private static string ReadCString(BinaryReader reader)
		{
			List<byte> bytes = new List<byte>();
			// Reads up to and including the zero byte, so the stream ends just past the string.
			for (byte b = reader.ReadByte(); b != 0; b = reader.ReadByte())
			{
				bytes.Add(b);
			}
			return Encoding.ASCII.GetString(bytes.ToArray());
		}
		#endregion

		private static float[] NewTileSizes()
		{
			// 256 sizes, all set to 1, so every tile starts with a resize factor of 1.
			float[] sizes = new float[MaxTiling * MaxTiling];
			for (int i = 0; i < sizes.Length; i++)
			{
				sizes[i] = 1f;
			}
			return sizes;
		}
	}
}
