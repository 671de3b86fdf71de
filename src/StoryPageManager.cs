/*
 * Plays the intro story as a fixed timeline, then moves to the map through LoadingPage. StartStory
 * drives the dream animator, a Spine skeleton and five music clips, and ends by calling
 * OnClickSkip itself. Skip, whether reached that way or by a click, stops the timeline and all
 * five clips and records this scene as the previous one for the map page.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Spine.Unity;
using DG.Tweening;

public class StoryPageManager : GamePageManager
{
    [Space]
    public Image page;
    [Space]
    public Image dreamBg;
    public Image btnSkip;
    public SkeletonAnimation sleep;
    public Animator dream;

    protected override void Init()
    {
        btnSkip.transform.localScale = Vector3.zero;
        dreamBg.sprite = BasePageManager.loadedSprite["bg/dreambg.png"];
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("comb1.0_story", false);
        StartCoroutine(StartStory());
    }

    /// <summary>
    /// Timeline: after one frame, the dream opens at 2s, the skip button and first clip start at
    /// 3s, the second clip at 6s, the dream closes at 10s, and the speak animations start at 11s,
    /// 14.5s and 18.1s. OnClickSkip is called at 21.2s, so the scene changes at 21.8s.
    /// </summary>
    IEnumerator StartStory()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(2f);

        dreamBg.transform.DOScale(Vector3.one, 0.5f);

        yield return new WaitForSeconds(1f);

        ShowSkip();

        dream.Play("Ivespent");

        AudioManager.Instance.PlayMusic("Story/story1", 1, false, false);
        yield return new WaitForSeconds(3f);

        AudioManager.Instance.PlayMusic("Story/story2", 1, false, false);
        yield return new WaitForSeconds(4f);

        dreamBg.transform.DOScale(Vector3.zero, 0.5f);

        yield return new WaitForSeconds(1f);
        // With looping off, each speak animation plays once.
        sleep.loop = false;
        sleep.AnimationName = "speak_1";
        AudioManager.Instance.PlayMusic("Story/story3", 1, false, false);
        yield return new WaitForSeconds(3.5f);

        sleep.AnimationName = "speak_2";
        AudioManager.Instance.PlayMusic("Story/story4", 1, false, false);
        yield return new WaitForSeconds(3.6f);

        sleep.AnimationName = "speak_3";
        AudioManager.Instance.PlayMusic("Story/story5", 1, false, false);
        yield return new WaitForSeconds(3.1f);

        OnClickSkip();
    }

    /// <summary>
    /// The button pops in over 0.5s, then pulses forever between scale 1 and 1.2 every 1.5s. It
    /// takes raycasts only after the pop-in, so it can't be pressed mid-tween.
    /// </summary>
    private void ShowSkip()
    {
        btnSkip.gameObject.SetActive(true);
        btnSkip.DOKill();

        btnSkip.raycastTarget = false;
        btnSkip.transform.localScale = Vector3.zero;

        btnSkip.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            btnSkip.transform.DOScale(1.2f, 1.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
            btnSkip.raycastTarget = true;
        });
    }

    private void HideSkipAndText()
    {
        // Killing the transform's tweens stops the endless yoyo pulse before the button is hidden.
        btnSkip.transform.DOKill();

        btnSkip.transform.localScale = Vector3.zero;
        btnSkip.gameObject.SetActive(false);
    }

    public void OnClickSkip()
    {
        // Turning off raycasts blocks repeat clicks during the 0.6s before Skip runs by name.
        btnSkip.raycastTarget = false;
        Invoke("Skip", 0.6f);
    }

    void Skip()
    {
        HideSkipAndText();
        // Ends StartStory, so a user skip is not followed by a second, timeline-driven skip.
        StopAllCoroutines();

        AudioManager.Instance.StopMusicByPath("Story/story1");
        AudioManager.Instance.StopMusicByPath("Story/story2");
        AudioManager.Instance.StopMusicByPath("Story/story3");
        AudioManager.Instance.StopMusicByPath("Story/story4");
        AudioManager.Instance.StopMusicByPath("Story/story5");

        UnlockManager.returnMap = false;

        UnlockManager.loadingScenes = "MapPage";
        // MapPageManager compares this name with "StoryPage" to skip its module entry once.
        ForChangeScene.preSceneName = SceneManager.GetActiveScene().name;
        SceneManager.LoadScene("LoadingPage");
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    void OnDisable()
    {
    }

    /// <summary>
    /// This class's own RawImage loader: it destroys the previous texture, assigns the new one
    /// directly, and passes null to the callback on a download error.
    /// </summary>
    protected IEnumerator LoadSpriteAndReplace(string url, RawImage sr, Action<Texture2D> callBack = null)
    {
        WWW www = new WWW(ResManager.streamingAssetPath + url);
        yield return www;
        if (www.isDone)
        {
            if (sr != null && sr.texture != null)
            {
                DestroyImmediate(sr.texture, false);
            }

            if (www.error == null || www.error.Length == 0)
            {
                Texture2D tex2d = www.textureNonReadable;

                tex2d.wrapMode = TextureWrapMode.Clamp;
                sr.texture = tex2d;
                tex2d.name = url;

                if (callBack != null)
                {
                    callBack(tex2d);
                }
            }
            else 
            {
                if (callBack != null)
                {
                    callBack(null);
                }
            }
        }
        www.Dispose();
    }
}
