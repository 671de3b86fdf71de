/*
 * Runs the map scene: Awake publishes the static Instance, Init sets up the UI controller, and
 * after loading it enters the map module (skipped once after the story), starts the UI entrance
 * and may show the rate-us popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class MapPageManager : GamePageManager
{
    public static MapPageManager Instance;

    [Space]
    public MapUIController uiController;

    private void Awake()
    {
        Instance = this;
    }

    protected override void Init()
    {
        uiController.Init();
    }

    protected override void OnLoadingRemoved()
    {
        // Resetting the name makes only the first map arrival after the story skip EnterModule.
        if (ForChangeScene.preSceneName == "StoryPage")
        {
            ForChangeScene.preSceneName = "other";
        }
        else
        {
            ModuleManager.Instance.EnterModule("comb1.0_map", !PluginManager.Instance.IsAdRemovedByIAP);
        }
        
        UnlockManager.returnMap = true;
        AudioManager.Instance.bgMusicVolume = 0.5f;
        uiController.StartCoroutine(uiController.ShowUI());
        // Example: counts 3 and 6 show the popup if not yet rated, and 0 never does; the count
        // rises after the check, once per arrival.
        if (UnlockManager.rateUsNum != 0 && UnlockManager.rateUsNum % 3 == 0 && UnlockManager.instance.GetRateused() == false)
        {
            BasePopUp.Show<RateUsPopUp>("RateUsPopUp");
        }

        UnlockManager.rateUsNum++;
    }
}
