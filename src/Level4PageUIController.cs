/*
 * Animates the level-four toolbars and corner buttons with DOTween: ShowUI plays the entrance, and
 * the Show and Hide methods slide the bars along x, with 85 as the shown position and -90 or -150
 * as hidden. firstBar stays inactive from Awake until ShowUI, ShowFirstBar or HideSecondBar turns
 * it on. ShowHandTip loops a drag hint until it is hidden or replaced. OnClickNext hands control
 * to the story controller, whose last step starts GoNext, which saves level 5 and loads the
 * loading scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class Level4PageUIController : MonoBehaviour
{
	public RectTransform btnMap;
	public RectTransform btnNext;
	public RectTransform btnMoregame;
	public RectTransform btnPhoto;
	public RectTransform firstBar;//第一阶梯
	public RectTransform secondBar;//第二阶梯
	public RectTransform content;
	public RectTransform handTip;
	public Scrollbar process;
	private bool m_isProcess;
	/// <summary>
	/// Kept so that HideHandTip and the next ShowHandTip can kill the running loop.
	/// </summary>
	private Sequence m_HandTipQue;

	void Awake()
	{
		firstBar.gameObject.SetActive(false);
	}

	public void Init()
	{
	}
	/// <summary>
	/// 解锁第二阶梯物品
	/// </summary>
	public void UnlockContents()
	{
		// The true argument also includes inactive icons; only Full_Decora items are unlocked.
		foreach (var item in secondBar.GetComponentsInChildren<ToolIconButton>(true))
		{
			if (item.iapShopType == IapPopUp.IapShopType.Full_Decora)
			{
				//购买后永久解锁
				item.Unlock(true);
			}
		}
	}
	public void UnlockLevels()
	{
	}

	public void HideHandTip()
	{
		m_HandTipQue.Kill();
		handTip.gameObject.SetActive(false);
	}
	public void ShowHandTip(Vector3 startPos, Vector3 endPos, float during)
	{
		m_HandTipQue.Kill();
		handTip.gameObject.SetActive(true);
		handTip.GetComponentInChildren<Image>().color = Color.white;
		handTip.position = startPos;
		handTip.transform.SetAsLastSibling();
		m_HandTipQue = DOTween.Sequence();
		// Each cycle fades in for 0.2 s, moves for during, fades out for 0.2 s and waits 0.2 s;
		// with during 1 a cycle lasts 1.6 s and repeats without end.
		m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(1, 0.2f));
		m_HandTipQue.Append(handTip.DOMove(endPos, during).SetEase(Ease.OutSine));
		m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(0, 0.2f));
		m_HandTipQue.AppendInterval(0.2f);
		m_HandTipQue.SetLoops(-1);
		m_HandTipQue.Play();
	}

	/// <summary>
	/// 入场动画
	/// </summary>
	public IEnumerator ShowUI()
	{
		// Input stays blocked until every tool has slid back in.
		BlockLayer.Show("BlockLayer2");
		firstBar.gameObject.SetActive(true);
		// Child 0 is skipped and at most children 1 to 7 are moved 200 to the left; the later loop
		// moves the same children back by 200, returning them to their layout positions.
		for (int i = 1; i < firstBar.childCount && i < 8; i++)
		{
			RectTransform child = firstBar.GetChild(i) as RectTransform;
			var pos = child.anchoredPosition;
			pos.x -= 200;
			child.anchoredPosition =pos;

		}
		yield return new WaitForSeconds(0.4f);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0f);
		yield return firstBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();
		yield return new WaitForSeconds(0.05f);
		//显示工具
		for (int i = 1; i < firstBar.childCount && i < 8; i++)
		{
			RectTransform child = firstBar.GetChild(i) as RectTransform;
			child.DOAnchorPosX(child.anchoredPosition.x + 200, 0.25f).SetEase(Ease.OutBack);
			// Staggers the tools 0.1 s apart, each with a click sound.
			yield return new WaitForSeconds(0.1f);
			AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f, 0f);
		}
		BlockLayer.Remove();
		yield return new WaitForSeconds(0.25f);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0f);
		btnMap.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
		btnMoregame.DOAnchorPosY(-160, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
		btnPhoto.DOAnchorPosY(-160, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);

		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.2f);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.5f);
	}

	public void ShowFirstBar()
	{
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0f);
		// Kills a pending hide, whose completion would deactivate the bar again.
		firstBar.DOKill();
		firstBar.gameObject.SetActive(true);
		firstBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.InBack);
	}
	public void HideFirstBar()
	{
		// Stops any running slide first, so a pending show cannot pull the bar back in.
		firstBar.DOKill();
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0f);
		firstBar.DOAnchorPosX(-90, 0.4f).SetEase(Ease.InBack).OnComplete(() =>
		{
			firstBar.gameObject.SetActive(false);
		});
	}
	public void ShowSecondBar()
	{
		// Content jumps to 557 at once and scrolls back to 0 over 1 s only after the first bar has
		// left and the second bar has arrived.
		content.DOAnchorPosY(557, 0.1f);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0f);
		firstBar.DOAnchorPosX(-90, 0.4f).SetEase(Ease.InBack).OnComplete(() =>
		{
			secondBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.InBack).OnComplete(() =>
			{
				content.DOAnchorPosY(0, 1f);
			});
		});
	}
	public void HideSecondBar()
	{
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0f);
		// Once the second bar is out, the first bar is turned on again and slid in.
		secondBar.DOAnchorPosX(-150, 0.4f).SetEase(Ease.InBack).OnComplete(() =>
		{
			firstBar.gameObject.SetActive(true);
			firstBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.InBack);
		});
	}
	public void HideAllBar()
	{
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0f);
		// Both bars stay active and no earlier tweens are killed, so a pending hide on firstBar
		// can still deactivate it.
		firstBar.DOAnchorPosX(-150, 0.4f).SetEase(Ease.InBack);
		secondBar.DOAnchorPosX(-150, 0.4f).SetEase(Ease.InBack);
	}
	public void OnClickNext()
	{
		btnNext.gameObject.SetActive(false);
		HideAllBar();
		// Started on the story controller, so its skip button can stop and restart this run.
		Level4PageManager.Instance.storyController.StartCoroutine(Level4PageManager.Instance.storyController.ShowAnim());
	}
	public IEnumerator GoNext()
	{
		AudioManager.Instance.PlaySoundEffect("UI/MagicWand", 1f, 0f);
		Level4PageManager.Instance.levelfinishParticle.Play();
		yield return new WaitForSeconds(2f);
		// The next level is fixed at 5; UnlockManager.loadingScenes is set to MapPage before
		// LoadingPage loads.
		int nextLv = 5;
		UnlockManager.currentLv = nextLv;
		UnlockManager.instance.SaveCurrentlv();
		UnlockManager.loadingScenes = "MapPage";
		UnityEngine.SceneManagement.SceneManager.LoadScene("LoadingPage");
	}
	int m_toolIndex;
	/// <summary>
	/// Stores the tool index and shows the progress scrollbar until ToolProcessEnd hides it.
	/// </summary>
	public void ToolProcessStart(int toolIndex)
	{
		m_isProcess = true;
		this.m_toolIndex = toolIndex;
		process.gameObject.SetActive(true);
	}
	public void ToolProcessEnd()
	{
		m_isProcess = false;
		process.gameObject.SetActive(false);
	}
}
