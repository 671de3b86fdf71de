/*
 * Drives the dress-repair popup. OnStart fills four layered images from preloaded sprites. Three
 * thrum drops, counted as the drag tool returns, hide that tool and bring out the needle. Dropping
 * the needle attaches it to the line and animates it into the ToolNeedle spot. Each break hover is
 * counted, and every 50 of them load the next repair image up to repair5; at 5, the next return of
 * the tool reveals the complete button. Confirming plays effects, registers a close listener that
 * marks STEP_6 once, and closes.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RepairController : BasePopUp {
    [Space]
    public Image bg;
    [Space]
    public Image bg2;
    [Space]
    public Image back;
    [Space]
    public Image front;
    public Image[] nail;
    public Image[] paper;
    public Button btnClose;
    public Button btnComplete;
    public RectTransform needle;
    public RectTransform line;
    public RectTransform ToolNeedle;
    public Button[] paint;
    /// <summary>
    /// Counts finished thrum returns; the third one triggers the needle stage.
    /// </summary>
    int m_ThrumNum;
    /// <summary>
    /// Number of the repair image currently shown. It starts at 1 to match repair1.png set in
    /// OnStart.
    /// </summary>
    int m_BreakIndex = 1;
    /// <summary>
    /// Break hovers since the last image change; it resets to 0 at 50.
    /// </summary>
    int m_Click = 0;
    public RectTransform handTip;

    protected override void OnStart() {
        base.OnStart();
        bg.sprite = loadedSprite["dress/repair/bg.png"];
        bg2.sprite = loadedSprite["dress/repair/bg2.png"];
        back.sprite = loadedSprite["dress/repair/back.png"];
        front.sprite = loadedSprite["dress/repair/repair1.png"];
    }

    protected override void OnShow() {
        base.OnShow();
    }

    IEnumerator Init()
    {
        yield return new WaitForSeconds(2);
    }
    public void OnHoverNeedle(CollisionTriggerTool tool)
    {
        // Input is blocked and the dropped tool is disabled and hidden. Its drag target is then
        // re-parented under line and tweened to line's origin at full scale. Next, line slides to
        // x 0, and last the needle shrinks to 0.3, turns 90° and moves to ToolNeedle over 1 s
        // before being swapped for it.
        BlockLayer.Show("BlockLayer2");
        tool.enabled = false;
        tool.SetDragEnable(false);
        tool.gameObject.SetActive(false);
        Transform col = tool.currentCollider.transform;
        Transform child = tool.drager.dragTarget;
        child.SetParent(line);
        child.DOScale(Vector3.one, 0.5f);
        child.DOLocalMove(Vector3.zero, 0.5f).OnComplete(() =>
        {
            line.DOLocalMoveX(0, 0.5f).OnComplete(() =>
            {
                Level4PageManager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
                Level4PageManager.Instance.togetherParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/shiny");
                needle.DOScale(Vector3.one * 0.3f, 1);
                needle.DORotate(new Vector3(0, 0, 90), 1);
                needle.DOLocalMove(ToolNeedle.localPosition, 1).OnComplete(() => {
                    needle.gameObject.SetActive(false);
                    ToolNeedle.gameObject.SetActive(true);
                    BlockLayer.Remove();
                }
             );
            }
         );
        }
        );
    }


    public void OnHoverThrum(CollisionTriggerTool tool)
    {
        // The tool is sent straight back, while the hit piece loses its Arrow child, drops 600
        // units over 2 s and is then destroyed.
        tool.enabled = false;
        tool.SetDragEnable(false);
        Transform col = tool.currentCollider.transform;
        Level4PageManager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
        Level4PageManager.Instance.togetherParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        tool.drager.OnTweenOverAction -= OnThrumToolBack;
        tool.drager.OnTweenOverAction += OnThrumToolBack;
        tool.drager.BackPosition();
        tool.SetDragEnable(true);
        tool.enabled = true;
        DestroyObject(col.Find("Arrow").gameObject);
        col.DOLocalMoveY(-600, 2).OnComplete(() =>
        {
            DestroyObject(col.gameObject);
        });
    }

    void OnThrumToolBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnThrumToolBack;
        // Counts only completed returns, because each hover subscribes this handler once and it
        // unsubscribes itself.
        m_ThrumNum++;
        if (m_ThrumNum == 3)
        {
            drager.transform.gameObject.SetActive(false);
            needle.gameObject.SetActive(true);
            if (handTip)
            {
                handTip.gameObject.SetActive(true);
                // SetLoops(-1) repeats the move to (5, 150) without end, until HideHandTip kills
                // the tween.
                handTip.DOAnchorPos(new Vector2(5, 150), 1).SetLoops(-1);
            }
        }
    }

    public void OnHoverBreak(CollisionTriggerTool tool)
    {
        // Every 50th hover advances the image: the first 50 load repair2.png, and 200 hovers reach
        // repair5. After that, m_BreakIndex goes past 5 and the < 6 check stops any further loads.
        m_Click++;
        if (m_Click == 50)
        {
            m_Click = 0;
            m_BreakIndex = m_BreakIndex + 1;
            if (m_BreakIndex < 6)
            {
                string url = ResManager.streamingAssetPath + "dress/repair/repair" + m_BreakIndex + ".png";
                StartCoroutine(LoadTexture(url, front));
                Level4PageManager.Instance.quanpingsmallParticle.transform.position = tool.currentCollider.transform.position;
                Level4PageManager.Instance.quanpingsmallParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/shiny");

                if (m_BreakIndex == 5)
                {
                    // At the last image, OnBreakBack is hooked up. It fires on the drager's next
                    // OnTweenOverAction, since this method never calls BackPosition.
                    tool.drager.OnTweenOverAction -= OnBreakBack;
                    tool.drager.OnTweenOverAction += OnBreakBack;
                    Level4PageManager.Instance.quanpingParticle.Play();
                    AudioManager.Instance.PlaySoundEffect("UI/shiny");
                }
            }
        }
    }

    void OnBreakBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnBreakBack;
        // Hides the break tool and shows btnComplete, which leads to OnComplete.
        drager.gameObject.SetActive(false);
        btnComplete.gameObject.SetActive(true);
        AudioManager.Instance.PlayMusic("Level4/repairdress");
    }

    public void AniStart(Animator ani)
    {
        ani.enabled = true;
    }

    public void AniEnd(Animator ani)
    {
        ani.enabled = false;
    }

    public void HideHandTip()
    {
        // Kills the endless hint tween before hiding it; unlike OnThrumToolBack, this method
        // expects handTip to be assigned.
        handTip.DOKill();
        handTip.gameObject.SetActive(false);
    }

    #region 关闭按钮
    public void OnBtnClose()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        // Disabling the button stops repeat presses while the popup closes.
        btnClose.enabled = false;
        Close();
    }
    #endregion

    #region 确定按钮
    public void OnComplete()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        btnComplete.enabled = false;
        StartCoroutine(Complete());
    }
    #endregion

    /// <summary>
    /// 加载图片
    /// </summary>
    IEnumerator LoadTexture(string url, Image sr, Action callBack = null) {
        WWW www = new WWW(url);
        yield return www;
        if (www.isDone) {
            // Destroys the old runtime sprite and texture before a new one replaces it; packed
            // sprites are kept.
            if (sr.sprite != null) {
                if (!sr.sprite.packed) {
                    if (sr.sprite.texture != null) {
                        UnityEngine.Object.DestroyImmediate(sr.sprite.texture, false);
                        UnityEngine.Object.DestroyImmediate(sr.sprite, false);
                    }
                }
            }
            Texture2D texture = www.textureNonReadable;

            sr.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f);
            sr.enabled = true;
        }
        if (callBack != null)
            callBack();
        www.Dispose();
    }
    public IEnumerator Complete()
    {
        yield return new WaitForSeconds(1);
        // Places the small particle at world (0, 1, 0) between the two timed pauses.
        Level4PageManager.Instance.quanpingsmallParticle.transform.position = Vector3.up;
        Level4PageManager.Instance.quanpingsmallParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/theStarsFlash");
        yield return new WaitForSeconds(1.5F);
        BlockLayer.Remove();
        // The listener is added before Close so it runs on this close. Its STEP_6 block runs only
        // once, showing yes[5], the sixth marker, and replaying ShowAnim.
        onCloseEvent.AddListener(() =>
        {
            AudioManager.Instance.PlaySoundEffect("Level4/line");
            if (!Level4PageManager.Instance.STEP_6)
            {
                Level4PageManager.Instance.quanpingParticle.Play();
                Level4PageManager.Instance.STEP_6 = true;
                Level4PageManager.Instance.CheckLevelComplete(true);
                Level4PageManager.Instance.viewController.yes[5].gameObject.SetActive(true);
                AudioManager.Instance.PlaySoundEffect("UI/magic");
                Level4PageManager.Instance.storyController.StartCoroutine(Level4PageManager.Instance.storyController.ShowAnim());
            }
        }
        );
        Close();
    }
}
