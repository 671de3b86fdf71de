/*
 * Runs the level-3 makeup room. Picking a makeup category fills ten icon buttons with textures
 * loaded from streaming assets, and picking a button applies the matching texture to the
 * character's skin slot. OnRefreshButton sets m_TypeIndex, which ChangeShin and LoadButtonTexture
 * both use to index m_Toolname and m_Skinname. Dropping a tool on a zone or finger tweens it, then
 * sends it back under a block layer that stays up until the return tween ends and the next bar or
 * popup opens. The first time each category is applied, it sets that category's STEP flag on
 * Level3PageManager and asks for a completion check.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using System;
using System.IO;

public class Level3PageViewController : BaseView {

	[Space]
	public UnityEngine.SpriteRenderer bg;
	/// <summary>
	/// Indexed by the 1-based selection minus one, and LoadButtonTexture fills entries 0 to 9, so
	/// at least ten buttons are needed; each button's parent holds a child named "select" used as
	/// the highlight.
	/// </summary>
	public Button[] makeupButton;
	/// <summary>
	/// Indexed by category 0 to 3; an entry is shown when that category is first completed.
	/// </summary>
	public Transform[] yes;

	/// <summary>
	/// 1-based, so 0 means nothing is selected yet, which is why callers check for a value above 0
	/// before clearing a highlight.
	/// </summary>
	private int m_SelectIndex;//选择的化妆品ID
	private int m_TypeIndex;//选择的化妆品类型
	private string[] m_Toolname = new string[] { "eye", "eyeshadow", "blusher", "rouge" };
	/// <summary>
	/// Paired with m_Toolname by index: type 1 loads makeup/eyeshadow/&lt;n&gt;.png into the
	/// "eyeshadow" slot, and type 3 loads rouge textures into "mouth_1_1".
	/// </summary>
	private string[] m_Skinname = new string[] { "model_moren", "eyeshadow", "blusher", "mouth_1_1" };

	public void Init()
	{
        bg.sprite = BasePageManager.loadedSprite["bg/makeuproom.jpg"];
	}

    public void ShowLisa() {
    }

    /// <summary>
    /// Moves the dragged tool through the hovered collider's first four children at 0.4 s each, 1.6
    /// s in all, with dragging disabled so the user cannot interrupt.
    /// </summary>
    public void OnHoverZone(CollisionTriggerTool tool) {
        tool.enabled = false;
        tool.SetDragEnable (false);
        Sequence seq = DOTween.Sequence ();
        Transform colliders = tool.currentCollider.transform;
		seq.Append(tool.drager.dragTarget.DOMove (colliders.GetChild (0).position, 0.4f));
		seq.Append (tool.drager.dragTarget.DOMove (colliders.GetChild (1).position, 0.4f));
		seq.Append (tool.drager.dragTarget.DOMove (colliders.GetChild (2).position, 0.4f));
		seq.Append (tool.drager.dragTarget.DOMove (colliders.GetChild (3).position, 0.4f));
        seq.Play ();
        BlockLayer.Show ("BlockLayer2");
        seq.OnComplete (() => {
            // The handler is removed before it is added so repeated hovers never subscribe it
            // twice.
            tool.drager.OnTweenOverAction -= OnZoneToolBack;
            tool.drager.OnTweenOverAction += OnZoneToolBack;
            tool.drager.BackPosition ();
            tool.SetDragEnable (true);
            tool.enabled = true;

			// Stops the looping blusher sound that OnRefreshButton starts for category 2.
			AudioManager.Instance.StopMusicByPath("Tool/blusher_use");

        });
    }

    /// <summary>
    /// A one-shot handler that detaches itself, lifts the block layer shown in OnHoverZone, and
    /// opens the second bar.
    /// </summary>
    void OnZoneToolBack (UGUIDrag drager) {
        drager.OnTweenOverAction -= OnZoneToolBack;
        BlockLayer.Remove ();
        Level3PageManager.Instance.uiController.ShowSecondBar();
    }

    public void OnHoverFinger(CollisionTriggerTool tool) {
        tool.enabled = false;
        tool.SetDragEnable (false);
        // The return is delayed 0.1 s in a coroutine before the tool is sent back.
        base.StartCoroutine (OnHoverFingerBack(tool));
    }

	void FingerBack(UGUIDrag drager)
	{
		drager.OnTweenOverAction -= FingerBack;
        BlockLayer.Remove ();
        BasePopUp.Show<HerbaController> ("Nail", null);
	}
    /// <summary>
    /// Follows the same pattern as OnHoverZone, but when the return tween ends, FingerBack opens
    /// the Nail popup.
    /// </summary>
    IEnumerator OnHoverFingerBack(CollisionTriggerTool tool) {
        yield return new WaitForSeconds (0.1f);
        BlockLayer.Show ("BlockLayer2");
        tool.drager.OnTweenOverAction -= FingerBack;
        tool.drager.OnTweenOverAction += FingerBack;
        tool.drager.BackPosition();
        tool.SetDragEnable (true);
        tool.enabled = true;
    }
	public void OnRefreshButton(int index)
	{
		m_TypeIndex = index;
		//清空选择按钮，加载按钮
		if(m_SelectIndex > 0)
		{
			// Clears the old highlight; m_SelectIndex itself is kept.
			makeupButton[m_SelectIndex - 1].transform.parent.Find("select").gameObject.SetActive(false);
		}
		//播放动画
		if(index == 1)
		{
			Level3PageManager.Instance.storyController.girl.Play("None");
		}
		else if(index == 2)
		{
			AudioManager.Instance.PlayMusic("Tool/blusher_use",1,true);
		}
        // Ids step by two, so with m_TypeIndex 1 the first icon becomes "Level3_list1_btn2", the
        // second "Level3_list1_btn4", and so on.
        int idIndex = 0;
        foreach (ToolIconButton item in Level3PageManager.Instance.uiController.content.GetComponentsInChildren<ToolIconButton>()) {
            if (item != null) {
                idIndex += 2;
                item.id = "Level3_list" + m_TypeIndex + "_btn" + idIndex;
                item.OnSetLock ();
            }
        }

		StartCoroutine(LoadButtonTexture());
	}

	public void ChangeShin(int index)
	{
		AudioManager.Instance.PlaySoundEffect ("UI/button_common2");
		if(m_SelectIndex > 0)
		{
			makeupButton[m_SelectIndex - 1].transform.parent.Find("select").gameObject.SetActive(false);
		}
		makeupButton[index - 1].transform.parent.Find("select").gameObject.SetActive(true);
		m_SelectIndex = index;

		// For example, type 2 and button 3 give streamingAssetPath + "makeup/blusher/3.png".
		string url = ResManager.streamingAssetPath + "makeup/" + m_Toolname[m_TypeIndex] + "/" + index + ".png";
		// Each category's STEP flag, particle, tick and sound fire only on its first application;
		// types 1 and 2 also switch on their skin slot.
		if (m_TypeIndex == 0 && !Level3PageManager.Instance.STEP_1)
		{

			Level3PageManager.Instance.quanpingParticle.Play();

			Level3PageManager.Instance.STEP_1 = true;

			Level3PageManager.Instance.CheckLevelComplete();
			yes[0].gameObject.SetActive(true);
			AudioManager.Instance.PlaySoundEffect ("UI/magic");
		}
		else if(m_TypeIndex == 1 && !Level3PageManager.Instance.STEP_2)
		{
			Level3PageManager.Instance.quanpingParticle.Play();
			Level3PageManager.Instance.STEP_2 = true;

			Level3PageManager.Instance.CheckLevelComplete();

			yes[1].gameObject.SetActive(true);
			AudioManager.Instance.PlaySoundEffect ("UI/magic");

            Level3PageManager.Instance.storyController.slots.Find(m_Skinname[m_TypeIndex]).gameObject.SetActive (true);

			// Range with ints excludes the upper bound, so this yields 0 or 1 and picks one of two
			// voice clips.
			int id = UnityEngine.Random.Range(0,2);
			if(id == 0)
			{
				AudioManager.Instance.PlayMusic ("Level3/eyeshadowselect");
			}
			else
			{
				AudioManager.Instance.PlayMusic ("Level3/eyeshadow");
			}
		}
		else if(m_TypeIndex == 2 && !Level3PageManager.Instance.STEP_3)
		{
			Level3PageManager.Instance.quanpingParticle.Play();
			Level3PageManager.Instance.STEP_3 = true;

			Level3PageManager.Instance.CheckLevelComplete();

			yes[2].gameObject.SetActive(true);
			AudioManager.Instance.PlaySoundEffect ("UI/magic");

            Level3PageManager.Instance.storyController.slots.Find(m_Skinname[m_TypeIndex]).gameObject.SetActive(true);

			int id = UnityEngine.Random.Range(0,2);
			if(id == 0)
			{
				AudioManager.Instance.PlayMusic ("Level3/blushselect");
			}
			else
			{
				AudioManager.Instance.PlayMusic ("Level3/blush");
			}
		}
		else if(m_TypeIndex == 3 && !Level3PageManager.Instance.STEP_4)
		{
			Level3PageManager.Instance.quanpingParticle.Play();
			Level3PageManager.Instance.STEP_4 = true;

			Level3PageManager.Instance.CheckLevelComplete();

			yes[3].gameObject.SetActive(true);
			AudioManager.Instance.PlaySoundEffect ("UI/magic");
		}

		// Unlike the branch above, the texture is applied on every pick.
		Level3PageManager.Instance.storyController.StartCoroutine(Level3PageManager.Instance.storyController.ChangeSkin(m_Skinname[m_TypeIndex], url));

		//化妆工具和眼影同时替换
		if(m_TypeIndex == 1)
		{
			url = ResManager.streamingAssetPath + "makeup/closeeye/" + index + ".png";
			// Eyeshadow also goes to both closed-eye slots, using the closeeye texture with the
			// same button number.
			Level3PageManager.Instance.storyController.StartCoroutine(Level3PageManager.Instance.storyController.ChangeSkin("model_closeeye", url));
			Level3PageManager.Instance.storyController.StartCoroutine(Level3PageManager.Instance.storyController.ChangeSkin("model_closeeye _1", url));
		}
	}

	IEnumerator LoadButtonTexture(Action callBack = null)
	{
		// Loads icons 1 to 10 one after another, waiting for each request before starting the
		// next.
		for(int i = 1; i <= 10; i++)
		{
			string url = ResManager.streamingAssetPath + "makeup/" + m_Toolname[m_TypeIndex] + "/icon/" + i + ".png";
			WWW www = new WWW(url);
			yield return www;
			if (www.isDone)
			{
				// Only runtime-created, non-atlas sprites are destroyed with their texture, so the
				// textures from earlier loads are freed and shared atlas textures stay intact.
				if(makeupButton[i - 1].image.sprite != null && !makeupButton[i - 1].image.sprite.packed && makeupButton[i - 1].image.sprite.texture != null)
				{
					DestroyImmediate(makeupButton[i - 1].image.sprite.texture, false);
					DestroyImmediate(makeupButton[i - 1].image.sprite, false);
				}
				Texture2D texture = www.textureNonReadable;
				// Centre pivot at 100 pixels per unit; the button is then resized to the texture's
				// pixel size.
				makeupButton[i - 1].image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f, 100);
				makeupButton[i - 1].GetComponent<RectTransform>().sizeDelta = new Vector2(texture.width, texture.height);
			}
			// The callback runs once per icon, not once at the end.
			if(callBack != null)
			{
				callBack();
			}
			www.Dispose();
		}
	}
}
