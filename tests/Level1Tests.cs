/*
 * Drives level 1 through GameRun, one fresh run per test, with its statics reset and a new save
 * folder. Each test feeds the run clicks, drags and waits in seconds. It then checks the STEP
 * flags on Level1PageManager.Instance, which named objects are active, slot sprite paths, log
 * lines and saved prefs. A drag names a tool and a target, and its hold time decides how far the
 * tool's work gets. Because each run is disposed through using, a test fails if any exception line
 * was logged.
 */
using UnityEngine;
using Xunit;

/// <summary>Level 1, the spa: the tools from the toothbrush to the ointment wipe, the
/// Potion popup, and the rules they rest on.</summary>
public class Level1Tests
{
	static Level1PageManager Page => Level1PageManager.Instance;
	/// <summary>
	/// Finds a child of storyController.slots by name and gives its SpriteRenderer's sprite name, a
	/// path ending such as "spa/hair/2_1.png", so the asserts compare with EndsWith.
	/// </summary>
	static string Sprite(string slot) => Page.storyController.slots.Find(slot).GetComponent<SpriteRenderer>().sprite.name;

	/// <summary>Opens level 1 from a saved game and skips the intro line, which brings in the tool bar.</summary>
	static GameRun Open(int mapLevel = 1)
	{
		var run = new GameRun();
		run.SavedGame(mapLevel).Start("level1");
		run.Wait(2);
		run.Click("btnSkip");
		run.Wait(3);
		return run;
	}

	/// <summary>Tool3 over the hair turns the girl round and brings in the hair-style bar.</summary>
	static void StyleBar(GameRun run)
	{
		run.Drag("Tool3", "hairArea", 0.2f);
		run.Wait(2);
	}

	static void Spots(GameRun run, string tool, string collider, float hold, float wait)
	{
		// Goes through the four numbered targets, for example "pimpleCollider1" to
		// "pimpleCollider4", waiting after each so one effect ends before the next drag.
		for (int i = 1; i <= 4; i++)
		{
			run.Drag(tool, collider + i, hold);
			run.Wait(wait);
		}
	}

	[Fact]
	public void ToolsFromBrushToOintmentShowNextAndTheClosingLineReturnsToTheMapWithLevel2()
	{
		using var run = new GameRun();
		run.SavedGame(1).Start("MapPage");
		run.Wait(2);
		run.Click("level1");
		run.WaitFor("scene: level1");
		run.Wait(2);
		Assert.Equal("lv1_1", Page.storyController.girl.state);
		run.Click("btnSkip");
		run.Wait(3);
		Assert.True(run.Active("slots/mouth_1_tooth_1"));
		// A 2 s hold finishes the toothbrush: STEP_1 is set, its tick shows and the first tooth
		// slot goes.
		run.Drag("Tool1", "teethArea", 2);
		run.Wait(1);
		Assert.True(Page.STEP_1 && run.Active("yes1"));
		Assert.False(run.Active("slots/mouth_1_tooth_1"));
		run.Drag("Tool2", "faceArea", 2);
		run.Wait(1);
		Assert.True(Page.STEP_2 && run.Active("yes2"));
		StyleBar(run);
		Assert.True(run.Active("slots/model_back"));
		run.Click("hairStyle2");
		run.Wait(1.2f);
		run.Drag("comb", "hairArea", 4);
		run.Wait(2);
		run.Drag("rubberband", "hairArea");
		run.Wait(3);
		Assert.True(Page.STEP_3 && run.Active("yes3"));
		Assert.Equal(2, UnlockManager.hairStyleIndex);
		Assert.EndsWith("spa/hair/2_1.png", Sprite("model_hair"));
		Assert.EndsWith("spa/hair/2_6.png", Page.viewController.band.sprite.name);
		Assert.False(run.Active("band") || run.Active("slots/model_back"));
		// Four squeezes with Tool4, which then gives way to Tool6 for the four blood spots; step 4
		// comes with douyin4 showing and blood4 gone.
		Spots(run, "Tool4", "pimpleCollider", 0.5f, 2);
		Spots(run, "Tool6", "bloodCollider", 1, 0.5f);
		run.Wait(1);
		Assert.True(Page.STEP_4 && run.Active("yes4") && run.Active("slots/douyin4"));
		Assert.False(run.Active("slots/blood4"));
		run.Drag("Tool5", "bowlArea", 0.3f);
		run.Wait(3);
		run.Drag("spoon", "bowl", 2);
		run.Click("btnComplete");
		run.Wait(5);
		Assert.False(run.Active("spoon"));
		Assert.True(run.Find<UGUIDrag>("Tool7").enabled);
		Spots(run, "Tool7", "douyinCollider", 1, 0.5f);
		run.Wait(1);
		Assert.True(run.Active("slots/unguent_u1") && run.Active("Tool8"));
		// All four douyin spots wiped bring the ointment tool, but btnNext still waits for step 5.
		Assert.False(run.Active("Tool5") || run.Active("Tool7") || run.Active("slots/douyin1") || run.Active("btnNext"));
		Spots(run, "Tool8", "unguentCollider", 1, 0.5f);
		run.Wait(1);
		Assert.True(Page.STEP_5 && run.Active("yes5") && run.Active("btnNext"));
		Assert.False(run.Active("slots/unguent_u4"));
		run.Click("btnNext");
		run.Wait(1);
		Assert.Equal("lv1_2", Page.storyController.girl.state);
		run.Click("btnSkip");
		run.WaitFor("scene: MapPage");
		Assert.Equal(2, PlayerPrefs.GetInt("UnlockMapLevel"));
		Assert.Equal(2, PlayerPrefs.GetInt("CurrentLv"));
	}

