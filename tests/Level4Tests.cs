/*
 * Plays level 4 through GameRun, each test in its own run from a saved game at map level 4.
 * ToRepair gets past the intro and the tearing lines to the Repair popup. Repair does the threads,
 * needle and tear in order, and Choose clicks a tab and then an icon in the dress or ring popup.
 * The tests check the STEP flags on Level4PageManager.Instance, active dress layers, sprite paths,
 * which tools are enabled, the UnlockManager indices and saved prefs.
 */
using UnityEngine;
using Xunit;

/// <summary>Level 4, the dress: the tearing scene and the Repair popup, the dress choices and the
/// Ring popup.</summary>
public class Level4Tests
{
	static Level4PageManager Page => Level4PageManager.Instance;

	/// <summary>From the level's intro to the Repair popup, open after the tearing lines.</summary>
	static void ToRepair(GameRun run)
	{
		run.Wait(3);
		run.Click("btnSkip");
		run.Wait(3);
		run.Drag("ToolDress", "dressZone");
		// Twenty seconds cover the tearing lines before the popup.
		run.Wait(20);
	}

	/// <summary>Three threads cut, the needle threaded, the tear sewn, complete.</summary>
	static void Repair(GameRun run)
	{
		for (int i = 1; i <= 3; i++)
		{
			run.Drag("scissors", "thread" + i);
			run.Wait(1);
		}
		run.Drag("lineTool", "eye");
		run.Wait(3);
		run.Drag("ToolNeedle", "tear", 4);
		run.Wait(1);
		run.Click("btnComplete");
		run.Wait(6);
	}

	static void Choose(GameRun run, string tab, string item)
	{
		run.Click(tab);
		run.Wait(1);
		run.Click(item);
		run.Wait(0.5f);
	}

	[Fact]
	public void Level4_PlayedFromTheMap_UnlocksLevel5AndKeepsTheDressForLevel6()
	{
		using var run = new GameRun().SavedGame(4);
		run.Start("MapPage");
		run.Wait(3);
		run.Click("level4");
		run.WaitFor("scene: level4");
		ToRepair(run);
		Assert.True(run.Active("dresss_dress") && !run.Active("modle_dress"));
		Repair(run);
		// Repair sets STEP_6, swaps the torn dress layer for dresss_dress_zhezhao and frees Tool1.
		Assert.True(Page.STEP_6 && run.Active("dresss_dress_zhezhao") && !run.Active("dresss_dress"));
		Assert.True(run.Find<UGUIDrag>("Tool1").enabled);

		run.Drag("Tool1", "bodyZone");
		run.Wait(2);
		Choose(run, "tabHair", "icon2");
		Choose(run, "tabJewelry", "icon3");
		Choose(run, "tabGlove", "icon4");
		Choose(run, "tabShoes", "icon5");
		// The four dress tabs give steps 1 to 4; step 5 belongs to the Ring popup.
		Assert.True(Page.STEP_1 && Page.STEP_2 && Page.STEP_3 && Page.STEP_4 && !Page.STEP_5);
		Assert.EndsWith("dress/jewelry/3_1.png", run.Find<SpriteRenderer>("dresss_ring").sprite.name);
		Assert.EndsWith("dress/shoes/5.png", run.Find<SpriteRenderer>("dresss_shoes").sprite.name);
		Assert.False(run.Active("btnNext"));

		run.Click("btnBack");
		run.Wait(1);
		run.Drag("Tool6", "handZone");
		run.Wait(3);
		run.Drag("ringTool", "ringZone");
		run.Wait(2);
		Choose(run, "tabRing", "paint2");
		Choose(run, "tabGem", "paint3");
		Choose(run, "tabChip", "paint4");
		Assert.EndsWith("dress/gem/3.png", run.Find<UnityEngine.UI.Image>("skinGem").sprite.name);
		run.Click("btnComplete");
		run.Wait(5);
		Assert.True(Page.STEP_5 && run.Active("ring") && run.Active("btnNext"));
		Assert.Equal(5, PlayerPrefs.GetInt("UnlockMapLevel"));

		run.Click("btnNext");
		run.Wait(5);
		run.Click("btnSkip");
		run.WaitFor("scene: MapPage");
		Assert.Equal(5, PlayerPrefs.GetInt("CurrentLv"));
		// The choices are still in UnlockManager after the level ends.
		Assert.Equal((2, 3, 4, 5), (UnlockManager.hairIndex, UnlockManager.jewelryIndex, UnlockManager.gloveIndex, UnlockManager.shoesIndex));
	}

