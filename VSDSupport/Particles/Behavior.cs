using System;
using System.Collections;
using System.Text;
using System.Xml.Serialization;

namespace VSDSupport.Particles
{
	public class Behavior
	{
		public string Name;
		public bool Looping;
		/// <summary>1 linear, 2 smooth.</summary>
		public int PathType = 1;
		[XmlArrayItem(typeof(BehaviorCue))]
		public ArrayList Cues = new ArrayList();

		public Behavior Duplicate()
		{
			return XmlFile.Clone(this);
		}

		/// <summary>
		/// The non-empty importer strings of all modifiers, in cue order, then slot order, then
		/// string order. Duplicates are kept.
		/// </summary>
		public ArrayList GetImporterStrings()
		{
			ArrayList strings = new ArrayList();
			foreach (BehaviorCue cue in Cues)
			{
				foreach (BehaviorModifier modifier in cue.Modifiers)
				{
					foreach (string s in modifier.importerString)
					{
						if (!string.IsNullOrEmpty(s))
						{
							strings.Add(s);
						}
					}
				}
			}
			return strings;
		}
	}

	/// <summary>
	/// The slots: 0 color, 1 color index, 2 size, 3 gravity, 4 spray, 5 movement, 6 cue time,
	/// 7 vector base, 8 advanced movement, 9 smoke, 10 core light, 11 glow.
	/// </summary>
	public class BehaviorCue
	{
		public int Time;
		public BehaviorModifier[] Modifiers = NewModifiers();

		private static BehaviorModifier[] NewModifiers()
		{
			BehaviorModifier[] modifiers = new BehaviorModifier[12];
			for (int i = 0; i < modifiers.Length; i++)
			{
				modifiers[i] = new BehaviorModifier();
			}
			return modifiers;
		}
	}

	public static class Modifier
	{
		/// <summary>
		/// Values of BehaviorModifier.mode: 0 off, 1 direct value (Static), 2 increment, 3 range.
		/// </summary>
		public static class ModeEnum
		{
			public const int Static = 1;
		}
	}

	/// <summary>
	/// A modifier keeps its values in a byte block, 4 bytes a number, read and written at byte
	/// offsets; a string is kept null-terminated, and the block grows to fit it.
	/// </summary>
	public class BehaviorModifier
	{
		public int mode;
		public byte[] data = new byte[24];
		public string[] importerString = NewImporterStrings();

		public void ResetModifier()
		{
			mode = 0;
			data = new byte[24];
			importerString = NewImporterStrings();
		}

		public int ReadInteger(int offset)
		{
			return BitConverter.ToInt32(data, offset);
		}

		public void WriteInteger(int offset, int value)
		{
			BitConverter.GetBytes(value).CopyTo(data, offset);
		}

		public float ReadFloat(int offset)
		{
			return BitConverter.ToSingle(data, offset);
		}

		public void WriteFloat(int offset, float value)
		{
			BitConverter.GetBytes(value).CopyTo(data, offset);
		}

		public string ReadString(int offset)
		{
			int end = Array.IndexOf(data, (byte)0, offset);
			return Encoding.UTF8.GetString(data, offset, (end < 0 ? data.Length : end) - offset);
		}

		public void WriteString(int offset, string value)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(value + "\0");
			if (data.Length < offset + bytes.Length)
			{
				Array.Resize(ref data, offset + bytes.Length);
			}
			bytes.CopyTo(data, offset);
		}

		private static string[] NewImporterStrings()
		{
			return new string[] { "", "", "", "", "", "" };
		}
	}
}
