using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Rubbing popup used for the herbs of level 2 (frees Tool5) and the nails of level 3 (step 5);
/// the potion of level 1 rewards its own way.
/// </summary>
public class HerbaController : BasePopUp {

	public Button btnClose;
	public Button btnComplete;
	public int needTicks = 100;

	private int m_Tick;

	public void OnHoverHerba(CollisionTriggerTool tool)
	{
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
		GamePageManager page = Page;
		BlockLayer.Show("BlockLayer2");
		yield return new WaitForSeconds(1f);
		page.quanpingsmallParticle.transform.position = Vector3.up;
		page.quanpingsmallParticle.Play();
		AudioManager.Instance.PlaySoundEffect("UI/theStarsFlash");
		yield return new WaitForSeconds(1.5f);
		BlockLayer.Remove(0);
		onCloseEvent.AddListener(OnReward);
		Close();
	}

	// A finished scene's static manager reads as null, so the live one tells the levels apart.
	protected virtual GamePageManager Page
	{
		get { return Level2PageManager.Instance != null ? (GamePageManager)Level2PageManager.Instance : Level3PageManager.Instance; }
	}

	protected virtual void OnReward()
	{
		if (Level2PageManager.Instance != null)
		{
			Transform tool5 = Level2PageManager.Instance.uiController.firstBar.Find("Tool5");
			tool5.GetComponent<UGUIDrag>().enabled = true;
			tool5.Find("Image").GetComponent<Image>().color = Color.white;
			AudioManager.Instance.PlaySoundEffect("UI/magic");
		}
		else if (!Level3PageManager.Instance.STEP_5)
		{
			Level3PageManager.Instance.quanpingParticle.Play();
			Level3PageManager.Instance.STEP_5 = true;
			Level3PageManager.Instance.viewController.yes[4].gameObject.SetActive(true);
			Level3PageManager.Instance.CheckLevelComplete();
			AudioManager.Instance.PlaySoundEffect("UI/magic");
		}
	}
}
