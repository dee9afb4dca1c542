/*
 * Exercises the settings, score board, story, item cut-in and game over panels, both inside the
 * main scene and in the sample scenes passed to Start. The helpers read an Image's sprite name by
 * object name and treat a cat whose Rigidbody2D is simulated as moving. They also seed scores
 * through the save data's own AddScore and set both sound preferences to on. Tests that switch
 * sound off restore it afterwards, so later tests start with sound on.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Xunit;

public class PanelTests : GameTest
{
	static string Sprite(string name) => GameObject.Find(name).GetComponent<Image>().sprite.name;

	static bool CatMoves() => Find<Player>().GetComponent<Rigidbody2D>().simulated;

	static void Scores(params float[] scores)
	{
		DataManager.SaveData.AllScore.Clear();
		foreach (var s in scores) DataManager.SaveData.AddScore(s);
	}

	static void SoundOn()
	{
		PlayerPrefs.SetInt("bgmDirection", 1);
		PlayerPrefs.SetInt("seDirection", 1);
	}

	[Fact]
	public void SettingsAnswerAfterOpenAnimationAndClose()
	{
		SoundOn();
		Start();
		Do("wait 1", "click SettingBtn", "click ReviewBtn");
		// Right after opening, the panel stops the cat and ignores the review button; after 0.6
		// the same click opens the store page.
		Assert.False(CatMoves());
		Assert.Equal(0, Count("OpenURL"));
		Do("wait 0.6", "click ReviewBtn", "click ShareBtn", "click SettingBtn");
		Assert.Equal(1, Count("OpenURL " + GameDefine.STORE_URL.ANDROID));
		Assert.Equal(1, Count("Analytics review"));
		var png = Path.Combine(Application.streamingAssetsPath, languageManager.Instance.langage.ToString(), "share.png");
		// The shared image path depends on the current language's folder under streaming assets.
		Assert.Single(Log, l => l.Contains("Share:") && l.EndsWith(png));
		Assert.Single(Object.FindObjectsOfType<Setting>());
		Do("click StoryBtn", "wait 0.1");
		Assert.NotNull(Find<Story>());
		Do("click SettingCloseBtn", "wait 0.1");
		Assert.False(Setting.isActive);
		Assert.True(CatMoves());
	}

	[Fact]
	public void SoundButtonsSwapSpritesAndAreKeptAcrossLaunches()
	{
		SoundOn();
		// PlayerPrefs outlive a Start, so the finally block restores sound even when an assertion
		// fails.
		try
		{
			Start();
			Do("wait 0.5", "click SettingBtn", "wait 0.6", "click BgmBtn", "click SeBtn");
			Assert.Equal("sound_off", Sprite("BgmBtn"));
			Assert.Equal("sound_off", Sprite("SeBtn"));
			Assert.Equal(2, Count("Mixer Mixer to snapshot bgm_off"));
			// The log is cleared so the counts below come only from the second launch, which must
			// apply the saved off state by itself.
			Log.Clear();
			Start();
			Do("wait 0.5", "click SettingBtn", "wait 0.6");
			Assert.Equal(1, Count("Mixer Mixer to snapshot bgm_off"));
			Assert.False(soundManager.Instance.onSe);
			Assert.Equal("sound_off", Sprite("BgmBtn"));
			Do("click BgmBtn");
			Assert.Equal("sound_on", Sprite("BgmBtn"));
			Assert.Equal(1, Count("Mixer Mixer to snapshot all"));
		}
		finally { SoundOn(); }
	}

	[Fact]
	public void ScoreBoardFromResultRanksSavedScores()
	{
		Scores(1, 7, 2, 90, 3, 400);
		Start("GameOver");
		Do("wait 4", "click ScoreBtn", "click ScoreBtn", "wait 0.2");
		Assert.Single(Object.FindObjectsOfType<ScoreBord>());
		var rows = Find<ScoreBord>().transform.Find("Contents").Cast<Transform>().ToList();
		Assert.Equal(new[] { "rank_1", "rank_2", "rank_3", "rank_other2", "rank_other", "rank_other2" },
			rows.Select(r => r.Find("Lank").GetComponent<Image>().sprite.name));
		// The shown values are the saved scores times 100, sorted from highest: 400 becomes 40,000
		// and 1 becomes 100.
		Assert.Equal(new[] { "40,000", "9,000", "700", "300", "200", "100" },
			rows.Select(r => r.Find("Score").GetComponent<TextMeshProUGUI>().text));
		// Only rows from the fourth onward show a rank number; the first three rely on their own
		// sprites.
		Assert.Equal(new[] { false, false, false, true, true, true }, rows.Select(r => r.Find("LankTxt").gameObject.activeSelf));
		Assert.Equal("6", rows[5].Find("LankTxt").GetComponent<TextMeshProUGUI>().text);
		Do("click ScoreBordCloseBtn", "wait 0.1");
		// The board closes with a delay: it is still open 0.1 after the close click and gone by
		// 0.4.
		Assert.True(ScoreBord.isActive);
		Do("wait 0.3");
		Assert.False(ScoreBord.isActive);
	}

	[Fact]
	public void StoryPlaysThroughItsImagesAndEnds()
	{
		SoundOn();
		Start("StoryAndSound");
		Do("wait 0.5", "click PlaySeBtn", "click ShowStoryBtn", "wait 0.1");
		Assert.Equal(1, Count("Play opening"));
		Assert.Equal(1, Count("Play jump"));
		Assert.Equal("1", Sprite("StoryImg"));
		// Timeline from the click: image 1 at 0.1, image 3 at 6.2, its variant at 6.4, image 21 at
		// 56.4, and the story closed by 57.9.
		Do("wait 6.1");
		Assert.Equal("3", Sprite("StoryImg"));
		Do("wait 0.2");
		Assert.Equal("3_", Sprite("StoryImg"));
		Assert.Equal(1, Count("Play story_advancementshit"));
		Do("wait 50");
		Assert.Equal("21", Sprite("StoryImg"));
		Assert.Equal(1, Count("Play story_thebirtthoflife"));
		Do("wait 1.5");
		Assert.False(Story.isActive);
		Assert.Equal(1, Count("END STORY"));
		// When the story ends, every effect source has had its clip cleared; the BGM source is
		// left out of this check.
		Assert.All(soundManager.Instance.GetComponentsInChildren<AudioSource>().Where(s => s.name != "BGM"), s => Assert.Null(s.clip));
	}

	[Fact]
	public void StoryClosesOnTapOnlyAfterFadeIn()
	{
		Start("StoryAndSound");
		// A tap in the first 0.1 after opening is ignored. A later tap closes the story between
		// 0.2 and 0.4 afterwards.
		Do("wait 0.1", "click ShowStoryBtn", "wait 0.1", "click StoryImg", "wait 0.5");
		Assert.True(Story.isActive);
		Do("click StoryImg", "wait 0.2");
		Assert.True(Story.isActive);
		Do("wait 0.2");
		Assert.False(Story.isActive);
		Assert.Equal(1, Count("END STORY"));
	}

	[Fact]
	public void ItemCutInCyclesAfterRewardVideoAndRemovesItself()
	{
		Start();
		Do("wait 1");
		Find<Player>().transform.position = GameObject.Find("VideoPlay").transform.position;
		Do("wait 0.1", "click YesBtn");
		for (var i = 0; i < 300 && Find<ItemCutInAnime>() == null; i++) Do("wait 0.01");
		var ended = 0;
		Find<ItemCutInAnime>().OnEndAnime += () => ended++;
		// This query is lazy, so each sprite read and wait runs only when Assert.Equal enumerates
		// it. That happens after OnEndAnime is hooked, and the samples are taken 0.15 apart.
		var seen = Enumerable.Range(0, 4).Select(_ => { var s = Sprite("Item"); Do("wait 0.15"); return s; });
		Assert.Equal(new[] { "item_1", "item_2", "item_3", "item_1" }, seen);
		Do("wait 1");
		Assert.Null(Find<ItemCutInAnime>());
		Assert.Equal(1, ended);
	}

	[Fact]
	public void ScoreBordSampleShowsEmptyTextAndLogsClose()
	{
		Scores();
		Start("ScoreBord");
		Do("wait 0.1", "click ShowScoreBordBtn", "wait 0.1");
		Assert.Equal("NO SCORE", GameObject.Find("EmptyScoreTxt").GetComponent<Text>().text);
		// With no scores saved, the empty text shows and no content object exists.
		Assert.Null(GameObject.Find("Content"));
		Do("click ScoreBordCloseBtn", "wait 0.4");
		Assert.Equal(1, Count("CLOSE"));
		Assert.False(ScoreBord.isActive);
	}

	[Fact]
	public void GameOverSampleRunsItsSequenceOverSavedScore()
	{
		Scores(12.34f);
		Start("GameOver");
		Do("wait 0.1");
		Assert.Equal(1, Count("Play fall_toillet"));
		Assert.Null(GameObject.Find("PlayAgainBtn"));
		Do("wait 4");
		// A saved 12.34 shows as 1,234, the same times-100 scale the score board uses.
		Assert.Equal("HIGH SCORE : 1,234 <size=\"50\">cm</size>", GameObject.Find("CurrentHighScoreTxt").GetComponent<TextMeshProUGUI>().text);
		Assert.NotNull(GameObject.Find("PlayAgainBtn"));
		Assert.NotNull(GameObject.Find("ShareBtn"));
		Assert.Equal(1f, Find<Result>().transform.Find("Bg").GetComponent<SpriteRenderer>().color.a);
	}
}
