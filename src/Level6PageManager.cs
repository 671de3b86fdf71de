/*
 * Holds the Level6 scene's three controllers behind a static Instance set in Awake. It initializes
 * story, UI and view in that order, and starts the UI once the scene lock after loading is passed.
 * CheckLevelComplete shows the next button and saves progress only when all six step flags are
 * set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Bones2D;
public class Level6PageManager : GamePageManager {
	public static Level6PageManager Instance;
	[Space]
	public Level6PageUIController uiController;
	public Level6PageViewController viewController;
	public Level6PageStoryController storyController;

	private void Awake()
	{
		Instance = this;
	}
	protected override void Init () {
		storyController.Init();
		uiController.Init();
		viewController.Init();
	}
	protected override void OnLoadingRemoved()
	{
		ShowSceneLock("Level6", () => {
			OnStart();
		});
	}
	protected override void OnUnlockContents()
	{
		uiController.UnlockContents();
	}

	protected override void OnUnlockLevels()
	{
		uiController.UnlockLevels();
	}

	public void OnStart() {
		uiController.StartCoroutine(uiController.ShowUI());
	}
	public bool CheckLevelComplete (bool showChangeAnim = true) {
		if (STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5 && STEP_6) {
			uiController.btnNext.gameObject.SetActive(true);

			UnlockManager.currentLv = 1;
			UnlockManager.instance.SaveCurrentlv();
			UnlockManager.instance.SaveLvCompleteCount();

			return true;
		}
		return false;
	}
}
