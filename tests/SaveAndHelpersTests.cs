/*
 * Checks the save helpers, score text formatting, the list shuffle and the material cache, mostly
 * as direct calls without a run. The Wheel scene is started only where a scene is needed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

public class SaveAndHelpersTests : GameTest
{
	/// <summary>
	/// Builds the path of the file that a save of the given type name is written to, so its raw
	/// bytes can be compared.
	/// </summary>
	static string PathOf(string name) => Path.Combine(Application.persistentDataPath, name + "_gameData.bytes");

	[Fact]
	public void WheelShowsClampedMotionAmount()
	{
		Start("Wheel");
		Do("key UpArrow", "wait 0.1", "show");
		// After 0.1 of up arrow the amount is 0.06; holding longer, then pressing down, ends at
		// the clamp of plus and minus 0.25.
		Assert.Equal(1, Count("MotionVector (0.00, 0.00) _MotionAmount=0.060"));
		Do("wait 1", "show", "release UpArrow", "key DownArrow", "wait 2", "show");
		Assert.Equal(1, Count("_MotionAmount=0.250"));
		Assert.Equal(1, Count("_MotionAmount=-0.250"));
	}

	[Fact]
	public void PlainSavesByTypeAndByNameAreKeptDeletedAndLoaded()
	{
		localSave.save(new List<int> { 1, 2, 3 });
		localSave.save(new List<int> { 4 }, "other");
		Assert.Equal(new[] { 1, 2, 3 }, localSave.load<List<int>>());
		Assert.Equal(new[] { 4 }, localSave.load<List<int>>("other"));
		localSave.deleteData<List<int>>("other");
		// Deleting the same name twice must not throw, and it leaves the default type-named save
		// in place.
		localSave.deleteData<List<int>>("other");
		Assert.False(localSave.hasFile<List<int>>("other"));
		Assert.True(localSave.hasFile<List<int>>());
	}

	[Fact]
	public void EncryptedSaveComesBackWholeWithANewIvEachSave()
	{
		foreach (var count in new[] { 10, 3000 })
		{
			var data = new LocalSaveData { HowManyTimeOpenApp = 7 };
			data.AllScore.AddRange(Enumerable.Range(1, count).Select(i => i * 1.5f));
			localSave.saveEncrypt(data);
			var first = File.ReadAllBytes(PathOf(nameof(LocalSaveData)));
			localSave.saveEncrypt(data);
			// Saving identical data twice gives different bytes, yet each save loads back whole,
			// for both the small and the large score list.
			Assert.NotEqual(first, File.ReadAllBytes(PathOf(nameof(LocalSaveData))));
			var back = localSave.loadEncrypt<LocalSaveData>();
			Assert.Equal(7, back.HowManyTimeOpenApp);
			Assert.Equal(data.AllScore, back.AllScore);
		}
	}

	[Fact]
	public void MaterialFactoryKeepsOneNamedMaterialPerShaderAndDestroysThem()
	{
		Start("Wheel");
		var factory = new MaterialFactory();
		var m = factory.Get("Sprites/Default");
		Assert.Same(m, factory.Get("Sprites/Default"));
		Assert.Equal("PostFX - Default", m.name);
		Assert.Equal(HideFlags.DontSave, m.hideFlags);
		Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Post FX/Missing"));
		factory.Dispose();
		Engine.Step();
		// Unity's overloaded == reports the material as destroyed once a step has run after
		// Dispose.
		Assert.True(m == null);
		Assert.NotSame(m, factory.Get("Sprites/Default"));
	}

	[Fact]
	public void ScoreTextsAndAnalyticsBuckets()
	{
		// Scores are scaled by 100 and cut, not rounded: 12.345 gives 1234.5 and shows as 1,234.
		Assert.Equal("1,234cm", GameDefine.getScoreTxt(12.345f));
		Assert.Equal("0cm", GameDefine.getScoreTxt(0f));
		Assert.Equal("1,234,567", GameDefine.getScoreOnlyTxt(12345.67f));
		Assert.Equal("0-5k", GameDefine.getScoreForAnaritics(0));
		// Each bucket includes its upper bound: 5000 stays in 0-5k, 5001 moves up, and only values
		// above a million read 1m over.
		Assert.Equal("0-5k", GameDefine.getScoreForAnaritics(5000));
		Assert.Equal("5-10k", GameDefine.getScoreForAnaritics(5001));
		Assert.Equal("300k-500k", GameDefine.getScoreForAnaritics(500000));
		Assert.Equal("700k-1m", GameDefine.getScoreForAnaritics(1000000));
		Assert.Equal("1m over", GameDefine.getScoreForAnaritics(1000001));
	}

	[Fact]
	public void ShuffleMixesTheSameListInPlace()
	{
		// A fixed seed makes the shuffled order repeatable.
		UnityEngine.Random.InitState(3);
		var list = Enumerable.Range(0, 20).ToList();
		Assert.Same(list, list.Shuffle());
		Assert.NotEqual(Enumerable.Range(0, 20), list);
		Assert.Equal(Enumerable.Range(0, 20), list.OrderBy(i => i));
		Assert.Empty(new List<int>().Shuffle());
	}
}
