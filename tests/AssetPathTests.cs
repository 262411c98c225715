/*
 * Tests the asset-path helpers against files written into a fresh temporary folder per test, so
 * the stubbed dataPath and persistentDataPath resolve inside it. The constructor makes that folder
 * current and creates Assets/Resources; Dispose restores the earlier folder and deletes the
 * temporary one. Each test writes its resource or asset files first, calls Read where a lookup
 * depends on them, and then checks the lookups or the moved files.
 */
using System;
using System.IO;
using System.Linq;
using assetloader;
using Xunit;

// The classes keep static state and the tests change the current directory, so none run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test runs in a temporary folder of its own, made the current directory as the editor's project root.
/// </summary>
public class AssetPathTests : IDisposable
{
	/// <summary>
	/// Field initializers run before the constructor body, so this captures the folder from before
	/// the change and Dispose can go back to it.
	/// </summary>
	string _oldDir = Directory.GetCurrentDirectory();
	string _dir = Directory.CreateTempSubdirectory().FullName;

	public AssetPathTests()
	{
		Directory.SetCurrentDirectory(_dir);
		Directory.CreateDirectory("Assets/Resources");
	}

	public void Dispose()
	{
		Directory.SetCurrentDirectory(_oldDir);
		Directory.Delete(_dir, true);
	}

