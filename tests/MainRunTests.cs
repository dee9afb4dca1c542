/*
 * Runs the main game scene end to end through GameTest's Start, Do and Find helpers. It checks
 * results by reading scene objects, singleton managers and saved data, and by counting logged
 * lines with Count. Most tests begin with Play, which seeds the saved score list before the run
 * starts, and then move the cat or an enemy directly to force pickups and hits. Each timing check
 * rests on the sum of the wait commands between the setup and the assertion.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MainRunTests : GameTest
{
	Transform Cat => Find<Player>().transform;
	GameStatus Status => GameManager.Instance.currentStatus.Value;

	/// <summary>
	/// Clears and refills the in-memory score list before Start, so the run is judged against
	/// exactly these scores. The closing wait matches the one after which the first test finds the
	/// status PLAYING.
	/// </summary>
	void Play(params float[] savedScores)
	{
		DataManager.SaveData.AllScore.Clear();
		DataManager.SaveData.AllScore.AddRange(savedScores);
		Start();
		Do("wait 6");
	}

	// Where the cat is after the next physics step, so that a fast cat meets what is put there.
	Vector3 Ahead => Cat.position + (Vector3)(Cat.GetComponent<Rigidbody2D>().velocity * Time.fixedDeltaTime);

	/// <summary>
	/// Moves the first SimpleEnemy found onto the cat, which is how these tests cause a hit.
	/// </summary>
	void EnemyOnCat() => Find<SimpleEnemy>().transform.position = Cat.position;

	[Fact]
	public void RunClimbsIntoPlayingWithARisingScore()
	{
		Start();
		Assert.Equal(GameStatus.TITLE, Status);
		Assert.NotNull(Find<TitleAnimation>());
		Do("wait 6");
		Assert.True(Find<BrushEnemy>().transform.position.y > Find<WaveBar>().transform.position.y);
		Assert.Equal(GameStatus.PLAYING, Status);
		Assert.Equal(1, Count("Analytics game_start"));
		var score = ScoreManager.Instance.score.Value;
		Do("wait 2");
		Assert.True(ScoreManager.Instance.score.Value > score);
		Assert.Equal(GameDefine.getScoreTxt(ScoreManager.Instance.score.Value), UIManager.Instance.ScoreTxt.text);
		Assert.True(Camera.main.transform.position.y > 5);
	}

	[Fact]
	public void SpringLaunchesTheCatPastThreeHighScoreBars()
	{
		Play(0.3f, 0.2f, 0.1f);
		SpringItem spring = null;
		// Polls every half unit, at most 20 times, until a spring has spawned; if none appears,
		// spring stays null.
		for (int i = 0; i < 20 && (spring = Find<SpringItem>()) == null; i++) Do("wait 0.5");
		Cat.position = spring.transform.position;
		Do("wait 0.1");
		Assert.True(Cat.GetComponent<Rigidbody2D>().velocity.y > 30);
		Assert.Equal("spring_end", spring.GetComponent<SpriteRenderer>().sprite.name);
		for (int i = 0; i < 100 && Find<HighScoreWaveBar>() == null; i++) Do("wait 0.02");
		Do("wait 0.1");
		// The three seeded scores give three bars, one per saved score.
		Assert.Equal(3, Object.FindObjectsOfType<HighScoreWaveBar>().Length);
	}

	[Fact]
	public void OverlappingBoostsAndSpringKeepTheCatSafeUntilTheLastEnds()
	{
		Start();
		Do("wait 1");
		var boost = Find<PlayerJump>().isBoost;
		var item = Find<JumpItem>().gameObject;
		// The clone is kept inactive so it is not picked up along with the first item. It is
		// switched on only at the cat's predicted next position.
		var second = Object.Instantiate(item);
		second.SetActive(false);
		Cat.position = item.transform.position;
		Do("wait 1.5");
		second.transform.position = Ahead;
		second.SetActive(true);
		Do("wait 0.5");
		Object.Instantiate(Resources.Load<GameObject>("Main/SpringItem"), Ahead, Quaternion.identity);
		Do("wait 1.5");
		// Two units after the second item and 1.5 after the spring, the boost still holds; 1.5
		// later all of them have ended.
		Assert.True(boost.Value);
		Do("wait 1.5");
		Assert.False(boost.Value);
	}

	[Fact]
	public void BulletKillsAnEnemyAndGoesBackToThePool()
	{
		Play();
		var enemy = Find<SimpleEnemy>();
		enemy.transform.position = Cat.position + new Vector3(0, 3, 0);
		Do("fire", "wait 0.5");
		Assert.False(enemy.isActive);
		Do("wait 1");
		Assert.Null(Find<NormalWeapon>());
	}

	[Fact]
	public void AutoBulletFiresEvery200msFor13s()
	{
		Play();
		Object.Instantiate(Resources.Load<GameObject>("Main/AutoBulletItem"), Cat.position, Quaternion.identity);
		Do("wait 14");
		// 13 divided by 0.2 is 65, and the range allows one shot either way.
		Assert.InRange(Count("Play bullet_fire"), 64, 66);
	}

	[Fact]
	public void BarrierShieldsTheCatForAbout14s()
	{
		Play();
		Object.Instantiate(Resources.Load<GameObject>("Main/BarrierItem"), Ahead, Quaternion.identity);
		Do("wait 0.1");
		EnemyOnCat();
		// With the 0.1 wait before it, 13.7 passes after the barrier spawns with an enemy on the
		// cat and no hit is logged; by 14.7 the barrier is gone.
		Do("wait 13.6");
		Assert.Equal(0, Count("Play hit_enemy"));
		Assert.True(Find<PlayerJump>().isUseBarria);
		Do("wait 1");
		Assert.False(Find<PlayerJump>().isUseBarria);
	}

	[Fact]
	public void EnemyTouchKillsTheCat()
	{
		Play();
		EnemyOnCat();
		Do("wait 0.1");
		Assert.Equal(1, Count("Play hit_enemy"));
		Assert.False(Find<PlayerJump>().isAbleToJump.Value);
		// This jump count must not grow while the dead cat falls.
		var jumps = Count("Play jump");
		Do("wait 1");
		Assert.Equal(jumps, Count("Play jump"));
		Assert.True(Cat.GetComponent<Rigidbody2D>().velocity.y < 0);
	}

	[Fact]
	public void FallShowsTheGameOverScreenWithTheScoreSaved()
	{
		Play(0.5f);
		EnemyOnCat();
		Do("wait 3");
		var score = ScoreManager.Instance.score.Value;
		Assert.Equal(GameStatus.RESULT, Status);
		// The finished run's score is placed ahead of the seeded 0.5, both in memory and in the
		// file read back from disk.
		Assert.Equal(new[] { score, 0.5f }, DataManager.SaveData.AllScore);
		Assert.Equal(new[] { score, 0.5f }, localSave.load<LocalSaveData>(GameDefine.LOCAL_SAVE_DATA_NAME).AllScore);
		Assert.Equal(1, Count("Analytics game_over score=0-5k"));
		Do("wait 4");
		foreach (var name in new[] { "TitleLogo", "ScoreTxt", "HighScoreTxt", "ScoreBtn", "PlayAgainBtn", "ShareBtn" })
			Assert.NotNull(GameObject.Find(name));
		Assert.Equal(1, Count("Play high_score"));
	}

	[Fact]
	public void ThreeSavedScoresOfferAContinueThatRevivesTheCat()
	{
		Play(100, 90, 80);
		EnemyOnCat();
		Do("wait 2");
		Assert.NotNull(Find<Continue>());
		Assert.Equal(1, Count("Play heartbeats"));
		// Continuing keeps the list at three entries, because the run's score is not saved while
		// the run goes on.
		Do("click ContinueBtn", "wait 3");
		Assert.Null(Find<Continue>());
		Assert.Equal(GameStatus.PLAYING, Status);
		Assert.Equal(3, DataManager.SaveData.AllScore.Count);
		Assert.True(Cat.position.y > Camera.main.transform.position.y - 5);
	}

	/// <summary>
	/// Each way of refusing ends the run and saves the score as a fourth entry. Only the timeout
	/// lets the heartbeat sound play five times.
	/// </summary>
	[Theory]
	[InlineData("click SkipBtn", 1)]
	[InlineData("wait 9", 5)]
	[InlineData("pause", 1)]
	public void SkipTimeOutOrLeavingTheAppEndsTheRun(string answer, int heartbeats)
	{
		Play(100, 90, 80);
		EnemyOnCat();
		Do("wait 2", answer, "wait 0.1");
		Assert.Equal(GameStatus.RESULT, Status);
		Assert.Equal(heartbeats, Count("Play heartbeats"));
		Assert.Equal(4, DataManager.SaveData.AllScore.Count);
	}

	[Fact]
	public void ContinueIsOfferedOncePerRun()
	{
		Play(100, 90, 80);
		EnemyOnCat();
		Do("wait 2", "click ContinueBtn", "wait 6");
		// After the revive, a second hit goes straight to the result screen and the heartbeat
		// count stays at one.
		EnemyOnCat();
		Do("wait 4");
		Assert.Equal(GameStatus.RESULT, Status);
		Assert.Equal(1, Count("Play heartbeats"));
	}

	[Fact]
	public void NoContinueWhenTheRunCannotRankInTheTopTen()
	{
		// With ten scores of 1000 already saved, no continue prompt starts and no heartbeat plays.
		Play(Enumerable.Repeat(1000f, 10).ToArray());
		EnemyOnCat();
		Do("wait 3");
		Assert.Equal(GameStatus.RESULT, Status);
		Assert.Equal(0, Count("Play heartbeats"));
	}

	[Fact]
	public void ReplayReturnsToTheTitleWithTheUiKeptOnce()
	{
		Play();
		EnemyOnCat();
		Do("wait 7", "click PlayAgainBtn", "wait 1");
		// Main loads twice but there is one of each manager, so the replay does not duplicate the
		// kept UI, sound and ads objects.
		Assert.Equal(2, Count("Scene loaded Main"));
		Assert.Equal(GameStatus.TITLE, Status);
		Assert.NotNull(Find<TitleAnimation>());
		Assert.Single(Object.FindObjectsOfType<UIManager>());
		Assert.Single(Object.FindObjectsOfType<soundManager>());
		Assert.Single(Object.FindObjectsOfType<AdsManager>());
	}

	[Fact]
	public void PauseFreezesTheCatUntilTheBoxIsClosed()
	{
		Play();
		Do("click PauseBtn");
		var frozen = Cat.position;
		Do("wait 2");
		Assert.Equal(frozen, Cat.position);
		Do("click YesBtn", "wait 1");
		Assert.Null(Find<yesNobox>());
		Assert.NotEqual(frozen, Cat.position);
	}
}