	[Fact]
	public void AFinishedToolReportsItsStepOnce()
	{
		using var run = Open();
		run.Drag("Tool1", "teethArea", 4);
		run.Wait(1);
		// Held for 4 s, well past completion, yet the finishing particle is logged only once.
		Assert.Equal(1f, Page.uiController.tool1.completePecent);
		Assert.Equal(1, run.Count("particle: quanpingsmallParticle"));
	}

	[Fact]
	public void ReplayingAFinishedLevelKeepsTheMapProgress()
	{
		using var run = Open(3);
		// With the other steps set by hand, Tool1 alone completes the level, and the saved map
		// level 3 must not fall back to 2.
		Page.STEP_2 = Page.STEP_3 = Page.STEP_4 = Page.STEP_5 = true;
		run.Drag("Tool1", "teethArea", 2);
		run.Wait(1);
		Assert.True(run.Active("btnNext"));
		Assert.Equal(3, PlayerPrefs.GetInt("UnlockMapLevel"));
	}

	[Fact]
	public void BackFromTheSecondBarBringsTheHiddenFirstBarBack()
	{
		using var run = Open();
		Page.uiController.ShowSecondUI();
		run.Wait(1);
		Assert.False(run.Active("firstBar"));
		Page.uiController.HideSecondBar();
		run.Wait(1);
		Assert.True(run.Active("firstBar"));
	}

	[Fact]
	public void EachSqueezeDestroysItsPimpleColliderAndTheFourthSwapsTool4ForTool6()
	{
		using var run = Open();
		run.Drag("Tool4", "pimpleCollider1");
		run.Wait(2);
		Assert.False(run.Active("pimpleCollider1") || run.Active("slots/pimple1") || run.Active("Tool6"));
		Assert.True(run.Active("slots/blood1") && run.Active("slots/douyin1") && run.Active("Tool4"));
		run.Drag("Tool4", "bloodCollider1");
		run.Wait(2);
		// Tool4 on a blood spot does not squeeze again, so the sound count stays at 1.
		Assert.Equal(1, run.Count("audio: play Tool/Squeezing2"));
		for (int i = 2; i <= 4; i++)
		{
			run.Drag("Tool4", "pimpleCollider" + i);
			run.Wait(2);
		}
		Assert.Equal(4, run.Count("audio: play Tool/Squeezing2"));
		Assert.False(run.Active("Tool4") || Page.STEP_4);
		Assert.True(run.Active("Tool6"));
	}

	[Fact]
	public void TheCombNeeds200TicksForFrames2To5BeforeTheBandComesIn()
	{
		using var run = Open();
		StyleBar(run);
		run.Click("hairStyle1");
		run.Wait(1.2f);
		Assert.EndsWith("spa/hair/0.png", Sprite("model_1"));
		// Three seconds at 1/60 s a frame is about 180 frames, under the 200 in the test's name.
		// So the hair stops at frame 4 and the band waits at x 483. The next half-second drag
		// passes 200: it shows frame 5, brings the band to -83 and sends the comb out to 483. The
		// last argument of Assert.Equal is the number of decimal places compared.
		run.Drag("comb", "hairArea", 3);
		run.Wait(2);
		Assert.EndsWith("spa/hair/1_4.png", Sprite("model_1"));
		Assert.Equal(483, Page.viewController.rubberband.localPosition.x, 1);
		run.Drag("comb", "hairArea");
		run.Wait(2);
		Assert.EndsWith("spa/hair/1_5.png", Sprite("model_1"));
		Assert.Equal(-83, Page.viewController.rubberband.localPosition.x, 1);
		Assert.Equal(483, Page.viewController.comb.localPosition.x, 1);
		Assert.False(Page.STEP_3);
	}
}
