/*
 * Builds a mapping from each file path under Assets/StreamingAssets/ios/ to a randomly generated
 * path under Assets/StreamingAssets/, and answers lookups against it. MultiAllAsset drives the
 * pass: Read loads any mapping already stored in the GreenPath resource, RandomCreateDir fills a
 * pool of nested directory names, unmapped files get a path from RandomFilePath, and the mapping
 * is written to Resources/GreenPath.xml before the files are moved. initRandomWord must be called
 * first, because directory and file names come from proWordList through the shared usedIndex
 * counter, while usedID supplies numeric names.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Collections.Generic;

public class GreenPathXML
{
	/// <summary>
	/// Maps a source path relative to the ios folder (lower case when added by MultiAllAsset) to
	/// its generated path; filled by Read, extended by MultiAllAsset.
	/// </summary>
	static private Dictionary<string, string> _dictGreenPath = new Dictionary<string, string>();
	/// <summary>
	/// Relative directory paths made by RandomCreateDir, from which RandomFilePath and
	/// MultiAllAsset pick targets.
	/// </summary>
	static private List<string> _allDicName = new List<string>();
    /// <summary>
    /// Next unused position in proWordList, shared by RandomCreateDir and getRandomWord so that no
    /// word is handed out twice in a session.
    /// </summary>
    static private int usedIndex = 0;
    /// <summary>
    /// getNewID increments before returning, so the first numeric name is 10001.
    /// </summary>
    static private int usedID = 10000;

	//读取所有需要进入线上的资源
	public static void Read()
	{
		// Clearing first makes a reload replace the mapping rather than merge into it.
		_dictGreenPath.Clear();
		UnityEngine.Object selection = Resources.Load("GreenPath");
		if(selection != null)
		{	
			XDocument xDoc = XDocument.Parse(selection.ToString());
			if(xDoc.Root == null){
				return;
			}
			
			// Only the first entry for a name is kept. An Asset element without a name or value
			// attribute makes Attribute return null, and reading Value then throws.
			foreach (XElement item in xDoc.Root.Descendants("Asset")) {
				string name = item.Attribute("name").Value;
				string value = item.Attribute("value").Value;
				if(!_dictGreenPath.ContainsKey(name)) {
					_dictGreenPath.Add(name, value);
				}
			}
		}
	}
	
	static public bool IsGreenPath(string path)
	{
		if(_dictGreenPath.ContainsKey(path))
			return true;
		return false;
	}
	
	static public string GetGreenPath(string path)
	{
		if(_dictGreenPath.ContainsKey(path))
			return _dictGreenPath[path];
		// An unmapped path gives an empty string, not null.
		return "";
	}

    //创建随机路径作为目录
    static private void RandomCreateDir()
    { 
		// Builds up to four levels of directories, each deeper path prefixed by its parents, so a
		// parent is always listed before its children.
		_allDicName.Clear();

        // Integer Random.Range excludes its maximum, so this gives 20 to 49.
        int totalDirCount = UnityEngine.Random.Range(20, 50);			//这次打包一共需要多少个文件夹
        int colCount = UnityEngine.Random.Range(4, 10);			//第一层一共有几个文件夹名字
        for (int colIdx = 0; colIdx < colCount; ++colIdx)
        {
            // Unlike getRandomWord, this indexes proWordList with no fallback, and up to 50 words
            // can be read here.
            string colDir = proWordList[usedIndex++];
			_allDicName.Add(colDir);

			// 0 to 9, so a top-level directory may have no children. It is added to the pool
			// either way.
			int rowCount = UnityEngine.Random.Range(0, 10);		//第二层一共有几个文件夹名字
            // Stops once usedIndex passes totalDirCount. Starting from 0 with a limit of 30, at
            // most 31 words are taken.
            if (usedIndex > totalDirCount)
                return;
            for (int rowIdx = 0; rowIdx < rowCount; ++rowIdx)
            {
                string rowDir = proWordList[usedIndex++];
				_allDicName.Add(colDir + "/" + rowDir);
                if (usedIndex > totalDirCount)
                    return;

                //40%概率生成子文件夹
                if (UnityEngine.Random.Range(0, 10) <= 3)
                {
                    // 0 to 2, so this branch may add nothing.
                    int deepCount = UnityEngine.Random.Range(0, 3);		//第三层一共有几个文件夹名字
                    for (int deepIdx = 0; deepIdx < deepCount; ++deepIdx)
                    {
                        string deepDir = proWordList[usedIndex++];
						_allDicName.Add(colDir + "/" + rowDir + "/" + deepDir);
                        if (usedIndex > totalDirCount)
                            return;

                        //20%概率生成子文件夹
                        if (UnityEngine.Random.Range(0, 10) <= 1)
                        {
                            string extDir = proWordList[usedIndex++];
							_allDicName.Add(colDir + "/" + rowDir + "/" + deepDir + "/" + extDir);
                            if (usedIndex > totalDirCount)
                                return;
                        }
                    }
                }
            }
        }
    }

    static private string getNewID()
    {
        usedID++;
        return usedID.ToString();
    }
    static private string getRandomWord()
    {
        // Once the word list is used up, numeric ids take over, so names never run out.
        if (usedIndex >= proWordList.Length)
        {
            return getNewID();
        }
        return proWordList[usedIndex++];
    }

    //因为策划对名字配置有要求，所以使用辞海来作文为名字
	static private string[] proWordList = null;
    /// <summary>
    /// Keeps a reference to the caller's array. It must be set before MultiAllAsset runs.
    /// </summary>
    public static void initRandomWord(string[] listWord)
    {
        proWordList = listWord;
    }
	
	//随机创建不同的路径
	static private string RandomFilePath(string fromPath, string toPath)
    {
        // An empty target takes a random directory from the pool, so RandomCreateDir must already
        // have filled it.
        if (toPath == null || toPath.Length == 0)
        {
            int totalDir = _allDicName.Count;
            int randomIdx = UnityEngine.Random.Range(0, totalDir);
            toPath = _allDicName[randomIdx];
        }

        string strExt = Path.GetExtension(fromPath);
        // Keeps the bare directory, so a retry draws a new file name in the same directory.
        string dirPath = toPath;
        // Counts slashes. A directory such as a/b/c/d (the deepest level RandomCreateDir makes)
        // gets a numeric file name, and shallower ones get a word. The original extension is kept
        // in both cases.
        if (System.Text.RegularExpressions.Regex.Matches(toPath, "/").Count >= 3)   //层次太多的不加文件名
        {
            toPath = toPath + "/" + getNewID() + strExt;
        }
        else
        {
            toPath = toPath + "/" + getRandomWord() + strExt;
        }
        // Words and ids start again in each session, so a path already given, such as one kept
        // from Read, is drawn again: its move would replace another asset's file.
        if (_dictGreenPath.ContainsValue(toPath))
            return RandomFilePath(fromPath, dirPath);
        return toPath;
    }

    //把所有的包，随机变到某一个目录里去
    static public void MultiAllAsset()
    {
        // Read runs first, so mappings from earlier runs are kept and only new files get new
        // paths.
        Read();
        RandomCreateDir();  //创建number(20,50)个随机不同档次的文件夹
		
		Dictionary<string, string> typePathDic = new Dictionary<string, string>();
		Dictionary<string, string> fromPathDic = new Dictionary<string, string>();
		
		int totalDir = _allDicName.Count;
		int randomIdx = UnityEngine.Random.Range(0, totalDir);
        // Fonts and their settings share one directory. Shaders, ogg sounds and sprite atlases
        // each get one random directory, so every file of a listed type goes to the same place.
        // Any other extension gets a fresh random directory for each file.
        typePathDic.Add(".fontsettings", _allDicName[randomIdx]);
        typePathDic.Add(".ttf", _allDicName[randomIdx]);
		
		randomIdx = UnityEngine.Random.Range(0, totalDir);
        typePathDic.Add(".shader", _allDicName[randomIdx]);
		
		randomIdx = UnityEngine.Random.Range(0, totalDir);
        typePathDic.Add(".ogg", _allDicName[randomIdx]);
		
		randomIdx = UnityEngine.Random.Range(0, totalDir);
		typePathDic.Add(".spriteatlas", _allDicName[randomIdx]);

		//for not GreenPath files
		string fromIosRootPath = "Assets/StreamingAssets/ios/";
		string[] _allPath = System.IO.Directory.GetFiles(fromIosRootPath, "*.*", System.IO.SearchOption.AllDirectories);
		foreach (string path in _allPath)
        {
            // Substring tests skip Unity .meta files, .manifest files, .svn folders and .DS_Store
            // wherever the text appears in the path.
            if (!path.Contains(".meta") && !path.Contains(".manifest") && !path.Contains(".svn") && !path.Contains(".DS_Store"))
            {
                string rightPath = path.Replace("\\", "/");
                // For example, Assets/StreamingAssets/ios/UI/Main.ab gives the key ui/main.ab.
                // fromPathDic keeps the real path for the move.
                string fromPath = rightPath.Substring(fromIosRootPath.Length);
				fromPath = fromPath.ToLower();
				fromPathDic[fromPath] = rightPath;
				
				string tempExt = System.IO.Path.GetExtension(rightPath);
                //服务白名单，不需要绿色通道的也需要生成目录，用于现实绿色通道文件
                if (!_dictGreenPath.ContainsKey(fromPath))
                {
                    if (typePathDic.ContainsKey(tempExt))
                    {
                        _dictGreenPath[fromPath] = RandomFilePath(fromPath, typePathDic[tempExt]);
                    }
                    else
                    {                    
                        _dictGreenPath[fromPath] = RandomFilePath(fromPath, "");
                    }
                }
            }
        }

        // The mapping is saved before any file moves.
        SaveAssetPathToXML();

		//mv to dest
        string destPath = "Assets/StreamingAssets/";
        // Every mapping is moved, including entries from Read whose file was not found in this
        // scan. For those, the source is rebuilt from the key, and MoveLuaFile does nothing if the
        // file is absent.
        foreach (KeyValuePair<string, string> pair in _dictGreenPath)
        {
            // The file is moved from its own name, which may not be in lower case.
            MoveLuaFile(fromPathDic.ContainsKey(pair.Key) ? fromPathDic[pair.Key] : fromIosRootPath + pair.Key, destPath + pair.Value);
        }
    }
	
	/// <summary>
	/// Moves only when the source exists. It replaces an existing target and creates the target's
	/// directory first.
	/// </summary>
	static public void MoveLuaFile(string fromPath, string toPath)
    {
        if (File.Exists(fromPath) && File.Exists(toPath))     //文件已存在时，先删除原文件再移动
        {
            File.Delete(toPath);
        }

        if (File.Exists(fromPath))
        {
            string parentDir = Path.GetDirectoryName(toPath);
			if( !Directory.Exists(parentDir) )
				Directory.CreateDirectory(parentDir);
            File.Move(fromPath, toPath);
        }
    }
	
    //把Random出来的文件名字存到XML里去
    static public void SaveAssetPathToXML()
    {
		// Writes to the project's Resources folder, where Read loads GreenPath from. The file is
		// overwritten as UTF-8 without a byte-order mark and ends with a newline.
		string path = Application.dataPath.Replace("\\", "/") + "/Resources/GreenPath.xml";
        XmlDocument xmldoc = new XmlDocument();
        XmlNode root = xmldoc.CreateElement("AssetsLocation");
        xmldoc.AppendChild(root);
        foreach (KeyValuePair<string, string> pair in _dictGreenPath)
        {
            var element = xmldoc.CreateElement("Asset");
            element.SetAttribute("name", pair.Key);
            element.SetAttribute("value", pair.Value);
            root.AppendChild(element);
        }

		StreamWriter sw = new StreamWriter(path, false, new System.Text.UTF8Encoding(false));
        xmldoc.Save(sw);
        sw.WriteLine();
        sw.Close();
    }

}
