/*
 * Records which asset paths are used and decides whether a path counts as a cache file. Save
 * counts each recorded path, first loading earlier counts once from UsefullAsset.xml in the
 * persistent data folder, and rewrites that file after every 20 calls. Read separately loads a
 * name list from the UsefullAsset resource, and IsCacheFile consults that list. Both depend on
 * flags in assetloader.AssetLoaderMgr.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Collections.Generic;

public class UsefullFileXML
{
	static List<string> _listUsefullAsset = new List<string>();

	static Dictionary<string, int> _dictAssetLocation = new Dictionary<string, int>();
	/// <summary>
	/// Calls to Save since the last write.
	/// </summary>
	static int wXmlCount = 0;

	/// <summary>
	/// Makes Init run only once, even when the file does not exist.
	/// </summary>
	static bool bInited = false;

	static public bool IsCacheFile(string path)
	{
		// Returns true only when this flag is set and the path starts with one of the four
		// prefixes but is not in the Read list. For example, an unlisted resources/ui/a.ab gives
		// true, and a listed one gives false.
		if( assetloader.AssetLoaderMgr._isFirstUseStreamingAssets )
		{
			List<string> strTypeList = new List<string>();
			strTypeList.Add("resources/models3d/modelsassetbundles");
			strTypeList.Add("resources/ui/");
			strTypeList.Add("resources/effects/");
			strTypeList.Add("resources/sounds/");
			foreach( string sp in strTypeList )
			{
				if( path.IndexOf(sp) == 0)
				{
					if (_listUsefullAsset.Contains(path))
					{
						return false;
					}
					return true;
				}
			}
			return false;
		}
		return false;
	}

	//READ ALL ABOUT USEFULL ASSET LOCATION FROM RESOURCES
	static public void Read()
	{
		_listUsefullAsset.Clear();
		UnityEngine.Object selection = Resources.Load("UsefullAsset");
		if( selection == null )
		{	
			return;
		}
			
		XDocument xDoc = XDocument.Parse(selection.ToString());
		if(xDoc.Root == null)
		{
			return;
		}
			
		foreach (XElement item in xDoc.Root.Descendants("Asset")) 
		{
			if (!_listUsefullAsset.Contains(item.Attribute("name").Value))
			{
				_listUsefullAsset.Add(item.Attribute("name").Value);
			}
		}
	}

	static private void Init()
	{
		// A count that is missing or not a number becomes 1, and the first entry for a name wins.
		string path = Application.persistentDataPath.Replace("\\", "/") + "/UsefullAsset.xml";
		if(File.Exists(path))
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(path);
			XmlNodeList nodeList = doc.SelectSingleNode("AssetsLocation").ChildNodes;
			foreach (XmlElement item in nodeList)
			{
				string path_str = item.GetAttribute("name");
				string count = item.GetAttribute("count");
				int _count;
				if (!int.TryParse(count, out _count))
					_count = 1;
				if (!_dictAssetLocation.ContainsKey(path_str))
				{
					_dictAssetLocation.Add(path_str, _count);
				}
			}
		}
	}

	static public void Save(string strPath)
	{
		if( !assetloader.AssetLoaderMgr.bRecordUsefullAsset )
			return;

		//只初始化一次
		if( !bInited )
		{
			bInited = true;
			Init();
		}

		++wXmlCount;
		if (_dictAssetLocation.ContainsKey(strPath))
		{
			_dictAssetLocation[strPath] = _dictAssetLocation[strPath] + 1;
		}
		else
		{
			_dictAssetLocation[strPath] = 1;
		}
		// Up to 19 recorded uses live only in memory until the next write.
		if (wXmlCount>=20)
		{
            wXmlCount = 0;
		    SaveAssetPathToXML();
        }
	}
    
    static void SaveAssetPathToXML()
    {
		// The same file Init reads, so counts carry over between runs.
		string path = Application.persistentDataPath.Replace("\\", "/") + "/UsefullAsset.xml";
        XmlDocument xmldoc = new XmlDocument();
        XmlNode root = xmldoc.CreateElement("AssetsLocation");
        xmldoc.AppendChild(root);
        foreach (KeyValuePair<string, int> pair in _dictAssetLocation)
        {
            var element = xmldoc.CreateElement("Asset");
            element.SetAttribute("name", pair.Key);
            element.SetAttribute("count", pair.Value.ToString());
            root.AppendChild(element);
        }

		StreamWriter sw = new StreamWriter(path, false, new System.Text.UTF8Encoding(false));
        xmldoc.Save(sw);
        sw.WriteLine();
        sw.Close();
    }
}
