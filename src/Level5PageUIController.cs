/*
 * Drives the chapter-5 interface. ShowUI plays the intro behind a block layer: it slides firstBar
 * in, pops its children in one by one, then drops the map, more-games and photo buttons. The tool
 * bars swap with chained tweens: ShowSecondBar slides firstBar out before secondBar comes in, and
 * HideSecondBar reverses that. Several methods read the view controller's m_TypeIndex through
 * Level5PageManager.Instance, so that manager must already be awake. OnClickNext hides the bars,
 * and GoNext then saves level 6 and loads the loading scene headed for the map.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

/// <summary>
/// 第5章UI控制器
/// </summary>
public class Level5PageUIController : MonoBehaviour  {
    public RectTransform btnMap;
    public RectTransform btnNext;
    public RectTransform btnMoregame;
    public RectTransform btnPhoto;

    public RectTransform firstBar;
    public RectTransform secondBar;
    public RectTransform content;

    public RectTransform handTip;
    /// <summary>
    /// The running hand-tip sequence, killed before a new one starts so that two tips never animate
    /// at once.
    /// </summary>
    Sequence m_HandTipQue;

    private void Awake()
    {
        // The first bar stays hidden until ShowUI activates it.
        firstBar.gameObject.SetActive(false);
    }

    public void Init()
    {

    }
 
    public void UnlockContents()
    {
        // Passing true includes inactive children, so buttons under hidden objects are unlocked as
        // well; only Full_Decora buttons are affected.
        foreach (ToolIconButton item in secondBar.GetComponentsInChildren<ToolIconButton>(true))
        {
            if (item.iapShopType == IapPopUp.IapShopType.Full_Decora)
                item.Unlock(true);
        }
    }

    public void UnlockLevels()
    {
    }

    public void HideHandTip()
    {
        m_HandTipQue.Kill(false);
        handTip.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each loop fades in for 0.2 s, moves over `during`, fades out for 0.2 s and waits 0.2 s,
    /// three times in all. With during = 1 the tip runs 3 × 1.6 = 4.8 s.
    /// </summary>
    public void ShowHandTip(Vector3 startPos,Vector3 endPos,float during)
    {
        m_HandTipQue.Kill(false);
        handTip.gameObject.SetActive(true);
        // Resets alpha to 1, because a sequence killed mid-fade leaves the image at whatever alpha
        // it had reached.
        handTip.GetComponentInChildren<Image>().color = Color.white;
        handTip.localPosition = startPos;		
		handTip.transform.SetAsLastSibling ();
        m_HandTipQue = DOTween.Sequence();
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(1f, 0.2f));
        m_HandTipQue.Append(handTip.DOLocalMove(endPos, during).SetEase(Ease.OutSine));
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(0f, 0.2f));
        m_HandTipQue.AppendInterval(0.2f);
        m_HandTipQue.SetLoops(3);
        m_HandTipQue.Play();
    }


    public IEnumerator ShowUI()
    {
        BlockLayer.Show("BlockLayer2");
        firstBar.gameObject.SetActive(true);
        // Index 1 skips the first child, and the limit of 8 caps this at seven children. Each
        // child is shifted 200 left now and tweened back below; for example, x 50 becomes −150 and
        // then returns to 50.
        for (int i = 1; i < firstBar.childCount && i < 8; i++)
        {
            RectTransform child = firstBar.GetChild(i) as RectTransform;
            Vector2 anchoredPos = child.anchoredPosition;
            anchoredPos.x -= 200f;
            child.anchoredPosition = anchoredPos;
        }
        yield return new WaitForSeconds(0.4f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        yield return firstBar.DOAnchorPosX(85f, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();
        yield return new WaitForSeconds(0.05f);

        for (int i = 1; i < firstBar.childCount && i < 8; i++)
        {
            RectTransform child = firstBar.GetChild(i) as RectTransform;
            // The target is taken from the shifted position, so adding 200 restores the original
            // x.
            child.DOAnchorPosX(child.anchoredPosition.x + 200f, 0.25f).SetEase(Ease.OutBack);
            yield return new WaitForSeconds(0.1f);
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
        }
        // Input is unblocked once the bar's children are in place, before the corner buttons drop.
        BlockLayer.Remove(0f);

        yield return new WaitForSeconds(0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        btnMap.DOAnchorPosY(-60f, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        btnMoregame.DOAnchorPosY(-160f, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        btnPhoto.DOAnchorPosY(-160f, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1f,0.2f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1f,0.5f);
        AudioManager.Instance.PlayMusic("Level5/start");
    }

    public void HideFirstBar()
    {
        // Stops any intro tween still running on firstBar so that the slide-out doesn't fight it.
        firstBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        firstBar.DOAnchorPosX(-90f, 0.4f).SetEase(Ease.InBack).OnComplete(()=> { firstBar.gameObject.SetActive(false); });
    }

    public void ShowSecondBar()
    {
        // Type 0 snaps the list to 0. Other types start it at 557 and scroll it back to 0 over 1 s
        // once secondBar has arrived.
        if (Level5PageManager.Instance.viewController.m_TypeIndex == 0)
            content.DOAnchorPosY(0f, 0.1f, false);
        else
            content.DOAnchorPosY(557f, 0.1f, false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        firstBar.DOAnchorPosX(-90f, 0.4f).SetEase(Ease.InBack).OnComplete(() => {
            secondBar.DOAnchorPosX(85f, 0.4f).SetEase(Ease.InBack).OnComplete(() => {
                // For type 0, scrolling is disabled while the bar is shown; HideSecondBar turns it
                // back on.
                if (Level5PageManager.Instance.viewController.m_TypeIndex == 0)
                    secondBar.Find("Scroll View").GetComponent<ScrollRect>().enabled = false;
                else
                    content.DOAnchorPosY(0f, 1f);
            });
        });
    }

    public void HideSecondBar()
    {
        // Only type 0 changes style on close. Drawing mode and the pen are switched off for every
        // type.
        if (Level5PageManager.Instance.viewController.m_TypeIndex == 0)
        {
            Level5PageManager.Instance.viewController.ChangeStyle();          
        }
        Level5PageManager.Instance.viewController.m_clickDraw = false;
        Level5PageManager.Instance.viewController.penTool.gameObject.SetActive(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");

        secondBar.DOAnchorPosX(-150f, 0.4f).SetEase(Ease.InBack).OnComplete(() => {
            firstBar.gameObject.SetActive(true);
            firstBar.DOAnchorPosX(85f, 0.4f).SetEase(Ease.InBack);
            secondBar.Find("Scroll View").GetComponent<ScrollRect>().enabled = true;
        });
    }

    public void HideAllBar()
    {
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        firstBar.DOAnchorPosX(-150f, 0.4f).SetEase(Ease.InBack);
        secondBar.DOAnchorPosX(-150f, 0.4f).SetEase(Ease.InBack);
    }

    public void OnClickNext()
    {
        // Hidden at once so the finish sequence can't be started twice.
        btnNext.gameObject.SetActive(false);
        AudioManager.Instance.PlayMusic("Level5/end");
        HideAllBar();
        StartCoroutine(GoNext());
    }

    public IEnumerator GoNext()
    {
        // 4.3 s, then the particle, then 2 s, so the scene loads 6.3 s after the click.
        yield return new WaitForSeconds(4.3f);
        AudioManager.Instance.PlaySoundEffect("UI/MagicWand");
        Level5PageManager.Instance.levelfinishParticle.Play();
        yield return new WaitForSeconds(2f);

        int nextLv = 6;
        UnlockManager.currentLv = nextLv;
        UnlockManager.instance.SaveCurrentlv();//保存当前关卡索引
        // The static target name is set before LoadingPage loads.
        UnlockManager.loadingScenes = "MapPage";
        UnityEngine.SceneManagement.SceneManager.LoadScene("LoadingPage");

    }
}
