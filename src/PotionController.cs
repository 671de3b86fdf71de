using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Level 1 bowl: stirring the potion long enough offers the complete button, which frees Tool7.
/// </summary>
public class PotionController : HerbaController {

	public static PotionController Show(string name, Transform scaleCenter)
	{
		return BasePopUp.Show<PotionController>(name, scaleCenter);
	}

	protected override GamePageManager Page
	{
		get { return Level1PageManager.Instance; }
	}

	// Tool7, the ointment, is freed once the popup has closed.
	protected override void OnReward()
	{
		Transform tool7 = Level1PageManager.Instance.uiController.firstBar.Find("Tool7");
		tool7.GetComponent<UGUIDrag>().enabled = true;
		tool7.Find("Image").GetComponent<Image>().color = Color.white;
		AudioManager.Instance.PlaySoundEffect("UI/magic");
	}
}
