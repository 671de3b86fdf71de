/*
 * Builds the level4 scene and the Repair and Ring popups in code, registering each builder with
 * Host. Level4 lays out drop zones on the canvas and a column of first-bar tools tied to them by
 * CollisionTriggerTool handlers on the view. It links tick images to view.yes through a lookup
 * table and adds a second bar of category tabs and ten icons. Repair puts three steps in one
 * container: scissors over three threads, a line onto the hidden needle's eye, then a hidden
 * needle tool over the tear. Ring builds the ring's three layers, a zone tool and a hidden paint
 * list.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Build;

/// <summary>Level 4, the dress: the tearing scene with the Repair popup, the four dress
/// categories and the Ring popup.</summary>
public static partial class Scenes
{
	static partial void RegisterLevel4()
	{
		Host.RegisterScene("level4", Level4);
		Host.RegisterPrefab("Repair", Repair);
		Host.RegisterPrefab("Ring", Ring);
	}

	static void Level4()
	{
		var canvas = Canvas();
		var page = Ui<Level4PageManager>(canvas, "Level4PageManager");
		page.preLoadTextures = Preload("bg/dressbg.jpg", "spa/hair/1_6.png");
		var view = page.viewController = Ui<Level4PageViewController>(canvas, "view");
		var story = page.storyController = Ui<Level4PageStoryController>(canvas, "story");
		var ui = page.uiController = Ui<Level4PageUIController>(canvas, "ui");
		view.bg = World(null, "bg").Add<SpriteRenderer>();
		// Every "-dresss_" slot starts inactive under its trimmed name; only the four "modle_"
		// slots show at first.
		story.girl = Model(null, "girl", out story.slots, "modle_dress", "modle_hair", "modle_hair_1", "modle_makeup",
			"-dresss_headwear", "-dresss_dress_1", "-dresss_dress", "-dresss_dress_zhezhao", "-dresss_hair1", "-dresss_hair1_1",
			"-dresss_necklace", "-dresss_ring", "-dresss_glove", "-dresss_glove_1", "-dresss_shoes", "-dresss_shoes_1");
		story.mat = new Material();
		view.band = World(story.girl.transform, "band", 0, 1.5f).Add<SpriteRenderer>();
		view.ring = Ui<Image>(canvas, "ring", 120, -20).Hide().transform;

		// Where the tools are dropped: the dress, the body (its child is where a zone tool glides
		// to) and the hand.
		var dressZone = Collider(canvas, "dressZone", 0, -60, 260, 360);
		// A 300 x 500 box centred on the canvas origin; its anchor child ends at canvas (0, 100).
		var bodyZone = Collider(canvas, "bodyZone", 0, 0, 300, 500);
		Ui(bodyZone.transform, "anchor", 0, 100);
		var handZone = Collider(canvas, "handZone", 120, -20, 80, 80);

		story.talkUI = Ui(canvas, "talkUI", 0, 250).Hide();
		story.text = Ui<Text>(story.talkUI, "text");
		// The skip button is parented to the canvas, not talkUI, so hiding talkUI leaves it
		// active.
		story.btnSkip = Button(canvas, "btnSkip", story.OnClickSkip, 420, -320).transform;

		// The bars hang from the screen's left edge, the top buttons from its top edge.
		var left = Ui(canvas, "left", -512, 0);
		var top = Ui(canvas, "top", 0, 384);
		ui.firstBar = Ui(left, "firstBar", -150, 0);
		Ui<Image>(ui.firstBar, "bg");
		// Six ticks: yes[5] belongs to ToolDress, and the table fills yes[0] to yes[4] from Tool1
		// to Tool4 and Tool6, with the -1 leaving Tool5 without a tick.
		view.yes = new Transform[6];
		var dress = Tool(ui.firstBar, "ToolDress", 0, 270);
		Trigger(dress, view.OnHoverDress, dressZone);
		view.yes[5] = Ui<Image>(dress.transform, "yes", 30, -30).Hide().transform;
		int[] tick = { 0, 1, 2, 3, -1, 4 };
		for (int i = 1; i <= 6; i++)
		{
			// Tools step 90 down from y 180 to -270, all with drag disabled; Tool1 keeps its
			// colour and the rest are greyed. Tools 1 to 5 fire over bodyZone, Tool6 over the
			// hand.
			var tool = Tool(ui.firstBar, "Tool" + i, 0, 270 - 90 * i, false);
			if (i > 1) tool.transform.Find("Image").GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f);
			if (i < 6) Trigger(tool, view.OnHoverZone, bodyZone);
			else Trigger(tool, view.OnHoverRing, handZone);
			if (tick[i - 1] >= 0) view.yes[tick[i - 1]] = Ui<Image>(tool.transform, "yes", 30, -30).Hide().transform;
		}

		ui.secondBar = Ui(left, "secondBar", -150, 0);
		string[] tabs = { "tabHair", "tabJewelry", "tabGlove", "tabShoes" };
		for (int i = 0; i < 4; i++) Button(ui.secondBar, tabs[i], view.OnRefreshButton, i, 110, 150 - 100 * i);
		Button(ui.secondBar, "btnBack", ui.HideSecondBar, 110, -300);
		ui.content = Ui(ui.secondBar, "content");
		// With firstLocked 9, icon9 and icon10 get Full_Decora; icons step 70 down from y 315 to
		// -315.
		view.dressButton = Icons(ui.content, "icon", view.ChangeShin, 9, n => new Vector2(0, 385 - 70 * n));

		ui.btnMap = (RectTransform)Button(top, "btnMap", -450, 100).transform;
		ui.btnMoregame = (RectTransform)Button(top, "btnMoregame", -350, 100).transform;
		ui.btnPhoto = (RectTransform)Button(top, "btnPhoto", 350, 100).transform;
		ui.btnNext = (RectTransform)Button(canvas, "btnNext", ui.OnClickNext, 420, -200).transform.Hide();
		Particles(page, canvas);
	}

	static GameObject Repair()
	{
		var popup = Popup<RepairController>("Repair");
		var c = popup.container;
		popup.preLoadTextures = Preload("dress/repair/bg.png", "dress/repair/bg2.png", "dress/repair/back.png", "dress/repair/repair1.png");
		// Drawn in creation order: bg, bg2, then back and front 40 below centre, the same centre
		// as the tear collider.
		popup.bg = Ui<Image>(c, "bg");
		popup.bg2 = Ui<Image>(c, "bg2");
		popup.back = Ui<Image>(c, "back", 0, -40);
		popup.front = Ui<Image>(c, "front", 0, -40);
		// Three loose threads to cut with the scissors; then the needle to thread; then the
		// threaded needle sews the tear.
		var threads = new Collider2D[3];
		for (int i = 0; i < 3; i++)
		{
			threads[i] = Collider(c, "thread" + (i + 1), -150 + 150 * i, -40, 60, 60);
			Ui<Image>(threads[i].transform, "Arrow");
		}
		Trigger(Tool(c, "scissors", 0, -300), popup.OnHoverThrum, threads);
		popup.line = Ui<Image>(c, "line", 700, 0).rectTransform;
		popup.needle = Ui<Image>(c, "needle", 300, 150).rectTransform.Hide();
		// The eye and lineTool are children of the needle, so they stay hidden with it; the eye
		// sits 60 above its centre.
		var eye = Collider(popup.needle, "eye", 0, 60, 40, 40);
		var lineTool = Tool(popup.needle, "lineTool", -200, -100);
		lineTool.dragTarget = lineTool.transform.Find("Image");
		Trigger(lineTool, popup.OnHoverNeedle, eye);
		On(lineTool, EventTriggerType.BeginDrag, popup.HideHandTip);
		popup.handTip = Ui<Image>(c, "handTip", 0, 100).rectTransform.Hide();
		var tear = Collider(c, "tear", 0, -40, 200, 200);
		var toolNeedle = Tool(c, "ToolNeedle", 350, -200);
		popup.ToolNeedle = (RectTransform)toolNeedle.transform.Hide();
		Trigger(toolNeedle, popup.OnHoverBreak, tear);
		popup.btnClose = Button(c, "btnClose", popup.OnBtnClose, 450, 320);
		popup.btnComplete = Button(c, "btnComplete", popup.OnComplete, 0, -300).Hide();
		return popup.gameObject;
	}

	static GameObject Ring()
	{
		var popup = Popup<RingController>("Ring");
		var c = popup.container;
		popup.preLoadTextures = Preload("dress/repair/bg.png", "dress/ringbg.png", "dress/box.png");
		popup.bg = Ui<Image>(c, "bg");
		popup.bg2 = Ui<Image>(c, "bg2");
		popup.box = Ui<Image>(c, "box");
		// The band, gem and charm; the last two show once chosen.
		popup.skin = new[] { Ui<Image>(c, "skinRing"), Ui<Image>(c, "skinGem", 0, 40), Ui<Image>(c, "skinChip", 0, -40) };
		// The gem and charm turn off their Image components, not their objects.
		popup.skin[1].enabled = popup.skin[2].enabled = false;
		var zone = Collider(c, "ringZone", 0, 0, 200, 200);
		popup.firstBar = Ui(c, "ringBar", -400, 0);
		Trigger(Tool(popup.firstBar, "ringTool", 0, 0), popup.OnHoverZone, zone);
		popup.scrollview = Ui(c, "scrollview", -400, 0).Hide();
		string[] tabs = { "tabRing", "tabGem", "tabChip" };
		for (int i = 0; i < 3; i++) Button(popup.scrollview, tabs[i], popup.OnRefreshButton, i, 110, 150 - 100 * i);
		Button(popup.scrollview, "btnPaintBack", popup.HidePaint, 110, -300);
		popup.content = Ui(popup.scrollview, "content");
		// firstLocked 11 is beyond the ten icons, so none gets Full_Decora, though each still gets
		// its hidden lock.
		popup.paint = Icons(popup.content, "paint", popup.ChangePaint, 11, n => new Vector2(0, 385 - 70 * n));
		popup.btnClose = Button(c, "btnClose", popup.OnBtnClose, 450, 320);
		popup.btnComplete = Button(c, "btnComplete", popup.OnComplete, 0, -300).Hide();
		return popup.gameObject;
	}
}
