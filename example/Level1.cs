/*
 * Builds the level1 scene and the Potion popup in code and registers both builders with Host.
 * Level1 makes the canvas first, because every later object is parented to it or placed in its
 * units. It then hangs the story, view and UI controllers off it and fills their fields. Drag
 * tools are tied to colliders by CollisionTriggerTool or FoamTool components, whose persistent
 * listeners call view methods, while EventTrigger BeginDrag and EndDrag entries drive the UI
 * controller's progress bar.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Build;

/// <summary>Level 1, the spa: the girl with her slots, the face and hair areas the tools work on,
/// the two tool bars, and the Potion popup the bowl opens. "left", "right" and "top" stand in for
/// the screen-edge anchors the bars and buttons are placed from.</summary>
public static partial class Scenes
{
	static partial void RegisterLevel1()
	{
		Host.RegisterScene("level1", Level1);
		Host.RegisterPrefab("Potion", PotionPopup);
	}

	static void Level1()
	{
		var canvas = Canvas();
		var page = Ui<Level1PageManager>(canvas, "Level1PageManager");
		page.preLoadTextures = Preload("bg/makeuproom.jpg");

		var story = page.storyController = Ui<Level1PageStoryController>(canvas, "storyController");
		story.mat = new Material();
		// A null parent puts the girl at the world origin, outside the canvas. A leading "-" only
		// makes a slot start inactive and is trimmed from its name, so "-blood1" becomes an
		// inactive slot named "blood1".
		story.girl = Model(null, "girl", out story.slots, "-model_back", "-model_1", "model_body", "model_hair", "model_hair1",
			"hair1_1", "hair1_2", "hair1_3", "model_mouth_1", "-mouth_1_1", "-mouth_1_tooth", "-mouth_1_tooth_1",
			"pimple1", "pimple2", "pimple3", "pimple4", "-blood1", "-blood2", "-blood3", "-blood4",
			"-douyin1", "-douyin2", "-douyin3", "-douyin4", "-unguent_u1", "-unguent_u2", "-unguent_u3", "-unguent_u4");

		var view = page.viewController = Ui<Level1PageViewController>(canvas, "viewController");
		view.bg = World(null, "bg").Add<SpriteRenderer>();
		view.facedirty = World(null, "facedirty").Add<SpriteRenderer>();
		view.band = World(null, "band", 0.5f, 1.5f).Add<SpriteRenderer>();
		// Each container gets a hidden "foam" child that FoamTool later finds by name, so these
		// calls must run before the FoamTool calls below.
		view.foamContainer1 = Foam(view, "foamContainer1");
		view.foamContainer2 = Foam(view, "foamContainer2");
		var teeth = Collider(view.transform, "teethArea", 0, -60, 100, 50);
		var face = Collider(view.transform, "faceArea", 0, 30, 260, 200);
		var hair = Collider(view.transform, "hairArea", 0, 200, 300, 120);
		var bowlArea = Collider(view.transform, "bowlArea", 300, -250, 200, 150);
		// Four kinds of four colliders each; spots[0] to spots[3] go to Tool4, Tool6, Tool7 and
		// Tool8. The index picks a corner: i 0 to 3 give (-70, 60), (70, 60), (-70, -10) and (70,
		// -10), so k 1, i 2 is "bloodCollider3" at (-70, -10).
		var spots = new Collider2D[4][];
		for (int k = 0; k < 4; k++)
		{
			spots[k] = new Collider2D[4];
			for (int i = 0; i < 4; i++)
				spots[k][i] = Collider(view.transform, new[] { "pimple", "blood", "douyin", "unguent" }[k] + "Collider" + (i + 1), i % 2 == 0 ? -70 : 70, i < 2 ? 60 : -10, 50, 50);
		}

		var ui = page.uiController = Ui<Level1PageUIController>(canvas, "uiController");
		// Children are offset from these anchors: the comb at x 483 under "right" ends at canvas x
		// 995, and a bar at -150 under "left" ends at -662.
		Transform left = Ui(canvas, "left", -512), right = Ui(canvas, "right", 512), top = Ui(canvas, "top", 0, 384);
		view.comb = (RectTransform)Tool(right, "comb", 483, 100).transform;
		var comb = Trigger(view.comb, view.OnCombComplete, hair);
		On(comb, EventTriggerType.BeginDrag, view.StopCombScale);
		Progress(comb, ui, 3);
		view.rubberband = (RectTransform)Tool(right, "rubberband", 483, -100).transform;
		Trigger(view.rubberband, view.OnRubberBandComplete, hair).draggingTip = Ui<Image>(view.transform, "draggingTip", 150, 150).Hide().gameObject;

		ui.firstBar = Ui(left, "firstBar", -150);
		Ui<Image>(ui.firstBar, "barBg");
		for (int i = 1; i <= 8; i++)
		{
			// The table gives each tool's y; tools 5 and 7 start with their drag disabled. Tool6
			// shares y 60 with Tool4 and Tool8 shares -20 with Tool5, and both start hidden.
			var drag = Tool(ui.firstBar, "Tool" + i, 0, new[] { 300, 220, 140, 60, -20, 60, -100, -20 }[i - 1], i != 5 && i != 7);
			if (!drag.enabled) drag.transform.Find("Image").GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f);
			if (i == 6 || i == 8) drag.Hide();
		}
		ui.tool1 = FoamTool(ui.firstBar.Find("Tool1"), view.foamContainer1, view.OnTool1Complete, teeth);
		ui.tool2 = FoamTool(ui.firstBar.Find("Tool2"), view.foamContainer2, view.OnTool2Complete, face);
		Progress(ui.tool1, ui, 1);
		Progress(ui.tool2, ui, 2);
		Trigger(ui.firstBar.Find("Tool3"), view.OnTool3Complete, hair);
		var tool4 = Trigger(ui.firstBar.Find("Tool4"), view.OnHoverPimple, spots[0]);
		// The drag moves this "fingers" child, not the tool; its 0.3 scale shrinks the fingers'
		// ±50 offsets to ±15 canvas units.
		var fingers = tool4.drager.dragTarget = Ui(tool4.transform, "fingers");
		fingers.localScale = Vector3.one * 0.3f;
		Ui<Image>(fingers, "finger1", 0, 50);
		Ui<Image>(fingers, "finger2", 0, -50);
		Trigger(ui.firstBar.Find("Tool5"), view.OnHoverBowl, bowlArea);
		Trigger(ui.firstBar.Find("Tool6"), view.OnHoverblood, spots[1]);
		Trigger(ui.firstBar.Find("Tool7"), view.OnHoverDouyin, spots[2]);
		Trigger(ui.firstBar.Find("Tool8"), view.OnHoverUnguent, spots[3]);

		ui.secondBar = Ui(left, "secondBar", -150);
		Ui<Image>(ui.secondBar, "select").Hide();
		// i is stored as the persistent argument, so hairStyle1 to 3 call ChangeHairStyle(1) to
		// (3), at y 153, -22 and -197.
		for (int i = 1; i <= 3; i++) Button(ui.secondBar, "hairStyle" + i, view.ChangeHairStyle, i, 0, 328 - i * 175);

		view.yes = new Transform[5];
		for (int i = 0; i < 5; i++) view.yes[i] = Ui<Image>(top, "yes" + (i + 1), -100 + i * 50, -40).Hide().transform;
		ui.btnMap = (RectTransform)Button(top, "btnMap", -440, 100).transform;
		ui.btnMoregame = (RectTransform)Button(top, "btnMoregame", -330, 100).transform;
		ui.btnPhoto = (RectTransform)Button(top, "btnPhoto", 440, 100).transform;
		ui.btnNext = (RectTransform)Button(canvas, "btnNext", ui.OnClickNext, 400, -300).Hide().transform;
		ui.handTip = Ui(canvas, "handTip").Hide();
		Ui<Image>(ui.handTip, "hand");
		ui.process = Ui<Image>(canvas, "process", 0, -340).Add<Scrollbar>().Hide();

		story.talkUI = Ui(canvas, "talkUI", 0, -250).Hide();
		story.text = Ui<Text>(story.talkUI, "text");
		story.btnSkip = Button(story.talkUI, "btnSkip", story.OnClickSkip, 420, -60).transform;
		Particles(page, canvas);
	}

	/// <summary>A foam container holding the hidden foam template.</summary>
	static Transform Foam(Component view, string name)
	{
		var container = Ui(view.transform, name);
		Ui<Image>(container, "foam").Hide();
		return container;
	}

	static FoamTool FoamTool(Component tool, Transform container, UnityEngine.Events.UnityAction<FoamTool> handler, Collider2D area)
	{
		var t = tool.Add<FoamTool>();
		t.drager = tool.GetComponent<UGUIDrag>();
		t.colliders = new[] { area };
		t.foamAddContainer = container;
		t.foam = container.Find("foam").gameObject;
		t.onComplete.AddPersistentListener(handler);
		return t;
	}

	/// <summary>The progress bar follows the tool while it is dragged.</summary>
	static void Progress(Component tool, Level1PageUIController ui, int index)
	{
		// The index is stored with the BeginDrag entry, so the comb reports 3 and the foam tools 1
		// and 2; EndDrag passes nothing.
		On(tool, EventTriggerType.BeginDrag, ui.ToolProcessStart, index);
		On(tool, EventTriggerType.EndDrag, ui.ToolProcessEnd);
	}

	/// <summary>
	/// Everything goes in the container that Popup makes. The spoon, 300 units right of centre,
	/// calls OnHoverHerba while its drag target lies on the bowl.
	/// </summary>
	static GameObject PotionPopup()
	{
		var popup = Popup<PotionController>("Potion");
		var bowl = Collider(popup.container, "bowl", 0, -50, 300, 200);
		bowl.Add<Image>();
		Trigger(Tool(popup.container, "spoon", 300, 0), popup.OnHoverHerba, bowl);
		popup.btnComplete = Button(popup.container, "btnComplete", popup.OnComplete, 0, -250).Hide();
		popup.btnClose = Button(popup.container, "btnClose", popup.OnBtnClose, 250, 180);
		return popup.gameObject;
	}
}
