/*
 * Shows a single interstitial ad from a prefab. Create instantiates it under a parent and stores
 * the content and target URL, then either sets a still sprite or starts a frame animation. The
 * static intc keeps it to one view at a time until OnDestroy clears it. Both buttons raise
 * OnFinishAds with the content's appID, true for open and false for close, and then destroy the
 * object.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace HcAds
{
	public class interstitialView : MonoBehaviour, IHcAdsViewStatusHadler
	{
		private static interstitialView     intc;
        public event Action<int,bool>     OnFinishAds = delegate {  };

        [SerializeField]
		private Image                       render;
		[SerializeField]
		private Button                      openBtn;
		[SerializeField]
		private Button                      closeBtn;

        private hcAdsInterContent           content;
        private string                      URL;

		public static interstitialView Create (GameObject parent, hcAdsInterContent content, string URL)
		{
            // An open view is returned unchanged and the new content and URL are ignored, so
            // callers attach their handlers to the view already showing.
            if (intc != null) return intc;
			var prefab = Resources.Load<GameObject>(HcAds.HCADS_SETTING.PREFAB_NAME.INTERSTITIAL);
			var obj = Instantiate(prefab, parent.transform, false);
			intc = obj.GetComponent<interstitialView>();
			intc.setUp(content, URL);
			return intc;
        }

		private void setUp (hcAdsInterContent content, string URL)
		{
			this.content = content;
			this.URL = URL;
			if (this.content.sprites.Length == 1)
			{
				render.sprite = content.sprites[0];
			}
			else
			{
				// With three sprites and animLoop false, frames 0, 1 and 2 are shown animSpeed
				// seconds apart and the coroutine ends on frame 2. With animLoop true it goes back
				// to frame 0 after the next wait.
				StartCoroutine (startAnime ());
			}
		}

		private void Start ()
		{
			openBtn.onClick.AddListener (clickOpenBtn);
			closeBtn.onClick.AddListener (clickCloseBtn);
		}

		private void clickOpenBtn ()
		{
			if (OnFinishAds != null) OnFinishAds (content.appID, true);
			Application.OpenURL (URL);
			Destroy (gameObject);
		}

		public void close ()
		{
			clickCloseBtn ();
		}

		private void clickCloseBtn ()
		{
			if (OnFinishAds != null) OnFinishAds (content.appID, false);
			Destroy (gameObject);
		}

		private void OnDestroy ()
		{
			StopAllCoroutines ();
			// Dropping the handlers and clearing intc lets the next Create build a fresh view.
			OnFinishAds = null;
			content = null;
			render.sprite = null;
			intc = null;
		}

		private IEnumerator startAnime ()
		{
			var waitTime = new WaitForSeconds (content.animSpeed);
			var idx = 0;
			while (true)
			{
				render.sprite = content.sprites [idx];
				idx ++;
				if (idx == content.sprites.Length)
				{
					idx = 0;
					if (!content.animLoop) yield break;
				}
				yield return waitTime;
			}
		}
    }
}
