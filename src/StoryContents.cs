/*
 * Lists the story's images in play order with how long each stays on screen, in seconds; Story
 * loads each name from the Story resources folder, and AutoStory waits that interval before
 * advancing.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 各文書画像切り替えの間隔を制御する
/// </summary>
public static class StoryContents
{
  public static readonly float DEFAULT_STORY_SPEED = 2f;

  /// <summary>
  /// There are 27 entries whose intervals add up to 56.2 seconds; Story plays extra sounds on
  /// reaching the entries named 3_ and 10.
  /// </summary>
  public static readonly StoryContent[] CONTENTS = {

	new StoryContent("1" , DEFAULT_STORY_SPEED),
	new StoryContent("2" , DEFAULT_STORY_SPEED),
	new StoryContent("3" , DEFAULT_STORY_SPEED),
	new StoryContent("3_" , 3.8f),
	new StoryContent("4" , DEFAULT_STORY_SPEED),
	new StoryContent("5" , DEFAULT_STORY_SPEED),
	new StoryContent("6",  DEFAULT_STORY_SPEED),
	new StoryContent("7" , 1.7f),
	new StoryContent("8" , 0.9f),
	new StoryContent("8_1" , 0.9f),
	new StoryContent("8_2", 0.9f),
	new StoryContent("8_3",  0.9f),
	new StoryContent("8_4" , 1.6f),
	new StoryContent("9" , 3f),
	new StoryContent("10" , DEFAULT_STORY_SPEED),
  new StoryContent("11" , DEFAULT_STORY_SPEED),
  new StoryContent("11_", 3f),
  new StoryContent("12" , DEFAULT_STORY_SPEED),
  new StoryContent("13" , 2.5f),  //planetフェードイン
  new StoryContent("14" , 2.5f),  //planetフェードアウト
  new StoryContent("15" , DEFAULT_STORY_SPEED),
  new StoryContent("16" , DEFAULT_STORY_SPEED),
  new StoryContent("17",  2.5f),
  new StoryContent("18" , DEFAULT_STORY_SPEED),  //planetフェードイン
  new StoryContent("19" , DEFAULT_STORY_SPEED),
  new StoryContent("20" , DEFAULT_STORY_SPEED),
  new StoryContent("21" , 4f)


  };

}

/// <summary>
/// One story step: the resource name of its image and the number of seconds it is held.
/// </summary>
public class StoryContent
{
  public string imgName;
  public float interval;


  public StoryContent(string imgName, float interval)
  {
    this.imgName = imgName;
    this.interval = interval;

  }
}