	[Fact]
	public void Repair_GoesThreadsNeedleTear_AndClosingEarlyGivesNoStep()
	{
		using var run = new GameRun().SavedGame(4);
		run.Start("level4");
		ToRepair(run);
		// The line tool is hidden before the threads are cut, and the needle comes only after the
		// third cut.
		Assert.False(run.Active("lineTool"));
		run.Drag("scissors", "thread1");
		run.Wait(1);
		run.Drag("scissors", "thread2");
		run.Wait(1);
		Assert.False(run.Active("needle"));
		run.Drag("scissors", "thread3");
		run.Wait(1);
		Assert.True(run.Active("needle") && !run.Active("scissors"));
		run.Drag("lineTool", "eye");
		run.Wait(3);
		Assert.True(run.Active("ToolNeedle") && !run.Active("needle"));

		// About 70 frames on the tear: one stage of four, so the tool comes back for more.
		run.Drag("ToolNeedle", "tear", 1);
		run.Wait(1);
		Assert.EndsWith("dress/repair/repair2.png", run.Find<UnityEngine.UI.Image>("front").sprite.name);
		Assert.True(run.Active("ToolNeedle") && !run.Active("btnComplete"));

		run.Click("btnClose");
		run.Wait(3);
		Assert.False(run.Active("front"));
		Assert.False(Page.STEP_6 || run.Active("dresss_dress_zhezhao"));
		// Closing mid-repair hides the tear, gives no step and leaves the next tools disabled.
		Assert.False(run.Find<UGUIDrag>("Tool2").enabled || run.Find<UGUIDrag>("ToolDress").enabled);
	}

	[Fact]
	public void DressChoices_HairFreesTheRingTool_LayersFollowTheChoice_LockedIconsRefuse()
	{
		using var run = new GameRun().SavedGame(4);
		run.Start("level4");
		ToRepair(run);
		Repair(run);
		run.Drag("Tool6", "handZone");
		run.Wait(2);
		// With no hair chosen yet, Tool6 does not open the ring popup.
		Assert.False(run.Active("skinRing"));

		run.Drag("Tool3", "bodyZone");
		run.Wait(2);
		Choose(run, "tabHair", "icon3");
		// Hair icon 3 hides band and modle_hair, and its dresss_hair1_1 layer stays off.
		Assert.True(Page.STEP_1 && Page.viewController.yes[0].gameObject.activeSelf && !run.Active("band") && !run.Active("modle_hair"));
		Assert.False(run.Active("dresss_hair1_1"));
		Assert.EndsWith("dress/hair/3.png", run.Find<SpriteRenderer>("dresss_hair1").sprite.name);
		int particles = run.Count("particle: quanpingParticle");
		// A second hair pick, icon7, shows the extra dresss_hair1_1 layer but logs no new
		// particle.
		run.Click("icon7");
		run.Wait(0.5f);
		Assert.True(run.Active("dresss_hair1_1"));
		Assert.Equal(particles, run.Count("particle: quanpingParticle"));
		run.Click("icon9");
		// icon9 does not change the choice, so hairIndex stays at 7.
		Assert.Equal(7, UnlockManager.hairIndex);
		Assert.True(run.Find<UGUIDrag>("Tool6").enabled);
	}

	[Fact]
	public void Ring_CompletesOnlyWithAllThreeParts_AndClosingLosesTheChoices()
	{
		using var run = new GameRun().SavedGame(4);
		run.Start("level4");
		run.Wait(3);
		// Opened straight through BasePopUp.Show, without the steps before it.
		BasePopUp.Show<RingController>("Ring");
		run.Wait(3);
		run.Drag("ringTool", "ringZone");
		run.Wait(2);
		Choose(run, "tabRing", "paint2");
		run.Click("paint5");
		Choose(run, "tabGem", "paint1");
		// Ring and gem alone bring no btnComplete, and the ring shows the later pick, paint5.
		Assert.False(run.Active("btnComplete"));
		Assert.EndsWith("dress/ring/5.png", run.Find<UnityEngine.UI.Image>("skinRing").sprite.name);
		run.Click("btnClose");
		run.Wait(3);
		Assert.False(Page.STEP_5 || run.Active("ring") || run.Active("skinRing"));

		BasePopUp.Show<RingController>("Ring");
		run.Wait(3);
		run.Drag("ringTool", "ringZone");
		run.Wait(2);
		Choose(run, "tabChip", "paint1");
		Choose(run, "tabGem", "paint1");
		Assert.False(run.Active("btnComplete"));
		Choose(run, "tabRing", "paint1");
		// With chip and gem already chosen, the ring makes the third part: btnComplete shows and
		// btnClose hides.
		Assert.True(run.Active("btnComplete") && !run.Active("btnClose"));
	}
}
