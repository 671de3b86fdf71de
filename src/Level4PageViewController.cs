/*
 * Runs the level-4 dress-up view. It sets up the background, handles drag tools dropped on
 * hotspots, and fills and applies the clothing picker for four categories. OnRefreshButton stores
 * the chosen category in m_TypeIndex, renames and relocks the list buttons, and streams ten icon
 * textures into dressButton. ChangeShin reads that same m_TypeIndex, so a category must be
 * refreshed before items are picked. A pick moves the highlight, loads the item's textures from
 * streaming assets onto named slots of the story controller, and stores the index in
 * UnlockManager. The first pick in each category also fires a one-time step completion.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Level4PageViewController : BaseView
{
    [Space]
    public SpriteRenderer bg;
    [Space]
    public SpriteRenderer band;
    public Transform ring;
    public Button[] dressButton;
    public Transform[] yes;

    /// <summary>
    /// 1-based position of the highlighted dressButton, where 0 means nothing is highlighted. This
    /// is why both unhighlight steps check for &gt; 0 and subtract one before indexing.
    /// </summary>
    int m_SelectIndex;
    /// <summary>
    /// Category set by OnRefreshButton and used as an index into m_Toolname. ChangeShin only acts
    /// on values 0 to 3; any other value leaves just the highlight change.
    /// </summary>
    int m_TypeIndex;
    /// <summary>
    /// Folder names under dress/ in streaming assets. Their order matches m_TypeIndex 0..3, the
    /// STEP_1..STEP_4 flags and yes[0..3].
    /// </summary>
    string[] m_Toolname = new string[4] { "hair", "jewelry", "glove", "shoes" };

    public void Init()
    {
        bg.sprite = BasePageManager.loadedSprite["bg/dressbg.jpg"];
        // The band sprite is only replaced when hairStyleIndex is 1; otherwise it keeps whatever
        // sprite it already had.
        if(UnlockManager.hairStyleIndex == 1)
        {
            band.sprite = BasePageManager.loadedSprite["spa/hair/1_6.png"];
        }
    }

    public void ShowLisa()
    {

    }
    public void OnHoverZone(CollisionTriggerTool tool)
    {
        // Turns the trigger and dragging off so the tool can't fire again or be grabbed while it
        // tweens to the first child of the collider it hit. The block layer shown below stays up
        // until OnZoneToolBack runs after the return tween.
        tool.enabled = false;
        tool.SetDragEnable(false);

        var s = DOTween.Sequence();
        var c = tool.currentCollider.transform;
        s.Append(tool.drager.dragTarget.DOMove(c.GetChild(0).position, 0.4f));
        s.Play();
        BlockLayer.Show("BlockLayer2");
        s.OnComplete(() =>
        {
            // Removing before adding keeps a single subscription even if this path runs again
            // before the drager returns.
            tool.drager.OnTweenOverAction -= OnZoneToolBack;
            tool.drager.OnTweenOverAction += OnZoneToolBack;
            tool.drager.BackPosition();
            tool.SetDragEnable(true);
            tool.enabled = true;
        }
        );
    }

    void OnZoneToolBack(UGUIDrag drager)
    {
        // Unsubscribes itself so that later returns of the same drager do not open the second bar
        // again.
        drager.OnTweenOverAction -= OnZoneToolBack;
        BlockLayer.Remove();
        Level4PageManager.Instance.uiController.ShowSecondBar();
    }

    public void OnHoverDress(CollisionTriggerTool tool)
    {
        // ShowAnim starts at once, while the tool's return is put off by 0.1 s in
        // OnHoverDressBack.
        tool.enabled = false;
        tool.SetDragEnable(false);
        StartCoroutine(OnHoverDressBack(tool));
        Level4PageManager.Instance.storyController.StartCoroutine(Level4PageManager.Instance.storyController.ShowAnim());
    }

    void DressBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= DressBack;
        // Disabling the drager after its return leaves the dress tool in place so it can't be
        // dragged again.
        drager.enabled = false;
        BlockLayer.Remove();
    }

    IEnumerator OnHoverDressBack(CollisionTriggerTool tool)
    {
        yield return new WaitForSeconds(0.1f);
        // The block layer goes up before BackPosition, so input stays blocked for the whole return
        // tween until DressBack removes it.
        BlockLayer.Show("BlockLayer2");
        tool.drager.OnTweenOverAction -= DressBack;
        tool.drager.OnTweenOverAction += DressBack;
        tool.drager.BackPosition();
        tool.SetDragEnable(true);
        tool.enabled = true;
    }

    public void OnHoverRing(CollisionTriggerTool tool)
    {
        // Uses the same delayed-return pattern as the dress tool, except that RingBack opens the
        // Ring popup once the tool is back.
        tool.enabled = false;
        tool.SetDragEnable(false);
        StartCoroutine(OnHoverRingBack(tool));
    }
    void RingBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= RingBack;
        BlockLayer.Remove();
        BasePopUp.Show<RingController>("Ring", null);
    }

    IEnumerator OnHoverRingBack(CollisionTriggerTool tool)
    {
        yield return new WaitForSeconds(0.1f);
        BlockLayer.Show("BlockLayer2");
        tool.drager.OnTweenOverAction -= RingBack;
        tool.drager.OnTweenOverAction += RingBack;
        tool.drager.BackPosition();
        tool.SetDragEnable(true);
        tool.enabled = true;
    }

    //刷新按钮列表
    public void OnRefreshButton(int index)
    {
        // Only the previous button's highlight is cleared here; m_SelectIndex keeps its value.
        // Each non-null ToolIconButton adds 2 to num before naming, so for category 1 the ids run
        // Level4_list1_btn2, _btn4, _btn6 and so on.
        m_TypeIndex = index;
        if (m_SelectIndex > 0)
        {
            dressButton[m_SelectIndex - 1].transform.parent.Find("select").gameObject.SetActive(false);
        }
        int num = 0;
        foreach (var v in Level4PageManager.Instance.uiController.content.GetComponentsInChildren<ToolIconButton>())
        {
            if (v != null)
            {
                num += 2;
                v.id = "Level4_list" + m_TypeIndex + "_btn" + num;
                v.OnSetLock();
            }
        }
        // Icons load asynchronously after the ids are set, one request at a time.
        StartCoroutine(LoadButtonTexture());
    }

    public void ChangeShin(int index)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common2");
        if (m_SelectIndex > 0)
        {
            dressButton[m_SelectIndex - 1].transform.parent.Find("select").gameObject.SetActive(false);
        }
        // index is 1-based and must lie within dressButton. It also names the texture file, for
        // example 3 gives 3.png.
        dressButton[index - 1].transform.parent.Find("select").gameObject.SetActive(true);
        m_SelectIndex = index;

        //更换衣服级头发贴图
        if (m_TypeIndex == 0)
        {
            //填充
            if (!Level4PageManager.Instance.STEP_1)
            {
                // This one-time block is guarded by STEP_1: it plays the particle, marks the step,
                // shows yes[0], and swaps the model hair slots for dresss_hair1. Later hair picks
                // skip straight to the texture swap.
                Level4PageManager.Instance.quanpingParticle.Play();
                Level4PageManager.Instance.STEP_1 = true;
                Level4PageManager.Instance.CheckLevelComplete(true);
                yes[0].gameObject.SetActive(true);
                AudioManager.Instance.PlaySoundEffect("UI/magic");

                Level4PageManager.Instance.storyController.slots.Find("modle_hair_1").gameObject.SetActive(false);
                Level4PageManager.Instance.storyController.slots.Find("modle_hair").gameObject.SetActive(false);
                Level4PageManager.Instance.storyController.slots.Find("dresss_hair1").gameObject.SetActive(true);

                // Tool6 in the first bar only becomes draggable, with its icon reset to white,
                // after the first hair pick.
                Transform tool6 = Level4PageManager.Instance.uiController.firstBar.Find("Tool6");
                tool6.GetComponent<UGUIDrag>().enabled = true;
                tool6.Find("Image").GetComponent<Image>().color = Color.white;

                band.gameObject.SetActive(false);
            }
            // For example, index 3 builds streamingAssetPath + "dress/hair/3.png", which is
            // applied to the dresss_hair1 slot.
            string url = ResManager.streamingAssetPath + "dress/" + m_Toolname[m_TypeIndex] + "/" + index + ".png";
            Level4PageManager.Instance.storyController.StartCoroutine(Level4PageManager.Instance.storyController.ChangeSkin("dresss_hair1", url));
            // Only hair items 1, 2, 4, 6, 7 and 8 get a second layer from index_1.png. For any
            // other item the dresss_hair1_1 slot is hidden, so a layer left from an earlier pick
            // does not stay on screen.
            if (index == 1 || index == 2 || index == 4 || index == 6 || index == 7||index==8)
            {
                Level4PageManager.Instance.storyController.slots.Find("dresss_hair1_1").gameObject.SetActive(true);
                url = ResManager.streamingAssetPath + "dress/" + m_Toolname[m_TypeIndex] + "/" + index + "_1.png";
                Level4PageManager.Instance.storyController.StartCoroutine(Level4PageManager.Instance.storyController.ChangeSkin("dresss_hair1_1", url));
            }
            else
            {
                Level4PageManager.Instance.storyController.slots.Find("dresss_hair1_1").gameObject.SetActive(false);
            }
            UnlockManager.hairIndex = index;
        }
        else if (m_TypeIndex == 1)
        {
            //填充
            if (!Level4PageManager.Instance.STEP_2)
            {
                // The first jewelry pick turns on both the necklace and ring slots. Every pick
                // then loads index.png onto the necklace and index_1.png onto the ring, for
                // example 2.png and 2_1.png under dress/jewelry/.
                Level4PageManager.Instance.quanpingParticle.Play();
                Level4PageManager.Instance.STEP_2 = true;
                Level4PageManager.Instance.CheckLevelComplete(true);
                yes[1].gameObject.SetActive(true);
                AudioManager.Instance.PlaySoundEffect("UI/magic");
                Level4PageManager.Instance.storyController.slots.Find("dresss_necklace").gameObject.SetActive(true);
                Level4PageManager.Instance.storyController.slots.Find("dresss_ring").gameObject.SetActive(true);
            }
            string url = ResManager.streamingAssetPath + "dress/" + m_Toolname[m_TypeIndex] + "/" + index + ".png";
            Level4PageManager.Instance.storyController.StartCoroutine(Level4PageManager.Instance.storyController.ChangeSkin("dresss_necklace", url));
            url = ResManager.streamingAssetPath + "dress/" + m_Toolname[m_TypeIndex] + "/" + index + "_1.png";
            Level4PageManager.Instance.storyController.StartCoroutine(Level4PageManager.Instance.storyController.ChangeSkin("dresss_ring", url));
            UnlockManager.jewelryIndex = index;
        }
        else if (m_TypeIndex == 2)
        {
            //填充
            if (!Level4PageManager.Instance.STEP_3)
            {
                // The first glove pick shows both glove slots and plays one of two music tracks.
                Level4PageManager.Instance.quanpingParticle.Play();
                Level4PageManager.Instance.STEP_3 = true;
                Level4PageManager.Instance.CheckLevelComplete(true);
                yes[2].gameObject.SetActive(true);
                AudioManager.Instance.PlaySoundEffect("UI/magic");

                Level4PageManager.Instance.storyController.slots.Find("dresss_glove").gameObject.SetActive(true);
                Level4PageManager.Instance.storyController.slots.Find("dresss_glove_1").gameObject.SetActive(true);


                // The int overload of Random.Range excludes its upper bound, so rn is 0 or 1 and
                // each track has an even chance.
                int rn = UnityEngine.Random.Range(0, 2);
                if (rn == 0)
                {
                    AudioManager.Instance.PlayMusic("Level4/gloveselect");
                }
                else
                {
                    AudioManager.Instance.PlayMusic("Level4/glove");
                }
            }
            string url = ResManager.streamingAssetPath + "dress/" + m_Toolname[m_TypeIndex] + "/" + index + ".png";
            Level4PageManager.Instance.storyController.StartCoroutine(Level4PageManager.Instance.storyController.ChangeSkin("dresss_glove", url));
            url = ResManager.streamingAssetPath + "dress/" + m_Toolname[m_TypeIndex] + "/" + index + "_1.png";
            Level4PageManager.Instance.storyController.StartCoroutine(Level4PageManager.Instance.storyController.ChangeSkin("dresss_glove_1", url));
            UnlockManager.gloveIndex = index;
        }
        else if (m_TypeIndex == 3)
        {
            //填充
            if (!Level4PageManager.Instance.STEP_4)
            {
                // Shoes follow the glove pattern: both shoe slots turn on once, with a random
                // track, and every pick loads index.png and index_1.png.
                Level4PageManager.Instance.quanpingParticle.Play();
                Level4PageManager.Instance.STEP_4 = true;
                Level4PageManager.Instance.CheckLevelComplete(true);
                yes[3].gameObject.SetActive(true);
                AudioManager.Instance.PlaySoundEffect("UI/magic");

                Level4PageManager.Instance.storyController.slots.Find("dresss_shoes").gameObject.SetActive(true);
                Level4PageManager.Instance.storyController.slots.Find("dresss_shoes_1").gameObject.SetActive(true);

                int rn = UnityEngine.Random.Range(0, 2);
                if (rn == 0)
                {
                    AudioManager.Instance.PlayMusic("Level4/shoesselect");
                }
                else
                {
                    AudioManager.Instance.PlayMusic("Level4/shoes");
                }
            }
            string url = ResManager.streamingAssetPath + "dress/" + m_Toolname[m_TypeIndex] + "/" + index + ".png";
            Level4PageManager.Instance.storyController.StartCoroutine(Level4PageManager.Instance.storyController.ChangeSkin("dresss_shoes", url));
            url = ResManager.streamingAssetPath + "dress/" + m_Toolname[m_TypeIndex] + "/" + index + "_1.png";
            Level4PageManager.Instance.storyController.StartCoroutine(Level4PageManager.Instance.storyController.ChangeSkin("dresss_shoes_1", url));
            UnlockManager.shoesIndex = index;
        }

    }

    /// <summary>
    /// 加载按钮资源
    /// </summary>
    IEnumerator LoadButtonTexture(Action callBack = null)
    {
        // Fetches icons 1 to 10 one after another, so dressButton needs at least ten entries. For
        // category 2 and i = 5 the path is dress/glove/icon/5.png.
        for (int i = 1; i <= 10; i++)
        {
            string url = ResManager.streamingAssetPath + "dress/" + m_Toolname[m_TypeIndex] + "/icon/" + i + ".png";
            WWW www = new WWW(url);
            yield return www;
            if (www.isDone)
            {

                if (dressButton[i - 1].image.sprite != null)
                {
                    // Only runtime-created, non-packed sprites and their textures are destroyed,
                    // which frees the previous category's icons; packed sprites are left alone.
                    if (!dressButton[i - 1].image.sprite.packed)
                    {
                        if (dressButton[i - 1].image.sprite.texture != null)
                        {
                            UnityEngine.Object.DestroyImmediate(dressButton[i - 1].image.sprite.texture, false);
                            UnityEngine.Object.DestroyImmediate(dressButton[i - 1].image.sprite, false);
                        }
                    }
                }

                Texture2D texture = www.textureNonReadable;

                // The sprite covers the whole texture with a centered pivot, and the button is
                // resized to the texture's pixel size.
                dressButton[i - 1].image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f);
                dressButton[i - 1].GetComponent<RectTransform>().sizeDelta = new Vector2(texture.width, texture.height);
            }
            // When a callBack is given, it runs after each icon in the loop.
            if (callBack != null)
                callBack();
            www.Dispose();
        }
    }
}
