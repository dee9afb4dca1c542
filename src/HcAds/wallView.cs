/*
 * Shows the wall ad. Create instantiates one view under a parent, and setUp starts loadContents,
 * which adds one wallViewContet icon for each eligible app. The static intc keeps it to a single
 * instance until OnDestroy clears it. An icon click raises OnFinishAds with that app's ID and true
 * while the wall stays open. The close button raises it with -1 and false and then destroys the
 * wall.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace HcAds
{
	public class wallView : MonoBehaviour, IHcAdsViewStatusHadler
	{
		private static wallView     intc;
		public  event Action<int, bool>     OnFinishAds = delegate { };

		[SerializeField]
		private GameObject                  contentsParent;
		[SerializeField]
		private Button                      closeBtn;

		private hcAdsWallData               content;
		private hcAdsMetaData               meta;

		private wallViewContet[]        viewContents;
        
		public static wallView Create (GameObject parent, hcAdsWallData content, hcAdsMetaData meta)
		{
			// An open wall is returned as it is, without the new content.
			if (intc != null) return intc;
			var prefab = Resources.Load<GameObject>(HcAds.HCADS_SETTING.PREFAB_NAME.WALL);
			var obj = Instantiate(prefab, parent.transform, false);
			intc = obj.GetComponent<wallView>();
			intc.setUp(content, meta);
			return intc;
		}

		private void setUp (hcAdsWallData content, hcAdsMetaData meta)
		{
			this.content = content;
			this.meta = meta;
			StartCoroutine(loadContents());
		}

		private void Start ()
		{
			closeBtn.onClick.AddListener (clickCloseBtn);
		}

		//ウォール広告に使用するアイコンの作成
		private IEnumerator loadContents ()
		{
			// Indexed like meta.contents, so icons follow meta order and skipped entries leave
			// null slots.
			viewContents = new wallViewContet[meta.contents.Length];
			for (int i = 0; i < meta.contents.Length; i++)
			{
				// This app, entries without an Android URL and metas with no matching wall entry
				// get no icon.
				if (meta.contents[i].appID == HcInfo.HCINFO_SETTING.MY_APP_ID ||
					string.IsNullOrEmpty (meta.contents [i].androidUrl)) continue;
				var content = this.content.contents.FirstOrDefault(x => x.appID == meta.contents[i].appID);
				if (content != null)
				{
					viewContents[i] = loadContent(meta.contents[i], content);
					viewContents[i].OnClickAds += clickGetContent;
                }
                // Yields one frame for every meta entry, skipped or not, so icon creation is
                // spread across frames.
                yield return new WaitForEndOfFrame();
			}
		}

		//アイコンとテキストコンポーネントを作成
		private wallViewContet loadContent (hcAdsMeta meta, hcAdsWallContent content)
        {
			return wallViewContet.Create(contentsParent, meta, content);
		}

		//バナーがクリックされた時のイベント
		private void clickGetContent (int appID)
		{
			if (OnFinishAds != null) OnFinishAds (appID, true);
		}

		public void close ()
		{
			clickCloseBtn ();
		}

		private void clickCloseBtn ()
		{
			if (OnFinishAds != null) OnFinishAds (-1, false);
			Destroy (gameObject);
		}

		private void OnDestroy ()
		{
			OnFinishAds = null;
			content = null;
			meta = null;
			intc = null;
		}
	}
}
