/*
 * Runs the tool interactions of a makeover level. Tool components call the public On… methods when
 * a drag lands or hovers on a target. Those methods play particles and sounds, then attach a
 * matching back handler to the drager's OnTweenOverAction, so the step only finishes once the tool
 * has tweened home. Back handlers detach themselves and, the first time only, set a STEP flag on
 * Level1PageManager, call CheckLevelComplete and show a checkmark. m_pimpleCount and m_bloodTick
 * are shared by the pimple, blood, douyin and unguent phases, so those phases must run one after
 * another. The hair phase goes from a style choice, to comb strokes, to the rubber band.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class Level1PageViewController : BaseView
{
	[Space]
	public SpriteRenderer bg;
	[Space]
	public SpriteRenderer facedirty;
	public RectTransform comb;
	public RectTransform rubberband;
	public SpriteRenderer band;
	public Transform foamContainer1;
	public Transform foamContainer2;
	/// <summary>
	/// Checkmarks indexed by step: yes[0] for STEP_1 through yes[4] for STEP_5, so at least five
	/// entries are needed.
	/// </summary>
	public Transform[] yes;
	public float facedirtyCompleteRate;
	/// <summary>
	/// Rises by 0.005 per comb collision and is reset to 0 on a style change; 200 calls bring it to
	/// 1.0.
	/// </summary>
	public float combCompleteRate;

	/// <summary>
	/// Selected style, used both in hair image paths and in placing the selection marker;
	/// ChangeHairStyle ignores a request equal to the current value.
	/// </summary>
	public int m_HairStyle;

	/// <summary>
	/// Hair image stage: set to 1 on a style change, raised once per 50 comb calls; stages 2 to 5
	/// load images, and stage 5 attaches OnCombBack.
	/// </summary>
	int m_HairIndex;
	/// <summary>
	/// Comb calls since the last stage change; reset to 0 whenever it reaches 50.
	/// </summary>
	int m_combTick;
	/// <summary>
	/// Count of cleared targets in the current four-target phase, shared by four hover handlers and
	/// reset to 0 by each phase's back handler.
	/// </summary>
	int m_pimpleCount;
	/// <summary>
	/// Per-target hover counts, target n at slot n-1, shared by the blood, douyin and unguent
	/// handlers.
	/// </summary>
	int[] m_bloodTick = new int[4];

	public void Init()
	{
		// Init must run only after this key is present in BasePageManager.loadedSprite.
		bg.sprite = BasePageManager.loadedSprite["bg/makeuproom.jpg"];
	}

	public void ShowLisa()
	{
	}

	public void ShowMineral()
	{
	}

	public void ShowModel()
	{
	}

	public void OnAnimStart(RectTransform anim)
	{
        anim.gameObject.SetActive(true);
	}

	public void OnAnimEnd(RectTransform anim)
	{
        anim.gameObject.SetActive(false);
	}

	public void OnTool1Complete(FoamTool tool)
	{
		// Removing before adding keeps one subscription even if completion fires repeatedly, so
		// OnTool1Back runs once per return tween.
		tool.drager.OnTweenOverAction -= OnTool1Back;
		tool.drager.OnTweenOverAction += OnTool1Back;
        Level1PageManager.Instance.quanpingsmallParticle.transform.position = new Vector3(0.71f, 1.7f, 0);
        Level1PageManager.Instance.quanpingsmallParticle.Play();
		AudioManager.Instance.PlaySoundEffect("UI/shiny", 1, 0);
    }

	void OnTool1Back(UGUIDrag drager)
	{
		// Detaching first makes the handler one-shot, so later tweens of this drager do not re-run
		// the step.
		drager.OnTweenOverAction -= OnTool1Back;
		// Turning off the drager means the finished tool can no longer be picked up.
		drager.enabled = false;
        Level1PageManager.Instance.storyController.slots.Find("mouth_1_tooth_1").gameObject.SetActive(false);
        FoamTool foamTools = drager.GetComponent<FoamTool>();
        foamTools.RemoveFoam(foamTools.foamAddContainer.position, 3.0f);
		// The STEP guard makes the completion effects, CheckLevelComplete and the checkmark happen
		// only once, even if this handler is somehow reached again.
		if (!Level1PageManager.Instance.STEP_1)
		{
            Level1PageManager.Instance.quanpingParticle.Play();
            Level1PageManager.Instance.STEP_1 = true;
            Level1PageManager.Instance.CheckLevelComplete(true);
			yes[0].gameObject.SetActive(true);
			AudioManager.Instance.PlaySoundEffect("UI/magic", 1, 0);
		}
	}

	public void OnTool2Complete(FoamTool tool)
	{
        if (facedirty)
        {
            // Fades the dirt sprite's alpha to 0 over half a second rather than hiding it at once.
            facedirty.DOFade(0, 0.5f);
        }
        Level1PageManager.Instance.togetherParticle.transform.position = facedirty.transform.position;
        Level1PageManager.Instance.togetherParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/shiny", 1, 0);
		tool.drager.OnTweenOverAction -= OnTool2Back;
		tool.drager.OnTweenOverAction += OnTool2Back;
	}

	void OnTool2Back(UGUIDrag drager)
	{
		drager.OnTweenOverAction -= OnTool2Back;
		drager.enabled = false;
        FoamTool foamTools = drager.GetComponent<FoamTool>();
        foamTools.RemoveFoam(foamTools.foamAddContainer.position, 3.0f);
		if (!Level1PageManager.Instance.STEP_2)
		{
            Level1PageManager.Instance.quanpingParticle.Play();
            Level1PageManager.Instance.STEP_2 = true;
            Level1PageManager.Instance.CheckLevelComplete(true);
            yes[1].gameObject.SetActive(true);
			AudioManager.Instance.PlaySoundEffect("UI/magic", 1, 0);
		}
	}
	
	/// <summary>
	/// Drag and the tool are turned off at once so no further collisions fire; Tool3Back sends the
	/// tool home after a short delay.
	/// </summary>
	public void OnTool3Complete(CollisionTriggerTool tool)
	{
		tool.enabled = false;
		tool.SetDragEnable(false);
		StartCoroutine(Tool3Back(tool));
    }
	
	void OnTool3Back(UGUIDrag drager)
	{
        drager.OnTweenOverAction -= OnTool3Back;
        drager.enabled = false;
		// Drops the input block that Tool3Back raised before the return tween.
		BlockLayer.Remove(0);
		Level1PageManager.Instance.uiController.ShowSecondBar();
		// Pulses the comb between its scale and 1.5 forever (-1 loops, yoyo) until StopCombScale
		// kills the tween.
		comb.DOScale(1.5f, 1).SetLoops(-1, LoopType.Yoyo);
    }

    IEnumerator Tool3Back(CollisionTriggerTool tool)
    {
        // Waits 0.1 s before starting the return.
        yield return new WaitForSeconds(0.1f);
        // Blocks input while the tool tweens home; the back handler removes it.
        BlockLayer.Show("BlockLayer2");
        tool.drager.OnTweenOverAction -= OnTool3Back;
        tool.drager.OnTweenOverAction += OnTool3Back;
        // Starts the return tween whose end raises OnTweenOverAction and so calls OnTool3Back.
        tool.drager.BackPosition();
        tool.SetDragEnable(true);
        tool.enabled = false;
    }
    
	public void OnHoverPimple(CollisionTriggerTool tool)
	{
        // Input stays blocked for the whole squeeze animation and is released at the end of the
        // nested callbacks.
        BlockLayer.Show("BlockLayer2");
        tool.HideDraggingTip();
        tool.SetDragEnable(false);
        tool.enabled = false;
        // Maps pimpleCollider1..4 to 1..4 for OnPushPimple; any other collider name leaves 0.
        int currentIndex = 0;
        if (tool.currentCollider.transform.name == "pimpleCollider1")
        {
            currentIndex = 1;
        } 
        else if (tool.currentCollider.transform.name == "pimpleCollider2")
        {
            currentIndex = 2;
        }
        else if (tool.currentCollider.transform.name == "pimpleCollider3")
        {
            currentIndex = 3;
        }
        else if (tool.currentCollider.transform.name == "pimpleCollider4")
        {
            currentIndex = 4;
        }
        Transform drager = tool.drager.dragTarget;
        Transform finger1 = drager.Find("finger1");
        Transform finger2 = drager.Find("finger2");
        // Places the two fingers 2 units either side of the pimple, 0.26 below it, while the tool
        // scales to full size.
        finger1.DOMove(tool.currentCollider.transform.position + new Vector3(2, -0.26f, 0), 0.5f);
        finger2.DOMove(tool.currentCollider.transform.position + new Vector3(-2, -0.26f, 0), 0.5f);
        drager.DOScale(Vector3.one, 0.5f).OnComplete(delegate() 
        {
            AudioManager.Instance.PlaySoundEffect("Tool/Squeezing2", 1, 0);
            // Closes the fingers to 1.15 units either side, so each moves 0.85 inward for the
            // squeeze.
            finger1.DOMoveX(tool.currentCollider.transform.position.x + 1.15f, 0.5f);
            finger2.DOMoveX(tool.currentCollider.transform.position.x - 1.15f, 0.5f).OnComplete(delegate() {
                Level1PageManager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
                Level1PageManager.Instance.togetherParticle.Play();
                Level1PageManager.Instance.storyController.OnPushPimple(currentIndex);
                // Destroying the collider stops this pimple from triggering again.
                Destroy(tool.currentCollider.gameObject);
                finger1.DOLocalMove(new Vector3(0, 50, 0), 0.5f);
                finger2.DOLocalMove(new Vector3(0, -50, 0), 0.5f);
                drager.DOScale(Vector3.one * 0.3f, 0.5f).OnComplete(delegate() {
                });
                // Only on the fourth squeeze is OnTool4Back attached, so the return after the last
                // pimple ends the phase.
                m_pimpleCount++;
                if (m_pimpleCount == 4)
                {
                    tool.drager.OnTweenOverAction -= OnTool4Back;
                    tool.drager.OnTweenOverAction += OnTool4Back;
                }
                // Every squeeze, including the last, sends the tool home and re-enables it.
                tool.drager.BackPosition();
                tool.SetDragEnable(true);
                tool.enabled = true;
                BlockLayer.Remove(0);
            });
        });
    }

    /// <summary>
    /// Ends the pimple phase: resets the shared counter for the blood phase, hides this tool and
    /// activates its sibling Tool6.
    /// </summary>
    void OnTool4Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool4Back;
        drager.enabled = false;
        Level1PageManager.Instance.quanpingParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/magic", 1, 0);
        m_pimpleCount = 0;
        drager.transform.gameObject.SetActive(false);
        drager.transform.parent.Find("Tool6").gameObject.SetActive(true);
    }

    /// <summary>
    /// Called repeatedly while the tool hovers a blood collider. Each call adds one to that
    /// collider's count, and a target clears when its count passes 40.
    /// </summary>
    public void OnHoverblood(CollisionTriggerTool tool)
    {
        tool.HideDraggingTip();
        int index = 0;
        if (tool.currentCollider.transform.name == "bloodCollider1")
        {
            index = 1;
        }
        else if (tool.currentCollider.transform.name == "bloodCollider2")
        {
            index = 2;
        }
        else if (tool.currentCollider.transform.name == "bloodCollider3")
        {
            index = 3;
        }
        else if (tool.currentCollider.transform.name == "bloodCollider4")
        {
            index = 4;
        }
        // Example: the 41st call on bloodCollider2 raises m_bloodTick[1] to 41, which is over 40,
        // so blood2 is hidden and its collider destroyed.
        m_bloodTick[index - 1] ++;
        for (int i = 0; i < 4; i++)
		{
			// The count is reset to 0 inside the branch, so a target clears once.
			if(m_bloodTick[index - 1] > 40)
			{
                m_bloodTick[index - 1] = 0;
                Level1PageManager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
                Level1PageManager.Instance.togetherParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/shiny", 1, 0);
                Level1PageManager.Instance.storyController.slots.Find("blood" + index).gameObject.SetActive(false);
                Destroy(tool.currentCollider.gameObject);
			    m_pimpleCount++;
			    // After the fourth cleared target, OnTool6Back is attached so the next return of
			    // the tool ends the phase.
			    if (m_pimpleCount == 4)
			    {
			        tool.drager.OnTweenOverAction -= OnTool6Back;
			        tool.drager.OnTweenOverAction += OnTool6Back;
			    }
            }
        }
    }

    /// <summary>
    /// Ends the blood phase: it records STEP_4 once, then unlocks the sibling Tool5 by enabling its
    /// drag and setting its image to full white.
    /// </summary>
    void OnTool6Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool6Back;
        drager.enabled = false;
        Level1PageManager.Instance.quanpingParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/magic", 1, 0);
        // Resets the shared count so the next four-target phase starts from zero.
        m_pimpleCount = 0;
        if(!Level1PageManager.Instance.STEP_4)
        {
            Level1PageManager.Instance.quanpingParticle.Play();
            Level1PageManager.Instance.STEP_4 = true;
            Level1PageManager.Instance.CheckLevelComplete(true);
            yes[3].gameObject.SetActive(true);
        	AudioManager.Instance.PlaySoundEffect("UI/magic", 1, 0);
        }
        Transform tool5 = drager.transform.parent.Find("Tool5");
        tool5.GetComponent<UGUIDrag>().enabled = true;
        tool5.Find("Image").GetComponent<Image>().color = Color.white;
	}

    /// <summary>
    /// Acts only when the style changes. It clears comb progress, restarts the stage at 1, slides
    /// the comb in and the rubber band out, and loads the base hair image 0.png into the model_1
    /// slot.
    /// </summary>
    public void ChangeHairStyle(int index)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1, 0);
        if (m_HairStyle != index)
        {
            m_HairStyle = index;
            comb.DOLocalMoveX(-83, 1);
            rubberband.DOLocalMoveX(483, 1);
            m_combTick = 0;
            m_HairIndex = 1;
            combCompleteRate = 0;
            Transform select = Level1PageManager.Instance.uiController.secondBar.Find("select");
            select.gameObject.SetActive(true);
            // The marker moves 175 units down per style: style 1 gives y = 153, style 2 gives y =
            // -22.
            select.localPosition = new Vector3(0, 328 - m_HairStyle * 175, 0);
            string url = ResManager.streamingAssetPath + "spa/hair/0.png";
            Level1PageManager.Instance.storyController.StartCoroutine(Level1PageManager.Instance.storyController.ChangeSkin("model_1", url));
        }
    }

    /// <summary>
    /// DOKill stops every tween on the comb, including the endless pulse from OnTool3Back, and the
    /// scale is set back to 1.
    /// </summary>
    public void StopCombScale()
    {
        comb.DOKill();
        comb.localScale = Vector3.one;
    }

    /// <summary>
    /// Called on each comb collision. Every 50 calls the hair stage advances and the image
    /// style_stage.png is loaded. Example: style 2, 100 calls gives stage 3 and loads
    /// "spa/hair/2_3.png".
    /// </summary>
    public void OnCombComplete(CollisionTriggerTool tool)
    {
        m_combTick++;
        combCompleteRate += 0.005f;
        if (m_combTick == 50)
        {
            m_combTick = 0;
            m_HairIndex++;
            // Stage 6 and beyond load nothing; the ticks keep counting but have no visible effect.
            if (m_HairIndex < 6)
            {
                string nextUrl = ResManager.streamingAssetPath + "spa/hair/" + m_HairStyle + "_" + m_HairIndex + ".png";
                Level1PageManager.Instance.storyController.StartCoroutine(Level1PageManager.Instance.storyController.ChangeSkin("model_1", nextUrl));
				AudioManager.Instance.PlaySoundEffect("UI/shiny", 1, 0);
                // Reaching stage 5 (after 200 calls) attaches OnCombBack so the comb's next return
                // moves on to the rubber band.
                if (m_HairIndex == 5)
                {
                    tool.drager.OnTweenOverAction -= OnCombBack;
                    tool.drager.OnTweenOverAction += OnCombBack;
                    Level1PageManager.Instance.quanpingsmallParticle.transform.position = tool.currentCollider.transform.position;
                    Level1PageManager.Instance.quanpingsmallParticle.Play();
					AudioManager.Instance.PlaySoundEffect("UI/shiny", 1, 0);
                }
            }
        }
    }

    /// <summary>
    /// Swaps the tools: the comb slides out to x 483 and the rubber band in to x -83, the reverse
    /// of ChangeHairStyle.
    /// </summary>
    void OnCombBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnCombBack;
        comb.DOLocalMoveX(483, 1);
        rubberband.DOLocalMoveX(-83, 1);
        // Moves the rubber band's dragging tip with a zero-duration tween: to x 1.9 for style 1,
        // 0.5 for style 2, and 1.5 for any other style.
        if (m_HairStyle == 1)
        {
            rubberband.GetComponent<CollisionTriggerTool>().draggingTip.transform.DOMoveX(1.9f, 0);
        }
        else if (m_HairStyle == 2)
        {
            rubberband.GetComponent<CollisionTriggerTool>().draggingTip.transform.DOMoveX(0.5f, 0);
        }
        else
        {
            rubberband.GetComponent<CollisionTriggerTool>().draggingTip.transform.DOMoveX(1.5f, 0);
        }
    }

    /// <summary>
    /// Freezes the rubber band, loads the style's stage-6 image into the band sprite, and then
    /// sends the tool home through RubberBandBack.
    /// </summary>
    public void OnRubberBandComplete(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);
        string hairUrl = ResManager.streamingAssetPath + "spa/hair/" + m_HairStyle + "_6.png";
        StartCoroutine(LoadTexture(hairUrl, band, null));
        StartCoroutine(RubberBandBack(tool));

    }

    /// <summary>
    /// After the return, loads the style's stage-1 image into the model_hair slot and slides the
    /// band out. When that tween ends it hides the second bar, and the first time only it records
    /// STEP_3.
    /// </summary>
    void OnRubberBandBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnRubberBandBack;
        BlockLayer.Remove(0);
        string nextUrl = ResManager.streamingAssetPath + "spa/hair/" + m_HairStyle + "_1.png";
        Level1PageManager.Instance.storyController.StartCoroutine(Level1PageManager.Instance.storyController.ChangeSkin("model_hair", nextUrl));
        rubberband.DOLocalMoveX(483, 1).OnComplete(delegate ()
		{
			Level1PageManager.Instance.uiController.HideSecondBar();
			if(!Level1PageManager.Instance.STEP_3)
			{
                Level1PageManager.Instance.quanpingParticle.Play();
				Level1PageManager.Instance.STEP_3 = true;
				Level1PageManager.Instance.CheckLevelComplete(true);
				yes[2].gameObject.SetActive(true);
				AudioManager.Instance.PlaySoundEffect("UI/magic", 1, 0);
				// The chosen style is saved to UnlockManager only inside the STEP_3 guard, so a
				// later restyle does not overwrite it.
				UnlockManager.hairStyleIndex = m_HairStyle;
			}
		}) ;
    }

    /// <summary>
    /// Same sequence as Tool3Back, except the tool is left enabled afterwards.
    /// </summary>
    IEnumerator RubberBandBack(CollisionTriggerTool tool)
    {
        yield return new WaitForSeconds(0.1f);
        BlockLayer.Show("BlockLayer2");
        tool.drager.OnTweenOverAction -= OnRubberBandBack;
        tool.drager.OnTweenOverAction += OnRubberBandBack;
        tool.drager.BackPosition();
        tool.SetDragEnable(true);
        tool.enabled = true;
    }

    /// <summary>
    /// Freezes the bowl and sends it home; once it arrives, ToolBowlBack opens the Potion panel.
    /// </summary>
    public void OnHoverBowl(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);
        StartCoroutine(HoverBowlBack(tool));
    }

    /// <summary>
    /// The drager is not disabled here, so the bowl can be dropped again to reopen the panel.
    /// </summary>
    void ToolBowlBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= ToolBowlBack;
        BlockLayer.Remove(0);
        PotionController.Show("Potion", null);
    }
    
    IEnumerator HoverBowlBack(CollisionTriggerTool tool)
    {
        yield return new WaitForSeconds(0.1f);
        BlockLayer.Show("BlockLayer2");
        tool.drager.OnTweenOverAction -= ToolBowlBack;
        tool.drager.OnTweenOverAction += ToolBowlBack;
        tool.drager.BackPosition();
        tool.SetDragEnable(true);
        tool.enabled = true;
    }

    /// <summary>
    /// Same counting as OnHoverblood, but a cleared target is passed to OnWipeUnguent instead of
    /// having a slot hidden.
    /// </summary>
    public void OnHoverDouyin(CollisionTriggerTool tool)
    {
        tool.HideDraggingTip();
        int index = 0;
        if (tool.currentCollider.transform.name == "douyinCollider1")
        {
            index = 1;
        }
        else if (tool.currentCollider.transform.name == "douyinCollider2")
        {
            index = 2;
        }
        else if (tool.currentCollider.transform.name == "douyinCollider3")
        {
            index = 3;
        }
        else if (tool.currentCollider.transform.name == "douyinCollider4")
        {
            index = 4;
        }
        m_bloodTick[index - 1] ++;
        for (int i = 0; i < 4; i++)
        {
            if (m_bloodTick[index - 1] > 40)
            {
                m_bloodTick[index - 1] = 0;
                Level1PageManager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
                Level1PageManager.Instance.togetherParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/shiny", 1, 0);
                Level1PageManager.Instance.storyController.OnWipeUnguent(index);
                Destroy(tool.currentCollider.gameObject);
                m_pimpleCount++;
                if (m_pimpleCount == 4)
                {
                    tool.drager.OnTweenOverAction -= OnTool7Back;
                    tool.drager.OnTweenOverAction += OnTool7Back;
                }
            }
        }
    }

    /// <summary>
    /// Ends the douyin phase: it resets the shared count, hides Tool5 and Tool7 in the first bar
    /// and shows Tool8 for the unguent phase.
    /// </summary>
    void OnTool7Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool7Back;
        drager.enabled = false;
        Level1PageManager.Instance.quanpingParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/magic", 1, 0);
        m_pimpleCount = 0;
        Level1PageManager.Instance.uiController.firstBar.Find("Tool5").gameObject.SetActive(false);
        Level1PageManager.Instance.uiController.firstBar.Find("Tool7").gameObject.SetActive(false);
        Level1PageManager.Instance.uiController.firstBar.Find("Tool8").gameObject.SetActive(true);
    }

    /// <summary>
    /// Same counting as OnHoverblood; a cleared target hides the slot "unguent_u" plus its index.
    /// </summary>
    public void OnHoverUnguent(CollisionTriggerTool tool)
    {
        tool.HideDraggingTip();
        int index = 0;
        if (tool.currentCollider.transform.name == "unguentCollider1")
        {
            index = 1;
        }
        else if (tool.currentCollider.transform.name == "unguentCollider2")
        {
            index = 2;
        }
        else if (tool.currentCollider.transform.name == "unguentCollider3")
        {
            index = 3;
        }
        else if (tool.currentCollider.transform.name == "unguentCollider4")
        {
            index = 4;
        }
        m_bloodTick[index - 1]++;
        for (int i = 0; i < 4; i++)
        {
            if (m_bloodTick[index - 1] > 40)
            {
                m_bloodTick[index - 1] = 0;
                Level1PageManager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
                Level1PageManager.Instance.togetherParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/shiny", 1, 0);
                Level1PageManager.Instance.storyController.slots.Find("unguent_u" + index).gameObject.SetActive(false);
                Destroy(tool.currentCollider.gameObject);
                m_pimpleCount++;
                if (m_pimpleCount == 4)
                {
                    tool.drager.OnTweenOverAction -= OnTool8Back;
                    tool.drager.OnTweenOverAction += OnTool8Back;
                }
            }
        }
    }

    /// <summary>
    /// Ends the unguent phase and records STEP_5 once, with checkmark yes[4].
    /// </summary>
    void OnTool8Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool8Back;
        drager.enabled = false;
        Level1PageManager.Instance.quanpingParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/magic", 1, 0);
        m_pimpleCount = 0;
        if (!Level1PageManager.Instance.STEP_5)
        {
            Level1PageManager.Instance.quanpingParticle.Play();
            Level1PageManager.Instance.STEP_5 = true;
            Level1PageManager.Instance.CheckLevelComplete(true);
            yes[4].gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("UI/magic", 1, 0);
        }
    }

	/// <summary>
	/// Loads an image from a URL into the given SpriteRenderer, replacing the old sprite. The
	/// callback runs after the request whether or not the load succeeded.
	/// </summary>
	IEnumerator LoadTexture(string url, SpriteRenderer sr, Action callBack = null)
	{
		WWW www = new WWW(url);
		yield return www;
        if (www.isDone)
        {
            // Only a sprite that is not atlas-packed has its texture destroyed, because a packed
            // sprite's texture is the atlas that other sprites share.
            if (sr.sprite && !sr.sprite.packed && sr.sprite.texture)
            {
                DestroyImmediate(sr.sprite.texture, false);
                DestroyImmediate(sr.sprite, false);
            }
            Texture2D tex = www.textureNonReadable;
            // Builds a sprite covering the whole texture, centred pivot, at 100 pixels per unit.
            sr.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f, 100);
        }
        if (callBack != null)
			callBack();
		// Disposes of the request after the texture has been taken from it.
		www.Dispose();
	}
}
