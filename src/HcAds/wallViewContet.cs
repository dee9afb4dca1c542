/*
 * Represents one icon row on the wall. Create instantiates it from a prefab and setUp fills the
 * icon, title and description from the wall entry and its meta. Clicking the row raises OnClickAds
 * with the appID, then opens the meta's Android URL.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace HcAds
{
	public class wallViewContet : MonoBehaviour
	{
		[SerializeField]
		private Button                      getBtn;
		[SerializeField]
		private Image                       iconRender;
		[SerializeField]
		private Text						title;
		[SerializeField]
		private Text						disc;

        private hcAdsMeta					meta;
		private hcAdsWallContent			content;

		/// <summary>
		/// Loaded on the first Create and reused by later ones.
		/// </summary>
		private static GameObject			prefab;
        public event Action<int>			OnClickAds = delegate {  };

		public static wallViewContet Create(GameObject parent, hcAdsMeta meta, hcAdsWallContent content)
		{
			if (prefab == null)
			{
				prefab = Resources.Load<GameObject>(HcAds.HCADS_SETTING.PREFAB_NAME.WALL_CONTENT);
			}
			var obj = Instantiate(prefab, parent.transform, false);
			var viewContent = obj.GetComponent<wallViewContet>();
			viewContent.setUp(meta, content);
			return viewContent;
		}

		private void setUp (hcAdsMeta meta, hcAdsWallContent content)
        {
			this.meta 			= meta;
			this.content 		= content;
			iconRender.sprite	= this.content.sprite;
			title.text			= this.meta.appName;
			disc.text			= this.meta.appDisc;
		}

		private void Start ()
        {
			getBtn.onClick.AddListener (clickBtn);
		}

		private void clickBtn ()
		{
			if (OnClickAds != null) OnClickAds (meta.appID);
			Application.OpenURL (meta.androidUrl);
		}

		private void OnDestroy ()
		{
			iconRender.sprite = null;
			meta = null;
			content = null;
			OnClickAds = null;
		}
	}
}
