/*
 * Drives the level 1 UI. ShowUI slides in the first bar and its buttons. Moving between the first
 * and second bars also turns the character front or back through the story controller. A looping
 * hand hint guides the player. While a tool is active, Update feeds a progress bar from that
 * tool's completion. GoNext saves level 2 and loads the map through LoadingPage.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class Level1PageUIController : MonoBehaviour {

	public RectTransform btnMap;
	public RectTransform btnNext;
	public RectTransform btnMoregame;
	public RectTransform btnPhoto;
	public RectTransform firstBar;
	public RectTransform secondBar;

	public FoamTool tool1;
	public FoamTool tool2;

	public RectTransform handTip;
	public Scrollbar process;

	private bool m_isProcess;
	private Sequence m_HandTipQue;

	/// <summary>
	/// m_toolIndex selects the progress source in Update: 1 is tool1, 2 is tool2, 3 is the comb
	/// rate.
	/// </summary>
	private int m_toolIndex;
	/// <summary>
	/// Frames since the last toothbrush sound, together with the completion value recorded at that
	/// sound.
	/// </summary>
	private int m_toothTick;
	private float m_lastToothRate;

	void Awake() {
		firstBar.gameObject.SetActive (false);
	}

	public void Init()
	{
	}

	#region unlock contents

	public void UnlockContents()
	{
	}

	public void UnlockLevels()
	{
	}

	#endregion


	#region hand tip
	public void HideHandTip()
	{
		m_HandTipQue.Kill (false);
		handTip.gameObject.SetActive (false);
	}

	/// <summary>
	/// Each loop fades in for 0.2 s, moves for the given duration, fades out for 0.2 s and waits
	/// 0.2 s. A duration of 1 gives a 1.6 s cycle, repeated until HideHandTip kills it.
	/// </summary>
	public void ShowHandTip(Vector3 startPos, Vector3 endPos, float during)
	{
		m_HandTipQue.Kill (false);
		handTip.gameObject.SetActive (true);
		handTip.GetComponentInChildren<Image> ().color = Color.white;
		handTip.position = startPos;
		// Making the hand the last sibling draws it above the other UI under the same parent.
		handTip.transform.SetAsLastSibling ();
		m_HandTipQue = DOTween.Sequence ();
		m_HandTipQue.Append (handTip.GetComponentInChildren<Image> ().DOFade(1, 0.2f));
		m_HandTipQue.Append (handTip.DOMove (endPos, during).SetEase (Ease.OutSine));
		m_HandTipQue.Append (handTip.GetComponentInChildren<Image> ().DOFade(0, 0.2f));
		m_HandTipQue.AppendInterval (0.2f);
		m_HandTipQue.SetLoops (-1, LoopType.Restart);
		m_HandTipQue.Play ();
	}
	#endregion

	#region show/hide anim

	public IEnumerator ShowUI()
	{
		// The block layer stops input during the intro and is removed once the bar's children are
		// back in place.
		BlockLayer.Show ("BlockLayer2");
		firstBar.gameObject.SetActive (true);
		// Only children 1 to 7 move, and child 0 is skipped. Each is pushed 200 left and tweened
		// back below; a child at x 50 starts at -150 and returns to 50.
		for (int i = 1; i < firstBar.childCount; i++) {
			if (i > 7) {
				break;
			} else {
				RectTransform tmp = firstBar.GetChild (i) as RectTransform;
				Vector2 p = tmp.anchoredPosition;
				p.x -= 200;
				tmp.anchoredPosition = p;
			}
		}
		yield return new WaitForSeconds (0.4f);
		//audio
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing");

		yield return firstBar.DOAnchorPosX (85, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();
		yield return new WaitForSeconds (0.05f);
		// Children return one by one, 0.1 s apart, with a click sound for each.
		for (int i = 1; i < firstBar.childCount; i++) {
			if (i > 7) {
				break;
			}else {
				RectTransform child = firstBar.GetChild (i) as RectTransform;
				child.DOAnchorPosX (child.anchoredPosition.x + 200, 0.25f).SetEase(Ease.OutBack);
				yield return new WaitForSeconds (0.1f);

				AudioManager.Instance.PlaySoundEffect ("UI/button_common");
			}
		}
		BlockLayer.Remove ();
		yield return new WaitForSeconds (0.25f);
		// The three rope sounds are staggered by 0, 0.2 and 0.5 s, in step with the delayed button
		// drops.
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing",1,0);
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing",1,0.2f);
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing",1,0.5f);
		btnMap.DOAnchorPosY (-60, 0.2f).SetEase (Ease.OutBack).SetDelay(0.1f);
		btnMoregame.DOAnchorPosY (-160, 0.2f).SetEase (Ease.OutBack).SetDelay(0.2f);
		btnPhoto.DOAnchorPosY (-160, 0.2f).SetEase (Ease.OutBack).SetDelay(0.1f);
	}

	public void ShowSecondUI()
	{
		HideFirstBar ();
		ShowSecondBar ();
	}

	public void HideFirstBar()
	{
		firstBar.DOKill (false);
		//audio
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing");

		firstBar.DOAnchorPosX (-90, 0.4f).SetEase (Ease.InBack).OnComplete(delegate {
			firstBar.gameObject.SetActive(false);
		});
	}

	public void HideBtns()
	{
		//audio
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing");

		btnMoregame.DOScale (Vector3.zero, 0.2f);
		btnMap.DOScale (Vector3.zero, 0.2f);
		btnPhoto.DOScale (Vector3.zero, 0.2f);
	}


	public void ShowSecondBar()
	{
		//audio
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing");

		// The second bar, the hidden dirt and the back view all wait until the first bar has
		// finished sliding out.
		firstBar.DOAnchorPosX (-150, 0.4f).SetEase (Ease.InBack).OnComplete(delegate {
			secondBar.DOAnchorPosX (85, 0.4f).SetEase (Ease.InBack);
			// Unity's bool test on the object skips the toggle when facedirty is unassigned or
			// destroyed.
			if (Level1PageManager.Instance.viewController.facedirty) {
				Level1PageManager.Instance.viewController.facedirty.gameObject.SetActive (false);
			}
			Level1PageManager.Instance.storyController.OnShowBack ();	
		});

	}

	public void HideSecondBar()
	{
		//audio
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing");

		// This reverses ShowSecondBar: the first bar and the front view return only after the
		// second bar has left.
		secondBar.DOAnchorPosX (-150, 0.4f).SetEase (Ease.InBack).OnComplete(delegate {
			firstBar.gameObject.SetActive (true);
			firstBar.DOAnchorPosX (85, 0.4f).SetEase (Ease.InBack);
			if (Level1PageManager.Instance.viewController.facedirty) {
				Level1PageManager.Instance.viewController.facedirty.gameObject.SetActive (true);
			}
			AudioManager.Instance.PlayMusic("Level1/selecthair", 1f, false, false);
			Level1PageManager.Instance.storyController.OnShowFront ();
		});
	}

	public void HideAllBar()
	{
		//audio
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing");

		firstBar.DOAnchorPosX (-150, 0.4f).SetEase (Ease.InBack);
		secondBar.DOAnchorPosX (-150, 0.4f).SetEase (Ease.InBack);
	}

	public void OnClickNext()
	{
		btnNext.gameObject.SetActive (false);
		HideAllBar ();
		// Running ShowAnim again here plays the story's ending stage.
		Level1PageManager.Instance.storyController.StartCoroutine (Level1PageManager.Instance.storyController.ShowAnim ());
	}

	public IEnumerator GoNext()
	{
		//audio
		AudioManager.Instance.PlaySoundEffect ("UI/MagicWand");

		Level1PageManager.Instance.levelfinishParticle.Play ();
		AudioManager.Instance.PlayMusic ("Level7/6", 1, false, false);
		yield return new WaitForSeconds (2f);
		int nextLv = 2;
		// The next level is fixed at 2 and saved before the map loads through LoadingPage.
		UnlockManager.currentLv = nextLv;
		UnlockManager.instance.SaveCurrentlv ();
		UnlockManager.loadingScenes = "MapPage";
		UnityEngine.SceneManagement.SceneManager.LoadScene ("LoadingPage");
	}
	#endregion

	public void ToolProcessStart(int toolIndex)
	{
		m_isProcess = true;
		m_toolIndex = toolIndex;
		process.gameObject.SetActive (true);
	}

	public void ToolProcessEnd()
	{
		m_isProcess = false;
		process.gameObject.SetActive (false);
	}

	void Update() {
		if (m_isProcess) {

			if (m_toolIndex == 1) {
				
				// The brush sound plays only when more than 20 frames have passed and progress has
				// risen since the last sound. At 60 fps that is at most once every 0.35 s.
				if ((m_toothTick > 20) && (tool1.completePecent > m_lastToothRate)) {
					AudioManager.Instance.PlaySoundEffect ("Tool/toothbrush_use");
					m_lastToothRate = tool1.completePecent;
					m_toothTick = 0;
				}
				m_toothTick++;

				// Scrollbar size runs from 0 to 1, so the tool's completion value drives the bar
				// directly.
				process.size = tool1.completePecent;
			} else if (m_toolIndex == 2) {
				process.size = tool2.completePecent;
			} else if (m_toolIndex == 3) {
				process.size = Level1PageManager.Instance.viewController.combCompleteRate;
			}
		}
	}

}
