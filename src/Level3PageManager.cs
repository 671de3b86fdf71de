/*
 * Coordinates the Level 3 scene. Init loads a hair texture, picked by the unlock manager's hair
 * index, onto the girl's skin, then initialises the UI and view controllers. Once loading is
 * removed, a scene lock is shown and its callback starts the story animation, which later calls
 * OnStart to bring in the toolbars.
 */
using UnityEngine;

public class Level3PageManager : GamePageManager {
	public static Level3PageManager Instance;
	[Space]
	public Level3PageUIController uiController;
	public Level3PageViewController viewController;
	public Level3PageStoryController storyController;

	void Awake() {
		Instance = this;
    }

	protected override void Init() {
		string path = ResManager.streamingAssetPath + "spa/hair/" + UnlockManager.hairStyleIndex + "_1.png";
		storyController.StartCoroutine (storyController.ChangeSkin ("model_hair", path));
		uiController.Init ();
		viewController.Init ();
	}

	protected override void OnLoadingRemoved() {
		ShowSceneLock("Level3", delegate {
			storyController.StartCoroutine(storyController.ShowAnim());
		});
	}

	protected override void OnUnlockContents() {
		uiController.UnlockContents ();
	}

	protected override void OnUnlockLevels() {
		uiController.UnlockLevels ();
	}

	public void OnStart() {
		uiController.StartCoroutine (uiController.ShowUI ());
	}

	/// <summary>
	/// Returns true only when all five STEP flags are set, and then also shows the Next button. If
	/// the saved map level is below 4, it raises it to 4 and saves level 4 as the current level.
	/// </summary>
	public bool CheckLevelComplete(bool showChangeAnim = true) {
		if (STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5) {
			uiController.btnNext.gameObject.SetActive(true);
			if (UnlockManager.instance.GetUnlockMapLevel() < 4) {
				BasePageManager.sharedData ["UnlockedMap"] = 4;
				UnlockManager.instance.SetMapLevel (4);

				UnlockManager.currentLv = 4;
				UnlockManager.instance.SaveCurrentlv();
			}
			return true;
		}
		return false;
	}
}
