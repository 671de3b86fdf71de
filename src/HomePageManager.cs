/*
 * Runs the home screen, working through hooks that GamePageManager calls. Init sets the background
 * and hides the play button. It also places the store and rate buttons by aspect ratio, and hides
 * the change-name button when either name is empty. After the loading overlay goes, ShowAnim plays
 * two clips, then pops the play button in and enables it. OnClickPlay moves on to the story
 * through LoadingPage only when both names are set; otherwise it opens the name popup.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class HomePageManager : GamePageManager {

	[Space(10f)]
	public Animator logoAnimator;
	public Image btnPlay;
	public SpriteRenderer bg;
	public RectTransform btnStore;
	public RectTransform btnRateus;
	public RectTransform btnChangeName;
	public string privacyUrl;


	protected override void Init ()
	{
		bg.sprite = loadedSprite ["bg/homebg.png"];
		// The button starts invisible and unclickable; ShowAnim scales it to one and enables its
		// Button only after the intro audio has played.
		btnPlay.transform.localScale = Vector3.zero;

		btnPlay.GetComponent<Button>().enabled = false;

		// Width over height picks the button height. A 1080x1920 screen gives 0.5625, so the
		// buttons go to 180; a 1536x2048 screen gives 0.75, so they go to 160.
		float screenRate = ((float)Screen.width / (float)Screen.height);
		if (screenRate > 0.7f) {
			btnStore.DOAnchorPosY (160, 0.1f);
			btnRateus.DOAnchorPosY (160, 0.1f);
		} else {
			btnStore.DOAnchorPosY (180, 0.1f);
			btnRateus.DOAnchorPosY (180, 0.1f);
		}
		btnChangeName.DOAnchorPosX (-100, 0.1f);
		// With a name missing, this button stays hidden and the name popup is reached through
		// OnClickPlay instead.
		if (UnlockManager.instance.GetBoyName ().Length == 0 || UnlockManager.instance.GetGirlName ().Length == 0) {
			btnChangeName.gameObject.SetActive (false);
		}
	}

	protected override void OnLoadingRemoved ()
	{
		ModuleManager.Instance.EnterModule ("comb1.0_home", !PluginManager.Instance.IsAdRemovedByIAP);
		AudioManager.Instance.bgMusicVolume = 0.5f;
		StartCoroutine (ShowAnim ());

	}

	IEnumerator ShowAnim() {
		yield return new WaitForSeconds (1f);
		AudioManager.Instance.PlayMusic ("Home/Dream Love Forever", 1f, false, true);
		yield return new WaitForEndOfFrame ();

		yield return new WaitForEndOfFrame ();
		yield return new WaitForSeconds (2f);
		AudioManager.Instance.PlayMusic ("Home/Design your own wedding", 1f, false, true);
		yield return new WaitForSeconds (2f);
		// Yielding on WaitForCompletion keeps the Button disabled until the scale tween has fully
		// finished.
		yield return btnPlay.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).WaitForCompletion();
		btnPlay.GetComponent<Button> ().enabled = true;
		AudioManager.Instance.PlaySoundEffect ("Home/Play button");
		yield return new WaitForSeconds (1.5f);


	}

	public void OnClickPlay(){

		AudioManager.Instance.PlaySoundEffect ("UI/button_common2");


		if (UnlockManager.instance.GetBoyName ().Length > 0 && UnlockManager.instance.GetGirlName ().Length > 0) {
			btnPlay.GetComponentInChildren<Particle2DUGUI> ().Play ();
			StartCoroutine (GotoNext ());
		} else {
			OnClickChangeName ();
		}
	}

	public void OnClickChangeName () {
		BasePopUp.Show<ChangeName>("ChangeName");
	}

	IEnumerator GotoNext()
	{
		yield return new WaitForSeconds (1);

		// The target scene name is stored in the static field before LoadingPage is loaded.
		UnlockManager.loadingScenes = "StoryPage";
		SceneManager.LoadScene ("LoadingPage");
	}

	public void OnClickReset()
	{
	}

	public void OnClickRateus() {

		BasePopUp.Show<RateUsPopUp>("RateUsPopUp");
	}


	public void OnClickPrivacy() {

		Application.OpenURL(privacyUrl);
	}

	void OnDisable()
	{
	}

	void Update() {
		// The quit dialog opens only when no loading screen and no confirm popup exist, so
		// repeated Escape presses don't stack dialogs.
		if (Input.GetKeyDown (KeyCode.Escape) && Loading.current==null && ConfirmPopUpController.instance==null) {
			var model=ConfirmPopUpController.CreateAlert();
			model.Show(ConfirmPopUpController.PopupType.Quit_Game,(result) => {
				if (result) {
					PluginManager.Instance.QuitGame();
				}
			});
		}
	}

}
