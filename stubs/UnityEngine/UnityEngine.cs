// A plain stand-in for the Unity engine, not the engine itself: only the members that the asset
// loader calls, working on plain files the way the editor does.
using System.IO;

namespace UnityEngine
{
	public class Object
	{
	}

	public class GameObject : Object
	{
	}

	/// <summary>
	/// A text file loaded from Resources; ToString gives its text.
	/// </summary>
	public class TextAsset : Object
	{
		string text;

		public TextAsset(string text)
		{
			this.text = text;
		}

		public override string ToString()
		{
			return text;
		}
	}

	public static class Application
	{
		// As in the editor, whose working folder is the project's root.
		public static string dataPath
		{
			get { return Directory.GetCurrentDirectory() + "/Assets"; }
		}

		// A folder of its own beside Assets, made when it is asked for.
		public static string persistentDataPath
		{
			get { return Directory.CreateDirectory(Directory.GetCurrentDirectory() + "/PersistentData").FullName; }
		}
	}

	public static class Resources
	{
		/// <summary>
		/// Loads "Resources/path.any-extension" under dataPath as a text asset, or null when there is none.
		/// </summary>
		public static Object Load(string path)
		{
			string full = Application.dataPath + "/Resources/" + path;
			string dir = Path.GetDirectoryName(full);
			string name = Path.GetFileName(full);
			if (!Directory.Exists(dir))
				return null;
			foreach (string file in Directory.GetFiles(dir, name + ".*"))
			{
				if (Path.GetFileNameWithoutExtension(file) == name)
					return new TextAsset(File.ReadAllText(file));
			}
			return null;
		}
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		/// <summary>
		/// A number from min up to but not including max; min when max equals min.
		/// </summary>
		public static int Range(int min, int max)
		{
			return random.Next(min, max);
		}
	}
}
