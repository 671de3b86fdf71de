/*
 * Runs the front-end pages through GameRun: each test seeds PlayerPrefs with Saved or SavedGame,
 * starts one scene, waits, and checks logged events, active objects and saved values. Log entries
 * are tagged by kind, such as "scene:", "audio:", "particle:", "url:", "module:" and "quit", and
 * Logged and Count search that log. Host reaches the running scene directly for key presses, typed
 * text and object lookups.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Launch, home, names, rate us, privacy, quit, logo, story and map.</summary>
public class PagesTests
{
	[Fact]
	public void LaunchReadsTheSaveAndOpensHomeAfterTheNetworkCheck()
	{
		using var run = new GameRun();
		// Sound off and level 3 are saved before launch, and the launch must apply both to the
		// audio volume and to UnlockManager.
		run.Saved("audio", 0).Saved("CurrentLv", 3);
		run.Start("LaunchPage");
		// HomePage is loaded between 4.7 and 5.1 seconds after launch, not before.
		run.Wait(4.7f);
		Assert.Equal("full_version", UnlockManager.full_version);
		Assert.Equal(3, UnlockManager.currentLv);
		Assert.Equal(0, AudioListener.volume);
		Assert.False(run.Logged("scene: HomePage"));
		run.Wait(0.4f);
		Assert.True(run.Logged("scene: HomePage"));
	}

	[Fact]
	public void HomePopsInPlayAndPlayWithNamesOpensTheStory()
	{
		using var run = new GameRun();
		run.SavedGame().Start("HomePage");
		run.Wait(1);
		Assert.EndsWith("bg/homebg.png", run.Find<SpriteRenderer>("bg").sprite.name);
		// btnPlay is disabled one second in; five seconds later a click reaches it.
		Assert.False(run.Find<Button>("btnPlay").enabled);
		run.Wait(5);
		Assert.True(run.Logged("audio: play Home/Design your own wedding"));
		run.Click("btnPlay");
		Assert.True(run.Logged("particle: playParticle"));
		run.WaitFor("scene: StoryPage", 3);
		// Play goes through LoadingPage before StoryPage.
		Assert.True(run.Logged("scene: LoadingPage"));
	}

	[Fact]
	public void NamesAreRefusedWhenOneIsEmptyAndSavedWhenBothAreSet()
	{
		using var run = new GameRun();
		// Only BoyName is saved, so the girl's name is empty.
		run.Saved("BoyName", "Tom").Start("HomePage");
		run.Wait(6);
		// btnChangeName stays hidden until both names are saved; after the restart below it shows.
		Assert.False(run.Active("btnChangeName"));
		run.Click("btnPlay");
		run.Wait(2);
		Assert.False(run.Logged("scene: LoadingPage"));
		// OK with an empty girl name plays the error sound, saves nothing and keeps the dialog
		// open.
		run.Click("btnOK");
		Assert.True(run.Logged("audio: play UI/Error"));
		Assert.False(PlayerPrefs.HasKey("GirlName"));
		Assert.True(run.Active("ChangeName"));
		Host.TypeText("girlName", "Ann");
		run.Click("btnOK");
		run.Wait(2);
		Assert.False(run.Active("ChangeName"));
		Assert.Equal("Ann", UnlockManager.instance.GetGirlName());
		run.Click("btnPlay");
		run.WaitFor("scene: StoryPage", 3);
		run.Start("HomePage");
		run.Wait(1);
		Assert.True(run.Active("btnChangeName"));
	}

	[Fact]
	public void HomeButtonsOpenPrivacyAndRateUs()
	{
		using var run = new GameRun();
		run.SavedGame().Start("HomePage");
		run.Wait(1);
		run.Click("btnPrivacy");
		Assert.True(run.Logged("url: https://example.com/privacy"));
		run.Click("btnRateus");
		run.Wait(2);
		// Rating opens the store link and records that the player has rated.
		run.Click("btnRate");
		Assert.True(run.Logged("url: market://details?id=com.example.wedding"));
		Assert.True(UnlockManager.instance.GetRateused());
	}

	[Fact]
	public void MapOffersRateUsEveryThirdVisitUntilRated()
	{
		using var run = new GameRun();
		run.SavedGame();
		// Across visits 0 to 6 the popup shows only at visit 3; rating there keeps it from showing
		// on the remaining visits, including visit 6.
		for (int visit = 0; visit < 7; visit++)
		{
			run.Start("MapPage");
			run.Wait(2);
			Assert.Equal(visit == 3, run.Active("RateUsPopUp"));
			if (visit == 3) run.Click("btnRate");
		}
	}

	[Fact]
	public void BackKeyAsksOnceAndOnlyYesQuits()
	{
		using var run = new GameRun();
		run.SavedGame().Start("HomePage");
		run.Wait(1);
		// The first Escape opens the confirm popup; the second, while it is open, must not add
		// another one, which Assert.Single checks.
		Host.Key(KeyCode.Escape);
		run.Wait(2);
		Host.Key(KeyCode.Escape);
		Assert.Single(Host.ActiveObjects(), go => go.name == "ConfirmPopUp");
		run.Click("btnNo");
		run.Wait(2);
		Assert.False(run.Active("ConfirmPopUp"));
		Assert.False(run.Logged("quit"));
		Host.Key(KeyCode.Escape);
		run.Wait(2);
		run.Click("btnYes");
		Assert.True(run.Logged("quit"));
	}

	[Fact]
	public void BackKeyIsIgnoredWhileLoading()
	{
		using var run = new GameRun();
		// Names the scene LoadingPage goes on to.
		UnlockManager.loadingScenes = "HomePage";
		run.SavedGame().Start("LoadingPage");
		run.WaitFor("scene: HomePage", 2);
		// An Escape just after HomePage loads is ignored; one two seconds later opens the popup.
		Host.Key(KeyCode.Escape);
		run.Wait(2);
		Assert.False(run.Active("ConfirmPopUp"));
		Host.Key(KeyCode.Escape);
		run.Wait(2);
		Assert.True(run.Active("ConfirmPopUp"));
	}

	[Fact]
	public void LogoSquashesOnceForTapsDuringTheSquash()
	{
		using var run = new GameRun();
		run.SavedGame().Start("HomePage");
		run.Wait(1);
		run.Click("logo");
		// A second tap during the squash is ignored, so only one sound plays; after a second the
		// scale is back to one and a tap squashes again.
		run.Click("logo");
		Assert.Equal(1, run.Count("audio: play Home/breakup"));
		Assert.NotEqual(Vector3.one, Host.Find("logo").transform.localScale);
		run.Wait(1);
		Assert.Equal(Vector3.one, Host.Find("logo").transform.localScale);
		run.Click("logo");
		Assert.Equal(2, run.Count("audio: play Home/breakup"));
	}

	[Fact]
	public void StorySkipStopsTheVoicesAndTheMapSkipsItsAdOnce()
	{
		using var run = new GameRun();
		run.SavedGame().Start("StoryPage");
		run.WaitFor("audio: play Story/story1", 5);
		run.Wait(0.6f);
		run.Click("btnSkip");
		run.WaitFor("scene: MapPage", 3);
		Assert.True(run.Logged("audio: stop Story/story1"));
		run.Wait(1);
		// The first map visit after the story logs no ad module; the next visit logs it.
		Assert.False(run.Logged("module: comb1.0_map (ad)"));
		run.Start("MapPage");
		run.Wait(1);
		Assert.True(run.Logged("module: comb1.0_map (ad)"));
	}

	[Fact]
	public void StoryTimelineEndsOnTheMap()
	{
		using var run = new GameRun();
		run.SavedGame().Start("StoryPage");
		// Without a skip the timeline plays through story5 and reaches MapPage within 30 seconds.
		run.WaitFor("scene: MapPage", 30);
		Assert.True(run.Logged("audio: play Story/story5"));
		Assert.True(run.Logged("audio: stop Story/story5"));
	}

	[Fact]
	public void MapLocksLevelsRevealsTheNewOneAndOpensAnOpenLevel()
	{
		using var run = new GameRun();
		run.SavedGame(2);
		// Tells the map to reveal level 2: its button is disabled at 0.5 seconds and enabled after
		// togetherParticle plays, while level 1's label shows green.
		BasePageManager.sharedData["UnlockedMap"] = 2;
		run.Start("MapPage");
		run.Wait(0.5f);
		Assert.False(run.Find<Button>("level2").enabled);
		Assert.Equal(new Color(0, 1, 0, 1), run.Find<Image>("level1/label").color);
		run.Wait(1);
		Assert.True(run.Logged("particle: togetherParticle"));
		Assert.True(run.Find<Button>("level2").enabled);
		Assert.False(run.Find<Button>("level3").enabled);
		// A click on the locked level 3 loads nothing.
		run.Click("level3");
		run.Wait(2.5f);
		Assert.False(run.Logged("scene: LoadingPage"));
		run.Click("level2");
		run.WaitFor("scene: LoadingPage", 3);
		Assert.Equal("level2", UnlockManager.loadingScenes);
		Assert.Equal(2, PlayerPrefs.GetInt("CurrentLv"));
	}

	[Fact]
	public void SoundToggleMutesUnmutesAndSaves()
	{
		using var run = new GameRun();
		run.SavedGame().Start("MapPage");
		run.Wait(1);
		run.Click("btnSound");
		Assert.Equal(0, AudioListener.volume);
		// Each default is the opposite of the expected value, so the assertion proves the key was
		// written.
		Assert.Equal(0, PlayerPrefs.GetInt("audio", 1));
		run.Click("btnSound");
		Assert.Equal(1, AudioListener.volume);
		Assert.Equal(1, PlayerPrefs.GetInt("audio", 0));
	}
}
