/*
 * Fetches app info from the server and serves it to the ad manager. Start makes the first instance
 * persistent and runs Load, which posts this app's ID, the cached info version and device details.
 * A successful reply is cached in PlayerPrefs through Data and merged into Info. GetInfo waits
 * until Load has finished and then returns Info, building it from the cached data if the request
 * gave nothing. SetInfo lays the cached server values over an InfoData loaded from Resources,
 * which supplies the defaults.
 */
using System;
using System.Collections;
using UnityEngine;

namespace HcInfo
{
	public class manager : MonoBehaviour
	{
		private static manager instance;
		/// <summary>
		/// Creates a GameObject with a manager when none is set, so callers never get null; that
		/// manager's Start then begins the load.
		/// </summary>
		public static manager Instance { get {
			if (instance == null)
			{
				GameObject ob = new GameObject ("HcInfoManager");
				instance = ob.AddComponent<manager> ();
			}
			return instance;
		} }

		//キャッシュしたデータのPlayerPrefsへの保存
		private GetData Data
		{
			// Read lazily from PlayerPrefs on first access; the setter writes the new value back
			// as JSON.
			get {
				if (data == null) {
					string stg = PlayerPrefs.GetString (HCINFO_SETTING.PP_DATA, string.Empty);
					data = JsonUtility.FromJson<GetData> (stg);
				}
				return data;
			}
			set {
				data = value;
				var json = JsonUtility.ToJson (data);
				if (!string.IsNullOrEmpty (json)) {
					PlayerPrefs.SetString (HCINFO_SETTING.PP_DATA, json);
				}
			}
		}

		private GetData                         data;
		private InfoData                        Info;
		private bool                       		LoadedData;

		//シーン切り替え等で破棄されない
		void Start () {
			if(instance != null && instance != this) {
				Destroy(gameObject);
				return;
			}
            
			DontDestroyOnLoad(gameObject);
			StartCoroutine (Load ());
		}

    	//サーバーにPostして情報を取得する
		private IEnumerator Load () {
			LoadedData = false;
            
			var data 			= new SendData();
			data.HcAppID 		= HCINFO_SETTING.MY_APP_ID;
			// Sends the cached info version, or 0 when nothing is cached.
			data.CurrentInfoVer = Data != null ? Data.InfoVer : 0;
			data.Lang 			= Application.systemLanguage.ToString();
			data.Device 		= Application.platform.ToString();
			data.Os 			= SystemInfo.operatingSystem;
			data.AppVer 		= Application.version;
            
			yield return NetWorkUtil.PostJson (HCINFO_SETTING.GET_URL, JsonUtility.ToJson(data), SendCallBack, HCINFO_SETTING.TIME_OUT);
			yield return new WaitForEndOfFrame ();
			// Set even after a failed request, so that callers waiting in GetInfo are released.
			LoadedData = true;
		}

    	//Post完了後のコールバック
		private void SendCallBack (bool IsSuccess, string Stg) {
			if (IsSuccess && !string.IsNullOrEmpty (Stg)) {
				GetData data = JsonUtility.FromJson<GetData>(Stg);
				// A reply that does not parse leaves the cached data in place, but Info is still
				// rebuilt.
				if (data != null) {
					Data = data;
				}
				Info = SetInfo();
			}     
		}

		//情報の取得
		public IEnumerator GetInfo(Action<InfoData> CallBack) {
			if (!LoadedData) yield return StartCoroutine (WaitForLoad ());
			// A failed request leaves Info null, so it is built here from the cached data or the
			// Resources defaults.
			if (Info == null) Info = SetInfo ();
			CallBack (Info);
		}

		private IEnumerator WaitForLoad () {
			var waitTime = new WaitForSeconds (0.1f);
			while (true) {
				if (LoadedData) break;
				yield return waitTime;
			}
		}

		private InfoData SetInfo () {
			//InfoDataが無い場合はnullを返してしまう
			var Info = Resources.Load<InfoData>(HCINFO_SETTING.DEFAULT_DATA_RESOUCES_PATH);
			Resources.UnloadUnusedAssets ();
			if (Data == null) {
				return Info;
			}

			// The asset loaded from Resources is modified in place with the cached server values.
			Info.ShareTxt 		= Data.ShareTxt;
			Info.ShareUrl_Ios 	= Data.ShareUrl_Ios;
			Info.ShareUrl_Android = Data.ShareUrl_Android;
			Info.HcAdsGetUrl 		= Data.HcAdsGetUrl;
			//空や未知の言語名はデフォルトの言語のまま
			SystemLanguage lang;
			if (Enum.TryParse (Data.DefaultLang, out lang)) Info.DefaultLang = lang;
			Info.LangDatas 			= new SystemLanguage[Data.LangDatas.Length];
			for (int i = 0; i < Info.LangDatas.Length; i ++) {
				// Each name that is not a SystemLanguage falls back to DefaultLang; for example,
				// "English" and "Klingon" with a default of Japanese give English and Japanese.
				Info.LangDatas[i] = Enum.TryParse (Data.LangDatas[i], out lang) ? lang : Info.DefaultLang;
			}

			Resources.UnloadUnusedAssets ();
			return Info;
		}

		//破棄時のイベント解除
		void OnDestroy(){
			StopAllCoroutines ();
			instance = null;
		}
	}

	/// <summary>
	/// Shape of the server reply and of the cached JSON; languages arrive as enum names.
	/// </summary>
	public class GetData
	{
		public int 			InfoVer;
		public string 	    ShareTxt;
		public string		ShareUrl_Ios;
		public string		ShareUrl_Android;
		public string		DefaultLang;
		public string		HcAdsGetUrl;
		public string[] 	LangDatas;
	}

	public class InfoData : ScriptableObject
	{
		public string 	    		ShareTxt;
		public string				ShareUrl_Ios;
		public string				ShareUrl_Android;
		public string				HcAdsGetUrl;
		public SystemLanguage		DefaultLang;
		public SystemLanguage[] 	LangDatas;
	}

	/// <summary>
	/// Body that Load posts to the server.
	/// </summary>
	public class SendData
	{
		public int         HcAppID; 
		public int         CurrentInfoVer; 
		public string      Lang; 
		public string      Device; 
		public string      Os; 
		public string      AppVer; 
	}    
}
