using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>Level 5, cake: the kitchen, the cake with its five style colliders, the painter over
/// it, the tool bar (style, colour, decoration, doll, pen), the bar of ten icons and the ticks.</summary>
public static partial class Scenes
{
	static partial void RegisterLevel5() => Host.RegisterScene("level5", Level5);

	static void Level5()
	{
		var canvas = Canvas();
		var page = Ui<Level5PageManager>(canvas, "Level5PageManager");
		page.preLoadTextures = Preload("bg/kitchenbg.jpg", "bg/kitchendeco1.png", "bg/kitchendeco2.png");
		var view = page.viewController = Ui<Level5PageViewController>(canvas, "Level5PageViewController");
		var ui = page.uiController = Ui<Level5PageUIController>(canvas, "Level5PageUIController");
		view.bg1 = Ui<Image>(canvas, "bg1", 0, 250);

		// The cake stands right of centre; its area holds one collider per style (the first
		// style's is up at start), the decorations, their template and the doll on top.
		var area = Ui(canvas, "cakeArea", 150, -90);
		float[] w = { 340, 300, 320, 320, 340 }, h = { 240, 400, 320, 320, 300 };
		view.cakeCollider = new Transform[5];
		for (int i = 0; i < 5; i++)
		{
			view.cakeCollider[i] = Collider(area, "cakeCollider" + (i + 1), 0, 0, w[i], h[i]).transform;
			if (i > 0) view.cakeCollider[i].Hide();
		}
		view.decoContainer = Ui(area, "decoContainer");
		view.decoCopy = Ui(area, "decoCopy", 0, 40);
		view.decoCopy.Add<Image>().enabled = false;
		view.doll = Ui<Image>(area, "doll", 0, 91);
		view.doll.enabled = false;
		view.penTool = (RectTransform)Ui<Image>(canvas, "penTool", 150, -90).transform.Hide();
		view.pen = new Texture[10];
		for (int i = 0; i < 10; i++) view.pen[i] = new Texture2D(32, 32) { name = "pen" + (i + 1) };

		// Bars hang from the screen's left edge, as their anchors would place them.
		var left = Ui(canvas, "left", -512, 0);
		ui.firstBar = Ui(left, "firstBar", -90, 0);
		Ui<Image>(ui.firstBar, "bar");
		view.yes = new Transform[5];
		for (int i = 0; i < 5; i++)
		{
			var drag = Tool(ui.firstBar, "Tool" + (i + 1), 0, 200 - 100 * i, i == 0);
			if (i > 0) drag.transform.Find("Image").GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f);
			var tool = Trigger(drag, view.OnHoverZone, System.Array.ConvertAll(view.cakeCollider, c => c.GetComponent<Collider2D>()));
			tool.onTrigger.AddPersistentListener(view.OnRefreshButton, i);
			view.yes[i] = Ui<Image>(drag.transform, "yes", 40, -30).transform.Hide();
		}

		ui.secondBar = Ui(left, "secondBar", -150, 0);
		Ui<Image>(ui.secondBar, "bar2");
		Button(ui.secondBar, "btnBack", ui.HideSecondBar, 0, 330);
		var scroll = Ui<ScrollRect>(ui.secondBar, "Scroll View");
		ui.content = Ui(scroll.transform, "content");
		view.button = Icons(ui.content, "btn", view.ChangeShin, 8, n => new Vector2(0, 330 - 110 * n));

		// Top buttons wait above the screen's top edge until ShowUI drops them in.
		var top = Ui(canvas, "top", 0, 384);
		ui.btnMap = (RectTransform)Button(top, "btnMap", -440, 60).transform;
		ui.btnMoregame = (RectTransform)Button(top, "btnMoregame", -340, 60).transform;
		ui.btnPhoto = (RectTransform)Button(top, "btnPhoto", 440, 60).transform;
		ui.btnNext = (RectTransform)Button(canvas, "btnNext", ui.OnClickNext, 420, -300).transform.Hide();
		ui.handTip = Ui(canvas, "handTip").Hide();
		Ui<Image>(ui.handTip, "hand");
		Particles(page, canvas);

		// Sprites outside the canvas; the painter's canvas lies over the cake.
		view.bg = World(null, "bg").Add<SpriteRenderer>();
		view.bg2 = World(null, "bg2", 0, 2.5f).Add<SpriteRenderer>();
		view.cake = World(null, "cake", 1.5f, -0.9f).Add<SpriteRenderer>();
		view.painter = World(null, "painter", 1.5f, -0.9f).Add<RenderTexturePainter>();
	}
}
