using System.Collections.Generic;

namespace VSDSupport.Particles
{
	public class ParticleVertex
	{
		public float X, Y, Z;
	}

	/// <summary>
	/// A triangle, by the indexes of its three vertices in the container.
	/// </summary>
	public class ParticlePolygon
	{
		public int[] VertexIDs = new int[3];

		public int get_VertexID(int index)
		{
			return VertexIDs[index];
		}

		public void set_VertexID(int index, int id)
		{
			VertexIDs[index] = id;
		}
	}

	/// <summary>
	/// A mesh.
	/// </summary>
	public class PolygonContainer
	{
		public string Name;
		public List<ParticleVertex> Vertices = new List<ParticleVertex>();
		public List<ParticlePolygon> Polygons = new List<ParticlePolygon>();

		public int GetVertexCount()
		{
			return Vertices.Count;
		}

		public ParticleVertex GetVertex(int index)
		{
			return Vertices[index];
		}

		public ParticleVertex CreateVertex()
		{
			ParticleVertex vertex = new ParticleVertex();
			Vertices.Add(vertex);
			return vertex;
		}

		/// <summary>
		/// Drops the polygons that use the vertex and moves the ids above it down by one.
		/// </summary>
		public void DeleteVertex(int index)
		{
			Vertices.RemoveAt(index);
			Polygons.RemoveAll(p => System.Array.IndexOf(p.VertexIDs, index) >= 0);
			foreach (ParticlePolygon polygon in Polygons)
			{
				for (int i = 0; i < polygon.VertexIDs.Length; i++)
				{
					if (polygon.VertexIDs[i] > index)
					{
						polygon.VertexIDs[i]--;
					}
				}
			}
		}

		public int GetPolygonCount()
		{
			return Polygons.Count;
		}

		public ParticlePolygon GetPolygon(int index)
		{
			return Polygons[index];
		}

		public ParticlePolygon CreatePolygon()
		{
			ParticlePolygon polygon = new ParticlePolygon();
			Polygons.Add(polygon);
			return polygon;
		}

		public void DeletePolygon(int index)
		{
			Polygons.RemoveAt(index);
		}

		public PolygonContainer Duplicate()
		{
			return XmlFile.Clone(this);
		}
	}
}
