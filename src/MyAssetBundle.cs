/*
 * Keeps a process-wide registry of loaded Unity AssetBundles keyed by name, with a version table
 * beside it, and fills it by several routes: versioned cached web download, an SCDownloader
 * download followed by a local WWW read, or local .bytes files read through WWW or System.IO,
 * optionally 3DES-decrypted. Loading methods start coroutines on a lazily created,
 * scene-persistent MyAssetBundle object and report back through string callbacks carrying a bundle
 * name, "fail", or "finished" after a list load. Asset lookups such as Load, MainAsset, LoadAll
 * and LoadAsync only read the registry, so a bundle must be loaded first, and it leaves the
 * registry through UnLoadAsset.
 */
using UnityEngine;
using System.Collections;

public class MyAssetBundle : MonoBehaviour 
{
	/// <summary>
	/// Handle of the bundle LoadABFromArray is fetching; replaced for each bundle in turn and left
	/// holding the last one.
	/// </summary>
	public static WWW wwwCurrent = null;
	/// <summary>
	/// Created once in Awake and shared by every LoadAB call that downloads from the server.
	/// </summary>
	public static SCDownloader downloader = null;
	
	private static MyAssetBundle _instance = null;
	
	/// <summary>
	/// Name to AssetBundle; every lookup and the duplicate checks in the loaders read it.
	/// </summary>
	private static Hashtable tableAB = new Hashtable();
	/// <summary>
	/// Name to int version, written only by LoadABFromArray and LoadAB; bundles loaded from .bytes
	/// files get no entry here.
	/// </summary>
	private static Hashtable tableABVersion = new Hashtable();
	
	/// <summary>
	/// Name of the bundle LoadAB last loaded successfully, read by the one-argument Load&lt;T&gt;.
	/// </summary>
	private static string lastSetName = string.Empty;
	
	public delegate void onAssetBundleLoadStart(string name);
	public delegate void onAssetBundleLoadFinished(string name);
	public delegate void onAssetLoadAsyncFinished<T>(T t);
	public delegate void onAssetLoadAsyncFinishedST<T>(string s, T t);
	/// <summary>
	/// Set in OnDestroy so Instance stops creating a new loader object while Unity tears things
	/// down.
	/// </summary>
	private static bool applicationIsQuitting = false;
	/// <summary>
	/// Access singleton.
	/// </summary>
	public static MyAssetBundle Instance
	{
		get
		{
			// After the loader is destroyed Instance returns null, so calls that start coroutines
			// through it cannot run then.
			if (applicationIsQuitting) {
				return null;
			}
			
			if (_instance == null) 
			{
				GameObject go = new GameObject("AssetBundleLoader#"); 
				
				_instance = go.AddComponent<MyAssetBundle>();
				
				// Kept across scene loads so coroutines started on this object keep running.
				DontDestroyOnLoad(go);
			}			
			return _instance;
		}
	}

	void Awake()
	{
		if (downloader == null) {
			downloader = new SCDownloader();
		}
	}
	
	public void OnDestroy()
	{
		applicationIsQuitting = true;
	}
	
	/// <summary>
	/// Each entry is "name,version"; an entry without a comma is ignored, and the check fails as
	/// soon as a name has no version entry or its stored version's text differs. Example: "ui,3"
	/// with stored 3 passes, with stored 2 fails; an empty array returns true.
	/// </summary>
	public static bool CheckABVersion(string[] name_versions)
	{
		for (int i=0; i<name_versions.Length; ++i)
		{
			// Splits on the comma character; fields after the second are ignored.
			string[] n_v = name_versions[i].Split(","[0]);
			if (n_v.Length > 1) {
				if (tableABVersion[n_v[0]] == null || tableABVersion[n_v[0]].ToString().Equals(n_v[1]) == false) {
					return false;
				}
			}
		}
		return true;
	}
	
	public static bool IsLoad(string name)
	{
		if (tableAB == null) {
			return false;
		}
		return tableAB.Contains(name);
	}
	
