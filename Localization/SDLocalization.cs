using System;
using System.Collections;
using System.Drawing;
using System.IO;

namespace Localization
{
	/// <summary>
	/// Message texts and icons of the program, read from the Messages and Icons folders beside it.
	/// </summary>
	public class SDLocalization
	{
		public class MsgTexts
		{
			public string messageFileName;
			private Hashtable texts = new Hashtable();

			/// <summary>
			/// Loads Messages/&lt;messageFileName&gt;.&lt;lang&gt;.txt, one key=text line per message.
			/// </summary>
			public void language(string lang)
			{
				texts.Clear();
				string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Messages", messageFileName + "." + lang + ".txt");
				foreach (string line in File.ReadAllLines(path))
				{
					int i = line.IndexOf('=');
					if (i > 0)
						texts[line.Substring(0, i)] = line.Substring(i + 1);
				}
			}

			/// <summary>
			/// Returns the text for key, or the key itself when the file has none.
			/// </summary>
			public string getMessage(string key)
			{
				string text = (string)texts[key];
				return text != null ? text : key;
			}
		}

		public class IconSet
		{
			public string CurrentIconSet;

			/// <summary>
			/// Loads Icons/&lt;CurrentIconSet&gt;/&lt;name&gt;.png.
			/// </summary>
			public Bitmap getBitmap(string name)
			{
				return new Bitmap(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Icons", CurrentIconSet, name + ".png"));
			}
		}
	}
}
