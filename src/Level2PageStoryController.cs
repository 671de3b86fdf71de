/*
 * Runs the Level2 dialogue as a staged sequence and updates the pimple visuals. ShowAnim plays the
 * stage stored in m_step and advances it, and OnClickSkip stops the running coroutine and
 * re-enters ShowAnim, so each skip moves on one stage. Stage 1 plays the intro, stage 2 hides the
 * dialogue and starts the gameplay UI, stage 3 plays the ending, and later calls hand over to the
 * UI controller's GoNext.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Level2PageStoryController : BaseView
{
    public Transform btnSkip;
    public Transform slots;
    public RectTransform talkUI;
    public Text text;
    public Animator girl;
    public Material mat;

    private bool m_skip;
    private int m_step = 1;

    private void Awake()
    {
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
            // The stage advances before the waits, so a skip during the intro lands on stage 2.
            // Nothing here leaves the intro on its own; the player continues with the skip button.
            m_step = 2;
            yield return new WaitForSeconds(1f);
            talkUI.gameObject.SetActive(true);
            girl.Play("lv2_1");
            text.DOText("Oh my god, I should not have squeezed \nthose zits. They are growing bigger! \nDoctor, please help me!", 7.3f);
            // The skip flag is set only while a dialogue stage plays. OnClickSkip clears it, so a
            // second click cannot skip two stages.
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level2/start");
            yield return new WaitForSeconds(7.3f);
            girl.Play("breath");
        }
        else if (m_step == 2)
        {
            m_step = 3;
            AudioManager.Instance.StopMusicByPath("Level2/start");
            girl.Play("breath");
            talkUI.gameObject.SetActive(false);
            Level2PageManager.Instance.OnStart();
        }
        else if (m_step == 3)
        {
            m_step = 4;
            talkUI.gameObject.SetActive(true);
            girl.Play("lv2_2");
            text.DOText("I love my perfect skin!!", 2.6f);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level2/end");
            yield return new WaitForSeconds(2.6f);
            girl.Play("breath");
        }
        else
        {
            girl.Play("breath");
            talkUI.gameObject.SetActive(false);
            AudioManager.Instance.StopMusicByPath("Level2/end");
            Level2PageManager.Instance.uiController.StartCoroutine(Level2PageManager.Instance.uiController.GoNext());
        }
    }

    public void OnClickSkip()
    {
        if (m_skip)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            text.DOKill();
            // An empty text tween with zero duration clears the partly typed line right away.
            text.DOText(" ", 0f);
            m_skip = false;
            StopAllCoroutines();
            StartCoroutine(ShowAnim());
        }
    }
    
    public void OnReducePimple(int index)
    {
        // The child "pimple" under "pimple3" for index 3 scales to 1.5 over one second.
        slots.Find("pimple" + index).Find("pimple").DOScale(1.5f, 1f);
    }

    public void OnRemovePimple(int index)
    {
        // The object with the same index under the other name replaces the removed pimple.
        slots.Find("douyin" + index).gameObject.SetActive(true);
        slots.Find("pimple" + index).gameObject.SetActive(false);
    }

    public void OnRemoveDouyin(int index)
    {
        slots.Find("douyin" + index).gameObject.SetActive(false);
    }

    public IEnumerator ChangeSkin(string meshName, string url, Action callBack = null)
    {
        var www = new WWW(url);
        yield return www;
        if (www.isDone)
        {
            var texture = www.textureNonReadable;
            mat.SetTexture(meshName, texture);
            var arm = girl.transform.GetComponent<Bones2D.Armature>();
            arm.ChangeSpriteFrame(meshName, texture, mat);
        }
        // The callback runs even if the texture never loads, and the request is disposed only
        // after it.
        if (callBack != null)
            callBack();
        www.Dispose();
    }

    private void OnDisable()
    {
    }
}
