/*
 * Shows a one-at-a-time continue panel loaded from Resources. It counts down through a sprite
 * sequence with a heartbeat sound and offers continue or skip. CreateAndShow reuses the live
 * instance, and OnDestroy clears it so a later call builds a new one. Each outcome raises Onclick
 * with CONTINUE or SKIP and destroys the panel. The countdown running out, or the app pausing,
 * counts as skip.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System;
using System.Collections.Generic;

public class Continue : MonoBehaviour {

	// 動的なリソースのパスを定義.
	static readonly string RESOUCES_PREFAB_PATH = "Continue";
	/// <summary>
	/// Seconds each countdown sprite stays up; with four sprites the panel skips itself after 4 ×
	/// 1.7 = 6.8 s.
	/// </summary>
	static readonly float ONE_TIME	= 1.7f;

	// シングルトン参照時のメンバ
	static Continue intc;

	public enum BtnType{
		CONTINUE = 0,
		SKIP,
	}

	[SerializeField] Image CountRender;

	[SerializeField] Button ContinueBtn;
	[SerializeField] Button SkipBtn;

	 //インスペクタでSpriteを参照
    [SerializeField] Sprite[] countSprite; 

	// イベント関数定義.
	public event Action<BtnType> Onclick = delegate{};

	// 生成されているかどうか
	public static bool isActive{
		get{
			return intc != null;
		}
	}

	// 動的生成.
	public static Continue CreateAndShow(GameObject parent)
	{
		if (intc != null) {
			return intc;
		}
		GameObject prefab = Resources.Load<GameObject> (RESOUCES_PREFAB_PATH);
		GameObject obj = GameObject.Instantiate (prefab,parent.transform,false);
		intc = obj.GetComponent<Continue>();
		return intc;
	}

	void Awake () {
		this.CountRender.sprite = this.countSprite[0];
	}

	IEnumerator Counter()
	{	
 		WaitForSeconds waitTime = new WaitForSeconds(ONE_TIME);	
		int currentCount = 0;
				
        while(true)
        {   
			soundManager.Instance.PlaySe ("heartbeats", soundManger_clipState.SE);
            // The sprite index equals the number of beats shown so far, so every sprite gets one
            // full wait before the count ends.
            this.CountRender.sprite = this.countSprite[currentCount];
			currentCount++;
			yield return waitTime;
            if(currentCount >= this.countSprite.Length)
            {
				break;
            }     
        }

		this.ClickSkipBtn();
    }

	void Start () {
        this.StartCoroutine(this.Counter());		

		this.ContinueBtn.onClick.AddListener(this.ClickContinueBtn);
		this.SkipBtn.onClick.AddListener(this.ClickSkipBtn);
	}

	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			this.ClickSkipBtn();
		}
	}

	void ClickContinueBtn()
	{
		Analytics.CustomEvent ("continue_offer");

		// With no video ready, the countdown stops and the panel stays open until the error dialog
		// is closed, and closing it skips.
		if (AdsManager.Instance.VideoIsReady == false) {
			StopAllCoroutines ();
			yesNobox yn = yesNobox.Create ();
			yn.setText ("広告を取得できませんでした。", "閉じる", null);
			yn.OnClickYes += ClickSkipBtn;
			return;
		}

		// The flag on the shared ads manager is set before subscribers hear CONTINUE.
		AdsManager.Instance.IsStockRewordVideo = true;
		if (this.Onclick != null) {
			this.Onclick(BtnType.CONTINUE);
		}
		Destroy (this.gameObject);
	}

	void ClickSkipBtn()
	{
		Analytics.CustomEvent ("continue_doesnt_offer");

		if (this.Onclick != null) {
			this.Onclick(BtnType.SKIP);
		}
		Destroy (this.gameObject);
	}

	void OnDestroy()
	{
		StopAllCoroutines();
		// Dropping the handlers and the instance here covers every exit path, including
		// destruction by the scene.
		this.Onclick = null;
		Continue.intc = null;
	}
}
