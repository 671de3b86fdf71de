/*
 * Runs the ointment popup for removing pimples. While the player drags the tool, the ointment
 * grows each frame; on release, a scale between 0.9 and 1.2 removes the current pimple, otherwise
 * a red circle flashes and the attempt resets. m_pimpleSum counts removed pimples and picks where
 * the container sits for the next one. After the fourth, Complete marks STEP_3 on the Level 2
 * manager when the popup closes, and closing early hands the count back to its view controller.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using System.Collections;

public class UnctionController : BasePopUp {
	public Button btnClose;
	public Button btnComplete;
	public RectTransform redCircle;
	public RectTransform blueCircle;
	public RectTransform unction;
	public RectTransform pimple;
	public RectTransform handTip;
	public Image hold;
	public UGUIDrag tool1;
	/// <summary>
	/// Pimples already removed, from 0 to 4; each value from 0 to 3 selects one of four container
	/// positions.
	/// </summary>
	public int m_pimpleSum;
	private bool m_dragFlag;
	private bool m_dragEndFlag;

	/// <summary>
	/// A count of 4 or more matches no branch and leaves the container where it is.
	/// </summary>
	protected override void OnStart() {
		base.OnStart ();
		if (m_pimpleSum == 0) {
			container.localPosition = new Vector3(47f, 80f, 0f);
		} else if (m_pimpleSum == 1) {
			container.localPosition = new Vector3(70f, 154f, 0f);
		} else if (m_pimpleSum == 2) {
			container.localPosition = new Vector3(-12f, 245f, 0f);
		} else if (m_pimpleSum == 3) {
			container.localPosition = new Vector3(-79f, 159f, 0f);
		}
	}

	protected override void OnShow() {
		StartCoroutine (Init ());
	}

	public void SetPimpleSum(int sum) {
		m_pimpleSum = sum;
	}

	/// <summary>
	/// The tool stays disabled for half a second after showing; then the hand hint rotates three
	/// times and hides itself.
	/// </summary>
	IEnumerator Init() {
		yield return new WaitForSeconds (0.5f);
		tool1.enabled = true;
		if (handTip) {
			handTip.gameObject.SetActive (true);
			handTip.DORotate (new Vector3 (0, 0, 20), 1, RotateMode.Fast).SetLoops(3, LoopType.Restart).OnComplete (delegate {
				handTip.gameObject.SetActive(false);
			});
		}
	}

	/// <summary>
	/// Runs after the container has shrunk to zero. It moves the container to the next pimple,
	/// restores the pimple's opacity and empties the ointment, and re-enables the tool only when
	/// the one-second scale-in ends.
	/// </summary>
	IEnumerator Reset() {
		yield return new WaitForSeconds (0.5f);
		if (m_pimpleSum == 1) {
			container.localPosition = new Vector3 (70f, 154f, 0f);
		} else if (m_pimpleSum == 2) {
			container.localPosition = new Vector3 (-12f, 245f, 0f);
		} else if (m_pimpleSum == 3) {
			container.localPosition = new Vector3 (-79f, 159f, 0f);
		}

		pimple.GetComponent<Image> ().DOFade (1, 0f);
		unction.localScale = Vector3.zero;
		container.DOScale (Vector3.one, 1f).OnComplete (delegate {
			tool1.enabled = true;
		});
	}

	/// <summary>
	/// The pulsing hold hint appears only for the first pimple.
	/// </summary>
	public void OnDragStart() {
		handTip.gameObject.SetActive (false);
		m_dragFlag = true;

		if (m_pimpleSum == 0) {
			hold.gameObject.SetActive (true);
			hold.DOFade(0f, 0f).OnComplete(delegate {
				hold.DOFade(1f, 1).SetLoops(-1);
			});
		}
	}

	/// <summary>
	/// m_dragEndFlag ignores repeated end events until the success or failure animation finishes
	/// and clears it.
	/// </summary>
	public void OnDragEnd() {
		if (m_dragEndFlag) {
			return;
		}
		tool1.enabled = false;
		m_dragFlag = false;
		m_dragEndFlag = true;
		if (m_pimpleSum == 0) {
			hold.DOKill ();
			hold.gameObject.SetActive (false);
		}

		// Update adds 0.01 to the scale per frame while dragging, so from zero a hold of 91 to 119
		// frames succeeds, about 1.5 to 2 s at 60 fps.
		if (unction.transform.localScale.x > 0.9f && unction.transform.localScale.x < 1.2f) {
			pimple.GetComponent<Image> ().DOFade (0f, 0.5f).OnComplete (delegate {
				Level2PageManager.Instance.quanpingsmallParticle.transform.position = Vector3.up;
				Level2PageManager.Instance.quanpingsmallParticle.Play();
				AudioManager.Instance.PlaySoundEffect("UI/magic");
				m_dragEndFlag = false;
				m_pimpleSum++;
				Level2PageManager.Instance.storyController.OnRemovePimple(m_pimpleSum);
				// After the fourth pimple, close is disabled so the popup can only end through
				// Complete.
				if (m_pimpleSum == 4) {
					btnClose.enabled = false;
					StartCoroutine(Complete());
				} else {
					container.DOScale (Vector3.zero, 1f).OnComplete (delegate {
						StartCoroutine (Reset ());
					});
				}
			});
		} else {
			// The error sound is skipped once close has been disabled.
			if (btnClose.enabled) {
				AudioManager.Instance.PlaySoundEffect ("UI/Error");
			}

			blueCircle.gameObject.SetActive (false);
			redCircle.gameObject.SetActive (true);
			// The red circle fades three times. Then the ointment is emptied, the blue circle and
			// the red circle's opacity are restored, and the tool is usable again.
			redCircle.GetComponent<Image> ().DOFade (0, 0.3f).SetLoops (3).OnComplete (delegate {
				unction.transform.localScale = Vector3.zero;
				blueCircle.gameObject.SetActive (true);
				redCircle.gameObject.SetActive (false);
				redCircle.GetComponent<Image> ().DOFade (1, 0f);
				tool1.enabled = true;
				m_dragEndFlag = false;
			});
		}
	} //OnDragEnd

	private void Update() {
		if (m_dragFlag) {
			// Growth stops at scale 2.
			if (unction.transform.localScale.x < 2f) {
				unction.transform.localScale = unction.transform.localScale + Vector3.one * 0.01f;
			}
		}
	}

	public void OnBtnClose() {
		AudioManager.Instance.PlaySoundEffect ("UI/button_common");
		btnClose.enabled = false;
		// Runs when the popup closes and copies the count back, so reopening resumes at the same
		// pimple.
		onCloseEvent.AddListener (delegate {
			Level2PageManager.Instance.viewController.m_pimpleSum = m_pimpleSum;
		});
		Close ();
	}

	public void OnComplete() {
		AudioManager.Instance.PlaySoundEffect ("UI/button_common");
		btnComplete.enabled = false;
		StartCoroutine (Complete ());
	}

	IEnumerator Complete() {
		BlockLayer.Show ("BlockLayer2");
		yield return new WaitForSeconds (1f);
		Level2PageManager.Instance.quanpingsmallParticle.transform.position = Vector3.up;
		Level2PageManager.Instance.quanpingsmallParticle.Play();
		AudioManager.Instance.PlaySoundEffect ("UI/theStarsFlash");
		yield return new WaitForSeconds (1.5f);
		BlockLayer.Remove (0);
		onCloseEvent.AddListener (delegate {
			// The STEP_3 guard applies the step once. It marks the step, checks level completion,
			// shows the third check mark, disables Tool5 and enables Tool6 at full colour.
			if (!Level2PageManager.Instance.STEP_3) {
				Level2PageManager.Instance.quanpingParticle.Play();
				Level2PageManager.Instance.STEP_3 = true;
				Level2PageManager.Instance.CheckLevelComplete (true);
				Level2PageManager.Instance.viewController.yes [2].gameObject.SetActive (true);

				Transform tool5 = Level2PageManager.Instance.uiController.firstBar.Find ("Tool5");
				tool5.GetComponent<UGUIDrag> ().enabled = false;
				Transform tool6 = Level2PageManager.Instance.uiController.firstBar.Find ("Tool6");
				tool6.GetComponent<UGUIDrag> ().enabled = true;
				tool6.Find("Image").GetComponent<Image>().color = Color.white;
				AudioManager.Instance.PlaySoundEffect ("UI/magic");
			}
		});
		Close ();
	}
}
