/*
 * Animates the Level 3 toolbars and buttons with DOTween. ShowUI slides the first bar in with its
 * children staggered, then drops the map, more-games and photo buttons. Other methods swap the
 * first bar for the second and back, hide both, or loop a hand hint between two points.
 * OnClickNext hides the bars and advances the story controller, whose last step calls GoNext to
 * store level 4 and load the map through the loading scene.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

public class Level3PageUIController : MonoBehaviour {
	public RectTransform btnMap;
	public RectTransform btnNext;
	public RectTransform btnMoregame;
	public RectTransform btnPhoto;
	public RectTransform firstBar;
	public RectTransform secondBar;
	public RectTransform content;
	public RectTransform handTip;
	public Scrollbar process;
	private bool m_isProcess;
	private int m_toolIndex;

	void Awake() {
		firstBar.gameObject.SetActive (false);
	}

	public void Init() {
	}

	/// <summary>
	/// Includes inactive children, so every Full_Decora tool in the second bar is unlocked even if
	/// hidden.
	/// </summary>
	public void UnlockContents() {
		ToolIconButton[] allTool = secondBar.GetComponentsInChildren<ToolIconButton> (true);
		foreach (ToolIconButton tool in allTool) {
			if (tool.iapShopType == IapPopUp.IapShopType.Full_Decora) {
				tool.Unlock (true);
			}
		}
	}

	public void UnlockLevels() {
	}

	/// <summary>
	/// Kept so a new hint or HideHandTip can kill the previous endless sequence before another one
	/// stacks on it.
	/// </summary>
	private DG.Tweening.Sequence m_HandTipQue;
	
	public void HideHandTip ()
	{
		m_HandTipQue.Kill ();
		handTip.gameObject.SetActive (false);
	}
	
	/// <summary>
	/// Each loop fades the hand in over 0.2 s, moves it from startPos to endPos over during
	/// seconds, fades it out over 0.2 s and pauses 0.2 s. It repeats until killed, and
	/// SetAsLastSibling draws it above its siblings.
	/// </summary>
	public void ShowHandTip (Vector3 startPos, Vector3 endPos, float during)
	{
		m_HandTipQue.Kill();

		handTip.gameObject.SetActive (true);
		handTip.GetComponentInChildren<Image> ().color = Color.white;
		handTip.position = startPos;
		handTip.transform.SetAsLastSibling ();

		m_HandTipQue = DOTween.Sequence();
		m_HandTipQue.Append (handTip.GetComponentInChildren<Image> ().DOFade (1.0f, 0.2f));
		m_HandTipQue.Append (handTip.DOMove (endPos, during).SetEase (Ease.OutSine));
		m_HandTipQue.Append (handTip.GetComponentInChildren<Image> ().DOFade (0.0f, 0.2f));
		m_HandTipQue.AppendInterval (0.2f);
		m_HandTipQue.SetLoops (-1);

		m_HandTipQue.Play ();
	}

	/// <summary>
	/// Children 1 to 7 of the first bar are shifted 200 units left, so they can slide back one by
	/// one after the bar reaches x = 85. Child 0 and any child from index 8 are left in place. The
	/// block layer stays up until the children have been launched.
	/// </summary>
	public IEnumerator ShowUI() {
		BlockLayer.Show ("BlockLayer2");
		firstBar.gameObject.SetActive (true);
		for (int i = 1; i < firstBar.childCount; i++) {
			if (i >= 8) {
				break;
			}
			RectTransform child = firstBar.GetChild (i) as RectTransform;
			Vector2 pos = child.anchoredPosition;
			pos.x -= 200;
			child.anchoredPosition = pos;
		}
		yield return new WaitForSeconds (0.4f);
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing");
		// Yielding WaitForCompletion holds the coroutine until the bar tween has finished.
		yield return firstBar.DOAnchorPosX (85, 0.4f).SetEase(Ease.OutBack).WaitForCompletion ();
		yield return new WaitForSeconds (0.05f);
		for (int i = 1; i < firstBar.childCount; i++) {
			if (i >= 8) {
				break;
			}
			RectTransform child = firstBar.GetChild (i) as RectTransform;
			// Each child is still at its shifted position here, so adding 200 returns it to where
			// it started.
			child.DOAnchorPosX (child.anchoredPosition.x + 200, 0.25f).SetEase(Ease.OutBack);
			yield return new WaitForSeconds (0.1f);
			AudioManager.Instance.PlaySoundEffect ("UI/button_common");
		}
		BlockLayer.Remove (0);
		yield return new WaitForSeconds (0.25f);
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing");
		btnMap.DOAnchorPosY (-60, 0.2f).SetEase (Ease.OutBack).SetDelay (0.1f);
		btnMoregame.DOAnchorPosY (-160, 0.2f).SetEase (Ease.OutBack).SetDelay (0.2f);
		btnPhoto.DOAnchorPosY (-160, 0.2f).SetEase (Ease.OutBack).SetDelay (0.1f);
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing", 1f, 0.2f);
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing", 1f, 0.5f);
	}

	public void HideFirstBar() {
		firstBar.DOKill ();
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing");
		firstBar.DOAnchorPosX (-90, 0.4f).SetEase (Ease.InBack).OnComplete (delegate {
			firstBar.gameObject.SetActive(false);
		});
	}

	/// <summary>
	/// Content jumps to y = 557 at once. Only after the first bar has left and the second has
	/// reached x = 85 does it scroll back to 0 over one second.
	/// </summary>
	public void ShowSecondBar() {
		content.DOAnchorPosY (557, 0.1f);
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing");
		firstBar.DOAnchorPosX (-90, 0.4f).SetEase (Ease.InBack).OnComplete (delegate {
			secondBar.DOAnchorPosX (85, 0.4f).SetEase (Ease.InBack).OnComplete (delegate {
				content.DOAnchorPosY (0, 1f);
			});
		});
	}

	/// <summary>
	/// Once the second bar is gone, the first bar is reactivated and slid back to x = 85, and the
	/// girl returns to her breathing animation.
	/// </summary>
	public void HideSecondBar() {
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing");
		secondBar.DOAnchorPosX (-150, 0.4f).SetEase (Ease.InBack).OnComplete (delegate {
			firstBar.gameObject.SetActive(true);
			firstBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.InBack);
			Level3PageManager.Instance.storyController.girl.Play("breath");
		});
	}

	public void HideAllBar() {
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing");
		firstBar.DOAnchorPosX (-150, 0.4f).SetEase (Ease.InBack);
		secondBar.DOAnchorPosX (-150, 0.4f).SetEase (Ease.InBack);
	}

	public void OnClickNext() {
		btnNext.gameObject.SetActive (false);
		HideAllBar ();
		Level3PageManager.Instance.storyController.StartCoroutine (Level3PageManager.Instance.storyController.ShowAnim ());
	}

	/// <summary>
	/// Waits two seconds for the finish particles, stores level 4 as current and opens the loading
	/// scene with MapPage set as the scene to load.
	/// </summary>
	public IEnumerator GoNext() {
		AudioManager.Instance.PlaySoundEffect ("UI/MagicWand");
		Level3PageManager.Instance.levelfinishParticle.Play ();
		yield return new WaitForSeconds (2);
		int nextLv = 4;
		UnlockManager.currentLv = nextLv;
		UnlockManager.instance.SaveCurrentlv();
		UnlockManager.loadingScenes = "MapPage";
		UnityEngine.SceneManagement.SceneManager.LoadScene("LoadingPage");
	}

	public void ToolProcessStart(int toolIndex) {
		m_isProcess = true;
		m_toolIndex = toolIndex;
		process.gameObject.SetActive (true);
	}

	public void ToolProcessEnd() {
		m_isProcess = false;
		process.gameObject.SetActive (false);
	}
}
