/*
 * Plays level 2 through GameRun, one fresh run per test, mostly from a saved game with the map
 * open to level 2 and the opening talk skipped. The tests move tools onto named targets and open
 * the Herba, Unction and mask popups. They check the STEP flags on Level2PageManager.Instance,
 * active objects, sprites, sound lines in the log and saved prefs. Several tests switch a tool's
 * UGUIDrag on by hand to reach a popup without the steps before it.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Level 2 (hospital) with its Herba and Unction popups, and the
/// scene lock.</summary>
public class Level2Tests
{
	/// <summary>Level 2 opened from a saved game with the map open to 2, past its opening talk.</summary>
	static GameRun Level2(int mapLevel = 2)
	{
		var run = new GameRun();
		run.SavedGame(mapLevel).Start("level2");
		run.Wait(2);
		run.Click("btnSkip");
		run.Wait(3);
		return run;
	}

	static void Hold(GameRun run, float seconds)
	{
		// Drags the popup's own lowercase "tool1", not the bar's "Tool1", onto the spot, holds it,
		// then waits 3 s for the result.
		run.Drag("tool1", "pimple", seconds);
		run.Wait(3);
	}

	[Fact]
	public void LevelTwoPlaysFromTheMapToTheMapWithLevelThreeUnlocked()
	{
		using var run = new GameRun();
		run.SavedGame(2).Start("MapPage");
		run.Wait(3);
		run.Click("level2");
		run.WaitFor("scene: level2", 5);
		run.Wait(2);
		// The model arrives with hair style 1 and its band, as no style was picked in this run.
		Assert.EndsWith("spa/hair/1_1.png", run.Find<SpriteRenderer>("model_hair").sprite.name);
		Assert.EndsWith("spa/hair/1_6.png", run.Find<SpriteRenderer>("band").sprite.name);
		run.Click("btnSkip");
		run.Wait(3);
		var page = Level2PageManager.Instance;
		for (int i = 1; i <= 4; i++)
		{
			run.Drag("Tool1", "pimpleCollider" + i);
			run.Wait(2);
		}
		Assert.True(page.STEP_1);
		Assert.Equal(1.5f, run.Find<Transform>("pimple4/pimple").localScale.x, 2);
		run.Drag("Tool2", "waterArea", 3.5f);
		run.Wait(1);
		Assert.True(run.Active("water3"));
		run.Drag("Tool3", "waterArea", 3.5f);
		run.Wait(1);
		Assert.True(page.STEP_2);
		Assert.False(run.Active("water1"));
		run.Drag("Tool4", "face");
		run.Wait(3);
		run.Drag("herba", "herbaArea", 2);
		run.Click("btnComplete");
		run.Wait(4);
		run.Drag("Tool5", "face");
		run.Wait(3);
		// Four holds of 1.6 s each, inside the window the next test finds, clear the four spots.
		for (int i = 0; i < 4; i++) Hold(run, 1.6f);
		run.Wait(2);
		Assert.True(page.STEP_3);
		Assert.True(run.Active("douyin4") && !run.Active("pimple4"));
		for (int i = 1; i <= 4; i++)
		{
			run.Drag("Tool6", "douyinCollider" + i);
			run.Wait(2);
		}
		Assert.True(page.STEP_4);
		Assert.False(run.Active("douyin1") || run.Active("douyin4"));
		run.Drag("Tool7", "face");
		run.Wait(3);
		run.Click("mask3");
		run.Wait(2);
		run.Drag("Tool8", "bagArea");
		run.Wait(3);
		run.Click("facialmask1");
		run.Click("facialmask2");
		run.Drag("facialmask3", "face");
		run.Wait(5);
		Assert.True(page.STEP_5);
		// The unlock is saved as soon as step 5 is done, before btnNext is clicked.
		Assert.Equal(3, PlayerPrefs.GetInt("UnlockMapLevel"));
		run.Click("btnNext");
		run.Wait(3);
		run.Click("btnSkip");
		run.Wait(4);
		Assert.Equal(2, run.Count("scene: MapPage"));
		Assert.Equal(3, PlayerPrefs.GetInt("CurrentLv"));
	}

	[Fact]
	public void UnctionClearsASpotOnlyInsideTheHoldWindowAndClosingKeepsTheCount()
	{
		using var run = Level2();
		// Enabled by hand, skipping the Herba step that would otherwise free Tool5.
		run.Find<UGUIDrag>("Tool5").enabled = true;
		run.Drag("Tool5", "face");
		run.Wait(3);
		Hold(run, 0.5f);
		Hold(run, 2.5f);
		// A 0.5 s hold is too short and a 2.5 s hold too long: each logs the error sound and
		// leaves the first spot in place.
		Assert.Equal(2, run.Count("audio: play UI/Error"));
		Assert.True(run.Active("pimple1") && run.Active("blueCircle") && !run.Active("redCircle"));
		Hold(run, 1.6f);
		Assert.True(run.Active("douyin1") && !run.Active("pimple1"));
		// Closing early keeps the one cleared spot counted but gives no step.
		run.Click("btnClose");
		run.Wait(3);
		Assert.False(run.Active("Unction") || run.Active("tool1"));
		Assert.Equal(1, Level2PageManager.Instance.viewController.m_pimpleSum);
		Assert.False(Level2PageManager.Instance.STEP_3);

		run.Drag("Tool5", "face");
		run.Wait(3);
		Assert.Equal(new Vector3(70, 154, 0), run.Find<UnctionController>("Unction").container.localPosition);
		// Three more good holds bring the count to four, which finishes step 3 and passes the turn
		// to Tool6.
		for (int i = 0; i < 3; i++) Hold(run, 1.6f);
		run.Wait(2);
		var page = Level2PageManager.Instance;
		Assert.True(page.STEP_3 && page.viewController.yes[2].gameObject.activeSelf);
		Assert.False(run.Find<UGUIDrag>("Tool5").enabled);
		Assert.True(run.Find<UGUIDrag>("Tool6").enabled);
		Assert.Equal(Color.white, run.Find<Image>("Tool6/Image").color);
		Assert.False(run.Active("btnNext"));
	}

	[Fact]
	public void HerbaCompletesOnlyAfterEnoughRubbingAndThenFreesTheCream()
	{
		using var run = Level2();
		run.Find<UGUIDrag>("Tool4").enabled = true;
		run.Drag("Tool4", "face");
		run.Wait(3);
		// Half a second of rubbing is not enough for btnComplete, and closing then leaves Tool5
		// locked.
		run.Drag("herba", "herbaArea", 0.5f);
		Assert.False(run.Active("btnComplete"));
		run.Click("btnClose");
		run.Wait(3);
		Assert.False(run.Find<UGUIDrag>("Tool5").enabled);
		run.Drag("Tool4", "face");
		run.Wait(3);
		run.Drag("herba", "herbaArea", 2);
		run.Click("btnComplete");
		run.Wait(4);
		Assert.True(run.Find<UGUIDrag>("Tool5").enabled);
		Assert.Equal(Color.white, run.Find<Image>("Tool5/Image").color);
	}

	[Fact]
	public void MaskBagOpensOnlyWhenTornAndTheMaskAloneDoesNotFinishTheLevel()
	{
		using var run = Level2();
		run.Find<UGUIDrag>("Tool7").enabled = true;
		run.Drag("Tool7", "face");
		run.Wait(3);
		run.Click("mask3");
		run.Wait(2);
		run.Click("mask5");
		run.Wait(2);
		Assert.False(run.Active("item3/select"));
		Assert.True(run.Active("item5/select"));
		Assert.EndsWith("spa/facialmask/5.png", run.Find<Image>("bagMask").sprite.name);
		// Host.Click is called directly because this click must fail while the bag is not yet
		// torn; GameRun.Click would assert.
		Assert.False(Host.Click("facialmask1"));
		run.Drag("Tool8", "bagArea");
		run.Wait(3);
		Assert.True(run.Active("facialmask1/Arrow"));
		run.Click("facialmask1");
		run.Click("facialmask2");
		run.Drag("facialmask3", "face");
		Assert.True(Level2PageManager.Instance.viewController.facialmask.enabled);
		run.Wait(5);
		Assert.True(Level2PageManager.Instance.STEP_5);
		// Step 5 without steps 1 to 4 brings no btnNext and leaves the saved map level at 2.
		Assert.False(run.Active("btnNext"));
		Assert.Equal(2, PlayerPrefs.GetInt("UnlockMapLevel"));
	}

	[Fact]
	public void TheFirstBarShowsAgainAfterAHideEndedOrStillRunning()
	{
		using var run = Level2();
		var ui = Level2PageManager.Instance.uiController;
		ui.HideFirstBar();
		run.Wait(1);
		ui.ShowFirstBar();
		run.Wait(1);
		Assert.True(run.Active("firstBar"));
		// Hide and show in the same frame, while the hide is still running.
		ui.HideFirstBar();
		ui.ShowFirstBar();
		run.Wait(1);
		Assert.True(run.Active("firstBar"));
	}

	[Fact]
	public void LockedLevelWaitsForTheUnlockMessageBeforeItsStory()
	{
		using var run = new GameRun();
		// A saved map level of 1 leaves level 2 locked.
		run.SavedGame(1).Start("level2");
		run.Wait(4);
		Assert.False(run.Active("talkUI"));
		Assert.False(run.Logged("audio: play Level2/start"));
		Messenger.Broadcast("event_unlock_level");
		run.Wait(2);
		Assert.True(run.Active("talkUI"));
		// A second unlock message changes nothing seen: the talk stays up and the first bar stays
		// hidden.
		Messenger.Broadcast("event_unlock_level");
		run.Wait(3);
		Assert.True(run.Active("talkUI"));
		Assert.False(run.Active("firstBar"));
	}
}
