/*
 * Keeps the game's progress in PlayerPrefs: the current level, the unlocked map level, both player
 * names, whether rating was done and a count of finished levels. Every setter goes through SetInt
 * or SetString, which write the key and flush PlayerPrefs at once. The static currentLv holds 1
 * until Init loads the saved level, and it is stored again only when SaveCurrentlv runs.
 */
using UnityEngine;

public class UnlockManager {

	private static UnlockManager s_Instance;
	public static UnlockManager instance {
		get {
			if (s_Instance == null)
				s_Instance = new UnlockManager ();
			return s_Instance;
		}
	}

	public static string full_version, all_content, all_level, no_ads;
	public static string loadingScenes;
	public static int currentLv = 1;
	public static bool returnMap;
	public static int rateUsNum;
	public static int hairStyleIndex = 1, hairIndex = 1, jewelryIndex = 1, gloveIndex = 1, shoesIndex = 1;

	public void Init () {
		// On the first run the key is absent, so this gives 1.
		currentLv = PlayerPrefs.GetInt ("CurrentLv", 1);
	}

	public string GetBoyName () { return PlayerPrefs.GetString ("BoyName", ""); }
	public string GetGirlName () { return PlayerPrefs.GetString ("GirlName", ""); }
	public void SetBoyName (string name) { SetString ("BoyName", name); }
	public void SetGirlName (string name) { SetString ("GirlName", name); }

	public int GetUnlockMapLevel () { return PlayerPrefs.GetInt ("UnlockMapLevel", 1); }
	public void SetMapLevel (int level) { SetInt ("UnlockMapLevel", level); }

	/// <summary>
	/// Stores the static currentLv, so callers change currentLv before calling this.
	/// </summary>
	public void SaveCurrentlv () { SetInt ("CurrentLv", currentLv); }

	public bool GetRateused () { return PlayerPrefs.GetInt ("RateUsed", 0) == 1; }
	public void SetRateused (bool used) { SetInt ("RateUsed", used ? 1 : 0); }

	/// <summary>
	/// Reads the stored count (0 when absent) and stores it plus one, so 3 becomes 4.
	/// </summary>
	public void SaveLvCompleteCount () { SetInt ("LvCompleteCount", PlayerPrefs.GetInt ("LvCompleteCount", 0) + 1); }

	void SetInt (string key, int value) {
		PlayerPrefs.SetInt (key, value);
		PlayerPrefs.Save ();
	}

	void SetString (string key, string value) {
		PlayerPrefs.SetString (key, value);
		PlayerPrefs.Save ();
	}
}
