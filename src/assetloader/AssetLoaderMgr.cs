using UnityEngine;

namespace assetloader
{
	/// <summary>
	/// The loader's flags and callback type that the asset-path helpers use.
	/// </summary>
	public class AssetLoaderMgr
	{
		public delegate void InitiateHandler(GameObject obj);

		public static bool 														_isFirstUseStreamingAssets;
		public static bool 														bRecordUsefullAsset;
	}
}
