/*
 * Serves interstitial and wall ads for promoted apps as a persistent singleton. Awake restores the
 * rotation counter and starts Initarize, which waits for HcInfo data, chooses a language variant
 * and initializes AssetBundleManager. Each show request then waits in prepareContents until that
 * finishes, and the meta bundle is loaded on the first request. Interstitial and wall data are
 * loaded on first use and kept in fields, while their bundles are unloaded after each use. Status
 * goes out through the static OnAdsStatus event, and the views report clicks and closes back
 * through OnFinishAds, which adsCallBackEvent forwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using AssetBundles;
using HcInfo;

namespace HcAds
{
	public class manager : MonoBehaviour
	{
		private static     manager                 instance;
        public static event Action<int, adsType, adsStatus> OnAdsStatus = delegate {  };

		[SerializeField]
		private GameObject              interParent;
		[SerializeField]
		private GameObject              wallParent;

		/// <summary>
		/// Looks up an existing manager in the scene but never creates one, so one must already be
		/// present or the result is null.
		/// </summary>
		public static manager Instance { get {
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(manager)) as manager;
			}
			return instance;
		}}

        public hcAdsMetaData metas { get; private set; }

		private string                  AssetUrl = string.Empty;
		private bool                    isCompleteInit;
		private int                     interCounter;

		private hcAdsInterData          interContents;
		private hcAdsWallData           wallContents;

		public  void setParents(GameObject interParent, GameObject wallParent)
		{
			this.interParent = interParent;
			this.wallParent = wallParent;
		}

		/// <summary>
		/// A second manager destroys itself and returns before it starts another initialization;
		/// the first one survives scene loads.
		/// </summary>
		private void Awake()
		{
			if (instance == null)
			{
				instance = this;
			}
			else if (instance != this)
			{
				Destroy(gameObject);
				return;
			}

			DontDestroyOnLoad(gameObject);
			interCounter = PlayerPrefs.GetInt(HCADS_SETTING.PP_INTER_COUNT, 0);

			StartCoroutine(Initarize());
		}

		private IEnumerator Initarize()
		{
			HcInfo.InfoData data = null;
			// Waits until HcInfo has finished its server request before reading the ad URL and the
			// language list.
			yield return HcInfo.manager.Instance.GetInfo((_data) => {
				data = _data;
			});
			AssetUrl = data.HcAdsGetUrl;
			// The system language is used only if the info lists it; otherwise DefaultLang is
			// used. For example, French with a list of English and Japanese and a default of
			// Japanese gives the "jp" variant.
			var hasLang     = data.LangDatas.Any(x => x == Application.systemLanguage);
			var lang        = hasLang ? Application.systemLanguage : data.DefaultLang;
			gameObject.AddComponent<AssetBundles.AssetBundleManager>();
			// The variant is set before any bundle is requested.
			AssetBundleManager.ActiveVariants = new string[] { HCADS_SETTING.getVariantStgForHcAds(lang) };
			AssetBundleManager.SetSourceAssetBundleURL(AssetUrl);
			var request = AssetBundleManager.Initialize();
			if (request != null)
				yield return StartCoroutine(request);
			isCompleteInit = true;
		}

		/// <summary>
		/// Holds callers until Initarize completes, polling every 0.2 seconds, then loads the meta
		/// data only while metas is still null. If that load fails, metas stays null and the caller
		/// reports an error.
		/// </summary>
		private IEnumerator prepareContents()
		{
			if (!isCompleteInit)
			{
				var waitTime = new WaitForSeconds(0.2f);
				while (true)
				{
					if (isCompleteInit) break;
					yield return waitTime;
				}
            }

            if (metas == null)
			{
				yield return loadAsset<hcAdsMetaData> (
					HCADS_SETTING.ASSETS_BUNDLE_NAMES.META,
					HCADS_SETTING.ASSETS_NAMES.META,
					m => { metas = m; }
				);
				// Only the bundle is unloaded; the loaded metas object is kept for later requests.
				AssetBundleManager.UnloadAssetBundle(HCADS_SETTING.ASSETS_BUNDLE_NAMES.META);
            }

		}

		//promotion インタースティシャル広告・ウォール広告のスタータスの通知
		private void adsCallBackEvent(int appID, bool isSuccess, adsType type)
		{
			// A close reported by a view (isSuccess false) is forwarded as adsStatus.error, and an
			// open is forwarded as adsStatus.open.
			if (OnAdsStatus != null)  OnAdsStatus(appID, type, isSuccess ? adsStatus.open : adsStatus.error);
		}

		//インタースティシャル広告をリクエスト
		public void showInterstitial(Action<int, bool> callBack = null)
		{
			StartCoroutine(_showInterstitial(callBack));
		}
		public IEnumerator _showInterstitial(Action<int,bool> callBack = null)
		{
			// Passing -1 selects the rotation mode of showInterView instead of a fixed app.
			yield return StartCoroutine(_showInterstitial(-1,callBack));
		}
		public void showInterstitial(int appID, Action<int,bool> callBack = null)
		{
			StartCoroutine(_showInterstitial(appID,callBack));
		}
		private IEnumerator _showInterstitial(int appID, Action<int,bool> callBack = null)
		{
			yield return StartCoroutine(prepareContents());
			if (metas == null)
			{
				if (OnAdsStatus != null) OnAdsStatus(appID, adsType.interstitial, adsStatus.error);
				yield break;
			}
			yield return StartCoroutine(showInterView(appID, callBack));
		}

		// An app with no meta, this app itself, a meta with appID 0 or an app without an Android URL is not shown.
		private static bool isNotShowableInter(hcAdsMeta meta)
		{
			return meta == null || meta.appID == 0 || meta.appID == HcInfo.HCINFO_SETTING.MY_APP_ID || string.IsNullOrEmpty(meta.androidUrl);
		}

		//呼び出し先の実装
		private IEnumerator showInterView(int appID, Action<int,bool> callBack = null)
		{
			// Interstitial data is loaded once and kept in interContents, so later calls go
			// straight to selection.
			if (interContents == null) {
				yield return loadAsset<hcAdsInterData> (
					HCADS_SETTING.ASSETS_BUNDLE_NAMES.INTERSTITIAL,
					HCADS_SETTING.ASSETS_NAMES.INTERSTITIAL,
					i => {
						interContents = i;
					}  
				);
				if (interContents == null) {
					if (OnAdsStatus != null) OnAdsStatus (appID, adsType.interstitial, adsStatus.error);
					yield break;
				}
				Resources.UnloadUnusedAssets ();
			}

			hcAdsMeta         meta;
			hcAdsInterContent interContent;

			// In rotation mode the search starts at the saved interCounter, wrapping to 0 when it
			// is past the end, and walks forward until an entry has a showable meta.
			if (appID < 0)
			{
				if (interCounter >= interContents.contents.Length)
				{
					interCounter = 0;
				}
				meta = metas.contents.FirstOrDefault(x => x.appID == interContents.contents[interCounter].appID);
				interContent = interContents.contents[interCounter];
				if (isNotShowableInter(meta))
				{
					// Example with three entries and interCounter 1: if entry 1 is not showable,
					// tries becomes 1 and entry 2 is checked, then tries becomes 2 and entry 0 is
					// checked. If neither works, tries reaches 3 and meta is set to null.
					int tries = 0;
					while (true)
					{
						// Every entry has been looked at and none can be shown.
						if (++tries >= interContents.contents.Length)
						{
							meta = null;
							break;
						}
						interCounter++;
						if (interCounter >= interContents.contents.Length)
						{
							interCounter = 0;
						}
						meta = metas.contents.FirstOrDefault(x => x.appID == interContents.contents[interCounter].appID);
						if (!isNotShowableInter(meta))
						{
							interContent = interContents.contents[interCounter];
							break;								
						}
					}
				}	
				// The saved counter points one past the entry used, so the next call starts at the
				// following entry. It is saved even when no entry was found.
				interCounter++;
				PlayerPrefs.SetInt(HCADS_SETTING.PP_INTER_COUNT, interCounter);
			}
			else
			{
				// In fixed-app mode both lists must contain appID, and the showability rules are
				// not applied.
				meta = metas.contents.FirstOrDefault(x => x.appID == appID);
				interContent = interContents.contents.FirstOrDefault(x => x.appID == appID);
			}

			if (interContent == null || meta == null)
			{
				if (OnAdsStatus != null) OnAdsStatus(appID, adsType.interstitial, adsStatus.error);
				yield break;
			}

			// In rotation mode appID is still -1 here, so status events carry -1 rather than the
			// chosen app's ID.
			if (OnAdsStatus != null) OnAdsStatus(appID, adsType.interstitial, adsStatus.open);
			// The view opens the meta's Android URL. If a view is already open, Create returns it
			// and both handlers are added to that view.
			IHcAdsViewStatusHadler iv = interstitialView.Create(interParent, interContent, meta.androidUrl);
			if (iv != null)
			{
				if (callBack != null) iv.OnFinishAds += callBack;
				iv.OnFinishAds += (_appID, isSuccess) => adsCallBackEvent(_appID, isSuccess, adsType.interstitial);
			}
			// Only the bundle is unloaded; interContents keeps the loaded data.
			AssetBundleManager.UnloadAssetBundle(HCADS_SETTING.ASSETS_BUNDLE_NAMES.INTERSTITIAL);
		}

		//ウォール広告を表示する
		public void showWall(Action<int,bool> callBack = null)
		{
			StartCoroutine(_showWall(callBack));
		}
        
		//アイコンを読み込む
		private IEnumerator loadIcons(Action<hcAdsWallData> callBack)
		{
			// Makes sure metas and the wall data are loaded and reports any failure with appID -1.
			// callBack receives the cached wall data only when both are available.
			yield return StartCoroutine(prepareContents());
			if (metas == null)
			{            
				if (OnAdsStatus != null) OnAdsStatus(-1, adsType.wall, adsStatus.error);
				yield break;
			}
			if (wallContents == null) {
				yield return loadAsset<hcAdsWallData> (
					HCADS_SETTING.ASSETS_BUNDLE_NAMES.WALL,
					HCADS_SETTING.ASSETS_NAMES.WALL,
					i => {
						wallContents = i;
					}
				);
				if (wallContents == null) {
					if (OnAdsStatus != null) OnAdsStatus (-1, adsType.wall, adsStatus.error);
					yield break;
				}
				Resources.UnloadUnusedAssets ();
			}

			callBack(wallContents);
			AssetBundleManager.UnloadAssetBundle(HCADS_SETTING.ASSETS_BUNDLE_NAMES.WALL);
		}
		private IEnumerator _showWall(Action<int,bool> callBack = null)
		{
			// The callback writes the same cached object back. A null wallContents after this
			// means loading failed and an error has already been reported.
			yield return StartCoroutine(loadIcons(c => {
				wallContents = c;
			}));
			if (wallContents == null) yield break;

			if (OnAdsStatus != null) OnAdsStatus(-1, adsType.wall, adsStatus.open);
			// The wall receives the full meta list and filters it itself.
			IHcAdsViewStatusHadler wv = wallView.Create(wallParent, wallContents, metas);
			if (wv != null)
			{
				if (callBack != null) wv.OnFinishAds += callBack;
				wv.OnFinishAds += (_appID, isSuccess) => adsCallBackEvent(_appID, isSuccess, adsType.wall);
			}
		}

		//アイコンを読み込む（外部から独自UIを作る場合用）
		public IEnumerator loadIcons(Action<hcAdsNativeData> callBack)
		{
			yield return StartCoroutine(loadIcons(c => {
				wallContents = c;
			}));
			if (wallContents == null) yield break;

			// Builds a flat list for custom UI in wall order. It skips this app and any appID that
			// has no meta with an Android URL. callBack is not called when loading fails.
			var nativeData = new hcAdsNativeData();
			nativeData.contents = new List<hcAdsNativeContent> ();
			for (int i = 0; i < wallContents.contents.Length; i++)
			{
				if (wallContents.contents[i].appID == HcInfo.HCINFO_SETTING.MY_APP_ID) continue;

				var meta = metas.contents.FirstOrDefault(x => x.appID == wallContents.contents[i].appID && !string.IsNullOrEmpty(x.androidUrl));
				if (meta == null) continue;

				var newContent = new hcAdsNativeContent();
				newContent.meta = meta;
				newContent.sprite = wallContents.contents[i].sprite;
				nativeData.contents.Add(newContent);
			}

			callBack(nativeData);
		}

		//自身のアプリのID設定がされているか
		private void checkSetting()
		{
			if (HcInfo.HCINFO_SETTING.MY_APP_ID == 0)
			{//必ず変更しなければならない
				Debug.LogError("[サンプル ADS] HcAds.HCADS_SETTING.MY_APP_IDの値が0です。正しいIDを設定してください。");
			}
		}

		//アセットの読み込み　使用する場合はAssetBundlesフォルダを入れること
		private IEnumerator loadAsset<T> (string bundleName, string targetName, Action<T> callBack = null) where T : UnityEngine.Object
		{
			// With no network the coroutine ends without calling callBack, which leaves the target
			// field null, so the callers report an error.
			if (Application.internetReachability == NetworkReachability.NotReachable) yield break;

			var request = AssetBundleManager.LoadAssetAsync (bundleName, targetName, typeof (T));
			if (request == null)
			{
				// A null request is also passed to callBack as a null asset.
				if (callBack != null) callBack(null);
				yield break;
			}

			yield return StartCoroutine(request);
			if (callBack != null) callBack(request.GetAsset<T>());
		}
	}
}
