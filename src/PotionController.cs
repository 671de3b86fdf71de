using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Level 1 bowl: stirring the potion long enough offers the complete button, which frees Tool7.
/// </summary>
public class PotionController : BasePopUp {

	public Button btnClose;
	public Button btnComplete;
	public int needTicks = 100;

	private int m_Tick;

	public static PotionController Show(string name, Transform scaleCenter)
	{
		return BasePopUp.Show<PotionController>(name, scaleCenter);
	}

	public void OnHoverBowl(CollisionTriggerTool tool)
	{
		// One tick per frame of stirring; the button appears only when the count first reaches
		// needTicks.
		if (++m_Tick == needTicks)
		{
			btnComplete.gameObject.SetActive(true);
			AudioManager.Instance.PlaySoundEffect("UI/shiny");
		}
	}

	public void OnBtnClose()
	{
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		btnClose.enabled = false;
		Close();
	}

	public void OnComplete()
	{
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		btnComplete.enabled = false;
		StartCoroutine(Complete());
	}

	IEnumerator Complete()
	{
		BlockLayer.Show("BlockLayer2");
		yield return new WaitForSeconds(1f);
		Level1PageManager.Instance.quanpingsmallParticle.transform.position = Vector3.up;
		Level1PageManager.Instance.quanpingsmallParticle.Play();
		AudioManager.Instance.PlaySoundEffect("UI/theStarsFlash");
		yield return new WaitForSeconds(1.5f);
		BlockLayer.Remove(0);
		// Tool7, the ointment, is freed once the popup has closed.
		onCloseEvent.AddListener(() =>
		{
			Transform tool7 = Level1PageManager.Instance.uiController.firstBar.Find("Tool7");
			tool7.GetComponent<UGUIDrag>().enabled = true;
			tool7.Find("Image").GetComponent<Image>().color = Color.white;
			AudioManager.Instance.PlaySoundEffect("UI/magic");
		});
		Close();
	}
}
