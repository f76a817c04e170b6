/*
 * Describes a spray as a name and a list of nodes, each node a flat set of public values and
 * Min/Max ranges; Duplicate on either class returns an independent copy, so editing the copy's
 * node list or nodes leaves the source untouched.
 */
using System.Collections.Generic;

namespace VSDSupport.Particles
{
	/// <summary>
	/// Min and Max are kept as given; nothing here checks that Min is not above Max.
	/// </summary>
	public struct IntRange
	{
		public int Min, Max;
	}

	public struct FloatRange
	{
		public float Min, Max;
	}

	public class Spray
	{
		public string Name;
		public SprayDataNodeList NodeList = new SprayDataNodeList();

		public Spray Duplicate()
		{
			return XmlFile.Clone(this);
		}
	}

	public class SprayDataNodeList
	{
		public List<SprayDataNode> Nodes = new List<SprayDataNode>();
	}

	/// <summary>
	/// One set of a spray. The int flags (CustomSize, CustomAmplitude, Glittering, HaveFather)
	/// are 1 for on.
	/// </summary>
	public class SprayDataNode
	{
		public string Name;
		public int BitmapID;
		public int ColorIndex;
		public IntRange AlphaRed, AlphaGreen, AlphaBlue;
		public FloatRange Size;
		public FloatRange DeltaAngle;
		public float DirectionX, DirectionY, DirectionZ;
		public float FinalDistance;
		public int MovementType;
		public int StartDistanceType;
		public FloatRange StartDistanceX, StartDistanceY, StartDistanceZ;
		public FloatRange Amplitude;
		public IntRange Quantity;
		public IntRange Duration;
		public int CustomSize;
		public int CustomAmplitude;
		public int CustomAmplitudePercentual;
		public int Glittering;
		public int HaveFather;

		public SprayDataNode Duplicate()
		{
			return XmlFile.Clone(this);
		}
	}
}