	/// <summary>
	/// names, paths and versions are parallel arrays; a name loaded at the same version is skipped,
	/// one loaded at another version is unloaded and fetched again. onFinished gets each newly
	/// loaded name and then "finished"; when nothing needs loading it gets "finished" at once,
	/// before SetList returns.
	/// </summary>
	public static void SetList(string[] names, string[] paths, int[] versions, onAssetBundleLoadStart onStart, onAssetBundleLoadFinished onFinished)
	{
		if (tableAB == null)
		{
			tableAB = new Hashtable();
			tableABVersion = new Hashtable();
			Instance.StartCoroutine(LoadABFromArray(names, paths, versions, onFinished));			
		}
		else
		{
			System.Collections.Generic.List<string> nameTmp = new System.Collections.Generic.List<string>();
			System.Collections.Generic.List<string> pathTmp = new System.Collections.Generic.List<string>();
			System.Collections.Generic.List<int> versionTmp = new System.Collections.Generic.List<int>();
			for (int i=0; i<names.Length; ++i)
			{
				if (tableAB.ContainsKey(names[i]))
				{
					//The key has already
					int currentVersion = int.Parse(tableABVersion[names[i]].ToString());
					if (currentVersion != versions[i])
					{
						//Cancel assetbundle first
						AssetBundle ab = tableAB[names[i]] as AssetBundle;
						// Unload(true) also destroys assets already taken from the old bundle
						// before the new version is loaded.
						ab.Unload(true);
						ab = null;
						tableAB.Remove(names[i]);
						tableABVersion.Remove(names[i]);
					}
					else
					{
						Debug.Log("* MyAssetBundle already load bundle : " + names[i]);
						continue;
					}
				}
				nameTmp.Add(names[i]);
				pathTmp.Add(paths[i]);
				versionTmp.Add(versions[i]);
			}
			//Now Load Items
			if (nameTmp.Count > 0)
			{
				Instance.StartCoroutine(LoadABFromArray(nameTmp.ToArray(), pathTmp.ToArray(), versionTmp.ToArray(), onFinished));
			}
			else
			{
				if (onFinished != null)
				{
                    onFinished("finished");
				}
			}
		}
	}
	
	/// <summary>
	/// Loads bundles one after another, waiting for each; the version is the cache version, so a
	/// changed number forces a fresh download. A failed bundle is logged and skipped with no
	/// callback of its own, and "finished" follows the loop either way.
	/// </summary>
	static IEnumerator LoadABFromArray(string[] names, string[] paths, int[] versions, onAssetBundleLoadFinished onFinished)
	{
		for (int i=0; i<names.Length; ++i)
		{
			wwwCurrent = WWW.LoadFromCacheOrDownload(paths[i], versions[i]);
			yield return wwwCurrent;
			
			if (wwwCurrent.error != null)
			{
				Debug.Log("www error : " + wwwCurrent.error);
			}
			else
			{
				// Hashtable.Add throws on a name already present, which would end the coroutine
				// before "finished"; SetList's filtering keeps loaded names out.
				tableAB.Add(names[i], wwwCurrent.assetBundle);
				tableABVersion.Add(names[i], versions[i]);
				if (onFinished != null) {
					onFinished(names[i]);
				}
			}
		}
		
		if (onFinished != null) {
			onFinished("finished");
		}
	}
	
	/// <summary>
	/// Writes a TextAsset's bytes to BytesPath/&lt;name&gt;.bytes, replacing any file there; any
	/// other object type makes the cast throw.
	/// </summary>
	public static void TransformAssetToByte(Object obj)
	{
		TextAsset txt = (TextAsset)obj;
		
		string path = AssetLoadSetting.BytesPath + "/" + txt.name + ".bytes";
		if (System.IO.File.Exists(path)) {
			System.IO.File.Delete(path);
		}
		
		System.IO.File.WriteAllBytes(path, txt.bytes);
		
		txt = null;
	}

