/*
 * Ties the level 1 page together: it sets up the story, UI and view controllers and starts the
 * story once loading is removed. The static Instance is how those controllers reach one another.
 */
using UnityEngine;
using DG.Tweening;
using Bones2D;

public class Level1PageManager : GamePageManager {

	public static Level1PageManager Instance;

	[Space(10f)]
	public Level1PageUIController uiController;
	public Level1PageViewController viewController;
	public Level1PageStoryController storyController;

	void Awake() {
		// Instance is assigned in Awake so that other controllers can use it before Init runs.
		Instance = this;
	}

	protected override void Init ()
	{
		storyController.Init ();
		uiController.Init ();
		viewController.Init ();
	}

	protected override void OnLoadingRemoved ()
	{
		storyController.StartCoroutine (storyController.ShowAnim ());
	}

	protected override void OnUnlockContents ()
	{
		uiController.UnlockContents ();
	}

	protected override void OnUnlockLevels ()
	{
		uiController.UnlockLevels ();
	}

	public void OnStart()
	{
		uiController.StartCoroutine (uiController.ShowUI ());
	}

	public bool CheckLevelComplete(bool showChangeAnim=true) {
		// All five steps must be true. The map level is raised to 2 only when it is lower, so
		// replaying the level never lowers progress.
		if (STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5) {
			uiController.btnNext.gameObject.SetActive (true);
			if (UnlockManager.instance.GetUnlockMapLevel () < 2) {
				sharedData ["UnlockedMap"] = 2;
				UnlockManager.instance.SetMapLevel (2);
				UnlockManager.currentLv = 2;
				UnlockManager.instance.SaveCurrentlv ();
			}
			return true;
		}
		return false;
	}
}
