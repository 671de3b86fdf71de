/*
 * Sets up and runs the Level2 page: Init loads a hair texture picked by the unlocked hair style
 * index and passes it to the story controller, then initializes the UI and view controllers. Once
 * loading is removed, a scene lock is shown whose callback starts the story sequence, and the
 * story calls OnStart to bring up the gameplay UI. CheckLevelComplete shows the next button once
 * all five step flags are set and saves map level 3 as unlocked.
 */
using DG.Tweening;
using UnityEngine;

public class Level2PageManager : GamePageManager
{
    public static Level2PageManager Instance;
    [Space] public Level2PageUIController uiController;
    public Level2PageViewController viewController;
    public Level2PageStoryController storyController;

    private void Awake()
    {
        // The story controller calls back into this page through this static reference, so it must
        // be set before ShowAnim runs.
        Instance = this;
    }

    protected override void Init()
    {
        // For hair style index 2 the path ends in "spa/hair/2_1.png".
        string url = ResManager.streamingAssetPath + "spa/hair/" + UnlockManager.hairStyleIndex + "_1.png";
        storyController.StartCoroutine(storyController.ChangeSkin("model_hair", url));
        uiController.Init();
        viewController.Init();
    }

    protected override void OnLoadingRemoved()
    {
        ShowSceneLock("Level2", () => { storyController.StartCoroutine(storyController.ShowAnim()); });
    }

    protected override void OnUnlockContents()
    {
        uiController.UnlockContents();
    }

    protected override void OnUnlockLevels()
    {
        uiController.UnlockLevels();
    }

    public void OnStart()
    {
        uiController.StartCoroutine(uiController.ShowUI());
    }

    public bool CheckLevelComplete(bool showChangeAnim = true)
    {
        if (STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5)
        {
            uiController.btnNext.gameObject.SetActive(true);
            // The unlocked map level is only raised to 3, never lowered, so replaying this level
            // keeps later progress.
            if (UnlockManager.instance.GetUnlockMapLevel() < 3)
            {
                BasePageManager.sharedData["UnlockedMap"] = 3;
                UnlockManager.instance.SetMapLevel(3);
                UnlockManager.currentLv = 3;
                UnlockManager.instance.SaveCurrentlv();
            }

            return true;
        }

        return false;
    }
}
