/*
 * Shows a full-screen story slideshow under a given parent, one instance at a time. CreateAndShow
 * loads the prefab, shows the first image and starts a fade-in. Update drives both fades, and when
 * the fade-in ends AutoStory steps through StoryContents, holding each image for its interval. A
 * click or the end of the list starts the fade-out, after which OnEndStory fires and the object is
 * destroyed.
 */
using UnityEngine;
using System.Collections;
using MsgPack;
using UnityEngine.UI;
using DG.Tweening;
using System.IO;
using UnityEngine.Events;

/// <summary>
/// ストーリーを制御するクラス
/// </summary>
public class Story : MonoBehaviour {

  // 画像の直下pathは静的に。
  private static readonly string RESOUCES_STORY_ROOT_PATH = "Story";

  // プレハブの名前も静的に
  private static readonly string RESOUCES_PREFAB_PATH = Path.Combine(RESOUCES_STORY_ROOT_PATH, "storyBord");

  [SerializeField] private CanvasGroup Group;
  [SerializeField] private Button Render;

  public event System.Action OnEndStory = () => { };

  /// <summary>
  /// Set on creation and cleared in OnDestroy; while it is set, CreateAndShow returns it instead of
  /// making another.
  /// </summary>
  private static Story intc;
  public static bool isActive { get { return intc != null; } }

  private bool isFadeIn = false;
  private bool isFadeOut = false;

  private int currentIdx = 0;

  /// <summary>
  /// Alpha gained per second is 4, so the fade-in takes 0.25 s; fade-out loses 3 per second, about
  /// 0.33 s from full.
  /// </summary>
  private static readonly float FADE_IN_ADD_ALPHA = 1f / 0.25f;
  private static readonly float FADE_OUT_ADD_ALPHA = 3f;



  /// <summary>
  /// 作成＆表示
  /// </summary>
  /// <param name="parent">親はここを指定します。</param>
  /// <returns></returns>
  public static Story CreateAndShow(GameObject parent)
  {
    // すでに生成されていれば、何もしない
    if (intc != null) return intc;

    var prefab = Resources.Load<GameObject>(RESOUCES_PREFAB_PATH);
    var go = Instantiate(prefab, parent.transform, false);
    intc = go.GetComponent<Story>();
    intc.Show();
    return intc;
  }




  private void Show()
  {
    // Next must run before StartFadeIn, because Next does nothing while isFadeIn is set.
    Next();
    StartFadeIn();
  }

  private void Start()
  {
    Render.onClick.AddListener(ClickBtn);
  }
  void ClickBtn()
  {
    Close();

  }

  private IEnumerator AutoStory()
  {
    while (true)
    {
      // Waits for the interval of the image already on screen, in unscaled real time, so
      // Time.timeScale does not change the pace.
      if (currentIdx > 0) yield return new WaitForSecondsRealtime(StoryContents.CONTENTS[currentIdx - 1].interval);

      if (currentIdx < StoryContents.CONTENTS.Length)
      {
        // The sounds are keyed to the image about to be shown.
        if (StoryContents.CONTENTS[currentIdx].imgName == "3_") {
          soundManager.Instance.PlaySe("story_advancementshit", soundManger_clipState.SE);
        }
        else if (StoryContents.CONTENTS[currentIdx].imgName == "10") {
          soundManager.Instance.PlaySe("story_thebirtthoflife", soundManger_clipState.SE);
        }
      }

      Next();

      if (currentIdx > StoryContents.CONTENTS.Length) yield break;
    }
  }

  public void Close()
  {
    StartFadeOut();
  }

  private void OnDestroy()
  {
    StopAllCoroutines();
    if (OnEndStory != null) OnEndStory = null;
    Render.image.sprite = null;
    // Clearing the static lets CreateAndShow build a fresh story next time.
    intc = null;
    if (soundManager.Instance != null) {
      soundManager.Instance.StopAllSe();
    }
    Resources.UnloadUnusedAssets();
  }






  private void Next()
  {
    // Steps are ignored during either fade.
    if (isFadeIn || isFadeOut) return;

    // Past the last entry, e.g. currentIdx 27 for the 27 contents, the story fades out instead of
    // loading an image.
    if (currentIdx >= StoryContents.CONTENTS.Length)
    {
      StartFadeOut();
      return;
    }

    Render.image.sprite = GetResoucesImg(currentIdx);
    currentIdx++;

    // 大サイズアッセットのアンロード
    Resources.UnloadUnusedAssets();
  }

  // Fade in の始まり
  void StartFadeIn()
  {
    if (isFadeOut) return;
    Group.alpha = 0;
    isFadeIn = true;
  }

  void EndFadeIn()
  {
    StartCoroutine(AutoStory());
  }


  void StartFadeOut()
  {
    // Close during the fade-in is ignored, just as a fade-in requested during the fade-out is.
    if (isFadeIn) return;
    Group.alpha = 1;
    isFadeOut = true;
  }

  void EndFadeOut()
  {
    if (OnEndStory != null) OnEndStory();
    Destroy(gameObject);
  }

  void Update()
  {
    if (isFadeIn)
    {
      Group.alpha += FADE_IN_ADD_ALPHA * Time.deltaTime;
      if (Group.alpha >= 1)
      {
        Group.alpha = 1;
        isFadeIn = false;
        EndFadeIn();
      }
    }

    if (isFadeOut)
    {
      Group.alpha -= FADE_OUT_ADD_ALPHA * Time.deltaTime;
      if (Group.alpha <= 0)
      {
        Group.alpha = 0;
        isFadeOut = false;
        EndFadeOut();
      }
    }
  }

  // resoucesImgIdx は、StoryContents.CONTENTS のIndex番号
  Sprite GetResoucesImg(int resoucesImgIdx)
  {
    if (resoucesImgIdx < 0 || resoucesImgIdx >= StoryContents.CONTENTS.Length) return null;
    return Resources.Load<Sprite>(Path.Combine(RESOUCES_STORY_ROOT_PATH, StoryContents.CONTENTS[resoucesImgIdx].imgName));
  }

}
