using System.IO;
using System.Xml.Serialization;

namespace VSDSupport.Particles
{
	/// <summary>
	/// The library files are plain XML of the public fields; Duplicate uses the same
	/// round trip for its deep copies.
	/// </summary>
	internal static class XmlFile
	{
		public static void Save(string path, object obj)
		{
			using (StreamWriter writer = new StreamWriter(path))
			{
				new XmlSerializer(obj.GetType()).Serialize(writer, obj);
			}
		}

		public static T Load<T>(string path)
		{
			using (StreamReader reader = new StreamReader(path))
			{
				return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
			}
		}

		public static T Clone<T>(T obj)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(T));
			using (MemoryStream stream = new MemoryStream())
			{
				serializer.Serialize(stream, obj);
				stream.Position = 0;
				return (T)serializer.Deserialize(stream);
			}
		}
	}
}
