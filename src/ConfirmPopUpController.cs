using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Yes/no question popup; instance is set while one is open.
/// </summary>
public class ConfirmPopUpController : BasePopUp {

	public enum PopupType
	{
		Quit_Game
	}

	public static ConfirmPopUpController instance;

	public Text message;

	private Action<bool> m_Callback;

	void Awake()
	{
		instance = this;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (instance == this)
			instance = null;
	}

	public static ConfirmPopUpController CreateAlert()
	{
		return BasePopUp.Show<ConfirmPopUpController>("ConfirmPopUp");
	}

	public void Show(PopupType type, Action<bool> callback)
	{
		m_Callback = callback;
		if (type == PopupType.Quit_Game)
			message.text = "Do you want to quit the game?";
	}

	public void OnClickYes()
	{
		Answer(true);
	}

	public void OnClickNo()
	{
		Answer(false);
	}

	void Answer(bool result)
	{
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		// The callback is dropped first so a second tap during the close answers nothing.
		Action<bool> callback = m_Callback;
		m_Callback = null;
		if (callback != null)
			callback(result);
		Close();
	}
}
