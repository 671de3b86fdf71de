/*
 * Runs the level-four story as a step machine: each run of the ShowAnim coroutine reads m_step,
 * advances it at once, and plays one scene of typed dialogue, girl animation and music, so the
 * next scene runs only when ShowAnim is started again. OnClickSkip and
 * Level4PageUIController.OnClickNext are the callers that start it again here. Awake loads a hair
 * texture through ChangeSkin into the shared material and the girl's armature. The last branch
 * stops the music and starts the UI controller's GoNext.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System;

public class Level4PageStoryController : BaseView
{
    public Transform btnSkip;
    public Transform slots;
    public RectTransform talkUI;
    public Text text;
    public Animator girl;
    public Material mat;
    /// <summary>
    /// Set true only in steps 1 and 5, once their line starts, and cleared by OnClickSkip, so each
    /// of those scenes can be skipped once.
    /// </summary>
    private bool m_skip;
    /// <summary>
    /// Starts at 1; each branch raises it before any wait, so a restarted ShowAnim always runs the
    /// following branch, and values of 6 or more fall to the final else.
    /// </summary>
    int m_step = 1;

    private void Awake()
    {
        // For hairStyleIndex 3 this gives streamingAssetPath + "spa/hair/3_1.png".
        var url = ResManager.streamingAssetPath + "spa/hair/" + UnlockManager.hairStyleIndex + "_1.png";
        StartCoroutine(ChangeSkin("modle_hair", url));
    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
    }

    public IEnumerator ShowAnim()
    {
        if (m_step == 1)
        {
            yield return new WaitForEndOfFrame();
            m_step = 2;
            yield return new WaitForSeconds(1f);
            talkUI.gameObject.SetActive(true);
            girl.Play("lv4_1");
            text.DOText("Dress me up like a real bride!", 2.9f);
            // Skip is allowed only from here on; skipping restarts ShowAnim, which now runs step
            // 2.
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level4/1");
            yield return new WaitForSeconds(2.9f);
            girl.Play("breath");
        }
        else if (m_step == 2)
        {
            m_step = 3;
            AudioManager.Instance.StopMusicByPath("Level4/1");
            girl.Play("breath");
            talkUI.gameObject.SetActive(false);
            Level4PageManager.Instance.OnStart();
        }
        else if (m_step == 3)
        {
            m_step = 4;
            // Replaces the model dress with the headwear and dress layers before the
            // dress-breaking scene.
            slots.Find("modle_dress").gameObject.SetActive(false);

            slots.Find("dresss_headwear").gameObject.SetActive(true);
            slots.Find("dresss_dress_1").gameObject.SetActive(true);
            slots.Find("dresss_dress").gameObject.SetActive(true);

            Level4PageManager.Instance.uiController.HideAllBar();
            yield return new WaitForSeconds(2f);

            // The skip button stays hidden through this scripted scene and is shown again in step
            // 5.
            btnSkip.gameObject.SetActive(false);
            talkUI.gameObject.SetActive(true);
            girl.Play("lv4_2");
            text.DOText("I love this dress!! Even though it's a \nlittle bit...tight...oh I can't breath...", 6.5f);
            AudioManager.Instance.PlayMusic("Level4/2");
            yield return new WaitForSeconds(4f);

            // The sound plays 4 seconds into the 6.5-second line, and the next wait of 2.5 seconds
            // ends with the typing.
            AudioManager.Instance.PlaySoundEffect("Level4/dressbreak");
            yield return new WaitForSeconds(2.5f);
            // Resets the text to one space at once, so the next line types in from near empty
            // instead of tweening from the previous sentence.
            text.DOText(" ", 0f);
            girl.Play("lv4_3");
            text.DOText("My dress! I must have gained some \nweight these days, but I didn't \nnotice... ", 4.8f);
            AudioManager.Instance.PlayMusic("Level4/3");
            yield return new WaitForSeconds(4.9f);

            text.DOText(" ", 0f);
            text.DOText("I don't want to look silly in that \ndress. Help me out!", 4f);

            yield return new WaitForSeconds(4);

            Level4PageManager.Instance.uiController.ShowFirstBar();
            // m_step is already 4, so the next call, after the repair popup, runs the reveal step.
            BasePopUp.Show<RepairController>("Repair");
            talkUI.gameObject.SetActive(false);

            text.DOText(" ", 0f);

        }
        else if (m_step == 4)
        {
            m_step = 5;
            girl.Play("breath");
            yield return new WaitForSeconds(.2f);
            talkUI.gameObject.SetActive(false);

            slots.Find("dresss_dress_zhezhao").gameObject.SetActive(true);
            slots.Find("dresss_dress").gameObject.SetActive(false);

            // Tool1 only gets dragging back; the loop covers Tool2 to Tool5 and also tints their
            // images white.
            Level4PageManager.Instance.uiController.firstBar.Find("Tool1").GetComponent<UGUIDrag>().enabled = true;
            for (int i = 2; i < 6; i++)
            {
                var tf = Level4PageManager.Instance.uiController.firstBar.Find("Tool" + i);
                tf.GetComponent<UGUIDrag>().enabled = true;
                tf.Find("Image").GetComponent<Image>().color = Color.white;
            }
        }
        else if (m_step == 5)
        {
            m_step = 6;
            talkUI.gameObject.SetActive(true);
            btnSkip.gameObject.SetActive(true);
            girl.Play("lv4_4");
            text.DOText("I know I'm not perfect, but he will \nlove me still, right...?", 4.2f);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level4/4");
            yield return new WaitForSeconds(4.3f);
            girl.Play("breath");
        }
        else
        {
            girl.Play("breath");
            talkUI.gameObject.SetActive(false);
            AudioManager.Instance.StopMusicByPath("Level4/4");
            // Started on the UI controller, so this object's StopAllCoroutines does not stop the
            // level ending.
            Level4PageManager.Instance.uiController.StartCoroutine(Level4PageManager.Instance.uiController.GoNext());
        }

    }
    /// <summary>
    /// Kills the text tween, stops every coroutine here, including a running ShowAnim or an
    /// unfinished ChangeSkin, and starts ShowAnim, which runs the step already set.
    /// </summary>
    public void OnClickSkip()
    {
        if (m_skip)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            text.DOKill();
            text.DOText(" ", 0f);
            m_skip = false;
            StopAllCoroutines();
            StartCoroutine(ShowAnim());
        }
    }

    public IEnumerator ChangeSkin(string meshName, string url, Action callBack = null)
    {

        WWW www = new WWW(url);
        yield return www;
        if (www.isDone)
        {
            var tex = www.textureNonReadable;
            // The texture goes to the material property named meshName and to the armature slot of
            // the same name.
            mat.SetTexture(meshName, tex);
            var armature = girl.transform.GetComponent<Bones2D.Armature>();
            armature.ChangeSpriteFrame(meshName, tex, mat);
        }
        // The callback runs even when the texture was not applied, and the request is disposed
        // only after it.
        if (callBack != null)
        {
            callBack();
        }
        www.Dispose();
    }

    private void OnDisable()
    {
    }
}
