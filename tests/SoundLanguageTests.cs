/*
 * Checks language switching and sound effect control. xUnit builds a new instance for each test
 * and disposes it afterwards. So the constructor sets an English LANG and sound on before every
 * test, and Dispose clears LANG and turns sound back on, which lets tests change either freely.
 * Named finds a component by its GameObject name and throws if there is none, and OpenSetting
 * starts a scene and opens the settings panel.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SoundLanguageTests : GameTest, IDisposable
{
	public SoundLanguageTests()
	{
		Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
		SoundOn();
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("LANG", null);
		SoundOn();
	}

	static void SoundOn()
	{
		PlayerPrefs.SetInt("seDirection", 1);
		PlayerPrefs.SetInt("bgmDirection", 1);
	}

	static T Named<T>(string name) where T : Component =>
		UnityEngine.Object.FindObjectsOfType<T>().First(c => c.gameObject.name == name);

	void OpenSetting(string scene = "Main")
	{
		Start(scene);
		Do("wait 1", "click SettingBtn", "wait 1");
	}

	[Fact]
	public void SwitchingToJapaneseRetextsTheScreen()
	{
		OpenSetting();
		// Captured before the panel is closed and reopened; the final asserts show these are
		// separate objects that keep their English values.
		var closedLabel = Named<Text>("Label");
		var closedDropDown = Named<Dropdown>("LangDropDown");
		Do("click SettingCloseBtn", "wait 0.5", "click SettingBtn", "wait 1");
		Assert.Equal("Tap to start", Named<Text>("Text").text);
		var logo = Named<langSpriteLoader>("Logo").GetComponent<Image>();
		var englishLogo = logo.sprite;
		int raised = 0;
		languageManager.Instance.OnChangeLangage += (l, i) => raised++;

		// After this selection and click, the language must be Japanese, the event raised once,
		// and no exception logged.
		Do("select LangDropDown 5", "click ChangeLangBtn", "wait 0.1");

		Assert.Equal(0, Count("EXCEPTION"));
		Assert.Equal(1, raised);
		Assert.Equal(SystemLanguage.Japanese, languageManager.Instance.langage);
		Assert.Equal("タップでスタート", Named<Text>("Text").text);
		Assert.Equal("言語", Named<Text>("LangTitle").text);
		Assert.Equal(36, Named<Text>("LangTitle").fontSize);
		Assert.Equal(36, Named<Text>("Label").fontSize);
		Assert.NotSame(englishLogo, logo.sprite);
		Assert.Same(languageManager.Instance.getSprite("logo_lang"), logo.sprite);
		Assert.Equal("日本語", Named<Dropdown>("LangDropDown").captionText);
		Assert.Equal(40, closedLabel.fontSize);
		Assert.Equal("English", closedDropDown.captionText);
		Assert.Equal("ねこと一緒にジャンプしよう！", nekoLangs.SHARE_TXT.load());
	}

	[Fact]
	public void DeviceLanguageIsShownAndChoosingItAgainChangesNothing()
	{
		Environment.SetEnvironmentVariable("LANG", "ja_JP.UTF-8");
		OpenSetting();
		Assert.Equal("タップでスタート", Named<Text>("Text").text);
		Assert.Equal("日本語", Named<Dropdown>("LangDropDown").captionText);
		Assert.Equal(36, Named<Text>("Label").fontSize);
		int raised = 0;
		languageManager.Instance.OnChangeLangage += (l, i) => raised++;

		// Neither the first click nor the later selections and click raise the event, and the
		// texts stay Japanese.
		Do("click ChangeLangBtn", "select LangDropDown 0", "select LangDropDown 1", "click ChangeLangBtn", "wait 0.1");

		Assert.Equal(0, raised);
		Assert.Equal("言語", Named<Text>("LangTitle").text);
		Assert.Equal(36, Named<Text>("LangTitle").fontSize);
	}

	[Fact]
	public void OtherDeviceLanguageShowsEnglish()
	{
		Environment.SetEnvironmentVariable("LANG", "fr_FR.UTF-8");
		OpenSetting();
		// A French device locale ends up as English.
		Assert.Equal(SystemLanguage.English, languageManager.Instance.langage);
		Assert.Equal("Tap to start", Named<Text>("Text").text);
		Assert.Equal("English", Named<Dropdown>("LangDropDown").captionText);
	}

	[Fact]
	public void SeTurnedOffWhileQueuedStillPlaysOnceBackOn()
	{
		OpenSetting();
		for (int i = 0; i < 5; i++) soundManager.Instance.PlaySe("hit_enemy");
		// Turning effects off and on while five are queued must not log an exception, and a new
		// effect played afterwards is heard once.
		Do("click SeBtn", "wait 0.5", "click SeBtn");
		Assert.Equal(0, Count("EXCEPTION"));
		Log.Clear();
		soundManager.Instance.PlaySe("imo");
		Do("wait 0.1");
		Assert.Equal(1, Count("Play imo"));
	}

	[Fact]
	public void StopSeStopsOnlyThatClipAndStopAllSeStopsTheRest()
	{
		Start("StoryAndSound");
		Do("wait 1");
		var sm = soundManager.Instance;
		sm.PlaySe("hit_enemy");
		sm.PlaySe("line");
		// The sources are listed once, before stopping, so both checks look at the same set; the
		// BGM source is left out.
		var sources = sm.GetComponentsInChildren<AudioSource>().Where(s => s.name != "BGM").ToList();
		sm.StopSe("hit_enemy");
		Assert.Equal(new[] { "line" }, sources.Where(s => s.isPlaying).Select(s => s.clip.name));
		sm.StopAllSe();
		Assert.DoesNotContain(sources, s => s.isPlaying);
	}
}
