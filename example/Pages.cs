/*
 * Builds the scenes outside the levels and the popups they open. Each builder makes a canvas or a
 * root, attaches the page's manager and wires its buttons to that manager's handlers. Managers
 * that preload art get their texture list, which BasePageManager loads before calling Init. The
 * prefab names registered here are the ones code later loads by name, such as BlockLayer2 for
 * BlockLayer.Show and ConfirmPopUp for ConfirmPopUpController.CreateAlert.
 */
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>The launch screen, home, loading overlay, story intro and level map, with the
/// popups they open and the block layer.</summary>
public static partial class Scenes
{
	static partial void RegisterPages()
	{
		Host.RegisterScene("LaunchPage", LaunchPage);
		Host.RegisterScene("HomePage", HomePage);
		Host.RegisterScene("LoadingPage", LoadingPage);
		Host.RegisterScene("StoryPage", StoryPage);
		Host.RegisterScene("MapPage", MapPage);
		// These four are prefabs, made on demand by name, not scenes.
		Host.RegisterPrefab("BlockLayer2", BlockLayer2);
		Host.RegisterPrefab("ChangeName", ChangeNamePopup);
		Host.RegisterPrefab("RateUsPopUp", RateUsPopup);
		Host.RegisterPrefab("ConfirmPopUp", ConfirmPopup);
	}

	static void LaunchPage()
	{
		var launch = Ui<LaunchPageManager>(Canvas(), "LaunchPage");
		// The launch manager gets fixed string keys for these four fields and full music volume.
		launch.ios_full_version = "full_version";
		launch.ios_all_content = "all_content";
		launch.ios_all_level = "all_level";
		launch.ios_no_ads = "no_ads";
		launch.bgVolume = 1;
	}

	static void HomePage()
	{
		var canvas = Canvas();
		var home = Ui<HomePageManager>(canvas, "HomePageManager");
		home.preLoadTextures = Preload("bg/homebg.png");
		home.bg = World(null, "bg").Add<SpriteRenderer>();
		var logo = Ui<Image>(canvas, "logo", 0, 200);
		logo.Add<LogoController>();
		home.logoAnimator = logo.Add<Animator>();
		// The manager keeps the play button's Image, and the particle is its child so it follows
		// the button.
		home.btnPlay = Button(canvas, "btnPlay", home.OnClickPlay, 0, -150).image;
		Ui<Particle2DUGUI>(home.btnPlay.transform, "playParticle");
		home.btnStore = (RectTransform)Button(canvas, "btnStore", -400, 250).transform;
		home.btnRateus = (RectTransform)Button(canvas, "btnRateus", home.OnClickRateus, 400, 250).transform;
		home.btnChangeName = (RectTransform)Button(canvas, "btnChangeName", home.OnClickChangeName, 450, -300).transform;
		Button(canvas, "btnPrivacy", home.OnClickPrivacy, -450, -300);
		home.privacyUrl = "https://example.com/privacy";
		Particles(home, canvas);
	}

	/// <summary>The overlay is a root of its own, untagged, so it can outlive the load.</summary>
	static void LoadingPage()
	{
		var loading = Root("Loading");
		loading.Add<Loading>();
		// The 2000 by 2000 image covers the view while the next scene loads.
		Ui(loading, "overlay").Size(2000, 2000).Add<Image>();
	}

	static void StoryPage()
	{
		var canvas = Canvas();
		var story = Ui<StoryPageManager>(canvas, "StoryPageManager");
		story.preLoadTextures = Preload("bg/dreambg.png");
		story.page = Ui<Image>(canvas, "page");
		story.dreamBg = Ui<Image>(canvas, "dreamBg", 0, 150);
		// Zero scale hides the dream bubble until something scales it up.
		story.dreamBg.transform.localScale = Vector3.zero;
		story.sleep = World(null, "sleep").Add<Spine.Unity.SkeletonAnimation>();
		story.dream = Ui<Animator>(story.dreamBg.transform, "dream");
		story.btnSkip = Button(canvas, "btnSkip", story.OnClickSkip, 420, -320).image.Hide();
		Particles(story, canvas);
	}

	static void MapPage()
	{
		var canvas = Canvas();
		var map = Ui<MapPageManager>(canvas, "MapPageManager");
		map.preLoadTextures = Preload("bg/mapbg.png", "bg/photoframe.png");
		var ui = map.uiController = Ui<MapUIController>(canvas, "MapUIController");
		ui.bg = World(null, "bg").Add<SpriteRenderer>();
		ui.photoFrame = Ui<Image>(canvas, "photoFrame");
		ui.container = Ui(canvas, "container");
		ui.lv = new Image[6];
		ui.label = new Image[6];
		for (int i = 0; i < 6; i++)
		{
			// x = -375 + 150i runs -375, -225, -75, 75, 225, 375, and y = (i % 2) * 120 - 60
			// alternates -60 and 60 in a zigzag; each button passes i to OnClickLevel.
			var level = Button(ui.container, "level" + (i + 1), ui.OnClickLevel, i, -375 + i * 150, (i % 2) * 120 - 60);
			ui.lv[i] = level.image;
			// Alpha 0 makes every level image transparent at start.
			ui.lv[i].color = new Color(1, 1, 1, 0);
			ui.label[i] = Ui<Image>(level.transform, "label", 0, -60);
		}
		ui.btnSound = Ui<Image>(canvas, "btnSound", 450, 330).Add<Toggle>();
		ui.btnHome = (RectTransform)Button(canvas, "btnHome", -450, 330).transform;
		ui.btnMoregame = (RectTransform)Button(canvas, "btnMoregame", -350, 330).transform;
		ui.btnStore = (RectTransform)Button(canvas, "btnStore", -500, -300).transform;
		Particles(map, canvas);
	}

	static GameObject BlockLayer2()
	{
		// The full-size transparent image catches taps under the layer without darkening the
		// screen; BlockLayer.Show parents it to the Canvas-tagged object.
		var block = Root("BlockLayer2").Size(2000, 2000);
		block.Add<BlockLayer>();
		block.Add<Image>().color = new Color(0, 0, 0, 0);
		return block.gameObject;
	}

	static GameObject ChangeNamePopup()
	{
		var popup = Popup<ChangeName>("ChangeName");
		popup.boyName = Ui<InputField>(popup.container, "boyName", 0, 60);
		popup.girlName = Ui<InputField>(popup.container, "girlName", 0, -20);
		Button(popup.container, "btnOK", popup.OnClickOK, 0, -120);
		popup.btnClose = Button(popup.container, "btnClose", popup.OnBtnClose, 250, 180);
		return popup.gameObject;
	}

	static GameObject RateUsPopup()
	{
		var popup = Popup<RateUsPopUp>("RateUsPopUp");
		popup.storeUrl = "market://details?id=com.example.wedding";
		Button(popup.container, "btnRate", popup.OnClickRate, 0, -100);
		popup.btnClose = Button(popup.container, "btnClose", popup.OnBtnClose, 250, 180);
		return popup.gameObject;
	}

	static GameObject ConfirmPopup()
	{
		var popup = Popup<ConfirmPopUpController>("ConfirmPopUp");
		// The message stays empty until Show sets it for the popup type.
		popup.message = Ui<Text>(popup.container, "message", 0, 60);
		Button(popup.container, "btnYes", popup.OnClickYes, -120, -100);
		Button(popup.container, "btnNo", popup.OnClickNo, 120, -100);
		return popup.gameObject;
	}
}
