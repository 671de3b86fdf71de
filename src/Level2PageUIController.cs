/*
 * Runs the level-two page UI, mainly DOTween slide animations for two side bars and some buttons,
 * paired with rope-swing sounds. It also loops a hand hint, shows a tool progress bar and leaves
 * the page when the level is done. ToolProcessStart and ToolProcessEnd set the tool state that
 * Update reads every frame. ShowHandTip and HideHandTip share one looping sequence.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using DG.Tweening;

using System.Collections.Generic;
public class Level2PageUIController : MonoBehaviour
{
	public RectTransform btnMap;
	public RectTransform btnNext;
	public RectTransform btnMoregame;
	public RectTransform btnPhoto;

	public RectTransform firstBar;
	public RectTransform secondBar;
	public RectTransform content;

	public RectTransform handTip;

	public Scrollbar process;

    void Awake()
    {
        // The first bar stays hidden until ShowUI or ShowFirstBar turns it on.
        firstBar.gameObject.SetActive(false);
    }

	public void Init()
	{
	}

	public void UnlockContents()
	{
        // Passing true also finds buttons on inactive children. Only buttons whose shop type is
        // Full_Decora get unlocked.
        var iaps = secondBar.GetComponentsInChildren<ToolIconButton>(true);

        foreach (var iap in iaps)
        {
            if (iap.iapShopType == IapPopUp.IapShopType.Full_Decora)
            {
                iap.Unlock(true);
            }
        }
	}

    public void UnlockLevels()
    {
    }
	Sequence m_HandTipQue;
	public void HideHandTip()
	{
		m_HandTipQue.Kill();

		handTip.gameObject.SetActive(false);
	}

	public void ShowHandTip(Vector3 startPos, Vector3 endPos, float during)
	{
		// Stops any earlier loop so two sequences never move the hand at once.
		m_HandTipQue.Kill();

		handTip.gameObject.SetActive(true);
		// Restores full opacity, because a killed loop may have stopped mid-fade at a lower alpha.
		handTip.GetComponentInChildren<Image>().color = Color.white;
		handTip.position = startPos;
		handTip.transform.SetAsLastSibling();

		m_HandTipQue = DOTween.Sequence();
		m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(1f, 0.2f));
		m_HandTipQue.Append(handTip.DOMove(endPos, during).SetEase(Ease.OutSine));
		m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(0f, 0.2f));
		m_HandTipQue.AppendInterval(0.2f);
		// With -1 the cycle repeats until HideHandTip kills it. For a during of 1, each cycle
		// lasts 0.2 + 1 + 0.2 + 0.2 = 1.6 seconds.
		m_HandTipQue.SetLoops(-1);
		m_HandTipQue.Play();
	}

	public IEnumerator ShowUI()
	{
		BlockLayer.Show("BlockLayer2");
		firstBar.gameObject.SetActive(true);

		// Moves children 1 to 7 (child 0 is skipped) 200 units left, so they can slide back in
		// after the bar arrives.
		for (int i = 1; i < firstBar.childCount && i < 8; i++)
		{
			var child = firstBar.GetChild(i) as RectTransform;
			var tPos = child.anchoredPosition;
			tPos.x -= 200f;
			child.anchoredPosition = tPos;
		}
		yield return new WaitForSeconds(0.4f);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
		// The coroutine waits until the bar reaches x = 85 before the children move.
		yield return firstBar.DOAnchorPosX(85f, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();
		yield return new WaitForSeconds(0.05f);

		for (int i = 1; i < firstBar.childCount && i < 8; i++)
		{
			var child = firstBar.GetChild(i) as RectTransform;
			// Adding 200 returns each child to its first x. The 0.1-second stagger means seven
			// children take 0.7 seconds.
			child.DOAnchorPosX(child.anchoredPosition.x + 200f, 0.25f).SetEase(Ease.OutBack);
			yield return new WaitForSeconds(0.1f);
			AudioManager.Instance.PlaySoundEffect("UI/button_common");
		}

		// Input is unblocked only after the children have started sliding in.
		BlockLayer.Remove(0f);
		yield return new WaitForSeconds(0.25f);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
		// The map, more-games and photo buttons drop in with small delays. The next button is not
		// animated here.
		btnMap.DOAnchorPosY(-60f, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
		btnMoregame.DOAnchorPosY(-160f, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
		btnPhoto.DOAnchorPosY(-160f, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.2f);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.5f);
	}

	public void ShowFirstBar()
	{
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
		// Kills a pending hide, whose completion would deactivate the bar again.
		firstBar.DOKill();
		firstBar.gameObject.SetActive(true);
		firstBar.DOAnchorPosX(85f, 0.4f).SetEase(Ease.InBack);
	}

	public void HideFirstBar()
	{
		// Stops a running show tween so it cannot fight the hide. The bar is deactivated only once
		// the hide completes.
		firstBar.DOKill();
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
		firstBar.DOAnchorPosX(-90f, 0.4f).SetEase(Ease.InBack).OnComplete(()=>{
			firstBar.gameObject.SetActive(false);
		});
	}

	public void ShowSecondBar()
	{
		// The content snaps to y = 557 and returns to 0 over one second. This starts only after
		// the first bar has left (0.4 s) and the second has arrived (0.4 s).
		content.DOAnchorPosY(557f, 0.1f);
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
		firstBar.DOAnchorPosX(-90f, 0.4f).SetEase(Ease.InBack).OnComplete(()=>{
			secondBar.DOAnchorPosX(85f, 0.4f).SetEase(Ease.InBack).OnComplete(()=>{
				content.DOAnchorPosY(0, 1f);
			});
		});
	}

	public void HideSecondBar()
	{
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
		// Once the second bar is out at -150, the first bar is switched back on and returns to 85.
		secondBar.DOAnchorPosX(-150f, 0.4f).SetEase(Ease.InBack).OnComplete(()=>{
			firstBar.gameObject.SetActive(true);
			firstBar.DOAnchorPosX(85f, 0.4f).SetEase(Ease.InBack);
		});
	}

	public void HideAllBar()
	{
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
		// Both bars move out together and stay active.
		firstBar.DOAnchorPosX(-150f, 0.4f).SetEase(Ease.InBack);
		secondBar.DOAnchorPosX(-150f, 0.4f).SetEase(Ease.InBack);
	}
	public void OnClickNext()
	{
		btnNext.gameObject.SetActive(false);
		HideAllBar();
		Level2PageManager.Instance.storyController.StartCoroutine(Level2PageManager.Instance.storyController.ShowAnim());
	} 
    public IEnumerator GoNext()
    {

		AudioManager.Instance.PlaySoundEffect("UI/MagicWand");
		Level2PageManager.Instance.levelfinishParticle.Play();
		// The two-second wait leaves time for the finish particles before the scene changes.
		yield return new WaitForSeconds(2f);

        int nextLv = 3;
        UnlockManager.currentLv = nextLv;
        UnlockManager.instance.SaveCurrentlv();
        // Stored before the load, so the value is already set when LoadingPage starts.
        UnlockManager.loadingScenes = "MapPage";
        SceneManager.LoadScene("LoadingPage");
    }
		
	private bool m_isProcess;
	private int m_toolIndex;
	public void ToolProcessStart(int toolIndex)
	{
		m_isProcess = true;
		m_toolIndex = toolIndex;
		process.gameObject.SetActive(true);

		// Tool 3 also shows the hot-air object. ToolProcessEnd hides it again, using the same
		// stored index.
		if (m_toolIndex == 3)
		{
			Level2PageManager.Instance.viewController.bathHotAir.gameObject.SetActive(true);
		}
	}

	public void ToolProcessEnd()
	{
		m_isProcess = false;
		process.gameObject.SetActive(false);

		if (m_toolIndex == 3)
		{
			Level2PageManager.Instance.viewController.bathHotAir.gameObject.SetActive(false);
		}
	}

	#region scene_2_anim

	public void OnAnimStart(RectTransform target)
	{
		var spray = target.Find("spray");
		if(spray)
		{
			spray.gameObject.SetActive(true);
			// The pentou object is toggled only when a spray child exists.
			target.Find("pentou").gameObject.SetActive(true);
		}


		var wind = target.Find("wind");
		if(wind)
		{
			wind.gameObject.SetActive(true);
		}
	}

	public void OnAnimEnd(RectTransform target)
	{
		var spray = target.Find("spray");
		if(spray)
		{
			spray.gameObject.SetActive(false);
			target.Find("pentou").gameObject.SetActive(false);
		}


		var wind = target.Find("wind");
		if(wind)
		{
			wind.gameObject.SetActive(false);
		}
	}
		
	#endregion

	void Update()
	{
		if (m_isProcess)
		{
			// Only tools 2 and 3 feed the bar. For any other index the bar is shown but its size
			// is not updated.
			if (m_toolIndex == 2)
			{
				process.size = Level2PageManager.Instance.viewController.sprayCompleteRate;
			}
			else if (m_toolIndex == 3)
			{
				process.size = Level2PageManager.Instance.viewController.windCompleteRate;
			}
		}
	}
}
