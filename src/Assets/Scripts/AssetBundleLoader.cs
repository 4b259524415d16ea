/*
 * Downloads five asset bundles one after another, caching each by version, then serves assets from
 * them and reports progress. Start runs loadAssetBundles, which waits for Globals.all_versions,
 * checks free cache space, then calls loadAssetBundle per bundle. Each call leaves its result in
 * the shared bundle field, which the caller copies at once. A failed download sets error and
 * errorMsg, yet the remaining bundles are still attempted, and done becomes true only without
 * error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



[Serializable]
public class AssetBundleLoader : MonoBehaviour
{


	public	 string bundleServerBase = "http://203.0.113.10/SWDCard/asset_bundles/";
	private	 bool testForDownload;
	private	 AssetBundle soundBundle;
	private	 AssetBundle cardBundle;
	private	 AssetBundle magicBundle;
	private	 AssetBundle sceneBundle;
	private	 AssetBundle monsterBundle;
	public	 bool done;
	public	 bool error;
	public	 string errorMsg;
	private	 float loaded_num;
	private	 WWW www;
	private	 string[] asset_files = new string[]{"asset_sound","asset_card","asset_magic","asset_scene","asset_monster"};
	private	 System.Object asset;
	private	 AssetBundle bundle;
	public	 void Start()
	{
		StartCoroutine(loadAssetBundles());
	}

	public	 float getLoadingPercentage()
	{
		// Each file adds one fifth. With two bundles loaded and the third at 0.5: 0.5/5 + 2/5 =
		// 0.5.
		return (www == null ? 0 : www.progress / asset_files.Length + loaded_num / asset_files.Length);
	}


	public	 void unloadAll()
	{
		// Needs all five bundles loaded; Unload(true) also destroys objects already loaded from
		// them.
		soundBundle.Unload(true);
		cardBundle.Unload(true);
		magicBundle.Unload(true);
		sceneBundle.Unload(true);
		monsterBundle.Unload(true);
	}


	public	 IEnumerator loadAssetBundles()
	{
		while(Globals.all_versions == null) yield return new WaitForSeconds(1.0f);
		// The threshold is 300000000 bytes; below it loading stops before any download.
		if(Caching.maximumAvailableDiskSpace < 300000000)
		{
			error = true;
			errorMsg = "儲存空間不足，須大於300MB";
			yield break;
		}
		yield return StartCoroutine(loadAssetBundle("asset_sound_" + getPlatformName() + "_v4.unity3d", string.Empty + Globals.all_versions["asset_sound"]));
		// Copied straight away because the next loadAssetBundle call resets bundle to null.
		soundBundle = bundle;
		loaded_num++;
		yield return StartCoroutine(loadAssetBundle("asset_card_" + getPlatformName() + "_v4.unity3d", string.Empty + Globals.all_versions["asset_card"]));
		cardBundle = bundle;
		loaded_num++;
		yield return StartCoroutine(loadAssetBundle("asset_magic_" + getPlatformName() + "_v4.unity3d", string.Empty + Globals.all_versions["asset_magic"]));
		magicBundle = bundle;
		loaded_num++;
		yield return StartCoroutine(loadAssetBundle("asset_scene_" + getPlatformName() + "_v4.unity3d", string.Empty + Globals.all_versions["asset_scene"]));
		sceneBundle = bundle;
		loaded_num++;
		yield return StartCoroutine(loadAssetBundle("asset_monster_" + getPlatformName() + "_v4.unity3d", string.Empty + Globals.all_versions["asset_monster"]));
		monsterBundle = bundle;
		loaded_num++;
		done = !error;
	}

	public	 UnityEngine.Object loadSound(string name)
	{
		return soundBundle.Load(name);
	}

	public	 UnityEngine.Object loadCard(string name)
	{
		return cardBundle.Load(name);
	}

	public	 UnityEngine.Object loadMagic(string name)
	{
		return magicBundle.Load(name);
	}

	public	 UnityEngine.Object loadScene(string name)
	{
		return sceneBundle.Load(name);
	}

	public	 UnityEngine.Object loadMonster(string name)
	{
		return monsterBundle.Load(name);
	}

	public	 IEnumerator loadAssetBundle(string fileName, string version)
	{
		bundle = null;
		// The previous request is disposed before www is replaced.
		if (www != null) www.Dispose();
		// The version string is parsed to an integer; the cache is keyed by URL and this version.
		www = WWW.LoadFromCacheOrDownload(bundleServerBase + fileName, UnityScript.Lang.UnityBuiltins.parseInt(version));
		yield return www;
		if(!string.IsNullOrEmpty(www.error))
		{
			Debug.LogError("load asset [" + fileName + "] Error: " + www.error);
			error = true;
			errorMsg = "檔案伺服器維護中…";
			yield break;
		}
		// Reached only on success; on error bundle stays null.
		bundle = www.assetBundle;
	}

	public	 string getPlatformName()
	{
		// Fixed value, inserted into every bundle file name.
		return "android";
	}

	public void Main() {}
}
