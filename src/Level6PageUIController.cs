using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using DG.Tweening;

/// <summary>
/// Level 6 UI: starts the vows, offers the pose bar and leaves for the map at the end.
/// </summary>
public class Level6PageUIController : MonoBehaviour {

	/// <summary>
	/// Each name is a state of the marry animator.
	/// </summary>
	public enum MarryMode
	{
		Kiss,
		Hug,
		Lift
	}

	public RectTransform btnNext;
	public RectTransform posBar;
	public MarryMode marryMode;

	public void Init()
	{
	}

	public void UnlockContents()
	{
	}

	public void UnlockLevels()
	{
	}

	public IEnumerator ShowUI()
	{
		// The vows run on the story controller, whose skip button restarts its own coroutines.
		Level6PageStoryController story = Level6PageManager.Instance.storyController;
		story.StartCoroutine(story.ShowAnim());
		yield break;
	}

	public IEnumerator ShowPosBar()
	{
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
		posBar.gameObject.SetActive(true);
		posBar.localScale = Vector3.zero;
		yield return posBar.DOScale(1, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();
	}

	public void OnClickPose(int index)
	{
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		marryMode = (MarryMode)index;
		posBar.gameObject.SetActive(false);
		// The story removes the block once the pose has played and the photo is up.
		BlockLayer.Show("BlockLayer2");
		Level6PageStoryController story = Level6PageManager.Instance.storyController;
		story.StartCoroutine(story.ShowAnim());
	}

	public void OnClickNext()
	{
		Level6PageManager page = Level6PageManager.Instance;
		page.STEP_1 = page.STEP_2 = page.STEP_3 = page.STEP_4 = page.STEP_5 = page.STEP_6 = true;
		// The check saves the finished game and shows Next again, so the button is hidden after it.
		page.CheckLevelComplete();
		btnNext.gameObject.SetActive(false);
		StartCoroutine(GoNext());
	}

	IEnumerator GoNext()
	{
		AudioManager.Instance.PlaySoundEffect("UI/MagicWand");
		Level6PageManager.Instance.levelfinishParticle.Play();
		yield return new WaitForSeconds(2f);
		UnlockManager.loadingScenes = "MapPage";
		SceneManager.LoadScene("LoadingPage");
	}
}
