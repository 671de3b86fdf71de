/*
 * Runs the level 1 story and the character's slot visibility. ShowAnim is a step machine: each
 * call runs the stage for m_step and moves it on. Stage 1 plays the intro line. Stage 2 swaps
 * mouth slots and starts the UI. Stage 3 plays the ending line, and the last stage hands off to
 * the UI's GoNext. Skip restarts ShowAnim to jump to the next stage. The view actions switch named
 * children of slots on and off.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using Bones2D;
using System;

public class Level1PageStoryController : BaseView {

	public Transform btnSkip;
	public Transform slots;
	public RectTransform talkUI;
	public Text text;
	public Animator girl;
	public Material mat;


	private bool m_skip;
	/// <summary>
	/// The story step begins at 1. OnClickSkip and the UI's Next button each call ShowAnim again to
	/// move on one step.
	/// </summary>
	private int m_step=1;

	void Awake ()
	{
	}
		
	public void Init()
	{
	}

	protected override void PreLoadComplete ()
	{
		base.PreLoadComplete ();
	}

	#region showhide anim


	public IEnumerator ShowAnim()
	{
		if (m_step == 1) {
			yield return new WaitForEndOfFrame ();
			// The step advances before the waits, so skipping mid-dialog runs stage 2 when
			// ShowAnim restarts.
			m_step = 2;
			yield return new WaitForSeconds (1f);
			talkUI.gameObject.SetActive (true);
			girl.Play ("lv1_1");
			text.DOText("I'm kinda nervous. Please help me \nwith those zits!", 4f);
			// Skip only works after a line has started, and it is cleared again once used.
			m_skip = true;
			AudioManager.Instance.PlayMusic ("Level1/start",1,false,false);
			yield return new WaitForSeconds(3.9f);
			girl.Play ("breath");
		} else if (m_step == 2) {
			m_step = 3;
			AudioManager.Instance.StopMusicByPath ("Level1/start");
			girl.Play ("breath");
			talkUI.gameObject.SetActive (false);
			// Transform.Find returns null for an unknown child name, so these names must match the
			// armature's slot objects.
			slots.Find ("model_mouth_1").gameObject.SetActive (false);
			slots.Find ("mouth_1_1").gameObject.SetActive (true);
			slots.Find ("mouth_1_tooth").gameObject.SetActive (true);
			slots.Find ("mouth_1_tooth_1").gameObject.SetActive (true);
			Level1PageManager.Instance.OnStart ();
		} else if (m_step == 3) {
			slots.Find ("model_mouth_1").gameObject.SetActive (true);
			slots.Find ("mouth_1_1").gameObject.SetActive (false);
			slots.Find ("mouth_1_tooth").gameObject.SetActive (false);
			slots.Find ("mouth_1_tooth_1").gameObject.SetActive (false);


			m_step = 4;
			talkUI.gameObject.SetActive (true);
			girl.Play ("lv1_2");
			text.DOText("Seems those zits are gone forever! ", 3f);
			m_skip = true;
			AudioManager.Instance.PlayMusic ("Level1/end",1,false,false);
			yield return new WaitForSeconds(3f);
			girl.Play ("breath");


		} else {
			// This branch runs once m_step is 4 or higher, that is, after the ending dialog.
			AudioManager.Instance.StopMusicByPath ("Level1/end");
			talkUI.gameObject.SetActive (false);
			Level1PageManager.Instance.uiController.StartCoroutine (Level1PageManager.Instance.uiController.GoNext ());
		}



	}

	public void OnClickSkip()
	{
		if (m_skip) {
			//audio
			AudioManager.Instance.PlaySoundEffect ("UI/button_common");

			// DOKill(false) stops the typing tween where it is without completing it, and the
			// zero-duration DOText blanks the label.
			text.DOKill (false);
			text.DOText (" ", 0f);
			m_skip = false;
			// Stopping coroutines cancels the pending waits, such as the switch to "breath",
			// before the next stage starts.
			StopAllCoroutines ();
			StartCoroutine (ShowAnim ());
		}
	}

	#endregion


	#region view action

	public void OnShowFront()
	{
		// Hair style 1 keeps the band, flips it to face front and shifts it; other styles hide the
		// band.
		if (Level1PageManager.Instance.viewController.m_HairStyle == 1) {
			Level1PageManager.Instance.viewController.band.transform.DORotate (new Vector3 (0, 180, 0), 0);
			Level1PageManager.Instance.viewController.band.transform.DOMoveX (-0.03f, 0);
		} else {
			Level1PageManager.Instance.viewController.band.gameObject.SetActive(false);
		}
		Level1PageManager.Instance.viewController.foamContainer1.gameObject.SetActive (true);
		Level1PageManager.Instance.viewController.foamContainer2.gameObject.SetActive (true);
		slots.Find ("model_back").gameObject.SetActive (false);
		slots.Find ("model_1").gameObject.SetActive (false);
		slots.Find ("model_body").gameObject.SetActive (true);
		slots.Find ("model_hair").gameObject.SetActive (true);
	}

	public void OnShowBack()
	{
		Level1PageManager.Instance.viewController.foamContainer1.gameObject.SetActive (false);
		Level1PageManager.Instance.viewController.foamContainer2.gameObject.SetActive (false);
		slots.Find ("model_back").gameObject.SetActive (true);
		slots.Find ("model_1").gameObject.SetActive (true);
		slots.Find ("model_body").gameObject.SetActive (false);
		slots.Find ("model_hair").gameObject.SetActive (false);
		slots.Find ("model_hair1").gameObject.SetActive (false);
		slots.Find ("hair1_1").gameObject.SetActive (false);
		slots.Find ("hair1_2").gameObject.SetActive (false);
		slots.Find ("hair1_3").gameObject.SetActive (false);
	}

	public void OnPushPimple(int index)
	{
		// The index is appended to the slot names, so index 3 shows "douyin3" and "blood3" and
		// hides "pimple3".
		slots.Find ("douyin" + index).gameObject.SetActive (true);
		slots.Find ("blood" + index).gameObject.SetActive (true);
		slots.Find ("pimple" + index).gameObject.SetActive (false);
	}

	public void OnWipeUnguent(int index)
	{
		slots.Find ("douyin" + index).gameObject.SetActive (false);
		slots.Find ("unguent_u" + index).gameObject.SetActive (true);
	}

	public IEnumerator ChangeSkin(string meshName, string url, Action callBack = null)
	{
		WWW www = new WWW (url);
		yield return www;
		// The texture is set on the material property named meshName and on the armature frame of
		// the same name. The callback still runs afterwards, and the WWW is disposed last.
		if (www.isDone) {
			Texture2D _tex = www.textureNonReadable;
			mat.SetTexture (meshName, _tex);
			Armature armature = girl.transform.GetComponent<Armature> ();
			armature.ChangeSpriteFrame (meshName, _tex, mat);
		}
		if (callBack != null) callBack ();
		www.Dispose();
	}

	#endregion

	void OnDisable()
	{
	}
}
