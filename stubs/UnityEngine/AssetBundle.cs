// Stand-in for the Unity engine (not a rebuild): asset bundles. A bundle is a zip archive whose
// entries are TextAssets named after the entry, without its extension; the first is the main asset.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		readonly List<TextAsset> assets = new List<TextAsset> ();

		// Data that is not a bundle gives null and an error in the log, as in the engine.
		public static AssetBundle CreateFromMemoryImmediate (byte[] binary)
		{
			AssetBundle bundle = new AssetBundle ();
			try {
				using (ZipArchive archive = new ZipArchive (new MemoryStream (binary))) {
					foreach (ZipArchiveEntry entry in archive.Entries) {
						using (Stream stream = entry.Open ()) {
							MemoryStream content = new MemoryStream ();
							stream.CopyTo (content);
							bundle.assets.Add (new TextAsset {name = Path.GetFileNameWithoutExtension (entry.Name), bytes = content.ToArray ()});
						}
					}
				}
			} catch (InvalidDataException e) {
				Debug.LogError ("Failed to read data for the AssetBundle: " + e.Message);
				return null;
			}
			return bundle;
		}

		public static AssetBundleCreateRequest CreateFromMemory (byte[] binary)
		{
			return new AssetBundleCreateRequest {assetBundle = CreateFromMemoryImmediate (binary)};
		}

		public Object mainAsset {
			get { return assets.Count > 0 ? assets [0] : null; }
		}

		public Object Load (string name, Type type)
		{
			return assets.Find (asset => asset.name == name && type.IsInstanceOfType (asset));
		}

		public Object[] LoadAll ()
		{
			return assets.ToArray ();
		}

		public AssetBundleRequest LoadAsync (string name, Type type)
		{
			return new AssetBundleRequest {asset = Load (name, type)};
		}

		public void Unload (bool unloadAllLoadedObjects)
		{
			assets.Clear ();
		}
	}

	public class AssetBundleCreateRequest
	{
		public AssetBundle assetBundle { get; internal set; }
	}

	public class AssetBundleRequest
	{
		public Object asset { get; internal set; }
	}
}
