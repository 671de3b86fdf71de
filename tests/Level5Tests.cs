/*
 * Drives level 5 through a scripted GameRun that starts from a save at level 5. Each test drags
 * numbered tools onto the cake, clicks icons in the bar each tool opens, and checks sprites,
 * painter settings, step flags and saved prefs. The helpers build on each other: Level starts the
 * scene and waits, Open drags a tool and waits for its bar, and Pick opens a bar, clicks one icon
 * and closes the bar with btnBack.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Level 5: the cake's style, colour, decorations, doll and pen drawing; then the tool
/// locks, drawing inside the cake only and locked icons.</summary>
public class Level5Tests
{
	/// <summary>
	/// Read from the singleton on each use, so it refers to the manager of the scene the current
	/// run started.
	/// </summary>
	static Level5PageManager Page => Level5PageManager.Instance;

	/// <summary>
	/// Starts level5 directly instead of going through the map; the caller owns the returned run
	/// and disposes it with using.
	/// </summary>
	static GameRun Level()
	{
		var run = new GameRun();
		run.SavedGame(5).Start("level5");
		run.Wait(3);
		return run;
	}

	/// <summary>Drops the tool on the cake and waits for its bar of icons.</summary>
	static void Open(GameRun run, int tool)
	{
		run.Drag("Tool" + tool, "cake");
		run.Wait(1.5f);
	}

	static void Pick(GameRun run, int tool, int icon)
	{
		Open(run, tool);
		run.Click("btn" + icon);
		run.Click("btnBack");
		run.Wait(1);
	}

	[Fact]
	public void StyleColourDecorationsDollAndDrawingCompleteTheLevel()
	{
		using var run = new GameRun();
		run.SavedGame(5).Start("MapPage");
		run.Wait(2);
		run.Click("level5");
		run.WaitFor("scene: level5", 5);
		run.Wait(3);
		Assert.EndsWith("bg/kitchenbg.jpg", run.Find<SpriteRenderer>("bg").sprite.name);
		// Icon 2 of tool 1 is the style: step 1 is done, Tool1 shows its tick and the paint canvas
		// is 360 by 440, against 380 wide for style 4 in the next test.
		Pick(run, 1, 2);
		Assert.True(Page.STEP_1 && run.Active("Tool1/yes"));
		Assert.Equal((360, 440), (Page.viewController.painter.canvasWidth, Page.viewController.painter.canvasHeight));
		Pick(run, 2, 3);
		// Colour sprites are found under cake/color/<style>/<colour>, so style 2 with colour 3
		// gives 2/3.png.
		Assert.EndsWith("cake/color/2/3.png", run.Find<SpriteRenderer>("cake").sprite.name);
		Open(run, 3);
		run.Click("btn1");
		run.Click("btn4");
		run.Wait(0.1f);
		var decos = Page.viewController.decoContainer;
		// Two decoration clicks add two children, and GetChild(1) is the second one clicked, icon
		// 4.
		Assert.Equal(2, decos.childCount);
		Assert.EndsWith("cake/deco/4.png", decos.GetChild(1).GetComponent<Image>().sprite.name);
		Assert.True(run.Active("handTip"));
		run.Click("btnBack");
		run.Wait(1);
		Pick(run, 4, 2);
		Assert.EndsWith("cake/doll/2.png", run.Find<Image>("doll").sprite.name);
		// After four tools btnNext is still hidden; the pen stroke below brings it.
		Assert.False(run.Active("btnNext"));
		Open(run, 5);
		run.Click("btn1");
		Assert.Equal("pen1", Page.viewController.painter.penTex.name);
		// One drag makes one stroke and leaves the pen tool at the drag's end point, the doll.
		run.Drag("cake", "doll");
		Assert.Equal(1, Page.viewController.painter.strokeCount);
		Assert.Equal(run.Find<Image>("doll").transform.position, run.Find<Image>("penTool").transform.position);
		Assert.True(Page.STEP_2 && Page.STEP_3 && Page.STEP_4 && Page.STEP_5);
		Assert.Equal(6, PlayerPrefs.GetInt("UnlockMapLevel"));
		run.Click("btnNext");
		run.WaitFor("particle: levelfinishParticle", 5);
		run.Wait(3);
		// Two because MapPage was loaded once at the start and again after the level ends.
		Assert.Equal(2, run.Count("scene: MapPage"));
		Assert.Equal(6, PlayerPrefs.GetInt("CurrentLv"));
	}

	[Fact]
	public void OnlyTheStyleToolWorksFirstAndTheStyleRulesTheColourAndTheCakeArea()
	{
		using var run = Level();
		Open(run, 3);
		// Tool 3 is refused before a style exists: the bar stays at x -150, the same value seen
		// below when the used Tool1 is dropped again.
		Assert.Equal(-150, Page.uiController.secondBar.anchoredPosition.x);
		Pick(run, 1, 4);
		// Once the style is picked Tool2 becomes draggable and Tool1 is disabled, so the style is
		// chosen once.
		Assert.True(run.Find<UGUIDrag>("Tool2").enabled);
		Assert.False(run.Find<UGUIDrag>("Tool1").enabled);
		Assert.True(run.Active("cakeCollider4") && run.Active("cakeCollider1"));
		Assert.Equal(380, Page.viewController.painter.canvasWidth);
		Open(run, 1);
		Assert.Equal(-150, Page.uiController.secondBar.anchoredPosition.x);
		Open(run, 2);
		// Of two colour clicks the last wins, giving 4/5.png under style 4, and each plays
		// quanpingParticle, hence the count of 2.
		run.Click("btn1");
		run.Click("btn5");
		run.Wait(0.1f);
		Assert.EndsWith("cake/color/4/5.png", run.Find<SpriteRenderer>("cake").sprite.name);
		Assert.Equal(2, run.Count("particle: quanpingParticle"));
	}

	[Fact]
	public void ThePenDrawsOnlyInsideTheCakeAndStopsWhenTheBarCloses()
	{
		using var run = Level();
		Pick(run, 1, 1);
		Open(run, 5);
		run.Click("btn3");
		var pen = run.Find<Image>("penTool").transform;
		var start = pen.position;
		// This drag starts outside the cake, so the pen must not move.
		run.Drag("btnMap", "Tool1");
		Assert.Equal(start, pen.position);
		run.Drag("cake", "doll");
		Assert.NotEqual(start, pen.position);
		// Closing the bar hides the pen, and a later drag leaves it where it stopped.
		run.Click("btnBack");
		Assert.False(run.Active("penTool"));
		var end = pen.position;
		run.Drag("doll", "cake");
		Assert.Equal(end, pen.position);
	}

	[Fact]
	public void LockedIconsRefuseUntilTheUnlockMessageWhichIsSaved()
	{
		using var run = Level();
		Pick(run, 1, 1);
		Open(run, 3);
		// Icon 9 is locked: the click adds no decoration and shows no selection mark.
		run.Click("btn9");
		Assert.Equal(0, Page.viewController.decoContainer.childCount);
		Assert.False(run.Active("item9/select"));
		Messenger.Broadcast("event_unlock_content");
		Assert.Equal(1, PlayerPrefs.GetInt("unlock_Level5_list2_btn18"));
		run.Click("btn9");
		Assert.Equal(1, Page.viewController.decoContainer.childCount);
		Assert.True(run.Active("item9/select"));
	}
}
