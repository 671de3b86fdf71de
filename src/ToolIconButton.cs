using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Item icon that a Full_Decora shop type keeps locked until it is unlocked in this session or its
/// id was saved as unlocked.
/// </summary>
public class ToolIconButton : MonoBehaviour {

	public string id;
	public IapPopUp.IapShopType iapShopType;
	public GameObject lockIcon;

	private bool m_Unlocked;

	void Start()
	{
		OnSetLock();
	}

	public void OnSetLock()
	{
		bool locked = iapShopType == IapPopUp.IapShopType.Full_Decora && !m_Unlocked && PlayerPrefs.GetInt("unlock_" + id, 0) == 0;
		if (lockIcon)
			lockIcon.SetActive(locked);
		Button btn = GetComponent<Button>();
		if (btn)
			btn.interactable = !locked;
	}

	public void Unlock(bool save)
	{
		m_Unlocked = true;
		if (save)
		{
			PlayerPrefs.SetInt("unlock_" + id, 1);
			PlayerPrefs.Save();
		}
		OnSetLock();
	}
}
