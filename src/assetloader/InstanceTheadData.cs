/*
 * Holds a prefab, a second GameObject, a finish handler and a completion flag.
 */
using UnityEngine;

namespace assetloader
{
	internal class InstanceTheadData
	{
		public GameObject 														prefab;
		public GameObject 														newObj;
		public AssetLoaderMgr.InitiateHandler 									handlerFinish;
		public bool 															complete;
	}
}
