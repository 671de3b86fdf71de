/*
 * Sets global runtime settings at launch and chooses which store's purchase IDs UnlockManager
 * uses. The iOS IDs are written first. On Android, the platformCode read from the Java side then
 * replaces them with the Google Play or Amazon set. After that, saved audio settings are applied.
 * The home scene loads 4.9 seconds after the network-check callback fires.
 */
using UnityEngine;

public class LaunchPageManager : MonoBehaviour
{
    [Header("ios iap id")]
    public string ios_full_version = string.Empty;
    public string ios_all_content = string.Empty;
    public string ios_all_level = string.Empty;
    public string ios_no_ads = string.Empty;

    [Header("google play iap id")]
    public string gp_full_version = string.Empty;
    public string gp_all_content = string.Empty;
    public string gp_all_level = string.Empty;
    public string gp_no_ads = string.Empty;

    [Header("amazon iap id")]
    public string amazon_full_version = string.Empty;
    public string amazon_all_content = string.Empty;
    public string amazon_all_level = string.Empty;
    public string amazon_no_ads = string.Empty;

    [Header("Other")]
    [Range(0.1f,1)]
    public float bgVolume = 1;

	void Start ()
    {
        Application.targetFrameRate = 60;
		Input.multiTouchEnabled = false;
        // Trim strips stray whitespace typed into the inspector fields.
        UnlockManager.full_version = ios_full_version.Trim();
        UnlockManager.all_content = ios_all_content.Trim();
        UnlockManager.all_level = ios_all_level.Trim();
        UnlockManager.no_ads = ios_no_ads.Trim();

        // Init runs after the iOS IDs are assigned and before the Android branch below replaces
        // them.
        UnlockManager.instance.Init();


        if (Application.platform == RuntimePlatform.Android)
        {
            // The code reads a static int from the Java IAP manager. A value of 32 selects the
            // Google Play IDs; any other value selects the Amazon IDs.
            int platformCode = AndroidHelper.getIapManagerAndroidObject().GetStatic<int>("platformCode");

            if (platformCode == 32) //gp
            {
                UnlockManager.full_version = gp_full_version.Trim();
                UnlockManager.all_content = gp_all_content.Trim();
                UnlockManager.all_level = gp_all_level.Trim();
                UnlockManager.no_ads = gp_no_ads.Trim();
            }
            else//amazon
            {
                UnlockManager.full_version = amazon_full_version.Trim();
                UnlockManager.all_content = amazon_all_content.Trim();
                UnlockManager.all_level = amazon_all_level.Trim();
                UnlockManager.no_ads = amazon_no_ads.Trim();
            }
        }

        // The stored int becomes the listener volume. A missing "audio" key gives 1, which is full
        // volume.
        AudioListener.volume = PlayerPrefs.GetInt ("audio", 1);
        AudioManager.Instance.bgMusicVolume = bgVolume;

        // Home loads only from this callback; each time the callback fires, another EnterHome
        // coroutine starts.
        PluginManager.Instance.AddNetworkCheckCallBack((string msg) =>
        {
            StartCoroutine(EnterHome());
        });
    }

    System.Collections.IEnumerator EnterHome()
    {
        yield return new WaitForSeconds(4.9f);
        UnityEngine.SceneManagement.SceneManager.LoadScene("HomePage");

    }
}
