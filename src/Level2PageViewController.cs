/*
 * Runs a staged face-treatment scene in which CollisionTriggerTool callbacks play DOTween
 * animations, advance counters and, when a stage ends, set a STEP flag on Level2PageManager, show
 * a yes mark and enable the next sibling tool. The chain runs as follows: tool 1 clears four spots
 * and unlocks Tool2; tool 2 reveals three water layers and activates Tool3; tool 3 hides those
 * layers and unlocks Tool4; tools 4 and 5 open popups; tool 6 clears four more and unlocks Tool7;
 * tools 7 to 9 load and apply a mask. m_pimpleIndex is shared by tools 1 and 6, and m_sprayIndex
 * by tools 2 and 3. Most animations show BlockLayer, and the matching return callback removes it,
 * so each Show and Remove must stay paired.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Level2PageViewController : BaseView
{
	[Space]public SpriteRenderer bg;
	[Space]public SpriteRenderer facialmask;
	[Space]public SpriteRenderer band;
	public Image bag1;
	public Image bag2;
	public RectTransform bagNode;
	public RectTransform bagMask;
	public RectTransform openMask;
	public Transform bathHotAir;
	public Button[] bagButton;
	public Transform[] yes;

	/// <summary>
	/// Spray progress, raised by 0.0055 per OnTool2Complete call. The thresholds need about 55
	/// calls for 0.3, 110 for 0.6 and roughly 180 for 0.99. Nothing shown here resets it.
	/// </summary>
	public float sprayCompleteRate;
	public float windCompleteRate;

	/// <summary>
	/// Passed unchanged to the Unction popup when tool 5 returns.
	/// </summary>
	public int m_pimpleSum;
	/// <summary>
	/// Counts tool returns after a spot or item is removed. Reaching 4 ends the stage for tool 1
	/// and later for tool 6.
	/// </summary>
	private int m_pimpleIndex;
	/// <summary>
	/// Water-layer stage from 0 to 3. Tool 2 raises it while showing layers, OnTool2Back resets it,
	/// and tool 3 raises it again while hiding them.
	/// </summary>
	private int m_sprayIndex;
	/// <summary>
	/// 1-based index of the selected mask button, or 0 before any choice, so the previous select
	/// marker can be cleared.
	/// </summary>
	private int m_SelectIndex;
	public void Init()
	{
		// The lookup key must already be present in the preloaded sprite table.
		bg.sprite = BasePageManager.loadedSprite["bg/hospitalbg.jpg"];
        // The band sprite is swapped in and shown only for hair style 1.
        if (UnlockManager.hairStyleIndex == 1)
        {
			band.sprite = BasePageManager.loadedSprite["spa/hair/1_6.png"];
			band.enabled = true;
		}
    }

    public void ShowLisa()
    {
    }

    #region 工具1
    public void OnTool1Complete(CollisionTriggerTool tool)
	{
		tool.enabled = false;
		tool.SetDragEnable(false);
		Transform col = tool.currentCollider.transform;
        // Stays 0 for any collider not named pimpleCollider1 to 4. storyController then receives
        // 0.
        int currentIndex = 0;
        if (col.name == "pimpleCollider1")
        {
            currentIndex = 1;
        }
        else if (col.name == "pimpleCollider2")
        {
            currentIndex = 2;
        }
        else if (col.name == "pimpleCollider3")
        {
            currentIndex = 3;
        }
        else if (col.name == "pimpleCollider4")
        {
            currentIndex = 4;
        }
        Transform light = tool.drager.dragTarget.Find("light");
        // Blocks input for the whole laser sequence. Tool1Back removes it when the return tween
        // ends.
        BlockLayer.Show("BlockLayer2");
		// Subtracting (-74, 102, 0) puts the target 74 units right of and 102 units below the
		// collider's local position. For example, a collider at (10, 50) gives (84, -52).
		tool.drager.dragTarget.DOLocalMove(col.localPosition - new Vector3(-74, 102, 0), 0.4f).OnComplete(() =>
		{
			light.gameObject.SetActive(true);
            AudioManager.Instance.PlayMusic("Tool/laser");
            Level2PageManager.Instance.storyController.OnReducePimple(currentIndex);
			// Tweening to the current position moves nothing. It only holds the laser light on for
			// one second before cleanup.
			tool.drager.dragTarget.DOMove(tool.drager.dragTarget.position, 1f).OnComplete(() =>
			{
				Level2PageManager.Instance.togetherParticle.transform.position = col.position;
				Level2PageManager.Instance.togetherParticle.Play();
                AudioManager.Instance.StopMusicByPath("Tool/laser");
                light.gameObject.SetActive(false);
                // Destroying the collider keeps the same spot from being treated twice.
                UnityEngine.Object.Destroy(col.gameObject);
				// Removing before adding leaves exactly one Tool1Back subscription even if this
				// runs again.
				tool.drager.OnTweenOverAction -= Tool1Back;
				tool.drager.OnTweenOverAction += Tool1Back;
				tool.drager.BackPosition();
				tool.SetDragEnable(true);
				tool.enabled = true;
			});
		});
	}

	private void Tool1Back(UGUIDrag drager)
	{
		drager.OnTweenOverAction -= Tool1Back;
		BlockLayer.Remove();
		m_pimpleIndex++;
		// The fourth return disables the drag. The first time this happens, it also marks stage 1,
		// enables and whitens Tool2, and resets the counter so tool 6 later counts from 0.
		if (m_pimpleIndex == 4)
		{
			drager.enabled = false;
			if (!Level2PageManager.Instance.STEP_1)
			{
                Level2PageManager.Instance.quanpingParticle.Play();
				Level2PageManager.Instance.STEP_1 = true;
				yes[0].gameObject.SetActive(true);
                AudioManager.Instance.PlaySoundEffect("UI/magic");
                Transform tool2 = drager.transform.parent.Find("Tool2");
				tool2.GetComponent<UGUIDrag>().enabled = true;
				tool2.Find("target").GetComponent<Image>().color = Color.white;
				m_pimpleIndex = 0;
			}
		}
	}
    #endregion

    #region 工具2
    public void OnTool2Complete(CollisionTriggerTool tool)
	{
		sprayCompleteRate += 0.0055f;
		// The else-if chain and the m_sprayIndex checks allow at most one layer per call, strictly
		// in the order water1, water2, water3, even if progress jumps past several thresholds.
		if (sprayCompleteRate >= 0.3f && m_sprayIndex == 0)
		{
			Level2PageManager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
			Level2PageManager.Instance.togetherParticle.Play();
			tool.currentCollider.transform.Find("water1").gameObject.SetActive(true);
			m_sprayIndex++;
		}
		else if (sprayCompleteRate >= 0.6f && m_sprayIndex == 1)
		{
			Level2PageManager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
			Level2PageManager.Instance.togetherParticle.Play();
			tool.currentCollider.transform.Find("water2").gameObject.SetActive(true);
			m_sprayIndex++;
		}
		else if (sprayCompleteRate >= 0.99f && m_sprayIndex == 2)
		{
			Level2PageManager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
			Level2PageManager.Instance.togetherParticle.Play();
			tool.currentCollider.transform.Find("water3").gameObject.SetActive(true);
			m_sprayIndex++;
			// The return handler is hooked only after the third layer, so the tool can be dragged
			// back only once spraying is finished.
			tool.drager.OnTweenOverAction -= OnTool2Back;
			tool.drager.OnTweenOverAction += OnTool2Back;
			tool.SetDragEnable(true);
			tool.enabled = true;
		}
	}

	/// <summary>
	/// Fires when tool 2 has tweened home. It hides tool 2, activates its Tool3 sibling and resets
	/// m_sprayIndex, so tool 3 starts at its first threshold.
	/// </summary>
	private void OnTool2Back(UGUIDrag drager)
	{
		drager.OnTweenOverAction -= OnTool2Back;
		drager.transform.gameObject.SetActive(false);
        Level2PageManager.Instance.quanpingParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/magic");
        drager.transform.parent.Find("Tool3").gameObject.SetActive(true);
		m_sprayIndex = 0;
	}
    #endregion

    #region 工具3
    public void OnTool3Complete(CollisionTriggerTool tool)
    {
        // Mirrors the spray logic with its own rate, but hides the layers in reverse order:
        // water3, then water2, then water1.
        windCompleteRate += 0.0055f;
        if (windCompleteRate >= 0.3f && m_sprayIndex == 0)
        {
            Level2PageManager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
            Level2PageManager.Instance.togetherParticle.Play();
            tool.currentCollider.transform.Find("water3").gameObject.SetActive(false);
            m_sprayIndex++;
        }
        else if (windCompleteRate >= 0.6f && m_sprayIndex == 1)
        {
            Level2PageManager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
            Level2PageManager.Instance.togetherParticle.Play();
            tool.currentCollider.transform.Find("water2").gameObject.SetActive(false);
            m_sprayIndex++;
        }
        else if (windCompleteRate >= 0.99f && m_sprayIndex == 2)
        {
            Level2PageManager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
            Level2PageManager.Instance.togetherParticle.Play();
            tool.currentCollider.transform.Find("water1").gameObject.SetActive(false);
            m_sprayIndex++;
            tool.drager.OnTweenOverAction -= OnTool3Back;
            tool.drager.OnTweenOverAction += OnTool3Back;
            tool.SetDragEnable(true);
            tool.enabled = true;
        }
    }

    private void OnTool3Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool3Back;
        // Tool 3 stays disabled after it returns. Only the first return sets STEP_2, shows yes[1]
        // and unlocks Tool4.
        drager.enabled = false;
        if (!Level2PageManager.Instance.STEP_2)
        {
            Level2PageManager.Instance.quanpingParticle.Play();
            Level2PageManager.Instance.STEP_2 = true;
            yes[1].gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("UI/magic");
            Transform tool4 = drager.transform.parent.Find("Tool4");
            tool4.GetComponent<UGUIDrag>().enabled = true;
            tool4.Find("Image").GetComponent<Image>().color = Color.white;
        }
    }
    #endregion

    #region 工具4
    public void OnHoverTool4(CollisionTriggerTool tool)
	{
		// Disabling the tool before the coroutine starts stops repeat hover triggers during the
		// 0.1-second wait.
		tool.enabled = false;
		tool.SetDragEnable(false);
		StartCoroutine(OnHoverTool4Back(tool));
	}

    private void Tool4Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= Tool4Back;
        BlockLayer.Remove();
        // The Herba popup opens only after the tool is back and the block layer is removed.
        BasePopUp.Show<HerbaController>("Herba");
    }

    IEnumerator OnHoverTool4Back(CollisionTriggerTool tool)
	{
		yield return new WaitForSeconds(0.1f);
		BlockLayer.Show("BlockLayer2");
		tool.drager.OnTweenOverAction -= Tool4Back;
		tool.drager.OnTweenOverAction += Tool4Back;
		tool.drager.BackPosition();
		tool.SetDragEnable(true);
		tool.enabled = true;
    }
    #endregion

    #region 工具5
	public void OnHoverTool5(CollisionTriggerTool tool)
	{
		tool.enabled = false;
		tool.SetDragEnable(false);
		StartCoroutine(OnHoverTool5Back(tool));
	}

    private void Tool5Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= Tool5Back;
        BlockLayer.Remove();
        // The popup is opened first, and the current m_pimpleSum is then handed to its
        // SetPimpleSum.
        BasePopUp.Show<UnctionController>("Unction").SetPimpleSum(m_pimpleSum);
    }

    IEnumerator OnHoverTool5Back(CollisionTriggerTool tool)
    {
        yield return new WaitForSeconds(0.1f);
        BlockLayer.Show("BlockLayer2");
        tool.drager.OnTweenOverAction -= Tool5Back;
        tool.drager.OnTweenOverAction += Tool5Back;
        tool.drager.BackPosition();
        tool.SetDragEnable(true);
        tool.enabled = true;
    }
    #endregion

    #region 工具6
    public void OnHoverDouyin(CollisionTriggerTool tool)
	{
		// Follows the same flow as tool 1 but uses world-space offsets and the douyin collider
		// names, mapping them to 1 to 4, or 0 for any other name.
		tool.HideDraggingTip();
		tool.enabled = false;
		tool.SetDragEnable(false);
		Transform col = tool.currentCollider.transform;
		Transform wire = tool.drager.dragTarget.Find("wire");
		int currentIndex = 0;
		if (col.name == "douyinCollider1")
		{
			currentIndex = 1;
		}
		else if (col.name == "douyinCollider2")
		{
			currentIndex = 2;
		}
		else if (col.name == "douyinCollider3")
		{
			currentIndex = 3;
		}
		else if (col.name == "douyinCollider4")
		{
			currentIndex = 4;
		}
		BlockLayer.Show("BlockLayer2");
		// World position 1 unit right of and 2.2 units below the collider, for example (2, 3)
		// becomes (3, 0.8).
		tool.drager.dragTarget.DOMove(col.position - new Vector3(-1f, 2.2f, 0), 0.4f).OnComplete(() =>
		{
			wire.gameObject.SetActive(true);
			// Three restarting 0.3-second passes, about 0.9 seconds in all, each nudge 0.3 units
			// left and 0.3 up while the wire is shown.
			tool.drager.dragTarget.DOMove(col.position - new Vector3(-0.7f, 1.9f, 0), 0.3f).SetLoops(3).OnComplete(() =>
			{
				wire.gameObject.SetActive(false);
				Level2PageManager.Instance.togetherParticle.transform.position = col.position;
				Level2PageManager.Instance.togetherParticle.Play();
				Level2PageManager.Instance.storyController.OnRemoveDouyin(currentIndex);
                AudioManager.Instance.PlaySoundEffect("UI/shiny");
                UnityEngine.Object.Destroy(col.gameObject);
				tool.drager.OnTweenOverAction -= Tool6Back;
				tool.drager.OnTweenOverAction += Tool6Back;
				tool.drager.BackPosition();
				tool.SetDragEnable(true);
				tool.enabled = true;
			});
		});

	}

	/// <summary>
	/// Unlike Tool1Back, this removes the block layer before unsubscribing. The stage closes only
	/// on the fourth return and only while STEP_4 is unset.
	/// </summary>
	private void Tool6Back(UGUIDrag drager)
	{
		BlockLayer.Remove();
		drager.OnTweenOverAction -= Tool6Back;
		m_pimpleIndex++;
		// This relies on Tool1Back having reset m_pimpleIndex to 0; otherwise the count would
		// carry on from tool 1.
		if (m_pimpleIndex == 4 && !Level2PageManager.Instance.STEP_4)
		{
			Level2PageManager.Instance.quanpingParticle.Play();
			Level2PageManager.Instance.STEP_4 = true;
			yes[3].gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("UI/magic");
            drager.enabled = false;
			m_pimpleIndex = 0;
			Transform tool7 = drager.transform.parent.Find("Tool7");
			tool7.GetComponent<UGUIDrag>().enabled = true;
			tool7.Find("Image").GetComponent<Image>().color = Color.white;
		}
	}
    #endregion

    #region 工具7
    public void OnTool7Complete(CollisionTriggerTool tool)
	{
		// The eight mask icons start loading at the same time as the tool's return sequence.
		StartCoroutine(LoadButtonTexture());
		tool.enabled = false;
		tool.SetDragEnable(false);
		StartCoroutine(Tool7Back(tool));
	}

	private IEnumerator Tool7Back(CollisionTriggerTool tool)
	{
		yield return new WaitForSeconds(0.1f);
		BlockLayer.Show("BlockLayer2");
		tool.drager.OnTweenOverAction -= OnTool7Back;
		tool.drager.OnTweenOverAction += OnTool7Back;
		tool.drager.BackPosition();
		tool.SetDragEnable(true);
		tool.enabled = true;
	}

	private void OnTool7Back(UGUIDrag drager)
	{
		drager.OnTweenOverAction -= OnTool7Back;
        BlockLayer.Remove();
		// The second bar is shown only after tool 7 is back home.
		Level2PageManager.Instance.uiController.ShowSecondBar();
	}
	#endregion

	/// <summary>
	/// index is 1-based, so button index - 1 is used, and an index of 0 or past the array end would
	/// throw. The block shown here is removed when the bag finishes sliding in, not when the
	/// texture load ends.
	/// </summary>
	public void ChangeShin(int index)
	{
		AudioManager.Instance.PlaySoundEffect("UI/button_common2");
		if (m_SelectIndex > 0)
		{
			bagButton[m_SelectIndex - 1].transform.parent.Find("select").gameObject.SetActive(false);
		}
		bagButton[index - 1].transform.parent.Find("select").gameObject.SetActive(true);
		m_SelectIndex = index;
		string fileurl = ResManager.streamingAssetPath + "spa/facialmask/" + index + ".png";
		BlockLayer.Show("BlockLayer2");
		StartCoroutine(LoadTexture(fileurl));

        OnBagMoveIn();
	}

	/// <summary>
	/// Resets the bag to its sealed state for each new selection. facialmask is set fully opaque at
	/// once and then hidden, so tool 9's fade always starts from alpha 1.
	/// </summary>
	private void OnBagMoveIn()
	{
		RectTransform tip = Level2PageManager.Instance.uiController.handTip;
		tip.DOKill();
		tip.gameObject.SetActive(false);
		bagNode.Find("Tool8").gameObject.SetActive(true);
		bagMask.localPosition = new Vector3(0, -10, 0);
		openMask.localPosition = new Vector3(221, 214, 0);
		openMask.localEulerAngles = Vector3.zero;
        facialmask.DOFade(1, 0).OnComplete(() =>
        {
            facialmask.enabled = false;
        });
		bagNode.Find("facialmask3").gameObject.SetActive(false);
		bagNode.Find("facialmask1").gameObject.SetActive(true);
		bagNode.Find("facialmask3").Find("Image").gameObject.SetActive(true);
		bagNode.localPosition = new Vector3(1000, -230, 0);
		// The bag slides from x = 1000 to x = 80 over one second. Then the hand tip sweeps three
		// times and hides.
		bagNode.DOLocalMoveX(80, 1f).OnComplete(() =>
		{
			BlockLayer.Remove();
			tip.localPosition = new Vector3(-108, -37, 0);
			tip.gameObject.SetActive(true);
			tip.DOLocalMoveX(200, 1f).SetLoops(3).OnComplete(() =>
			{
				tip.gameObject.SetActive(false);
			});
		});
	}

	public void OnTool8Complete(CollisionTriggerTool tool)
	{
		tool.enabled = false;
        BlockLayer.Show("BlockLayer2");
        // The flap tilts -20 degrees first. Only then do the bars hide and the bag and flap slide
        // 1000 units off-screen in opposite directions.
        openMask.DOLocalRotate(new Vector3(0, 0, -20), 1f).OnComplete(() =>
        {
            Level2PageManager.Instance.uiController.HideAllBar();
            bagMask.DOLocalMoveY(-1000, 1f);
            openMask.DOLocalMoveY(1000, 1f).OnComplete(() =>
			{
                bagNode.Find("facialmask1").Find("Arrow").gameObject.SetActive(true);
                tool.drager.BackPosition();
                tool.SetDragEnable(true);
                tool.enabled = true;
                BlockLayer.Remove();
                // The drag state is restored but the tool object is hidden, so this step runs once
                // per bag.
                tool.gameObject.SetActive(false);
            });
		});
	}

	public void OnTool9Complete(CollisionTriggerTool tool)
	{
        tool.enabled = false;
        // The dragged mask image is hidden while the face sprite takes over and fades from opaque
        // to transparent over four seconds.
        tool.drager.dragTarget.gameObject.SetActive(false);
        facialmask.enabled = true;
        facialmask.DOFade(0f, 4f).OnComplete(() =>
        {
            Level2PageManager.Instance.uiController.ShowFirstBar();
            tool.enabled = true;
            if (!Level2PageManager.Instance.STEP_5)
            {
                Level2PageManager.Instance.quanpingParticle.Play();
                Level2PageManager.Instance.STEP_5 = true;
                // Only the first completion marks stage 5 and reports the level complete.
                Level2PageManager.Instance.CheckLevelComplete(true);
                yes[4].gameObject.SetActive(true);
                AudioManager.Instance.PlaySoundEffect("UI/magic");
            }
        });
	}

	/// <summary>
	/// The bag opens in two clicks: facialmask1 to facialmask2 here, then facialmask2 to
	/// facialmask3 in OpenFacialMask2. The arrow set by tool 8 is hidden here.
	/// </summary>
	public void OpenFacialMask1()
	{
        AudioManager.Instance.PlaySoundEffect("Tool/mask_use");
		bagNode.Find("facialmask1").gameObject.SetActive(false);
		bagNode.Find("facialmask2").gameObject.SetActive(true);
		bagNode.Find("facialmask1").Find("Arrow").gameObject.SetActive(false);
	}

	public void OpenFacialMask2()
	{
        AudioManager.Instance.PlaySoundEffect("Tool/mask_use");
		bagNode.Find("facialmask2").gameObject.SetActive(false);
		bagNode.Find("facialmask3").gameObject.SetActive(true);
	}

	private IEnumerator LoadTexture(string url, Action callBack = null)
	{
		WWW www = new WWW(url);
		yield return www;
		// The yield returns only after the request has finished, so this check normally passes.
		// The callback and Dispose run either way.
		if (www.isDone)
		{
			// The previous runtime mask's texture and both its sprites are freed first.
			if (bag1.sprite != null && !bag1.sprite.packed)
			{
				// Both sprites share one texture, so it is destroyed once, followed by each of the
				// two sprites.
				DestroyImmediate(bag1.sprite.texture, false);
				DestroyImmediate(bag1.sprite, false);
				DestroyImmediate(bag2.sprite, false);
			}
			// A non-readable texture is taken, which skips keeping a CPU-side copy of the pixels.
			Texture2D _tempTexture = www.textureNonReadable;
			// Two sprites are built on the same texture with centred pivots, one for each bag
			// image.
			bag1.sprite = Sprite.Create(_tempTexture, new Rect(0, 0, _tempTexture.width, _tempTexture.height), Vector2.one * 0.5f);
			bag2.sprite = Sprite.Create(_tempTexture, new Rect(0, 0, _tempTexture.width, _tempTexture.height), Vector2.one * 0.5f);
		}
		if (callBack != null)
			callBack();
		www.Dispose();
	}

	private IEnumerator LoadButtonTexture(Action callBack = null)
	{
		// Icons 1 to 8 load one after another, each waiting for its own download. bagButton must
		// hold at least eight buttons.
		for (int i = 0; i < 8; i++)
		{
			int index = i + 1;
			string url = ResManager.streamingAssetPath + "spa/facialmask/icon/" + index + ".png";
			WWW www = new WWW(url);
			yield return www;
			if (www.isDone)
			{
				if (bagButton[i].image.sprite)
				{
					// Only runtime-created sprites that have a texture are destroyed. Packed atlas
					// sprites are left alone.
					if (!bagButton[i].image.sprite.packed && bagButton[i].image.sprite.texture)
					{
						GameObject.DestroyImmediate(bagButton[i].image.sprite.texture, false);
						GameObject.DestroyImmediate(bagButton[i].image.sprite, false);
					}
				}

				Texture2D _tempTexture = www.textureNonReadable;
				bagButton[i].image.sprite = Sprite.Create(_tempTexture, new Rect(0, 0, _tempTexture.width, _tempTexture.height), Vector2.one * 0.5f);
				// Each button is resized to the icon's pixel size, for example a 128 by 96 image
				// gives a 128 by 96 button.
				bagButton[i].GetComponent<RectTransform>().sizeDelta = new Vector2(_tempTexture.width, _tempTexture.height);
			}
			// The callback runs once per icon, eight times in total.
			if (callBack != null)
				callBack();
			www.Dispose();
		}
	}
}
