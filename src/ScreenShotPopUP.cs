using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The wedding photo shown at the end of level 6.
/// </summary>
public class ScreenShotPopUP : BasePopUp {

	public Button btnClose;

	public void OnBtnClose()
	{
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		btnClose.enabled = false;
		Close();
	}
}
