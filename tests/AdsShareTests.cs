using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class AdsShareTests : GameTest
{
	static Player Cat => Find<Player>();
	/// <summary>
	/// The cat counts as frozen while physics does not simulate its body. The tests expect that
	/// while the yes/no box is open.
	/// </summary>
	static bool CatMoves => Cat.GetComponent<Rigidbody2D>().simulated;

	/// <summary>
	/// The default 1.5 s gives the spot time to show. With 0.2 the spot stays hidden and touching
	/// it offers nothing.
	/// </summary>
	void TouchSpot(string wait = "1.5")
	{
		Start();
		Do($"wait {wait}");
		Cat.transform.position = Find<VideoPlay>().transform.position;
		Do("wait 0.1");
	}

	/// <summary>
	/// Placing the cat on the ObjectRemover with zero velocity ends the run, as the game_over
	/// counts show.
	/// </summary>
	void Drop()
	{
		Cat.transform.position = Find<ObjectRemover>().transform.position;
		Cat.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		Do("wait 0.1");
	}

	/// <summary>
	/// The 6 s wait lets the game-over flow reach the result screen before PlayAgain or Share is
	/// clicked.
	/// </summary>
	void GameOver()
	{
		Do("wait 0.1");
		Drop();
		Do("wait 6");
	}

	/// <summary>
	/// The Continue tests seed three earlier scores. The rest start from none.
	/// </summary>
	static void Scores(int n)
	{
		DataManager.SaveData.AllScore.Clear();
		for (int i = 0; i < n; i++) DataManager.SaveData.AddScore(0.5f);
	}

	[Fact]
	public void WatchingTheSpotsVideoGivesOneJumpCharge()
	{
		TouchSpot();
		var spot = Find<VideoPlay>().gameObject;
		Assert.True(spot.GetComponent<SpriteRenderer>().enabled);
		Assert.Equal("動画をみると\nアイテムゲットだよ！", Find<yesNobox>().titleTxt.text);
		Assert.False(CatMoves);
		Do("click YesBtn", "wait 3.2");
		Assert.Equal(1, Count("Analytics ad_offer"));
		Assert.Equal(1, Count("AdMob reward video closed"));
		Assert.NotNull(Find<ItemCutInAnime>());
		Assert.False(spot.activeSelf);
		Assert.True(CatMoves);

		GameManager.Instance.ChangeStatus(GameStatus.PLAYING);
		Do("wait 0.1");
		Assert.Equal("1", UIManager.Instance.JumpSkillTimesText.text);
		Do("click JumpSkillBtn", "wait 0.1");
		Assert.Equal(1, Count("Play imo"));
		Assert.Equal(0, Cat.GetComponent<JumpSkill>().availableTimes.Value);
		Assert.False(UIManager.Instance.JumpSkillButton.gameObject.activeSelf);
	}

	[Fact]
	public void DecliningTheSpotsVideoHidesIt()
	{
		TouchSpot();
		Do("click NoBtn", "wait 0.1");
		Assert.Equal(1, Count("Analytics ad_doesnt_offer"));
		Assert.Equal(0, Count("reward video shown"));
		Assert.Null(Find<VideoPlay>());
		Assert.True(CatMoves);
	}

	[Fact]
	public void SpotOffersNothingBeforeAVideoIsReady()
	{
		TouchSpot("0.2");
		Assert.False(Find<VideoPlay>().GetComponent<SpriteRenderer>().enabled);
		Assert.Null(Find<yesNobox>());
		Assert.True(CatMoves);
	}

	[Fact]
	public void ContinueStocksTheVideoThatReplayPlays()
	{
		Scores(3);
		Start();
		Do("wait 1.5");
		Drop();
		Do("click ContinueBtn", "wait 3");
		Assert.True(AdsManager.Instance.IsStockRewordVideo);
		Assert.Equal(0, Count("game_over"));
		Assert.True(CatMoves);

		GameOver();
		Assert.Equal(1, Count("game_over"));
		Assert.Equal(0, AdsManager.Instance.IntersticialCount);
		Do("click PlayAgainBtn", "wait 1");
		Assert.Equal(1, Count("AdMob reward video shown"));
		// Only the first load has happened so far. The replay reload waits for the stocked video,
		// within the next 2.5 s.
		Assert.Equal(1, Count("Scene loaded Main"));
		Do("wait 2.5");
		Assert.Equal(2, Count("Scene loaded Main"));
		Assert.False(AdsManager.Instance.IsStockRewordVideo);
	}

	[Fact]
	public void ContinueWithoutVideoShowsTheErrorThenSkips()
	{
		Scores(3);
		Start();
		Do("wait 0.1");
		Drop();
		Do("click ContinueBtn");
		Assert.Equal("広告を取得できませんでした。", Find<yesNobox>().titleTxt.text);
		Assert.Equal(0, Count("game_over"));
		Do("click YesBtn", "wait 0.1");
		Assert.Equal(1, Count("continue_doesnt_offer"));
		Assert.Equal(1, Count("game_over"));
		Assert.False(AdsManager.Instance.IsStockRewordVideo);
	}

	[Fact]
	public void EveryThirdGameOverShowsAnInterstitialBeforeReplay()
	{
		Scores(0);
		Start();
		// Each of the first two replays reloads at once. The count is the first load plus i
		// reloads.
		for (int i = 1; i <= 2; i++)
		{
			GameOver();
			Do("click PlayAgainBtn", "wait 0.1");
			Assert.Equal(i + 1, Count("Scene loaded Main"));
		}
		GameOver();
		Do("click PlayAgainBtn", "wait 1");
		Assert.Equal(1, Count("AdMob interstitial shown"));
		Assert.Equal(3, Count("Scene loaded Main"));
		Do("wait 2.5");
		Assert.Equal(4, Count("Scene loaded Main"));
		Assert.Equal(0, AdsManager.Instance.IntersticialCount);
	}

	[Fact]
	public void ResultSharesAScreenShotOfTheScore()
	{
		Scores(0);
		Start();
		GameOver();
		Do("click ShareBtn", "wait 0.1");
		var shot = Path.Combine(Application.persistentDataPath, "screenshot.png");
		Assert.Equal(1, Count($"Share: NEW SCORE : 0cm | {GameDefine.SHARE_URL} | {shot}"));
		Assert.True(File.Exists(shot));
	}

	[Fact]
	public void SettingSharesTheLanguagesImage()
	{
		Start();
		Do("wait 0.1", "click SettingBtn", "wait 1", "click ShareBtn");
		var image = Path.Combine(Application.streamingAssetsPath, languageManager.Instance.langage.ToString(), "share.png");
		Assert.Equal(1, Count($"Share: {nekoLangs.SHARE_TXT.load()} | {GameDefine.SHARE_URL} | {image}"));
		Assert.True(File.Exists(image));
	}

	[Fact]
	public void AdManagersReportFailureWhenNothingIsLoaded()
	{
		Start();
		var states = new List<admob_state>();
		admobManager.instance.admobEvent.AddListener((t, s) => states.Add(s));
		admobManager.instance.showInterstitial();
		Assert.Equal(new[] { admob_state.fail }, states);

		// Stays null unless the callback runs, so the assert also proves the callback ran
		// synchronously.
		AdsManager.ResultState? result = null;
		AdsManager.Instance.ShowRewordVideo(r => result = r);
		Assert.Equal(AdsManager.ResultState.Failed, result);
		Assert.Equal(0, Count("shown"));
	}
}
