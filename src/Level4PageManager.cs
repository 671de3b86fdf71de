/*
 * Runs the level-4 scene. Awake publishes the static Instance; Init then applies the base makeup
 * texture to the "modle_makeup" slot and initializes the UI and view controllers. Once loading
 * ends, it enters the dressup module and plays the story animation after the scene lock. The level
 * completes when all six STEP flags are set.
 */
using UnityEngine;

public class Level4PageManager : GamePageManager {

    public static Level4PageManager Instance;//单例

    [Space]
    public Level4PageUIController uiController;

    public Level4PageViewController viewController;

    public Level4PageStoryController storyController;

    void Awake()
    {
        Instance = this;
    }

	protected override void Init()
	{
		string url = ResManager.streamingAssetPath + "dress/makeup.png";

		storyController.StartCoroutine(storyController.ChangeSkin("modle_makeup", url));

		uiController.Init();

		viewController.Init();
	}

	protected override void OnLoadingRemoved()
	{
		ModuleManager.Instance.EnterModule("comb1.0_core_dressup");

		// The story animation starts only in the callback, after the scene lock finishes.
		ShowSceneLock ("Level4", () => {
			storyController.StartCoroutine(storyController.ShowAnim());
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

	//动画之前
	public void OnStart()
	{
		uiController.StartCoroutine(uiController.ShowUI());
	}

	//游戏完成判断
	public bool CheckLevelComplete(bool showChangeAnim = true)
	{
		if(STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5 && STEP_6)
		{
			uiController.btnNext.gameObject.SetActive(true);
			// This only raises the saved map level, so a player already at level 5 or above keeps
			// their progress and nothing is saved again.
			if (UnlockManager.instance.GetUnlockMapLevel() < 5) {
				sharedData ["UnlockedMap"] = 5;
				UnlockManager.instance.SetMapLevel(5);
				UnlockManager.currentLv = 5;
                UnlockManager.instance.SaveCurrentlv ();
			}
			return true;
		}
		return false;
	}

}
