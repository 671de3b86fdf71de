/*
 * Builds the level 6 scene and the screenshot popup prefab for the host. Level6 places the girl
 * and the groom in world space and adds the hidden talk box with its arrows, a skip button, the
 * hidden pose bar and a hidden Next button. It hands each part to the page manager's story, UI and
 * view controllers. The pose buttons call OnClickPose, whose index picks the couple's animator
 * state.
 */
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>Level 6, the vows: the girl and the groom walk in, four vows lines with the skip
/// button, the pose bar, the couple's pose and the photo popup.</summary>
public static partial class Scenes
{
	static partial void RegisterLevel6()
	{
		Host.RegisterScene("level6", Level6);
		Host.RegisterPrefab("ScreenShotPopUp", ScreenShotPopUp);
	}

	static void Level6()
	{
		var canvas = Canvas();
		var page = Ui<Level6PageManager>(canvas, "Level6PageManager");
		Particles(page, canvas);

		var story = page.storyController = Ui<Level6PageStoryController>(canvas, "StoryController");
		// The girl is built with her named outfit slots, written into story.slots; the couple
		// below gets its own list in story.slots2.
		story.girl = Model(null, "girl", out story.slots, "dresss_hair1", "dresss_hair1_1", "dresss_necklace", "dresss_ring",
			"dresss_glove", "dresss_glove_1", "dresss_shoes", "dresss_shoes_1", "modle_makeup");
		// With x = 6 here and the groom's x = -6, the two start on opposite sides.
		story.girl.transform.localPosition = new Vector3(6, -1, 0);
		story.man = World(null, "man", -6, -1).Add<Spine.Unity.SkeletonAnimation>();
		story.man.loop = true;
		story.man.AnimationName = "breath";
		// The couple shows only for the final pose.
		story.marry = Model(null, "marry", out story.slots2, "1S", "1X", "necklace1", "earrings1",
			"-2-1-a", "-2-a", "2-1-h", "2-h", "shoe_1_R", "shoe_1_L");
		// Zero scale keeps the couple invisible while it stays active.
		story.marry.transform.localScale = Vector3.zero;
		story.mat = new Material { name = "level6" };

		story.talkUI = Ui(canvas, "talkUI", 0, 250).Hide();
		story.text = Ui<Text>(story.talkUI, "text");
		story.arrow1 = (RectTransform)Ui<Image>(story.talkUI, "arrow1", 150, -80).transform.Hide();
		story.arrow2 = (RectTransform)Ui<Image>(story.talkUI, "arrow2", -150, -80).transform.Hide();
		story.btnSkip = Button(canvas, "btnSkip", story.OnClickSkip, 420, -320).transform;

		var ui = page.uiController = Ui<Level6PageUIController>(canvas, "UIController");
		ui.posBar = Ui(canvas, "posBar", 0, -250).Hide();
		string[] poses = { "btnKiss", "btnHug", "btnLift" };
		for (int i = 0; i < poses.Length; i++)
			Button(ui.posBar, poses[i], ui.OnClickPose, i, (i - 1) * 150, 0);
		ui.btnNext = (RectTransform)Button(canvas, "btnNext", ui.OnClickNext, 420, -200).transform.Hide();

		page.viewController = Ui<Level6PageViewController>(canvas, "ViewController");
	}

	static GameObject ScreenShotPopUp()
	{
		var popup = Popup<ScreenShotPopUP>("ScreenShotPopUp");
		popup.btnClose = Button(popup.container, "btnClose", popup.OnBtnClose, 320, 240);
		return popup.gameObject;
	}
}