	/// <summary>
	/// When the name is already loaded, onFinished runs at once and onStart is not called;
	/// otherwise LoadAB starts and onStart runs after it, once the coroutine has run to its first
	/// yield.
	/// </summary>
	public static void  Set (string name, string path, int version, onAssetBundleLoadStart onStart, onAssetBundleLoadFinished onFinished)
	{
		if (tableAB == null)
		{
			tableAB = new Hashtable();
		}
		else
		{
			if (tableAB.ContainsKey(name))
			{
				Debug.Log("* MyAssetBundle already load bundle : " + name);
				if (onFinished != null) {
                    onFinished(name);
				}
				return;
			}
		}
		
		Instance.StartCoroutine(LoadAB(name, path, version, onFinished));
		if (onStart != null) {
            onStart(name);
		}
	}

	/// <summary>
	/// Same flow as Set, but the bundle and its dependencies come from local .bytes files through
	/// LoadABUseBytes and get no version entry.
	/// </summary>
	public static void SetABUseBytes(string name, string[] depends, onAssetBundleLoadStart onStart, onAssetBundleLoadFinished onFinished)
	{
		if (tableAB == null)
		{
			tableAB = new Hashtable();
		}
		else
		{
			if(tableAB.Contains(name))
			{
				if (onFinished != null) {
                    onFinished(name);
				}
				return;
			}
		}
		
		Instance.StartCoroutine(LoadABUseBytes(name, depends, onFinished));
		if (onStart != null) {
            onStart(name);
		}
	}
	
	public static AssetBundle LoadAssetBundleFromBytes(string name)
	{
		return LoadAssetBundleFromBytes(name, false);
	}
	
