/*
 * Drives the cake-decorating scene. Init fills the backgrounds and loads the first cake style.
 * OnRefreshButton switches the active tool type and reloads the option icons, and ChangeShin
 * applies the picked option for that type. The type index and the style picked under type 0 are
 * shared state that later picks build their asset paths from, so color images depend on the
 * current style. Every image is loaded from streaming assets by a small WWW coroutine that swaps
 * in a new sprite. Picking a pen turns on Update, which passes mouse input to the painter and
 * moves the pen icon along.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class Level5PageViewController : BaseView {
	[Space]
	public SpriteRenderer bg;
	[Space]
	public SpriteRenderer bg2;
	[Space]
	public SpriteRenderer cake;
	public Image bg1;
	public Image doll;
	public RectTransform decoContainer;
	public RectTransform decoCopy;
	public RectTransform penTool;
	public Texture[] pen;
	public Button[] button;
	public Transform[] yes;
	public Transform[] cakeCollider;

	public RenderTexturePainter painter;
	public int m_TypeIndex;

	/// <summary>
	/// Folder names indexed by m_TypeIndex: 0 style, 1 color, 2 deco, 3 doll, 4 pen. ChangeShin
	/// branches on this same 0 to 4 range.
	/// </summary>
	string[] m_Toolname = {
		"style",
		"color",
		"deco",
		"doll",
		"pen",
	};
	/// <summary>
	/// When true, Update turns mouse input into painting. ChangeShin sets it once a pen is chosen,
	/// and nothing in this class clears it.
	/// </summary>
	public bool m_clickDraw;
	public void Init () {
		//背景图
		bg.sprite = BasePageManager.loadedSprite["bg/kitchenbg.jpg"];
		bg1.sprite = BasePageManager.loadedSprite["bg/kitchendeco1.png"];
		bg2.sprite = BasePageManager.loadedSprite["bg/kitchendeco2.png"];
		string path = ResManager.streamingAssetPath + "cake/style/1.png";
		// The cake starts on style 1, which matches the initial m_StyleIndex.
		StartCoroutine(LoadSprite(path, cake));
	}
	/// <summary>
	/// 1-based index of the highlighted option button, 0 while none is chosen; its entry is
	/// button[m_SelectIndex-1].
	/// </summary>
	int m_SelectIndex;
	/// <summary>
	/// Last cake style picked under type 0. Color paths and ChangeStyle read it, so colors follow
	/// the current shape.
	/// </summary>
	int m_StyleIndex = 1;

	
	public void ShowLisa () {}
	/// <summary>
	/// Freezes the dropped tool at once; OnHoverZoneBack sends it back home a tenth of a second
	/// later.
	/// </summary>
	public void OnHoverZone (CollisionTriggerTool tool) {
		tool.enabled = false;
		tool.SetDragEnable(false);
		StartCoroutine(OnHoverZoneBack(tool));
	}

	private void ToolBack(UGUIDrag drager)
	{
		// Unhooks itself so the handler fires once per return, then lifts the block layer and
		// reopens the second bar.
		drager.OnTweenOverAction -= ToolBack;
		BlockLayer.Remove(0);
		Level5PageManager.Instance.uiController.ShowSecondBar();
	}

	IEnumerator OnHoverZoneBack (CollisionTriggerTool tool) {
		yield return new WaitForSeconds(0.1f);
		BlockLayer.Show("BlockLayer2");
		// Removing before adding keeps at most one ToolBack subscription if the tool hovers again
		// before its return tween ends, so one return triggers only one BlockLayer.Remove.
		tool.drager.OnTweenOverAction-=ToolBack;
		tool.drager.OnTweenOverAction+=ToolBack;
		tool.drager.BackPosition();
		tool.SetDragEnable(true);
		tool.enabled = true;
	}
	public void OnHoverOver (CollisionTriggerTool tool) {
		Destroy(tool.gameObject);
	}

	public void OnRefreshButton (int index) {
		m_TypeIndex = index;
		// Hides the previous highlight when switching types; m_SelectIndex itself is left as it
		// is.
		if (m_SelectIndex > 0) {
			button[m_SelectIndex-1].transform.parent.Find("select").gameObject.SetActive(false);
		}
		int count = 0;
		foreach (var btn in Level5PageManager.Instance.uiController.content.GetComponentsInChildren<ToolIconButton>()) {
			if (btn) {
				// Ids step by two per button; for type 2, the third button gets
				// "Level5_list2_btn6". OnSetLock then runs with the new id.
				count += 2;
				btn.id = "Level5_list"+m_TypeIndex+"_btn" + count;
				btn.OnSetLock();
			}
		}
		StartCoroutine(LoadButtonTexture());
	}

	/// <summary>
	/// Loads the current type's image for the current style as the painter mask and turns on that
	/// style's collider. It then tweens the doll over 0.1 seconds to a height set per style; styles
	/// outside 1 to 5 leave the doll where it is.
	/// </summary>
	public void ChangeStyle () {
		string path = ResManager.streamingAssetPath + "cake/" + m_Toolname[m_TypeIndex] + "/" + m_StyleIndex + ".png";
		StartCoroutine(InitDrawCanvas(path));

		cakeCollider[m_StyleIndex-1].gameObject.SetActive(true);
		if (m_StyleIndex == 1) {
			doll.transform.DOLocalMoveY(91,0.1f);
		} else if (m_StyleIndex == 2) {
			doll.transform.DOLocalMoveY(195,0.1f);
		} else if (m_StyleIndex == 3) {
			doll.transform.DOLocalMoveY(151,0.1f);
		} else if (m_StyleIndex == 4) {
			doll.transform.DOLocalMoveY(151,0.1f);
		} else if (m_StyleIndex == 5) {
			doll.transform.DOLocalMoveY(141,0.1f);
		}
	}

	/// <summary>
	/// index is 1-based, matching the button array. The first pick of each type marks its step
	/// done, checks level completion and shows its tick; later picks of that type only apply the
	/// option.
	/// </summary>
	public void ChangeShin (int index) {
		AudioManager.Instance.PlaySoundEffect("UI/button_common2");
		if (m_SelectIndex > 0) {
			button[m_SelectIndex-1].transform.parent.Find("select").gameObject.SetActive(false);
		}
		button[index-1].transform.parent.Find("select").gameObject.SetActive(true);

		m_SelectIndex = index;
		if (m_TypeIndex == 0) {
			if (!Level5PageManager.Instance.STEP_1) {
				Level5PageManager.Instance.quanpingParticle.Play();
				Level5PageManager.Instance.STEP_1 = true;
				Level5PageManager.Instance.CheckLevelComplete();
				yes[0].gameObject.SetActive(true);
				AudioManager.Instance.PlaySoundEffect("UI/magic");
				//点亮工具按钮
				Level5PageManager.Instance.uiController.firstBar.Find("Tool1").GetComponent<UGUIDrag>().enabled = false;

				// Once a style exists, Tool2 through Tool5 become draggable and lose their tint,
				// while Tool1 stops being draggable.
				for (int i = 2; i < 6; i++) {
					Transform tool = Level5PageManager.Instance.uiController.firstBar.Find("Tool" + i);
					tool.GetComponent<UGUIDrag>().enabled = true;
					tool.Find("Image").GetComponent<Image>().color = Color.white;
				}
			}
			
			m_StyleIndex = index;
			string path = ResManager.streamingAssetPath + "cake/" + m_Toolname[m_TypeIndex] + "/" + index + ".png";
			StartCoroutine(LoadSprite(path, cake));
		} else if (m_TypeIndex == 1) {
			if (!Level5PageManager.Instance.STEP_2) {
				Level5PageManager.Instance.quanpingParticle.Play();
				Level5PageManager.Instance.STEP_2 = true;
				Level5PageManager.Instance.CheckLevelComplete();
				yes[1].gameObject.SetActive(true);
				AudioManager.Instance.PlaySoundEffect("UI/magic");
			}
			// Color images sit in one subfolder per style; for example, style 3 with color 2 loads
			// cake/color/3/2.png.
			string path = ResManager.streamingAssetPath + "cake/" + m_Toolname[m_TypeIndex] + "/" + m_StyleIndex +"/" + index + ".png";
			StartCoroutine(LoadSprite(path, cake));
		} else if (m_TypeIndex == 2) {
			if (!Level5PageManager.Instance.STEP_3) {
				Level5PageManager.Instance.quanpingParticle.Play();
				Level5PageManager.Instance.STEP_3 = true;
				Level5PageManager.Instance.CheckLevelComplete();
				yes[2].gameObject.SetActive(true);
				AudioManager.Instance.PlaySoundEffect("UI/magic");
				Level5PageManager.Instance.uiController.ShowHandTip(new Vector3(68, -56 , 0), new Vector3( 196 , -272 , 0) , 0.8f);
			}
			// Each deco pick clones the template under the container at the template's position,
			// so decorations pile up instead of replacing one another.
			Transform deco = Instantiate(decoCopy);
			deco.parent = decoContainer;
			deco.position = decoCopy.transform.position;
			deco.localScale = Vector3.one;
			string path = ResManager.streamingAssetPath + "cake/" + m_Toolname[m_TypeIndex] + "/" + index+ ".png";
			StartCoroutine(LoadTexture(path, deco.GetComponent<Image>()));
		} else if (m_TypeIndex == 3) {
			if (!Level5PageManager.Instance.STEP_4) {
				Level5PageManager.Instance.quanpingParticle.Play();
				Level5PageManager.Instance.STEP_4 = true;
				Level5PageManager.Instance.CheckLevelComplete();
				yes[3].gameObject.SetActive(true);
				AudioManager.Instance.PlayMusic("Level5/doll");
				AudioManager.Instance.PlaySoundEffect("UI/magic");
			}
			string path = ResManager.streamingAssetPath + "cake/" + m_Toolname[m_TypeIndex] + "/" + index+ ".png";
			StartCoroutine(LoadTexture(path, doll));
		} else if (m_TypeIndex == 4) {
			if (!Level5PageManager.Instance.STEP_5) {
				Level5PageManager.Instance.quanpingParticle.Play();
				Level5PageManager.Instance.STEP_5 = true;
				Level5PageManager.Instance.CheckLevelComplete();
				yes[4].gameObject.SetActive(true);
				AudioManager.Instance.PlaySoundEffect("UI/magic");
			}

			// pen is indexed like the buttons, so button index 1 uses pen[0].
			painter.penTex = pen[index-1];
			m_clickDraw = true;
			string path = ResManager.streamingAssetPath + "cake/" + m_Toolname[m_TypeIndex] + "/" + index+ ".png";
			StartCoroutine(LoadTexture(path, penTool.GetComponent<Image>()));
			penTool.gameObject.SetActive(true);
		}
	}
	IEnumerator InitDrawCanvas(string url, System.Action callBack = null)
	{
		WWW www = new WWW(url);
		yield return www;
		if (www.isDone)
		{
			Texture2D t = www.textureNonReadable;

			// The canvas takes the mask's pixel size, so the painter is sized to the chosen cake
			// shape before Init runs.
			painter.canvasWidth = t.width;
			painter.canvasHeight = t.height;
			painter.maskTexture = t;
			painter.Init();
			yield return new WaitForSeconds(1);
            painter.canvasMat.SetFloat("_Alpha", 0.4f);
		}

		// The callback runs whether or not a texture was applied, and the request is disposed only
		// after the callback returns.
		if (callBack != null)
		{
			callBack();
		}
		www.Dispose();
	}



	IEnumerator LoadSprite(string url, SpriteRenderer sr, System.Action callBack = null)
	{
		WWW www = new WWW(url);
		yield return www;
		if (www.isDone)
		{
			// Only sprites that are not atlas-packed are destroyed along with their texture,
			// because a packed sprite's texture is shared with other sprites. The runtime sprites
			// created below qualify for this cleanup on the next load.
			if (sr.sprite && !sr.sprite.packed && sr.sprite.texture)
			{
				UnityEngine.Object.DestroyImmediate(sr.sprite.texture, false);
				UnityEngine.Object.DestroyImmediate(sr.sprite, false);
			}
			Texture2D t = www.textureNonReadable;
			// Centered pivot at 100 pixels per unit.
			sr.sprite = Sprite.Create(t, new Rect(0,0, t.width, t.height), Vector2.one*0.5f, 100);
		}

		if (callBack != null)
		{
			callBack();
		}
		www.Dispose();
	}

	IEnumerator LoadTexture(string url, Image sr, System.Action callBack = null){
		WWW www = new WWW(url);
		yield return www;
		if (www.isDone)
		{
			if (sr.sprite && !sr.sprite.packed && sr.sprite.texture)
			{
				UnityEngine.Object.DestroyImmediate(sr.sprite.texture, false);
				UnityEngine.Object.DestroyImmediate(sr.sprite, false);
			}
			Texture2D t = www.textureNonReadable;
			sr.sprite = Sprite.Create(t, new Rect(0,0, t.width, t.height), Vector2.one*0.5f, 100);
			// The Image is sized to the texture's pixel size and enabled, so a hidden template
			// copy or pen icon appears once it is filled.
			sr.GetComponent<RectTransform>().sizeDelta = new Vector2(t.width, t.height);
			sr.enabled = true;
		}
		
		if (callBack != null)
		{
			callBack();
		}
		www.Dispose();
	}

	IEnumerator LoadButtonTexture(System.Action callBack = null){
			// Icons load one at a time into button[i-1]: up to ten, but only five for styles (type
			// 0).
			for (int i = 1; i <= 10; i++) {
				if (m_TypeIndex == 0 && i > 5) {
					break;
				}
				string url = ResManager.streamingAssetPath + "cake/" + m_Toolname[m_TypeIndex] + "/icon/" + i + ".png";
				WWW www = new WWW(url);
				yield return www;
				if (www.isDone)
				{
					if (button[i-1].image.sprite && !button[i-1].image.sprite.packed && button[i-1].image.sprite.texture)
					{
						UnityEngine.Object.DestroyImmediate(button[i-1].image.sprite.texture, false);
						UnityEngine.Object.DestroyImmediate(button[i-1].image.sprite, false);
					}
					Texture2D t = www.textureNonReadable;
					button[i-1].image.sprite = Sprite.Create(t, new Rect(0,0, t.width, t.height), Vector2.one*0.5f, 100);
					button[i-1].GetComponent<RectTransform>().sizeDelta = new Vector2(t.width, t.height);
				}

				// The callback fires after each icon, not once at the end.
				if (callBack != null)
				{
					callBack();
				}
				www.Dispose();
			}
	}

	void Update()
	{
		// On the press frame GetMouseButton is also true, so ClickDraw and Drawing both run in
		// that frame.
		if (m_clickDraw)
		{        
			if (Input.GetMouseButtonDown(0) && painter)
			{
				painter.ClickDraw(Input.mousePosition, null, null, painter.brushScale);

				// The pen icon follows the pointer only while the painter reports the point inside
				// its area; otherwise it stays where it last was.
				if (painter.isInRect) {
					penTool.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				}
			}
			if (Input.GetMouseButton(0) && painter)
			{
				painter.Drawing(Input.mousePosition);
				if (painter.isInRect) {
					penTool.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				}
			}
			if (Input.GetMouseButtonUp(0) && painter)
			{
				painter.EndDraw();
			}
		}
	}
}
