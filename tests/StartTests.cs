using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void LaunchIsCountedAndSaved()
	{
		var launches = DataManager.SaveData.HowManyTimeOpenApp;
		Assert.True(launches >= 1);
		Assert.Equal(launches, localSave.load<LocalSaveData>(GameDefine.LOCAL_SAVE_DATA_NAME).HowManyTimeOpenApp);
	}

	[Fact]
	public void CatBouncesOnItsOwnInMain()
	{
		Start();
		var heights = Enumerable.Range(0, 6).Select(_ => { Do("wait 0.5"); return Find<Player>().transform.position.y; }).ToList();
		Assert.True(Count("Play jump") >= 3);
		Assert.True(heights.Distinct().Count() > 3);
	}
}
