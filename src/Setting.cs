/*
 * Runs the single settings popup. It is loaded from Resources under the given parent, its buttons
 * wire up only when the open animation reports its end, and closing raises OnClose and destroys
 * it. Sound buttons flip between their prefab sprite and one shared off sprite, and each flip
 * passes both current on/off states to the sound manager. Other buttons open the store page, share
 * a per-language image or open the story screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System;
using System.IO;
using System.Collections.Generic;

public class Setting : MonoBehaviour
{

	// 動的なリソースのパスを定義.
	static readonly string RESOUCES_PREFAB_PATH = "Setting";

	// シングルトン参照時のメンバ
	static Setting intc;
	SoundDirection BGM;
	SoundDirection SE;
	[SerializeField] Button ReviewBtn;
	[SerializeField] Button ShareBtn;

	[SerializeField] Button BgmBtn;
	[SerializeField] Button SeBtn;
	[SerializeField] Button StoryBtn;
	[SerializeField] Button CloseBtn;

	[SerializeField] Sprite OffSoundSprite;


	// イベント関数定義.
	public event Action OnClose = () => { };
	// 閉じた時のイベント.

	// 生成されているかどうか
	public static bool isActive
	{
		get
		{
			return intc != null;
		}
	}

	// 動的生成.
	public static Setting CreateAndShow(GameObject parent)
	{
		// Returns the open popup instead of stacking a second one; intc is cleared in OnDestroy.
		if (intc != null)
		{
			return intc;
		}
		GameObject prefab = Resources.Load<GameObject>(RESOUCES_PREFAB_PATH);
		GameObject obj = GameObject.Instantiate(prefab, parent.transform, false);
		intc = obj.GetComponent<Setting>();
		return intc;
	}

	void Awake()
	{
		// The on-sprite is read from each button's image at this point, so the prefab must show
		// the on state.
		this.BGM = new SoundDirection(BgmBtn.image, OffSoundSprite);
		this.SE = new SoundDirection(SeBtn.image, OffSoundSprite);
	}

	void Start()
	{
		// Syncs both buttons to the sound manager's current flags.
		BGM.Active(soundManager.Instance.onBgm);
		SE.Active(soundManager.Instance.onSe);
	}

	void OnDestroy()
	{
		this.OnClose = null;
		Setting.intc = null;
		// Frees assets left unreferenced once the popup is gone.
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Called by the open animation's event when it ends, so the buttons stay inert until then.
	/// </summary>
	void AnimationEnd()
	{
		this.AllBtnActive(true);
	}

	void ClickReviewBtn()
	{
		Application.OpenURL(GameDefine.STORE_URL.ANDROID);
		Analytics.CustomEvent("review", new Dictionary<string, object>
		{
			{ "OS", Application.platform == RuntimePlatform.IPhonePlayer ? "iOS" : "Android" }
		});
	}

	void ClickShareBtn()
	{
		// The image path is streamingAssets/<language>/share.png, with the language enum's name as
		// the folder.
		string currentLanguagePath = Path.Combine(Application.streamingAssetsPath, languageManager.Instance.langage.ToString());
		string path = Path.Combine(currentLanguagePath, "share.png");
		GameManager.Instance.ShareManager.share(null, path);
	}

	void ClickBgmBtn()
	{
		this.BGM.Toggle();

		// The SE state goes first and the BGM state second; both are sent even though only one
		// changed.
		soundManager.Instance.snapShotDirection (this.SE.IsActive, this.BGM.IsActive);

	}

	void ClickSeBtn()
	{
		this.SE.Toggle();

		soundManager.Instance.snapShotDirection (this.SE.IsActive, this.BGM.IsActive);
	}

	void ClickStoryBtn()
	{
		Story.CreateAndShow(UIManager.Instance.MainCanvas);
	}

	void ClickCloseBtn()
	{
		if (this.OnClose != null)
		{
			this.OnClose();
		}
		Destroy(this.gameObject);
	}

	void AllBtnActive(bool isActive)
	{
		if(isActive)
		{
			this.ReviewBtn.onClick.AddListener(this.ClickReviewBtn);
			this.ShareBtn.onClick.AddListener(this.ClickShareBtn);
			this.BgmBtn.onClick.AddListener(this.ClickBgmBtn);
			this.SeBtn.onClick.AddListener(this.ClickSeBtn);
			this.StoryBtn.onClick.AddListener(this.ClickStoryBtn);
			this.CloseBtn.onClick.AddListener(this.ClickCloseBtn);
		}
		else
		{
			this.ReviewBtn.onClick.RemoveListener(this.ClickReviewBtn);
			this.ShareBtn.onClick.RemoveListener(this.ClickShareBtn);
			this.BgmBtn.onClick.RemoveListener(this.ClickBgmBtn);
			this.SeBtn.onClick.RemoveListener(this.ClickSeBtn);
			this.StoryBtn.onClick.RemoveListener(this.ClickStoryBtn);
			this.CloseBtn.onClick.RemoveListener(this.ClickCloseBtn);
		}
	}

	/// <summary>
	/// Holds one sound toggle's state and shows it on the button image; IsActive starts false until
	/// Active is called.
	/// </summary>
	class SoundDirection
	{
		public bool IsActive { get; private set; }

		Image Render;
		Sprite OnSoundSprite;
		Sprite OffSoundSprite;

		public SoundDirection(Image Render, Sprite OffSoundSprite)
		{
			this.Render = Render;
			this.OnSoundSprite = Render.sprite;
			this.OffSoundSprite = OffSoundSprite;
		}

		public void Toggle()
		{
			this.Active(!this.IsActive);
		}

		public void Active(bool IsActive)
		{
			this.IsActive = IsActive;
			Render.sprite = IsActive ? this.OnSoundSprite : this.OffSoundSprite;

		}
	}
}
