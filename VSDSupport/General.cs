using System.IO;
using System.Windows.Forms;

namespace VSDSupport
{
	/// <summary>
	/// The lists of a particle library, as ExportItem names them.
	/// </summary>
	public enum PARTICLE_LIBRARY_LIST
	{
		PARTICLE_LIBRARY_LIST_SPRAY,
		PARTICLE_LIBRARY_LIST_BEHAVIOR,
		PARTICLE_LIBRARY_LIST_MESH,
		PARTICLE_LIBRARY_LIST_APPEARANCE,
		PARTICLE_LIBRARY_LIST_PARTICLE
	}

	public static class General
	{
		public static bool FileExist(string path)
		{
			return File.Exists(path);
		}

		/// <summary>
		/// Text that is not a number, null included, gives 0.
		/// </summary>
		public static int ToInt32(string text)
		{
			int value;
			int.TryParse(text, out value);
			return value;
		}

		/// <summary>
		/// Reads the text as the current culture writes numbers; text that is not a number gives 0.
		/// </summary>
		public static float ToFloat(string text)
		{
			float value;
			float.TryParse(text, out value);
			return value;
		}
	}

	public static class Messages
	{
		public static DialogResult AskMessageBox(string text, string title)
		{
			return MessageBox.Show(text, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
		}
	}
}
