using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup for the boy's and the girl's names; both must be filled in to be saved.
/// </summary>
public class ChangeName : BasePopUp {

	public InputField boyName;
	public InputField girlName;
	public Button btnClose;

	protected override void OnStart()
	{
		base.OnStart();
		boyName.text = UnlockManager.instance.GetBoyName();
		girlName.text = UnlockManager.instance.GetGirlName();
	}

	public void OnClickOK()
	{
		string boy = boyName.text.Trim();
		string girl = girlName.text.Trim();
		if (boy.Length == 0 || girl.Length == 0)
		{
			AudioManager.Instance.PlaySoundEffect("UI/Error");
			return;
		}
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		UnlockManager.instance.SetBoyName(boy);
		UnlockManager.instance.SetGirlName(girl);
		Close();
	}

	public void OnBtnClose()
	{
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		btnClose.enabled = false;
		Close();
	}
}