	/// <summary>
	/// Synchronous load from BytesPath/&lt;name&gt;.bytes; with bDecrypt the file is first
	/// 3DES-decrypted through ServerVerifyTool with a key given inline. Returns null when the file
	/// is missing or bundle creation throws, the exception being logged.
	/// </summary>
	public static AssetBundle LoadAssetBundleFromBytes(string name, bool bDecrypt)
	{
		byte[] buff = null;
		
		string path = AssetLoadSetting.BytesPath + "/" + name + ".bytes";
		if (System.IO.File.Exists(path))
		{
			buff = System.IO.File.ReadAllBytes(path);
			
			if (bDecrypt)
			{
				byte[] targetBytes = null;
				ServerVerifyTool.Decrypt3DES(buff, out targetBytes, "<TRIPLE_DES_KEY_PLACEHOLDER>");
				buff = targetBytes;
			}

            AssetBundle ab = null;
            try
            {
                ab = AssetBundle.CreateFromMemoryImmediate(buff);
            }
            catch (System.Exception exp)
            {
                Debug.LogException(exp);
            }

			if (ab != null) {
				// Registered only on success; Add throws if the name is already present, so
				// callers check tableAB first as LoadUseBytes does.
				tableAB.Add(name, ab);
			}
			
			buff = null;
			
			return ab;
		}
		else
		{
			Debug.Log("*LoadAssetBundleFromBytes error - can't find file : " + path);
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns the main asset of a registered bundle; otherwise loads each unregistered dependency,
	/// then the bundle, all synchronously and without decryption. If the bundle cannot be created o
	/// stays null and the cast gives null for a reference T.
	/// </summary>
	public static T LoadUseBytes<T>(string name, string[] depends)
	{
		object o = null;
		
		if (tableAB.Contains(name))
		{
			AssetBundle ab = tableAB[name] as AssetBundle;
			o = ab.mainAsset;
		}
		else
		{
			if (depends != null)
			{
				for (int i=0; i<depends.Length; ++i)
				{
					if (tableAB.Contains(depends[i])) {
						continue;
					}
					LoadAssetBundleFromBytes(depends[i]);
				}
			}
			
			AssetBundle ab = LoadAssetBundleFromBytes(name);
			if (ab != null) {
				o = ab.mainAsset;
			}
		}
		
		return (T)o;
	}
	
	/// <summary>
	/// unLoadAll goes to AssetBundle.Unload, where true also destroys assets loaded from the
	/// bundle. An unregistered name reads as null and the Removes do nothing; exceptions are
	/// logged, not thrown.
	/// </summary>
	static private void UnLoadAsset(string name, bool unLoadAll)
	{
		try
		{
			AssetBundle ab = tableAB[name] as AssetBundle;
			if (ab != null)
			{
				ab.Unload(unLoadAll);
			}
			tableAB.Remove(name);
			tableABVersion.Remove(name);
		}
		catch (System.Exception exp)
		{
			Debug.LogException(exp);
		}
	}
	
	/// <summary>
	/// Unloads the bundle and then each listed dependency, without checking whether another loaded
	/// bundle still uses them.
	/// </summary>
	public static void UnLoadAsset(string name, string[] depends, bool unLoadAll)
	{
		UnLoadAsset(name, unLoadAll);
		if (depends != null)
		{
			for (int i=0; i<depends.Length; ++i)
			{
				UnLoadAsset(depends[i], unLoadAll);
			}				
		}
	}
	
	/// <summary>
	/// Dependencies are fetched one at a time, each awaited, before the main bundle; already
	/// registered ones are skipped. onFinished gets the name if the bundle ended up registered,
	/// else "fail".
	/// </summary>
	static IEnumerator LoadABUseBytes(string name, string[] depends, onAssetBundleLoadFinished onFinished)
	{
		string folderPath = "file://" + AssetLoadSetting.BytesPath + "/";
		string path = string.Empty;
		if (depends != null)
		{
			for (int i=0; i<depends.Length; ++i)
			{
				path = folderPath + depends[i] + ".bytes";
				if (tableAB.Contains(depends[i])) {
					continue;
				}
				yield return Instance.StartCoroutine(LoadABUseBytes(depends[i], path));
			}
		}
		
		path = folderPath + name + ".bytes";
		yield return Instance.StartCoroutine(LoadABUseBytes(name, path));
		
		if (onFinished != null)
		{
			if(tableAB.Contains(name))
			{
                onFinished(name);
			}
			else
			{
                onFinished("fail");
			}
		}
	}
	
	/// <summary>
	/// Reads the file through WWW, then creates the bundle asynchronously from its bytes; a read
	/// error is logged and nothing is registered.
	/// </summary>
	static IEnumerator LoadABUseBytes(string name, string path)
	{
		WWW www = new WWW(path);
		yield return www;
		
		if (www.error != null)
		{
			Debug.Log("LoadABUseBytes error : " + www.error);
		}
		else
		{
			AssetBundleCreateRequest ar = AssetBundle.CreateFromMemory(www.bytes);
			yield return ar;
			
			if (ar.assetBundle != null) {
				tableAB.Add(name, ar.assetBundle);
			}
		}
	}
	
	public static void LoadABUseBytesAsync<T>(string name, string[] depends,onAssetLoadAsyncFinishedST<T> onFinished)
	{
		Instance.StartCoroutine(ILoadABUseBytesAsync<T>(name,depends,onFinished));
	}
	
	/// <summary>
	/// Like the WWW route but reads files with System.IO: dependencies first, then the main bundle
	/// if unregistered. onFinished receives the name and main asset, or string.Empty and default(T)
	/// if the bundle is still missing.
	/// </summary>
	public static IEnumerator ILoadABUseBytesAsync<T>(string name, string[] depends, onAssetLoadAsyncFinishedST<T> onFinished)
	{
		if (depends != null)
		{
			for (int i=0; i<depends.Length; ++i)
			{
				if (tableAB.Contains(depends[i])) {
					continue;
				}
				yield return Instance.StartCoroutine(LoadAssetBundleFromBytesAsync(depends[i]));
			}
		}
		
		if (tableAB.Contains(name) == false)
		{
			yield return Instance.StartCoroutine(LoadAssetBundleFromBytesAsync(name));
		}
		
		if (onFinished != null)
		{
			//Find Asset
			AssetBundle ab = tableAB[name] as AssetBundle;
			if (ab != null)
			{
				object o = ab.mainAsset;				
				onFinished(name, (T)o);
			}
			else
			{
				onFinished(string.Empty, default(T));
			}
		}
	}
	
	/// <summary>
	/// The file is read synchronously and only bundle creation is awaited; the indexer replaces an
	/// existing entry instead of throwing like Add.
	/// </summary>
	static IEnumerator LoadAssetBundleFromBytesAsync(string name)
	{
		byte[] buff = null;
		
		string path = AssetLoadSetting.BytesPath + "/" + name + ".bytes";
		if (System.IO.File.Exists(path))
		{
			buff = System.IO.File.ReadAllBytes(path);
			AssetBundleCreateRequest ar = AssetBundle.CreateFromMemory(buff);
			yield return ar;

			if (ar.assetBundle != null) {
				tableAB[name] = ar.assetBundle;
			}
			buff = null;
		}
		else
		{
			Debug.Log("*LoadAssetBundleFromBytes error - can't find file : " + path);
		}
	}
	
	/// <summary>
	/// In the editor, or with isFromProject set, dataPath wins over every other flag; otherwise
	/// isFromClient picks streamingAssetsPath, and persistentDataPath is the fallback.
	/// </summary>
	public static string GetSavePath()
	{
		if (AssetLoadSetting.isFromProject || Application.isEditor) {
			return Application.dataPath;
		} else if (AssetLoadSetting.isFromClient) {
            return Application.streamingAssetsPath;
        } else {
			return Application.persistentDataPath;
		}
	}	
	
	/// <summary>
	/// Deletes a file under GetSavePath; any IO exception is logged, not thrown.
	/// </summary>
	public static void DelDownLoad(string fileName)
	{
		string fullPath = GetSavePath() + "/" + fileName;
		Debug.Log("Del file = " + fullPath);
		try
		{
			System.IO.File.Delete(fullPath);
		}
		catch (System.Exception exp)
		{
			Debug.Log("*** MyAssetBundle Exception - [ DelDownLoad ] ***");
			Debug.LogException(exp);
		}
	}
	
	/// <summary>
	/// With isDownLoadFromServer set, SCDownloader saves the file and it is then read back from the
	/// save path; otherwise path itself is the WWW URL. Success registers the bundle with its
	/// version, records it as lastSetName and passes its name to onFinished; a read error or
	/// non-bundle file gives "fail".
	/// </summary>
	static IEnumerator LoadAB(string name, string path, int version, onAssetBundleLoadFinished onFinished)
	{
		string fullPath = path;

		if (AssetLoadSetting.isDownLoadFromServer)
		{	
			downloader.StartDownloadFile(path, name);
			// Polls once a frame while the downloader is busy; when it stops without completing, a
			// 403 or 404 ends the retries and any other error retries after 5 seconds, with no
			// limit on attempts.
			while (downloader.bDownloadComplete == false)
			{
				if (downloader.bDownloading) {
					yield return null;
				}
				else
				{
					//In case the file not exist
					if (downloader.strError.Contains("403") || downloader.strError.Contains("404"))
					{
						Debug.Log("Downloader Error = " + downloader.strError);
						// Leaving the loop here still goes on to the WWW read, which reports
						// "fail" if no file is there.
						break;
					}
					
					yield return new WaitForSeconds(5);
					downloader.StartDownloadFile(path, name);
				}
			}
			
			fullPath = "file:///" + GetSavePath() + "//" + name;
		}
		
		yield return new WaitForSeconds(1);
		
		WWW wwwTmp = new WWW(fullPath);
		yield return wwwTmp;
		
		if (string.IsNullOrEmpty(wwwTmp.error))
		{
			if (wwwTmp.assetBundle != null)
			{
				tableAB.Add(name, wwwTmp.assetBundle);
				tableABVersion.Add(name, version);
				lastSetName = name;
				if (onFinished != null) {
                    onFinished(name);
				}
			}
			else if (onFinished != null) {
				onFinished("fail");
			}
		}
		else
		{
			Debug.Log("File Open Error = " + wwwTmp.error);
			if (onFinished != null) {
                onFinished("fail");
			}
			
			yield break;
		}		
	}
	
	public static Object[] LoadAll(string abName)
	{
		if (tableAB.Contains(abName)) {
			return (tableAB[abName] as AssetBundle).LoadAll();
		} else { return null; }
	}

	/// <summary>
	/// Reads from the bundle most recently loaded by Set; until one succeeds no bundle matches and
	/// default(T) comes back.
	/// </summary>
	public static T Load<T>(string assetName)
	{
		return Load<T>(lastSetName, assetName);
	}
	
	/// <summary>
	/// An unregistered name reads as null and gives default(T); an asset missing from the bundle is
	/// logged and returned as null.
	/// </summary>
	public static T Load<T>(string abName, string assetName)
	{
		object o = null;
		
		if (tableAB == null) {
			return default(T);
		}
		
		AssetBundle ab = tableAB[abName] as AssetBundle;
		if (ab == null) {
			//* Show no resource's exist
			return default(T);
		}

		o = ab.Load(assetName, typeof(T));
		
		if (o == null)
		{
			Debug.Log("Can't find asset : " + assetName);
		}
		
		return (T)o;
	}

	public static T MainAsset<T>(string abName)
	{
		if (tableAB == null)
		{
			return default(T);		
		}
		
		AssetBundle ab = tableAB[abName] as AssetBundle;
		if (ab == null)
		{
			return default(T);
		}

		object o = ab.mainAsset;		
		return (T)o;
	}
	
	/// <summary>
	/// Same as Load&lt;T&gt;, but first loads every asset in the bundle and logs each one's name
	/// and type.
	/// </summary>
	public static T ForceLoad<T>(string abName, string assetName)
	{
		object o = null;
		
		if (tableAB == null) {
			return default(T);
		}
		
		AssetBundle ab = tableAB[abName] as AssetBundle;
		if (ab == null) {
			//* Show no resource's exist
			return default(T);
		}
		
		Object[] objsTmp = ab.LoadAll();
		for (int i=0; i<objsTmp.Length; ++i)
		{
			Debug.Log("asset name = " + objsTmp[i].name + ", type = " + objsTmp[i].GetType());
		}
		
		o = ab.Load(assetName, typeof(T));
		
		if (o == null)
		{
			Debug.Log("Can't find asset : " + assetName);
		}
		
		return (T)o;
	}
	
	public static void LoadAsync<T>(string abName, string assetName, onAssetLoadAsyncFinished<T> onFinished)
	{
		Instance.StartCoroutine(ILoadAsync(abName,assetName,onFinished));
	}

	/// <summary>
	/// A missing bundle reports default(T) right away and the coroutine then waits one frame;
	/// otherwise the asset loads asynchronously and the result, null if not found, is passed on.
	/// </summary>
	public static IEnumerator ILoadAsync<T>(string abName, string assetName, onAssetLoadAsyncFinished<T> onFinished)
	{
		AssetBundle ab = tableAB[abName] as AssetBundle;
		if (ab == null)
		{
			onFinished(default(T));
			
			yield return null;
			yield break;
		}
		
		AssetBundleRequest request = ab.LoadAsync(assetName, typeof(T));
		yield return request;
		
		object o = request.asset;
		onFinished((T)o);
	}
	
	/// <summary>
	/// Null for a name not registered.
	/// </summary>
	public static AssetBundle FetchAB(string name)
	{
		AssetBundle ab = tableAB[name] as AssetBundle;
		return ab;
	}

	/// <summary>
	/// Raw bytes of BytesPath/&lt;assetName&gt;.bytes, or null when no such file exists.
	/// </summary>
	public static byte[] GetAssetByteArray(string assetName)
	{
		byte[] buff = null;

		string path = AssetLoadSetting.BytesPath + "/" + assetName + ".bytes";
		if (System.IO.File.Exists(path))
		{
			buff = System.IO.File.ReadAllBytes(path);
		}	
		
		return buff;
	}
}
