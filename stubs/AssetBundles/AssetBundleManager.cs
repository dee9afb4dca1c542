// Stand-in for Unity's AssetBundleManager: a bundle is a JSON file (asset name -> fields) fetched over HTTP.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.Networking;

namespace AssetBundles
{
	public class AssetBundleManager : MonoBehaviour
	{
		public static string[] ActiveVariants { get; set; } = new string[0];
		static string baseUrl;
		static string[] manifest;
		internal static Dictionary<string, Dictionary<string, JsonElement>> bundles = new Dictionary<string, Dictionary<string, JsonElement>>();

		public static void SetSourceAssetBundleURL(string absolutePath)
		{
			if (!absolutePath.EndsWith("/")) absolutePath += "/";
			// The platform folder is fixed to Android here; Unity's manager uses the name of the
			// running platform.
			baseUrl = absolutePath + "Android/";
		}

		public static IEnumerator Initialize()
		{
			manifest = null;
			yield return Download("Android", t => manifest = JsonSerializer.Deserialize<string[]>(t));
		}

		public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
		{
			return new AssetBundleLoadAssetOperation(RemapVariantName(assetBundleName), assetName, type);
		}

		public static void UnloadAssetBundle(string assetBundleName)
		{
			bundles.Remove(RemapVariantName(assetBundleName) ?? "");
		}

		static string RemapVariantName(string name)
		{
			if (manifest == null) return null;
			// A bundle name with no active variant in the manifest gives null here, so nothing
			// loads from it. Unity's manager returns the name of a bundle without variants
			// unchanged.
			return ActiveVariants.Select(v => name + "." + v).FirstOrDefault(manifest.Contains);
		}

		internal static IEnumerator Download(string name, Action<string> done)
		{
			using (var request = UnityWebRequest.Get(baseUrl + name))
			{
				yield return request.SendWebRequest();
				if (request.responseCode == 200) done(request.downloadHandler.text);
				else Debug.LogError("AssetBundleManager: " + name + ": " + request.error);
			}
		}
	}

	public class AssetBundleLoadAssetOperation : IEnumerator
	{
		readonly IEnumerator work;
		UnityEngine.Object asset;

		internal AssetBundleLoadAssetOperation(string bundle, string assetName, Type type) { work = Load(bundle, assetName, type); }

		IEnumerator Load(string bundle, string assetName, Type type)
		{
			var cache = AssetBundleManager.bundles;
			if (bundle == null)
			{
				Debug.LogError("AssetBundleManager: no bundle for " + assetName);
				yield break;
			}
			if (!cache.ContainsKey(bundle)) yield return AssetBundleManager.Download(bundle, t => cache[bundle] = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(t));
			JsonElement fields;
			if (!cache.ContainsKey(bundle) || !cache[bundle].TryGetValue(assetName, out fields)) yield break;
			asset = ScriptableObject.CreateInstance(type);
			Engine.Populate(asset, fields, (t, s) => Engine.BlankSprite(s));
		}

		public object Current => work.Current;
		public bool MoveNext() => work.MoveNext();
		public void Reset() { }
		public T GetAsset<T>() where T : UnityEngine.Object => asset as T;
	}
}
