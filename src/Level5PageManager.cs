/*
 * Chapter-5 scene manager: Init sets up the UI and view controllers, and after loading it shows
 * the "Level5" scene lock and then starts the UI intro. Content and level unlocks are passed on to
 * the UI controller. Other scripts reach it through the static Instance set in Awake.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 第5章场景管理脚本
/// </summary>
public class Level5PageManager : GamePageManager 
{
    public static Level5PageManager Instance;
    [Space]
    public Level5PageUIController uiController;
    public Level5PageViewController viewController; 

    private void Awake()
    {
        Instance = this;
    }

    protected override void Init()
    {
        uiController.Init();
        viewController.Init();
    }

    protected override void OnLoadingRemoved()
    {
         ShowSceneLock("Level5", () =>
        {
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

    public void OnStart()
    {
        uiController.StartCoroutine(uiController.ShowUI());
    }

    /// <summary>
    /// 检查谜题是否已完成
    /// </summary>
    public bool CheckLevelComplete(bool showChangeAnim = true)
    {
        // All five steps must be set; then the next button appears and the map unlock is raised to
        // 6.
        if (STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5)
        {           

            uiController.btnNext.gameObject.SetActive(true);



            // The unlock is only raised, never lowered. For example, a stored 4 becomes 6 and is
            // saved, while a stored 7 is left alone, so repeated calls change nothing.
            if (UnlockManager.instance.GetUnlockMapLevel() < 6)
            {
                sharedData["UnlockedMap"] = 6;
                UnlockManager.instance.SetMapLevel(6);
                UnlockManager.currentLv = 6;
                UnlockManager.instance.SaveCurrentlv();//保存当前关卡索引
            }
            return true;
        }
        else
            return false;

    }
}
