/*
 * Sample wiring: on Start it loops the default BGM, one button opens the story under the canvas
 * and logs when it ends, and another plays the jump sound.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// story 呼び出しのサンプルです　Scene load時に実行
/// </summary>
public class StoryAndSoundLoadSample : MonoBehaviour
{

  [SerializeField] private Canvas canvas;
  [SerializeField] private Button showStoryBtn;
  [SerializeField] private Button seBtn;

  void Start()
  {

    showStoryBtn.onClick.AddListener(ClickShowStoryBtn);
    seBtn.onClick.AddListener(ClickSeBtn);

    // メインBGM スタート
    soundManager.Instance.PlayBgm(soundManager.defaultBgmName, soundManger_clipState.BGM, true);

  }

  void ClickShowStoryBtn()
  {
    Story story = Story.CreateAndShow(canvas.gameObject);
    // Each click adds a handler to the returned story, which may be one already showing.
    story.OnEndStory += () =>
    {
      Debug.Log("END STORY");
    };
  }

  void ClickSeBtn()
  {
    soundManager.Instance.PlaySe("jump",soundManger_clipState.SE);
  }


}
