using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks for a store rating; rating opens the store page and is remembered.
/// </summary>
public class RateUsPopUp : BasePopUp {

	public string storeUrl;
	public Button btnClose;

	public void OnClickRate()
	{
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		Application.OpenURL(storeUrl);
		UnlockManager.instance.SetRateused(true);
		Close();
	}

	public void OnBtnClose()
	{
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		btnClose.enabled = false;
		Close();
	}
}
