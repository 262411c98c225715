/*
 * Keeps a list of asset names from the ZeroHashAsset resource and reports whether a path is in it,
 * loading the list on first use.
 */
using UnityEngine;
using System;
using System.Xml.Linq;
using System.Collections.Generic;

public class ZeroHashAssetXML
{
	static List<string> _listZeroHashAsset = new List<string>();

	static public bool IsZeroHashFile(string path)
	{
		// An empty list triggers a reload, so a missing or empty resource is read again on every
		// call.
		if( _listZeroHashAsset.Count == 0 )
			Read();
	
		if (_listZeroHashAsset.Contains(path))
		{
			return true;
		}
		return false;
	}

	//READ ALL ABOUT ZEROHASH ASSET LOCATION FROM RESOURCES
	static public void Read()
	{
		_listZeroHashAsset.Clear();
		UnityEngine.Object selection = Resources.Load("ZeroHashAsset");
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
			if (!_listZeroHashAsset.Contains(item.Attribute("name").Value))
			{
				_listZeroHashAsset.Add(item.Attribute("name").Value);
			}
		}
	}
}
