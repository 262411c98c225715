using System;
using System.IO;
using assetloader;

/// <summary>
/// Does the host's part: the editor's build step in a Unity project's folder, then the game's start
/// and a lookup of each asset path given.
/// </summary>
public class Program
{
	public static int Main(string[] args)
	{
		if (args.Length < 2)
		{
			Console.Error.WriteLine("usage: <unity-project-folder> <words-file> <asset-path>...");
			return 1;
		}
		string[] words = File.ReadAllLines(args[1]);
		Directory.SetCurrentDirectory(args[0]);

		GreenPathXML.initRandomWord(words);
		GreenPathXML.MultiAllAsset();

		GreenPathXML.Read();
		UsefullFileXML.Read();
		AssetLoaderMgr._isFirstUseStreamingAssets = true;
		AssetLoaderMgr.bRecordUsefullAsset = true;

		for (int i = 2; i < args.Length; ++i)
		{
			string path = args[i];
			string greenPath = GreenPathXML.IsGreenPath(path) ? GreenPathXML.GetGreenPath(path) : "(none)";
			Console.WriteLine(path + "\tgreen path: " + greenPath + "\tzero hash: " + ZeroHashAssetXML.IsZeroHashFile(path) + "\tcache file: " + UsefullFileXML.IsCacheFile(path));
			UsefullFileXML.Save(path);
		}
		return 0;
	}
}
