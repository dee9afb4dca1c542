/*
 * Checks startup in two ways. One test runs the game as a separate process twice over a shared
 * data folder and reads back the saved launch count. The other checks that bad commands are
 * rejected and that the cat keeps bouncing unaided.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void LaunchIsCountedAndSaved()
	{
		var dir = Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "launches")).FullName;
		foreach (var launch in new[] { 1, 2 })
		{
			var game = Process.Start(new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Game.dll")}\"")
				{ RedirectStandardInput = true, RedirectStandardOutput = true, Environment = { ["UNITY_PERSISTENT_DATA_PATH"] = dir } });
			game.StandardInput.Write("wait 0.1\nquit\n");
			game.StandardInput.Close();
			// Output is read to the end before waiting, so a full output pipe cannot stall the
			// child process.
			game.StandardOutput.ReadToEnd();
			game.WaitForExit();
			Assert.Equal(launch, localSave.load<LocalSaveData>("launches/" + GameDefine.LOCAL_SAVE_DATA_NAME).HowManyTimeOpenApp);
		}
	}

	[Fact]
	public void CatBouncesOnItsOwnInMain()
	{
		Start();
		Do("key Uparrow", "wait x", "tilt", "select");
		// Each of the four malformed commands logs one rejection.
		Assert.Equal(4, Count("Bad command"));
		var heights = Enumerable.Range(0, 6).Select(_ => { Do("wait 0.5"); return Find<Player>().transform.position.y; }).ToList();
		Assert.True(Count("Play jump") >= 3);
		Assert.True(heights.Distinct().Count() > 3);
	}
}
