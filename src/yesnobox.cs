/*
 * Builds a dialog from the YesNobox prefab under the static wrapObject, which must be set before
 * Create. Either button raises its event and destroys the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class yesNobox : MonoBehaviour {

	// イベント関数定義.
	public event Action OnClickYes = ()=>{}; 
	// 次へが押された時のイベント.
	public event Action OnClickNo = ()=>{}; 
	// コレが押された時のイベント.

	public static GameObject wrapObject;
	[SerializeField] public Text titleTxt;
	[SerializeField] public Text YbtnTxt;
	[SerializeField] public Text NbtnTxt;
	[SerializeField] public Button Ybtn;
	[SerializeField] public Button NBtn;

	public static yesNobox Create () {
		if (wrapObject == null) {
			Debug.LogError ("こいつは必ず設定してやってくれ");
		}
		GameObject prefab = Resources.Load<GameObject> ("YesNobox");
		GameObject obj = GameObject.Instantiate (prefab, wrapObject.transform, false);	
		return obj.GetComponent<yesNobox>();
	}

	void Awake () {
		setUpCloseEvent ();
	}

	public void setText(string titleTxt,string yesTxt = null,string noTxt = null){
		// Clearing and rewiring leaves exactly one close listener per button; handlers on
		// OnClickYes and OnClickNo are kept.
		this.Ybtn.onClick.RemoveAllListeners ();
		this.NBtn.onClick.RemoveAllListeners ();
		setUpCloseEvent ();
		this.titleTxt.text = titleTxt;
		this.YbtnTxt.text = yesTxt;
		this.NbtnTxt.text = noTxt;
		// A null noTxt gives a single-button dialog.
		this.NBtn.gameObject.SetActive (noTxt != null);
	}

	void setUpCloseEvent(){
		this.Ybtn.onClick.AddListener (()=>{
			if (this.OnClickYes != null) {
				this.OnClickYes();
			}
			Destroy(this.gameObject);
		});
		this.NBtn.onClick.AddListener (()=>{
			if (this.OnClickNo != null) {
				this.OnClickNo();
			}
			Destroy(this.gameObject);
		});
	}

	void OnDestroy(){
		// Drops subscriber references once the dialog is gone.
		OnClickYes = null;
		OnClickNo = null;
	}
}
