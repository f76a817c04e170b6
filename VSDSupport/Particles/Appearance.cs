/*
 * Holds appearances grouped in named containers, and particles that name the spray, appearance
 * container and mesh they use. Each Duplicate returns a deep copy made by XmlFile.Clone, which
 * writes the object to XML and reads it back, so only what XmlSerializer writes is copied.
 */
using System.Collections.Generic;

namespace VSDSupport.Particles
{
	public class ParticleAppearance
	{
		public string Name;
		/// <summary>Index of the tile of the library bitmap.</summary>
		public int BitmapID;
		public float SizePercentual;

		public ParticleAppearance Duplicate()
		{
			return XmlFile.Clone(this);
		}
	}

	public class ParticleAppearanceContainer
	{
		public string Name;
		public List<ParticleAppearance> Appearances = new List<ParticleAppearance>();

		public int GetAppearanceCount()
		{
			return Appearances.Count;
		}

		/// <summary>
		/// The index must lie in 0 to Count-1, or the list throws; DeleteAppearance has the same
		/// rule.
		/// </summary>
		public ParticleAppearance GetAppearance(int index)
		{
			return Appearances[index];
		}

		public void AddAppearance(string name, int bitmapID, float sizePercentual)
		{
			ParticleAppearance appearance = new ParticleAppearance();
			appearance.Name = name;
			appearance.BitmapID = bitmapID;
			appearance.SizePercentual = sizePercentual;
			Appearances.Add(appearance);
		}

		/// <summary>
		/// Stores the caller's object itself, so later changes to it show in the container; pass a
		/// Duplicate for an independent entry.
		/// </summary>
		public void AddAppearance(ParticleAppearance appearance)
		{
			Appearances.Add(appearance);
		}

		public void DeleteAppearance(int index)
		{
			Appearances.RemoveAt(index);
		}

		public ParticleAppearanceContainer Duplicate()
		{
			return XmlFile.Clone(this);
		}
	}

	/// <summary>
	/// A particle puts together a spray, an appearance container and a mesh of the library, by
	/// name ("" for none).
	/// </summary>
	public class Particle
	{
		public string Name;
		public string SprayName = "";
		public string AppearanceContainerName = "";
		public string PolygonContainerName = "";
		public float PolygonContainerResizeFactor = 1f;

		public Particle Duplicate()
		{
			return XmlFile.Clone(this);
		}
	}
}
