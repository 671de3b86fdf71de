/*
 * Dresses the two characters for the ending scene and plays its dialogue. Init loads each outfit
 * piece chosen in UnlockManager from streaming assets. ChangeSkin puts a piece on the girl's
 * armature and ChangeBDSkin on the marry armature, and both write the texture into the shared
 * material. ShowAnim is a step machine driven by m_step: each call plays one line of dialogue and
 * advances the step, and OnClickSkip cuts a line short by restarting it. The fifth step hands over
 * to the pose bar, whose choice calls ShowAnim once more for the final pose and screenshot.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Bones2D;


using Spine.Unity;using UnityEngine.Scripting;

public class Level6PageStoryController : BaseView {
	public Transform btnSkip;

	public Transform slots;
	public Transform slots2;
	public RectTransform talkUI;
	public RectTransform arrow1;
	public RectTransform arrow2;
	public Text text;
	public Animator girl;
	public Animator marry;
	public SkeletonAnimation man;
	public Material mat;
	/// <summary>
	/// True while a line is being typed, which is when OnClickSkip may cut it. Each skip clears it
	/// until the next line starts.
	/// </summary>
	bool m_skip;
	/// <summary>
	/// Next dialogue step to play, 1 to 5, then 6 or more for the final pose.
	/// </summary>
	int m_step = 1;

	void Awake () {
		
	}

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
    }

	public void Init () {
		string path = ResManager.streamingAssetPath + "dress/hair/" + UnlockManager.hairIndex + ".png";
		StartCoroutine(ChangeSkin("dresss_hair1", path));
		StartCoroutine(ChangeBDSkin("1S", path));
		// These hair choices have a second layer named with _1, which gets its own slots. For
		// other hair those slots are hidden and nothing is loaded into them.
		if (UnlockManager.hairIndex == 1 || UnlockManager.hairIndex == 2 || UnlockManager.hairIndex == 4|| UnlockManager.hairIndex == 6 || UnlockManager.hairIndex == 7 || UnlockManager.hairIndex == 8) {
			slots.Find("dresss_hair1_1").gameObject.SetActive(true);
			path = ResManager.streamingAssetPath + "dress/hair/" + UnlockManager.hairIndex + "_1.png";
			StartCoroutine(ChangeSkin("dresss_hair1_1", path));
			slots2.Find("1X").gameObject.SetActive(true);
			StartCoroutine(ChangeBDSkin("1X", path));
		} else {
			slots.Find("dresss_hair1_1").gameObject.SetActive(false);
				slots2.Find("1X").gameObject.SetActive(false);
		}

		
		path = ResManager.streamingAssetPath + "dress/jewelry/" + UnlockManager.jewelryIndex + ".png";
		StartCoroutine(ChangeSkin("dresss_necklace", path));
		StartCoroutine(ChangeBDSkin("necklace1", path));
		// The jewelry _1 image goes to the girl's ring slot and to the marry armature's earrings
		// slot.
		path = ResManager.streamingAssetPath + "dress/jewelry/" + UnlockManager.jewelryIndex + "_1.png";
		StartCoroutine(ChangeSkin("dresss_ring", path));
		StartCoroutine(ChangeBDSkin("earrings1", path));

		UnlockManager.gloveIndex = 2;
		path = ResManager.streamingAssetPath + "dress/glove/" + UnlockManager.gloveIndex + ".png";
		StartCoroutine(ChangeSkin("dresss_glove", path));
		path = ResManager.streamingAssetPath + "dress/glove/" + UnlockManager.gloveIndex + "_1.png";
		StartCoroutine(ChangeSkin("dresss_glove_1", path));
		// For gloves 1, 4, 5 and 8, the marry armature's -a slots are hidden and not loaded. The
		// -h slots below are loaded for every glove.
		if (UnlockManager.gloveIndex == 1 || UnlockManager.gloveIndex == 4 || UnlockManager.gloveIndex == 5 || UnlockManager.gloveIndex == 8) {
			slots2.Find("2-1-a").gameObject.SetActive(false);
			slots2.Find("2-a").gameObject.SetActive(false);
		} else {
			slots2.Find("2-1-a").gameObject.SetActive(true);
			slots2.Find("2-a").gameObject.SetActive(true);
			path = ResManager.streamingAssetPath + "photo/glove/" + UnlockManager.gloveIndex + "_1_1.png";
			StartCoroutine(ChangeBDSkin("2-1-a", path));
			path = ResManager.streamingAssetPath + "photo/glove/" + UnlockManager.gloveIndex + "_2_1.png";
			StartCoroutine(ChangeBDSkin("2-a", path));
		}
		path = ResManager.streamingAssetPath + "photo/glove/" + UnlockManager.gloveIndex + "_1_2.png";
		StartCoroutine(ChangeBDSkin("2-1-h", path));
		path = ResManager.streamingAssetPath + "photo/glove/" + UnlockManager.gloveIndex + "_2_2.png";
		StartCoroutine(ChangeBDSkin("2-h", path));


		path = ResManager.streamingAssetPath + "dress/shoes/" + UnlockManager.shoesIndex + ".png";
		StartCoroutine(ChangeSkin("dresss_shoes", path));
		StartCoroutine(ChangeBDSkin("shoe_1_R", path));
		path = ResManager.streamingAssetPath + "dress/shoes/" + UnlockManager.shoesIndex + "_1.png";
		StartCoroutine(ChangeSkin("dresss_shoes_1", path));
		StartCoroutine(ChangeBDSkin("shoe_1_L", path));
		// Makeup applies to the girl only.
		path = ResManager.streamingAssetPath + "dress/makeup.png";
		StartCoroutine(ChangeSkin("modle_makeup", path));
	}

	/// <summary>
	/// Each step sets m_step to the next value before its waits, so a skip mid-line restarts on the
	/// following step. For example, skipping during the second dialogue leaves m_step at 3 and
	/// starts the third.
	/// </summary>
	public IEnumerator ShowAnim () {
		arrow1.gameObject.SetActive(false);
		arrow2.gameObject.SetActive(false);
		// 第1个对白
		if (m_step == 1) {
			// Step 1 waits for the end of the frame and one second, then a 2-second walk-in plus
			// half a second, before the first line shows.
			yield return new WaitForEndOfFrame();
			m_step = 2;
			yield return new WaitForSeconds(1f);
			girl.transform.DOMoveX(1.7f, 2);
			man.transform.DOMoveX(-1.2f, 2);
			yield return new WaitForSeconds(2.5f);
			talkUI.gameObject.SetActive(true);
			arrow2.gameObject.SetActive(true);
			man.loop = false;
			man.AnimationName = "ending_1";
			text.DOText("I take you to be my wife, my partner in life and my one true love.", 5, true);
			m_skip = true;
			AudioManager.Instance.PlayMusic("Level6/1");
			// 0.2 seconds after the 5-second typing ends, the man returns to his looping breath.
			yield return new WaitForSeconds(5.2f);
			man.loop = true;
			man.AnimationName = "breath";
		} else if (m_step == 2) {
			m_step = 3;
			man.loop = true;
			man.AnimationName = "breath";
			// Each later step first stops the previous step's voice, because a skip or the next
			// call can arrive while it is still playing.
			AudioManager.Instance.StopMusicByPath("Level6/1");
			// 第2个对白
			arrow1.gameObject.SetActive(true);
			girl.Play("lv4_4");
			text.DOText("I will cherish our friendship and love \nyou today, tomorrow, and forever.", 6, true);
			m_skip = true;
			AudioManager.Instance.PlayMusic("Level6/2");
			yield return new WaitForSeconds(6);
			girl.Play("breath");

			
		} else if (m_step == 3) {
			m_step = 4;
			girl.Play("breath");
			AudioManager.Instance.StopMusicByPath("Level6/2");
			// 第3个对白
			arrow2.gameObject.SetActive(true);
			man.loop = false;
			man.AnimationName = "ending_2";
			text.DOText("My sweetheart, you just need to be \nwho you really are and I will love you \nforever and always.", 6.8f, true);
			m_skip = true;
			AudioManager.Instance.PlayMusic("Level6/3");
			yield return new WaitForSeconds(6.9f);
			man.loop = true;
			man.AnimationName = "breath";
			
		} else if (m_step == 4) {
			// 第4个对白
			m_step = 5;
			man.loop = true;
			man.AnimationName = "breath";
			AudioManager.Instance.StopMusicByPath("Level6/3");
			arrow2.gameObject.SetActive(true);
			man.loop = false;
			man.AnimationName = "ending_3";
			text.DOText("You are the perfect girl to me!", 2.2f, true);
			m_skip = true;
			AudioManager.Instance.PlayMusic("Level6/4");
			yield return new WaitForSeconds(2.3f);
			man.loop = true;
			man.AnimationName = "breath";
		} else if (m_step == 5) {
			m_step = 6;
			man.loop = true;
			man.AnimationName = "breath";
			AudioManager.Instance.StopMusicByPath("Level6/4");
			talkUI.gameObject.SetActive(false);
			// A pose picked on the pose bar calls ShowAnim again for the final pose; this step ends
			// the talking.
			Level6PageManager.Instance.uiController.StartCoroutine(Level6PageManager.Instance.uiController.ShowPosBar());
		} else {
			// Final pose: the marry armature replaces the girl and man and plays the animation
			// named after the chosen marryMode. Then the screenshot popup opens and the next
			// button appears.
			marry.transform.localScale = Vector3.one;
			girl.gameObject.SetActive(false);
			man.gameObject.SetActive(false);
			yield return new WaitForSeconds(1f);
			marry.Play(Level6PageManager.Instance.uiController.marryMode.ToString());
			marry.transform.DOMoveX(-0.4f, 1f);
			yield return new WaitForSeconds(1f);
			OnCamera();
			Level6PageManager.Instance.uiController.btnNext.gameObject.SetActive(true);
			BlockLayer.Remove();
		}
	}

	public void OnClickSkip () {
		if (m_skip) {
			AudioManager.Instance.PlaySoundEffect("UI/button_common");
			// Kills the typing tween and blanks the text before the next line starts typing into
			// it.
			text.DOKill(false);
			text.DOText(" ",0f);
			m_skip = false;
			// Stops every coroutine running on this component, including the current step's
			// pending waits; ShowAnim then runs the step that was already advanced to.
			StopAllCoroutines();
			StartCoroutine(ShowAnim());
		}
	}

	/// <summary>
	/// The slot name doubles as the material's texture property name. ChangeSkin targets the
	/// Armature on the girl's object, and ChangeBDSkin the one on marry's.
	/// </summary>
	public IEnumerator ChangeSkin(string meshName, string url, System.Action callBack = null) {
			WWW www = new WWW(url);
			yield return www;
			if (www.isDone)
			{
				Texture2D t = www.textureNonReadable;
				mat.SetTexture(meshName, t);
				Armature armature = girl.transform.GetComponent<Armature>();
				armature.ChangeSpriteFrame(meshName, t, mat);
			}

			if (callBack != null)
			{
				callBack();
			}
			www.Dispose();
	}
	public IEnumerator ChangeBDSkin(string meshName, string url, System.Action callBack = null) {
			WWW www = new WWW(url);
			yield return www;
			if (www.isDone)
			{
				Texture2D t = www.textureNonReadable;
				mat.SetTexture(meshName, t);
				Armature armature = marry.transform.GetComponent<Armature>();
				armature.ChangeSpriteFrame(meshName, t, mat);
			}

			if (callBack != null)
			{
				callBack();
			}
			www.Dispose();
	}

	void OnDisable() {
	}

	public void OnCamera()
    {
		AudioManager.Instance.PlaySoundEffect("UI/button_camera");
        ScreenShotPopUP popupObj = Instantiate(Resources.Load<ScreenShotPopUP>("ScreenShotPopUp"));
        GameObject canvasObj = GameObject.FindGameObjectWithTag("Canvas");
        // SetParent keeps the world position, so local position and scale are reset afterwards to
        // center the popup at unit scale on the canvas.
        popupObj.transform.SetParent(canvasObj.transform);
        popupObj.transform.localPosition = Vector3.zero;
        popupObj.transform.localScale = Vector3.one;
    }
}
