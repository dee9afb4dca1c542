/*
 * A sample that wires three buttons to the ad manager's interstitial, wall and native icon calls
 * and logs what their callbacks return. At start it also runs a coroutine that fetches info data
 * and writes its share text and two share URLs into a Text field. The info fetch and icon loading
 * are coroutines, so they are passed to StartCoroutine rather than called directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using HcAds;
using HcInfo;

public class hcAdsLoadSample : MonoBehaviour {

    public Button interBtn;
    public Button wallBtn;
    public Button nativeBtn;
    public Text shareTxt;

	// Use this for initialization
	void Start () {
        interBtn.onClick.AddListener(clickInter);
        wallBtn.onClick.AddListener(clickWall);
        nativeBtn.onClick.AddListener(clickNativeBtn);



        StartCoroutine(loadInfo());
    }

    IEnumerator loadInfo()
    {
        InfoData data = null;
        // Yielding on the nested coroutine waits until GetInfo finishes, so its callback has
        // assigned data before the lines below read it.
        yield return StartCoroutine(HcInfo.manager.Instance.GetInfo((InfoData _data) => 
        {
            data = _data;
        }));
        shareTxt.text = data.ShareTxt + "\n";
        shareTxt.text += data.ShareUrl_Ios + "\n";
        shareTxt.text += data.ShareUrl_Android + "\n";
    }

    void clickInter()
    {
        // The callback receives an app id and an end flag, logged as "id / flag".
        HcAds.manager.Instance.showInterstitial((int appId, bool isEnd) => {
            Debug.Log(appId.ToString() + " / " + isEnd.ToString());
        });
    }

    void clickWall()
    {
        HcAds.manager.Instance.showWall((int appId, bool isEnd) => {
            Debug.Log(appId.ToString() + " / " + isEnd.ToString());
        });
    }

    void clickNativeBtn()
    {
        StartCoroutine(HcAds.manager.Instance.loadIcons((hcAdsNativeData d) => {
            for (int i = 0; i < d.contents.Count; ++i)
            {
                // Entries are numbered from 1, so the first icon logs as "1".
                Debug.Log((i + 1).ToString() + " ----------------------");
                Debug.Log(d.contents[i].meta.appID);
                Debug.Log(d.contents[i].meta.appName);
                Debug.Log(d.contents[i].sprite.name);
            }
        }));
    }
}
