/*
 * Runs the Level 3 story as a four-step sequence kept in m_step, and each ShowAnim call plays the
 * current step and advances it. Successive calls play the intro line, hand over to the toolbars,
 * play the closing line and finally leave the level. Skip restarts ShowAnim to jump straight to
 * the next step, and ChangeSkin swaps a texture on the girl's armature.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

public class Level3PageStoryController : BaseView {
	public Transform btnSkip;
	public Transform slots;
	public RectTransform talkUI;
	public Text text;
	public Animator girl;
	public Material mat;
	/// <summary>
	/// Set while a dialogue line is playing, so Skip acts at most once per line.
	/// </summary>
	private bool m_skip;
	/// <summary>
	/// Step 1 plays the intro, 2 opens the toolbars, 3 plays the closing line, and any later value
	/// exits the level.
	/// </summary>
	private int m_step = 1;

	void Awake() {
	}

	protected override void PreLoadComplete () {
		base.PreLoadComplete ();
	}

	public IEnumerator ShowAnim() {
		if (m_step == 1) {
			yield return new WaitForEndOfFrame ();
			m_step = 2;
			yield return new WaitForSeconds (1f);
			talkUI.gameObject.SetActive (true);
			girl.Play ("lv3_1");
			text.DOText ("Only makeup can do the magic!", 2.4f);
			m_skip = true;
			AudioManager.Instance.PlayMusic ("Level3/start", 1f);
			yield return new WaitForSeconds (2.4f);
			girl.Play ("breath");
		} else if (m_step == 2) {
			m_step = 3;
			AudioManager.Instance.StopMusicByPath ("Level3/start");
			girl.Play ("breath");
			talkUI.gameObject.SetActive (false);
			slots.Find ("model_mouth_1").gameObject.SetActive (false);
			slots.Find ("mouth_1_1").gameObject.SetActive (true);
			slots.Find ("mouth_1_tooth").gameObject.SetActive (true);
			Level3PageManager.Instance.OnStart ();
		} else if (m_step == 3) {
			slots.Find ("model_mouth_1").gameObject.SetActive (true);
			slots.Find ("mouth_1_1").gameObject.SetActive (false);
			slots.Find ("mouth_1_tooth").gameObject.SetActive (false);
			m_step = 4;
			talkUI.gameObject.SetActive (true);
			girl.Play ("lv3_2");
			text.DOText ("Thank you! I look wonderful now!", 2.8f);
			m_skip = true;
			AudioManager.Instance.PlayMusic ("Level3/end", 1f);
			yield return new WaitForSeconds (2.8f);
			girl.Play ("breath");
		} else {
			girl.Play ("breath");
			talkUI.gameObject.SetActive (false);
			AudioManager.Instance.StopMusicByPath ("Level3/end");
			Level3PageManager.Instance.uiController.StartCoroutine (Level3PageManager.Instance.uiController.GoNext ());
		}
	}

	/// <summary>
	/// Stopping all coroutines cuts short the current step's waits. Because m_step was advanced
	/// before m_skip was set, the restarted ShowAnim runs the following step: skipping during the
	/// intro text (m_step now 2) hides the talk UI and starts the toolbars.
	/// </summary>
	public void OnClickSkip() {
		if (m_skip) {
			AudioManager.Instance.PlaySoundEffect ("UI/button_common");
			text.DOKill ();
			text.DOText (" ", 0f);
			m_skip = false;
			StopAllCoroutines ();
			StartCoroutine (ShowAnim ());
		}
	}

	/// <summary>
	/// Loads the image at url, binds it to the material under meshName and replaces that sprite
	/// frame on the girl's Bones2D armature. The callback runs after the load attempt, and then the
	/// request is disposed.
	/// </summary>
	public IEnumerator ChangeSkin(string meshName, string url, System.Action callBack = null)
	{
		WWW www = new WWW(url);
		yield return www;
		if(www.isDone)
		{
			Texture2D mesh1 = www.textureNonReadable;
			mat.SetTexture(meshName, mesh1);
			Bones2D.Armature armature = girl.transform.gameObject.GetComponent<Bones2D.Armature>();
			armature.ChangeSpriteFrame(meshName, mesh1, mat, true);

		}

		if (callBack != null) {
			callBack ();
		}

		www.Dispose();
	}

	private void OnDisable() {
	}
}
