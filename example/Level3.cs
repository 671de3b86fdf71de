using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Build;

/// <summary>Level 3, make-up: the story with the girl's model, the tool bar (zone and finger),
/// the category bar with ten make-up icons, the ticks, and the Nail popup.</summary>
public static partial class Scenes
{
	static partial void RegisterLevel3()
	{
		Host.RegisterScene("level3", Level3);
		Host.RegisterPrefab("Nail", Level3Nail);
	}

	static void Level3()
	{
		var canvas = Canvas();
		var page = Ui<Level3PageManager>(canvas, "Level3PageManager");
		page.preLoadTextures = Preload("bg/makeuproom.jpg");
		var view = page.viewController = Ui<Level3PageViewController>(canvas, "Level3PageViewController");
		var ui = page.uiController = Ui<Level3PageUIController>(canvas, "Level3PageUIController");
		var story = page.storyController = Ui<Level3PageStoryController>(canvas, "Level3PageStoryController");
		view.bg = World(null, "bg").Add<SpriteRenderer>();
		story.girl = Model(null, "girl", out story.slots, "model_hair", "model_moren", "-model_closeeye", "-model_closeeye _1",
			"-eyeshadow", "-blusher", "model_mouth_1", "-mouth_1_1", "-mouth_1_tooth");
		story.mat = new Material();

		// The face holds the four points the zone tool visits; the hand opens the Nail popup.
		var face = Collider(canvas, "face", 0, 150, 220, 220);
		for (int i = 0; i < 4; i++) Ui(face.transform, "p" + (i + 1), i % 2 * 120 - 60, 40 - i / 2 * 80);
		var hand = Collider(canvas, "hand", 200, -200, 160, 160);

		// Bars hang from the screen's left edge, as their anchors would place them.
		var left = Ui(canvas, "left", -512, 0);
		ui.firstBar = Ui(left, "firstBar", -90, 0);
		Ui<Image>(ui.firstBar, "bg");
		Level3Tool(ui.firstBar, "Tool1", 0, 100, face, view.OnHoverZone, ui, 1);
		var finger = Level3Tool(ui.firstBar, "Tool2", 0, -100, hand, view.OnHoverFinger, ui, 2);

		ui.secondBar = Ui(left, "secondBar", -150, 0);
		Ui<Image>(ui.secondBar, "bg");
		Button(ui.secondBar, "btnBack", ui.HideSecondBar, 0, -330);
		view.yes = new Transform[5];
		string[] kinds = { "btnEye", "btnEyeshadow", "btnBlusher", "btnLips" };
		for (int i = 0; i < 4; i++)
			view.yes[i] = Ui(Button(ui.secondBar, kinds[i], view.OnRefreshButton, i, -60 + 40 * i, 320).transform, "yes" + (i + 1)).Hide();
		view.yes[4] = Ui(finger.transform, "yes5").Hide();
		ui.content = Ui(ui.secondBar, "content");
		view.makeupButton = Icons(ui.content, "btn", view.ChangeShin, 8, n => new Vector2((n - 1) % 2 * 70 - 35, 220 - (n - 1) / 2 * 100));

		// Top buttons wait above the screen's top edge until ShowUI drops them in.
		var top = Ui(canvas, "top", 0, 384);
		ui.btnMap = (RectTransform)Button(top, "btnMap", -440, 60).transform;
		ui.btnMoregame = (RectTransform)Button(top, "btnMoregame", -340, 60).transform;
		ui.btnPhoto = (RectTransform)Button(top, "btnPhoto", 440, 60).transform;
		ui.btnNext = (RectTransform)Button(canvas, "btnNext", ui.OnClickNext, 420, -300).transform.Hide();
		ui.process = Ui<Scrollbar>(canvas, "process", 0, -340).Hide();
		ui.handTip = Ui(canvas, "handTip").Hide();
		Ui<Image>(ui.handTip, "hand");

		story.talkUI = Ui(canvas, "talkUI", 0, -250).Hide();
		story.text = Ui<Text>(story.talkUI, "text");
		story.btnSkip = Button(story.talkUI, "btnSkip", story.OnClickSkip, 420, -70).transform;
		Particles(page, canvas);
	}

	/// <summary>A drag tool that reports hovering over its area to the handler.</summary>
	static CollisionTriggerTool Level3Tool(Transform parent, string name, float x, float y, Collider2D area,
		UnityAction<CollisionTriggerTool> onHover, Level3PageUIController ui = null, int index = 0)
	{
		var drag = Tool(parent, name, x, y);
		var tool = Trigger(drag, onHover, area);
		if (ui == null) return tool;
		On(drag, EventTriggerType.BeginDrag, ui.ToolProcessStart, index);
		On(drag, EventTriggerType.EndDrag, ui.ToolProcessEnd);
		return tool;
	}

	/// <summary>The nail popup: rubbing the polish over the nails shows the complete button.</summary>
	static GameObject Level3Nail()
	{
		var popup = Popup<HerbaController>("Nail");
		var nails = Collider(popup.container, "nails", 0, 0, 300, 200);
		Level3Tool(popup.container, "polish", 250, -150, nails, popup.OnHoverHerba);
		popup.btnComplete = Button(popup.container, "btnComplete", popup.OnComplete, 0, -230).Hide();
		popup.btnClose = Button(popup.container, "btnClose", popup.OnBtnClose, 300, 230);
		return popup.gameObject;
	}
}
