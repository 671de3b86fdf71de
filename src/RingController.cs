/*
 * Popup for dressing a ring from three parts, chosen by m_TypeIndex. OnStart sets the backgrounds
 * from preloaded sprites and loads the first ring image from streaming assets. Dropping a tool on
 * the zone sends it back, and when its return tween ends the paint list scrolls in.
 * OnRefreshButton selects a part, re-ids and relocks the list buttons and reloads the ten
 * thumbnails; ChangePaint loads the chosen image into that part's skin. Once all three parts are
 * chosen, the complete button replaces close, and Complete adds a close listener that sets Level4
 * step 5.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

/// <summary>
/// 戒指面板
/// </summary>
public class RingController : BasePopUp 
{
    [Space]
    public Image bg;
    [Space]
    public Image bg2;
    [Space]
    public Image box;

    public Image[] skin;
    public Button btnClose;
    public Button btnComplete;

    public RectTransform scrollview;
    public RectTransform content;
    public RectTransform firstBar;
    public Button[] paint;
    /// <summary>
    /// 1-based index of the selected paint; 0 means nothing is selected, so paint[m_SelectIndex-1]
    /// is touched only when it is above 0.
    /// </summary>
    int m_SelectIndex;
    int m_TypeIndex;
    public RectTransform handTip;
    /// <summary>
    /// Folder name per part in image paths. For example, type 1 with index 3 loads
    /// streamingAssetPath + "dress/gem/3.png".
    /// </summary>
    string[] m_Toolname = new string[] { "ring", "gem", "chip" };
    /// <summary>
    /// One flag per part, set the first time a paint is chosen for it.
    /// </summary>
    bool[] m_step = new bool[3];
    protected override void OnStart()
    {
        base.OnStart();

        bg.sprite = loadedSprite["dress/repair/bg.png"];
        bg2.sprite = loadedSprite["dress/ringbg.png"];
        box.sprite = loadedSprite["dress/box.png"];

        string url = ResManager.streamingAssetPath + "dress/ring/1.png";
        StartCoroutine(LoadTexture(url, skin[0]));
    }
    protected override void OnShow()
    {
        base.OnShow();
    }
    IEnumerator Init()
    {
        yield return new WaitForSeconds(2f);

        if (handTip)
        {
        }
    }

    public void OnHoverZone(CollisionTriggerTool tool)
    {
        // The tool is disabled for 0.1 s, then sent back and re-enabled.
        tool.enabled = false;
        tool.SetDragEnable(false);
        StartCoroutine(OnZoneToolBack(tool));
    }
    IEnumerator OnZoneToolBack(CollisionTriggerTool tool)
    {
        yield return new WaitForSeconds(0.1f);

        // This block layer is removed in ShowPaint's completion callback.
        BlockLayer.Show("BlockLayer2");
        // Removing before adding keeps ToolBack registered only once, even after repeated drops.
        tool.drager.OnTweenOverAction -= ToolBack;
        tool.drager.OnTweenOverAction += ToolBack;
        tool.drager.BackPosition();
        tool.SetDragEnable(true);
        tool.enabled = true;
    }

    void ToolBack(UGUIDrag drager)
    {
        // Unsubscribes so that later returns of the same drag don't reopen the list.
        drager.OnTweenOverAction -= ToolBack;
        ShowPaint();
    }

    public void HideHandTip()
    {
        handTip.DOKill(false);
        handTip.gameObject.SetActive(false);
    }

    void ShowPaint()
    {
        firstBar.gameObject.SetActive(false);
        // The content jumps to 550 quickly, then scrolls down to 0 over 1 s once the scroll view
        // is shown.
        content.DOAnchorPosY(550f, 0.1f, false).SetEase(Ease.InBack).OnComplete(() => {
            scrollview.gameObject.SetActive(true);
            content.DOAnchorPosY(0f,1f);
            BlockLayer.Remove(0f);
        });
    }

    public void HidePaint()
    {
        scrollview.gameObject.SetActive(false);
        firstBar.gameObject.SetActive(true);
    }

    public void ChangePaint(int index)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common2");
        if (m_SelectIndex>0)
            paint[m_SelectIndex-1].transform.parent.Find("select").gameObject.SetActive(false);
        // The index is 1-based, so the button at index 1 is paint[0].
        paint[index-1].transform.parent.Find("select").gameObject.SetActive(true);
        m_SelectIndex = index;

        string url = ResManager.streamingAssetPath + "dress/"+ m_Toolname[m_TypeIndex] + "/" + index + ".png";
        StartCoroutine( LoadTexture(url,skin[m_TypeIndex]));
        // Only the first pick per part plays the effect and counts toward completion; later picks
        // just swap the image.
        if (!m_step[m_TypeIndex])
        {
            Level4PageManager.Instance.togetherParticle.transform.position = Vector3.zero;
            Level4PageManager.Instance.togetherParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
            m_step[m_TypeIndex] = true;
            if (m_step[0] && m_step[1] && m_step[2])
            {
                btnComplete.gameObject.SetActive(true);
                btnClose.gameObject.SetActive(false);
                Level4PageManager.Instance.quanpingParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/magic");
            }
        }
    }

    public void OnRefreshButton(int index)
    {
        m_TypeIndex = index;
        if (m_SelectIndex > 0)
            paint[m_SelectIndex - 1].transform.parent.Find("select").gameObject.SetActive(false);

        // Ids step by 2 and the list number is type + 4. For example, type 1 yields
        // "Level4_list5_btn2", "Level4_list5_btn4" and so on; only active buttons are counted.
        int idIndex = 0;
        foreach (ToolIconButton item in content.GetComponentsInChildren<ToolIconButton>())
        {
            if (item)
            {
                idIndex += 2;
                item.id = "Level4_list" + (m_TypeIndex + 4) + "_btn" + idIndex;
                item.OnSetLock();
            }
        }

        StartCoroutine(LoadButtonTexture());
    }

    public void OnBtnClose()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        // Disabled so that a second click can't close the popup twice.
        btnClose.enabled = false;
        Close();
    }

    public void OnComplete()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");

        btnComplete.enabled = false;
        StartCoroutine(Complete());
    }

    /// <summary>
    /// Loads an image file into a runtime sprite with a centred pivot and 100 pixels per unit.
    /// Before replacing the old sprite, it destroys that sprite and its texture only when they are
    /// not packed, so sprites from an atlas are kept.
    /// </summary>
    IEnumerator LoadTexture(string url, Image sr,System.Action callBack = null)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.isDone)
        {
            if (sr.sprite && sr.sprite.packed == false && sr.sprite.texture)
            {
                DestroyImmediate(sr.sprite.texture, false);
                DestroyImmediate(sr.sprite, false);
            }
            Texture2D mytexture = www.textureNonReadable;
            sr.sprite = Sprite.Create(mytexture, new Rect(0, 0, mytexture.width, mytexture.height), new Vector2(0.5f, 0.5f), 100);
            sr.enabled = true;
        }
        if (callBack != null)
            callBack();
        www.Dispose();
    }
    IEnumerator LoadButtonTexture(System.Action callBack = null)
    {
        // Files 1 to 10 go into paint[0] to paint[9], so paint needs at least ten entries. Each
        // button is resized to its texture's size, and the callback runs once per image.
        for(int i = 1; i <=10; i++)
        {
            string url = ResManager.streamingAssetPath + "dress/" + m_Toolname[m_TypeIndex] + "/" + i + ".png";
            WWW www = new WWW(url);
            yield return www;
            if (www.isDone)
            {
                if (paint[i-1].image.sprite && paint[i - 1].image.sprite.texture)
                {
                    DestroyImmediate(paint[i - 1].image.sprite.texture, false);
                    DestroyImmediate(paint[i - 1].image.sprite, false);
                }
                Texture2D mytexture = www.textureNonReadable;
                paint[i - 1].image.sprite = Sprite.Create(mytexture, new Rect(0, 0, mytexture.width, mytexture.height), new Vector2(0.5f, 0.5f), 100);
                paint[i - 1].GetComponent<RectTransform>().sizeDelta = new Vector2(mytexture.width, mytexture.height);
            }
            if (callBack != null)
                callBack();
            www.Dispose();
        }
        
    }

    public IEnumerator Complete()
    {
        // 1 s, then the effect, then 1.5 s before the block layer is removed.
        yield return new WaitForSeconds(1f);
        Level4PageManager.Instance.quanpingsmallParticle.transform.position = Vector3.up;
        Level4PageManager.Instance.quanpingsmallParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/theStarsFlash");
        yield return new WaitForSeconds(1.5f);

        BlockLayer.Remove(0f);
        // Runs when the popup closes. The STEP_5 check makes the effects, the level check and the
        // icon reveal happen only once.
        onCloseEvent.AddListener(() =>
        {
            if (!Level4PageManager.Instance.STEP_5)
            {
                Level4PageManager.Instance.quanpingParticle.Play();
                Level4PageManager.Instance.STEP_5 = true;
                Level4PageManager.Instance.CheckLevelComplete();
                Level4PageManager.Instance.viewController.yes[4].gameObject.SetActive(true);
                Level4PageManager.Instance.viewController.ring.gameObject.SetActive(true);
                AudioManager.Instance.PlaySoundEffect("UI/magic");
            }
        });
        Close();
    }
}
