/*
 * Builds the level2 scene and the Herba and Unction popups in code, registering each builder with
 * Host. The girl's pimple and douyin slots are moved to the points in s_Level2Spots. The face
 * colliders sit under the left anchor but land on those same points in canvas space. First-bar
 * tools go through Level2Tool, which greys the locked ones and ties each drag to a
 * CollisionTriggerTool that calls a view method. The bag node holds the face-mask steps, and the
 * Unction popup's tool is wired by EventTrigger entries instead.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Build;

/// <summary>Level 2, the hospital: laser, spray, dryer, herbs, cream, wire and face mask, with the
/// Herba and Unction popups.</summary>
public static partial class Scenes
{
	/// <summary>The four spots on the face, in canvas units.</summary>
	static readonly Color s_Level2Grey = new Color(0.5f, 0.5f, 0.5f);
	static readonly Vector2[] s_Level2Spots = { new Vector2(0, 160), new Vector2(120, 160), new Vector2(0, 40), new Vector2(120, 40) };

	static partial void RegisterLevel2()
	{
		Host.RegisterScene("level2", Level2);
		Host.RegisterPrefab("Herba", HerbaPopup);
		Host.RegisterPrefab("Unction", UnctionPopup);
	}

	static void Level2()
	{
		var canvas = Canvas();
		var page = Ui<Level2PageManager>(canvas, "Level2PageManager");
		page.preLoadTextures = Preload("bg/hospitalbg.jpg", "spa/hair/1_6.png");
		var view = page.viewController = Ui<Level2PageViewController>(canvas, "viewController");
		var ui = page.uiController = Ui<Level2PageUIController>(canvas, "uiController");
		var story = page.storyController = Ui<Level2PageStoryController>(canvas, "storyController");

		view.bg = World(null, "bg").Add<SpriteRenderer>();
		story.girl = Model(null, "girl", out var slots, "model_hair", "pimple1", "pimple2", "pimple3", "pimple4", "-douyin1", "-douyin2", "-douyin3", "-douyin4");
		story.slots = slots;
		story.mat = new Material();
		for (int i = 1; i <= 4; i++)
		{
			// Dividing by 100 turns canvas units into world units, matching the canvas root's 0.01
			// scale, so (120, 160) becomes (1.2, 1.6).
			var at = new Vector3(s_Level2Spots[i - 1].x / 100, s_Level2Spots[i - 1].y / 100);
			// Both slots of a spot take the same point; Find uses the trimmed name, so "-douyin1"
			// is found as "douyin1".
			slots.Find("pimple" + i).localPosition = slots.Find("douyin" + i).localPosition = at;
			World(slots.Find("pimple" + i), "pimple").Add<SpriteRenderer>();
		}
		view.facialmask = World(story.girl.transform, "facialmask", 0.6f, 1).Add<SpriteRenderer>();
		view.band = World(story.girl.transform, "band", 0.6f, 2.2f).Add<SpriteRenderer>();
		view.facialmask.enabled = view.band.enabled = false;

		// Left-anchored bars: x 85 is on screen, -90 and -150 off it. The face's colliders share the
		// shown bar's frame, as the laser's landing offset expects.
		var left = Ui(canvas, "left", -512, 0);
		// The node is 85 right of the left anchor at -512, so at canvas x -427; adding 427 below
		// cancels that, putting the collider for spot (120, 160) at canvas (120, 160), right on
		// its slot.
		var face = Ui(left, "spots", 85, 0);
		var pimples = new Collider2D[4];
		var douyins = new Collider2D[4];
		for (int i = 0; i < 4; i++)
		{
			var p = s_Level2Spots[i] + new Vector2(427, 0);
			pimples[i] = Collider(face, "pimpleCollider" + (i + 1), p.x, p.y, 60, 60);
			douyins[i] = Collider(face, "douyinCollider" + (i + 1), p.x, p.y, 60, 60);
		}
		// At 487 under the node, which is canvas x 60, the water area, face area and hot-air image
		// all share centre (60, 100).
		var water = Collider(face, "waterArea", 487, 100, 200, 200);
		for (int i = 1; i <= 3; i++) Ui<Image>(water.transform, "water" + i).Hide();
		var faceArea = Collider(face, "face", 487, 100, 260, 260);
		view.bathHotAir = Ui<Image>(face, "bathHotAir", 487, 100).Hide().transform;

		ui.firstBar = Ui(left, "firstBar", -90, 0);
		Ui<Image>(ui.firstBar, "barBg");
		var tool1 = Level2Tool(ui.firstBar, "Tool1", 0, 250, true, view.OnTool1Complete, pimples);
		Ui<Image>(tool1.transform, "light").Hide();
		// Tool2 and Tool3 share y 160, and Tool3 starts hidden with its drag enabled. The "target"
		// child is greyed here because Level2Tool only greys the "Image" child.
		var tool2 = Level2Tool(ui.firstBar, "Tool2", 0, 160, false, view.OnTool2Complete, water);
		Ui<Image>(tool2.transform, "target").color = s_Level2Grey;
		Ui<Image>(tool2.transform, "spray").Hide();
		Ui<Image>(tool2.transform, "pentou").Hide();
		var tool3 = Level2Tool(ui.firstBar, "Tool3", 0, 160, true, view.OnTool3Complete, water).Hide();
		Ui<Image>(tool3.transform, "wind").Hide();
		// Each On call appends its own entry. So one BeginDrag runs OnAnimStart with the tool's
		// rect and ToolProcessStart with 2 or 3, and EndDrag runs the matching end calls.
		foreach (var (t, i) in new[] { (tool2, 2), (tool3, 3) })
		{
			var rect = (RectTransform)t.transform;
			On(t, EventTriggerType.BeginDrag, ui.OnAnimStart, rect);
			On(t, EventTriggerType.BeginDrag, ui.ToolProcessStart, i);
			On(t, EventTriggerType.EndDrag, ui.OnAnimEnd, rect);
			On(t, EventTriggerType.EndDrag, ui.ToolProcessEnd);
		}
		Level2Tool(ui.firstBar, "Tool4", 0, 70, false, view.OnHoverTool4, faceArea);
		Level2Tool(ui.firstBar, "Tool5", 0, -20, false, view.OnHoverTool5, faceArea);
		var tool6 = Level2Tool(ui.firstBar, "Tool6", 0, -110, false, view.OnHoverDouyin, douyins);
		Ui<Image>(tool6.transform, "wire").Hide();
		Level2Tool(ui.firstBar, "Tool7", 0, -200, false, view.OnTool7Complete, faceArea);

		ui.secondBar = Ui(left, "secondBar", -150, 0);
		ui.content = Ui(ui.secondBar, "content");
		view.bagButton = new Button[8];
		for (int i = 0; i < 8; i++)
		{
			// Items step 80 down from y 280 to -280, and button maskN calls ChangeShin(N) for N 1
			// to 8. Each select marker is made after its button, so it is drawn over it.
			var item = Ui(ui.content, "item" + (i + 1), 0, 280 - 80 * i);
			view.bagButton[i] = Button(item, "mask" + (i + 1), view.ChangeShin, i + 1);
			Ui<Image>(item, "select").Hide();
		}

		// The bag slides in from the right; it covers the mask inside until it is torn open.
		view.bagNode = Ui(canvas, "bagNode", 1000, -230);
		var mask1 = Button(view.bagNode, "facialmask1", view.OpenFacialMask1, 0, 60);
		Ui<Image>(mask1.transform, "Arrow", 0, -80).Hide();
		Button(view.bagNode, "facialmask2", view.OpenFacialMask2, 0, 60).Hide();
		var mask3 = Ui<Image>(view.bagNode, "facialmask3", 0, 60);
		// The third mask drags its own "Image" child. Trigger finds this UGUIDrag on the same
		// object and fires OnTool9Complete over the face; Hide afterwards only deactivates the
		// object.
		var mask3Drag = mask3.Add<UGUIDrag>();
		mask3Drag.dragTarget = Ui<Image>(mask3.transform, "Image").transform;
		Trigger(mask3Drag, view.OnTool9Complete, faceArea);
		mask3.Hide();
		// Made after the three masks, the bag images are drawn over them; bagMask and openMask are
		// the rects of bag1 and bag2.
		view.bag1 = Ui<Image>(view.bagNode, "bagMask", 0, -10);
		view.bag1.rectTransform.Size(300, 300);
		view.bagMask = view.bag1.rectTransform;
		view.bag2 = Ui<Image>(view.bagNode, "openMask", 221, 214);
		view.openMask = view.bag2.rectTransform;
		// Tool8 starts hidden, 240 units left of bagArea on the same row, and fires
		// OnTool8Complete over it.
		var bagArea = Collider(view.bagNode, "bagArea", 120, 150, 120, 80);
		Level2Tool(view.bagNode, "Tool8", -120, 150, true, view.OnTool8Complete, bagArea).Hide();

		view.yes = new Transform[5];
		for (int i = 0; i < 5; i++) view.yes[i] = Ui<Image>(canvas, "yes" + (i + 1), 300 + 45 * i, 250).Hide().transform;
		ui.process = Ui<Image>(canvas, "process", 0, 330).Add<Scrollbar>().Hide();
		var top = Ui(canvas, "top", 0, 384);
		ui.btnMap = (RectTransform)Button(top, "btnMap", -450, 100).transform;
		ui.btnMoregame = (RectTransform)Button(top, "btnMoregame", -350, 100).transform;
		ui.btnPhoto = (RectTransform)Button(top, "btnPhoto", 450, 100).transform;

		story.talkUI = Ui(canvas, "talkUI", 0, -250).Hide();
		story.text = Ui<Text>(story.talkUI, "text");
		story.btnSkip = Button(story.talkUI, "btnSkip", story.OnClickSkip, 420, 0).transform;
		ui.btnNext = (RectTransform)Button(canvas, "btnNext", ui.OnClickNext, 420, -320).Hide().transform;
		ui.handTip = Ui<Image>(canvas, "handTip").Hide().rectTransform;
		Particles(page, canvas);
	}

	/// <summary>A first-bar tool: its drag wired to a CollisionTriggerTool over the given
	/// colliders; a locked one is grey until its step frees it.</summary>
	static UGUIDrag Level2Tool(Transform parent, string name, float x, float y, bool free, UnityAction<CollisionTriggerTool> call, params Collider2D[] cols)
	{
		// free sets the drag's enabled flag, and a locked tool's "Image" child is tinted
		// s_Level2Grey; cols may hold one collider or several.
		var drag = Tool(parent, name, x, y, free);
		if (!free) drag.transform.Find("Image").GetComponent<Image>().color = s_Level2Grey;
		Trigger(drag, call, cols);
		return drag;
	}

	static GameObject HerbaPopup()
	{
		var popup = Popup<HerbaController>("Herba");
		var area = Collider(popup.container, "herbaArea", 0, 50, 200, 200);
		Trigger(Tool(popup.container, "herba", -250, -150), popup.OnHoverHerba, area);
		popup.btnClose = Button(popup.container, "btnClose", popup.OnBtnClose, 250, 200);
		popup.btnComplete = Button(popup.container, "btnComplete", popup.OnComplete, 0, -200).Hide();
		return popup.gameObject;
	}

	/// <summary>The cream: the container sits on the spot being treated; tool1 is held on it.</summary>
	static GameObject UnctionPopup()
	{
		var popup = Popup<UnctionController>("Unction");
		var c = popup.container;
		popup.blueCircle = Ui<Image>(c, "blueCircle").rectTransform;
		popup.redCircle = Ui<Image>(c, "redCircle").Hide().rectTransform;
		popup.pimple = Ui<Image>(c, "pimple").rectTransform;
		popup.unction = Ui<Image>(c, "unction").rectTransform;
		// At zero scale the cream is invisible, at the container centre over the pimple.
		popup.unction.localScale = Vector3.zero;
		popup.handTip = Ui<Image>(c, "handTip", 150, -100).Hide().rectTransform;
		popup.hold = Ui<Image>(c, "hold", 0, -120).Hide();
		popup.tool1 = Tool(c, "tool1", 200, -150, false);
		On(popup.tool1, EventTriggerType.BeginDrag, popup.OnDragStart);
		On(popup.tool1, EventTriggerType.EndDrag, popup.OnDragEnd);
		popup.btnClose = Button(c, "btnClose", popup.OnBtnClose, 250, 200);
		popup.btnComplete = Button(c, "btnComplete", popup.OnComplete, 0, -200).Hide();
		return popup.gameObject;
	}
}