	static void WriteFile(string path, string text)
	{
		// Callers pass a path with a folder part; for a bare file name GetDirectoryName gives an
		// empty string, which CreateDirectory rejects.
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, text);
	}

	[Fact]
	public void ZeroHashFileIsOneListedInTheResource()
	{
		WriteFile("Assets/Resources/ZeroHashAsset.xml", "<AssetsLocation><Asset name=\"ui/zero.ab\"/></AssetsLocation>");

		Assert.True(ZeroHashAssetXML.IsZeroHashFile("ui/zero.ab"));
		Assert.False(ZeroHashAssetXML.IsZeroHashFile("ui/other.ab"));
	}

	[Fact]
	public void CacheFileIsUnderAPrefixAndNotUsefullOnFirstUse()
	{
		WriteFile("Assets/Resources/UsefullAsset.xml", "<AssetsLocation><Asset name=\"resources/ui/used.ab\"/></AssetsLocation>");
		UsefullFileXML.Read();

		// With the first-use flag set, a path under resources/ that the resource does not list
		// counts as a cache file. A listed path or one outside that prefix does not count, and
		// with the flag cleared nothing counts.
		AssetLoaderMgr._isFirstUseStreamingAssets = true;
		Assert.True(UsefullFileXML.IsCacheFile("resources/ui/other.ab"));
		Assert.False(UsefullFileXML.IsCacheFile("resources/ui/used.ab"));
		Assert.False(UsefullFileXML.IsCacheFile("scenes/other.ab"));

		AssetLoaderMgr._isFirstUseStreamingAssets = false;
		Assert.False(UsefullFileXML.IsCacheFile("resources/ui/other.ab"));
	}

	[Fact]
	public void SaveWritesCountsEveryTwentyCallsAddedToTheEarlierFile()
	{
		string file = UnityEngine.Application.persistentDataPath + "/UsefullAsset.xml";
		string earlier = "<AssetsLocation><Asset name=\"a.ab\" count=\"5\"/><Asset name=\"b.ab\"/></AssetsLocation>";
		WriteFile(file, earlier);

		// Worked numbers: 20 saves with recording off and then 19 with it on leave the file as it
		// was. The 20th recorded save writes a.ab as 5 earlier plus 19 = 24, and b.ab as 1 (no
		// count) plus 1 = 2.
		AssetLoaderMgr.bRecordUsefullAsset = false;
		for (int i = 0; i < 20; ++i)
			UsefullFileXML.Save("a.ab");
		Assert.Equal(earlier, File.ReadAllText(file));

		AssetLoaderMgr.bRecordUsefullAsset = true;
		for (int i = 0; i < 19; ++i)
			UsefullFileXML.Save("a.ab");
		Assert.Equal(earlier, File.ReadAllText(file));

		UsefullFileXML.Save("b.ab");
		string written = File.ReadAllText(file);
		Assert.Contains("<Asset name=\"a.ab\" count=\"24\" />", written);
		Assert.Contains("<Asset name=\"b.ab\" count=\"2\" />", written);
	}

	[Fact]
	public void GreenPathIsLookedUpFromTheResource()
	{
		WriteFile("Assets/Resources/GreenPath.xml", "<AssetsLocation><Asset name=\"ui/main.ab\" value=\"red/blue.ab\"/></AssetsLocation>");
		GreenPathXML.Read();

		Assert.True(GreenPathXML.IsGreenPath("ui/main.ab"));
		Assert.Equal("red/blue.ab", GreenPathXML.GetGreenPath("ui/main.ab"));
		Assert.False(GreenPathXML.IsGreenPath("ui/other.ab"));
		// A path missing from the resource gives an empty string, not null.
		Assert.Equal("", GreenPathXML.GetGreenPath("ui/other.ab"));
	}

	[Fact]
	public void MultiAllAssetMovesEveryFileToItsGreenPath()
	{
		string ios = "Assets/StreamingAssets/ios/";
		string[] moved = { "a.ogg", "music/b.ogg", "ui/main.ab", "ui/font.ttf", "kept.ab" };
		foreach (string name in moved.Concat(new[] { "ui/main.ab.meta", "ios.manifest" }))
			WriteFile(ios + name, name);
		WriteFile("Assets/Resources/GreenPath.xml", "<AssetsLocation><Asset name=\"kept.ab\" value=\"old/kept.ab\"/></AssetsLocation>");

		// 500 distinct words, enough for the generated names here.
		GreenPathXML.initRandomWord(Enumerable.Range(0, 500).Select(i => "word" + i).ToArray());
		GreenPathXML.MultiAllAsset();

		GreenPathXML.Read();
		foreach (string name in moved)
		{
			Assert.False(File.Exists(ios + name));
			Assert.Equal(name, File.ReadAllText("Assets/StreamingAssets/" + GreenPathXML.GetGreenPath(name)));
		}
		Assert.Equal("old/kept.ab", GreenPathXML.GetGreenPath("kept.ab"));
		// Files sharing an extension, here .ogg, end up in one folder even when they started in
		// different ones.
		Assert.Equal(Path.GetDirectoryName(GreenPathXML.GetGreenPath("a.ogg")), Path.GetDirectoryName(GreenPathXML.GetGreenPath("music/b.ogg")));
		// .meta files and the platform manifest are expected to stay where they are.
		Assert.True(File.Exists(ios + "ui/main.ab.meta"));
		Assert.True(File.Exists(ios + "ios.manifest"));

		// Another session, whose words repeat: no new file takes a path already given.
		string[] added = Enumerable.Range(0, 6).Select(i => "new" + i + ".ab").ToArray();
		foreach (string name in added)
			WriteFile(ios + name, name);
		// Every word is the same, so any new path the helper builds from these words must not land
		// on one already recorded.
		GreenPathXML.initRandomWord(Enumerable.Repeat("same", 500).ToArray());
		GreenPathXML.MultiAllAsset();

		GreenPathXML.Read();
		foreach (string name in moved.Concat(added))
			Assert.Equal(name, File.ReadAllText("Assets/StreamingAssets/" + GreenPathXML.GetGreenPath(name)));
	}

	[Fact]
	public void MoveLuaFileReplacesTheTargetAndSkipsAMissingSource()
	{
		WriteFile("from/new.txt", "new");
		WriteFile("to/target.txt", "old");

		// A missing source leaves the target untouched rather than deleting it.
		GreenPathXML.MoveLuaFile("missing.txt", "to/target.txt");
		Assert.Equal("old", File.ReadAllText("to/target.txt"));

		GreenPathXML.MoveLuaFile("from/new.txt", "to/target.txt");
		Assert.Equal("new", File.ReadAllText("to/target.txt"));
		Assert.False(File.Exists("from/new.txt"));
	}
}
