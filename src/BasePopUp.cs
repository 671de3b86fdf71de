/*
 * Opens a modal popup in three phases: load assets, animate in, and later animate out. Start hides
 * the container, fades the mask in and waits for an optional view to finish preloading.
 * StartPreLoad then runs one LoadAsset coroutine per asset into the shared sprite and texture
 * caches, and whichever one brings m_loadIndex up to m_loadTotal starts PreLoadComplete, which
 * plays the entrance and calls OnStart and OnShow. Close plays the reverse behind a block layer
 * and destroys the object, and OnDestroy frees the cached assets and drops the unlock listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class BasePopUp : MonoBehaviour {

	public enum AnimType
	{
		TopToCenter = 0,
		Scale = 1
	}

    [Header("预加载的资源")]
    public BaseView checkViewLoaded;
    public BasePageManager.Asset[] preLoadTextures;
    /// <summary>
    /// Counts finished LoadAsset coroutines, whether each asset loaded, was already cached or
    /// failed; the open sequence starts only when this equals m_loadTotal.
    /// </summary>
    private int m_loadIndex;
    private int m_loadTotal;

    public Graphic mask;
	public RectTransform container;
	/// <summary>
	/// These graphics have raycasts turned off for the whole entrance and get them back only after
	/// the animation ends, so they can't be clicked mid-animation.
	/// </summary>
	public Graphic[] animDisables;
	public UnityEvent onStartEvent;
	public UnityEvent onShowEvent;
	public UnityEvent onCloseEvent;
	[HideInInspector]
	public Transform scaleCenter;

	/// <summary>
	/// World position captured in Start before any animation moves the container; it is the target
	/// the container returns to from scaleCenter.
	/// </summary>
	private Vector3 m_ContainerPos;

	/// <summary>
	/// Keyed by asset path, or by path + "/" + sprite name for sprite sheets. OnDestroy frees the
	/// entries, so anything put here is owned by this popup.
	/// </summary>
	public Dictionary<string, Sprite> loadedSprite = new Dictionary<string, Sprite>();
	public Dictionary<string,Texture2D> loadedTexture2D = new Dictionary<string, Texture2D>();

	public AnimType animType = AnimType.Scale;

    /// <summary>
    /// Sets the hidden start state, then times the entrance: the mask fade takes 0.4s plus a 0.4s
    /// wait in Scale mode (0.8s) or a 0.1s wait in TopToCenter mode (0.5s) before preloading
    /// starts.
    /// </summary>
    protected virtual IEnumerator Start()
	{
		m_ContainerPos = container.position;
		foreach(Graphic ga in animDisables)
		{
			if(ga != null)
				ga.raycastTarget = false;
		}

		mask.color = new Color(0,0,0,0);
		if(animType == AnimType.TopToCenter)
		{
			// Parks the container 1200 units up so the later DOAnchorPosY(0) slides it down into
			// place; closing sends it back to 1200.
			container.anchoredPosition = new Vector2(container.anchoredPosition.x, 1200);
		}
		else
		{
			container.localScale = Vector3.zero;
		}

		yield return mask.DOFade(0.5f,0.4f).WaitForCompletion();

        if (animType == AnimType.TopToCenter)
        {
            yield return new WaitForSeconds(0.1f);
        }
        else
        {
            yield return new WaitForSeconds(0.4f);
        }

        // Polled once per frame; if isPreloaded never turns true, the popup never opens.
        if (checkViewLoaded)
        {
            while (!checkViewLoaded.isPreloaded)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        StartPreLoad();

        Messenger.AddListener("event_unlock_content", OnUnlockContents);
        Messenger.AddListener("event_unlock_level", OnUnlockLevels);
    }

    protected virtual void OnUnlockContents()
    {

    }

    protected virtual void OnUnlockLevels()
    {
    }

    /// <summary>
    /// Includes inactive children because of the true argument; a null transform does nothing.
    /// </summary>
    protected void UnlockToolIcons(Transform icons)
    {
        if (icons)
        {
            foreach (ToolIconButton tb in icons.GetComponentsInChildren<ToolIconButton>(true))
            {
                tb.Unlock(false);
            }
        }
    }

    /// <summary>
    /// m_loadTotal is set before any coroutine starts because a cached asset lets LoadAsset count
    /// itself without yielding. For example, with three cached assets the first two reach 1 and 2
    /// and stop, and the third reaches 3 and opens the popup. An empty or null list skips straight
    /// to PreLoadComplete.
    /// </summary>
    public virtual void StartPreLoad()
    {
        if (preLoadTextures != null && preLoadTextures.Length > 0)
        {
            m_loadTotal = preLoadTextures.Length;
            foreach (BasePageManager.Asset texture in preLoadTextures)
            {
                StartCoroutine(LoadAsset(texture));
            }
        }
        else
        {
            StartCoroutine(PreLoadComplete());
        }
    }

    private IEnumerator LoadAsset(BasePageManager.Asset asset)
    {
        if (asset.folder == BasePageManager.AssetPath.Resources)
        {
            switch (asset.type)
            {
                case BasePageManager.AssetType.Texture2D:
                    if (!loadedTexture2D.ContainsKey(asset.path))
                    {
                        // Yielding on the request waits until it finishes, and the as cast stores
                        // null if the loaded asset is not a Texture2D.
                        ResourceRequest rr = Resources.LoadAsync<Texture2D>(asset.path);
                        yield return rr;
                        if (rr.isDone)
                        {
                            loadedTexture2D[asset.path] = rr.asset as Texture2D;
                        }
                    }
                    break;
                case BasePageManager.AssetType.Sprite:
                    if (!loadedSprite.ContainsKey(asset.path))
                    {
                        ResourceRequest rr = Resources.LoadAsync<Sprite>(asset.path);
                        yield return rr;
                        if (rr.isDone)
                        {
                            loadedSprite[asset.path] = rr.asset as Sprite;
                        }
                    }
                    break;
                case BasePageManager.AssetType.Sprites:
                    if (!loadedTexture2D.ContainsKey(asset.path))
                    {
                        // LoadAll is synchronous, unlike the other branches. The sheet's presence
                        // in loadedTexture2D is what marks it as already loaded.
                        Sprite[] allSprites = Resources.LoadAll<Sprite>(asset.path);

                        for (int i = 0; i < allSprites.Length; i++)
                        {
                            loadedSprite[asset.path + "/" + allSprites[i].name] = allSprites[i];
                        }
                        // An empty sheet keeps no texture and still counts, so the popup opens.
                        if (allSprites.Length > 0) loadedTexture2D[asset.path] = allSprites[0].texture;
                    }
                    break;
            }
            m_loadIndex++;
        }
        else
        {

            // The download is skipped only when a Texture2D or Sprite path is already cached.
            bool check = true;
            if (asset.type == BasePageManager.AssetType.Texture2D)
            {
                if (loadedTexture2D.ContainsKey(asset.path))
                {
                    check = false;
                }
            }
            else if (asset.type == BasePageManager.AssetType.Sprite)
            {
                if (loadedSprite.ContainsKey(asset.path))
                {
                    check = false;
                }
            }

            if (check)
            {
                // On an error the message is only printed, and the asset is still counted below,
                // so the popup opens without that entry.
                WWW www = new WWW(ResManager.streamingAssetPath + asset.path);
                yield return www;
                if (www.error == null || www.error.Length == 0)
                {
                    switch (asset.type)
                    {
                        case BasePageManager.AssetType.Texture2D:
                        case BasePageManager.AssetType.Sprite:
                            Texture2D tex2d = null;
                            if (asset.readable)
                            {
                                tex2d = www.texture;
                            }
                            else
                            {
                                tex2d = www.textureNonReadable;
                            }
                            tex2d.wrapMode = asset.warpMode == BasePageManager.AssetWrapMode.Clamp ? TextureWrapMode.Clamp : TextureWrapMode.Repeat;
                            tex2d.filterMode = FilterMode.Bilinear;
                            // The texture is cached for Sprite assets too, so OnDestroy frees it
                            // along with the sprite built on it.
                            loadedTexture2D[asset.path] = tex2d;

                            if (asset.type == BasePageManager.AssetType.Sprite)
                            {
                                // Uses the full texture, the asset's pivot, 100 pixels per unit,
                                // no extrusion and the asset's mesh type.
                                Sprite sp = Sprite.Create(tex2d, new Rect(0, 0, tex2d.width, tex2d.height), asset.pivot,100,0,asset.meshType);
                                loadedSprite[asset.path] = sp;
                            }
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    print(www.error);
                }
                www.Dispose();
            }

            m_loadIndex++;
        }

        // Only the coroutine that completes the count waits 0.1s and starts PreLoadComplete; every
        // other one waits a frame and ends.
        if (m_loadIndex == m_loadTotal)
        {
            yield return new WaitForSeconds(0.1f);
            StartCoroutine(PreLoadComplete());
        }
        else
        {
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// OnStart fires before the entrance animation, and OnShow fires only after it finishes and
    /// raycasts are restored.
    /// </summary>
    private IEnumerator PreLoadComplete()
    {
        OnStart();

        yield return new WaitForSeconds(0.05f);

        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");

        if (animType == AnimType.TopToCenter)
        {
            yield return container.DOAnchorPosY(0, 0.6f).SetEase(Ease.OutBack).WaitForCompletion();
        }
        else
        {
            if (scaleCenter)
            {
                // The container snaps to scaleCenter, then moves back to its stored position over
                // the same 0.8s as the scale, so it appears to grow out of that point. The move is
                // not awaited.
                container.position = scaleCenter.position;
                container.DOMove(m_ContainerPos, 0.8f).SetEase(Ease.OutQuart);
            }
            yield return container.DOScale(1, 0.8f).SetEase(Ease.OutQuart).WaitForCompletion();
        }

        foreach (Graphic ga in animDisables)
        {
            if (ga != null)
                ga.raycastTarget = true;
        }
        OnShow();
    }

    /// <summary>
    /// The old sprite and its texture are destroyed only when the sprite is not packed; a packed
    /// sprite is only unassigned. This happens before the error check, so a failed download leaves
    /// the renderer empty, and the callback then receives null.
    /// </summary>
    protected IEnumerator LoadSpriteAndReplace(string url, SpriteRenderer sr, Action<Texture2D> callBack = null)
	{
		WWW www = new WWW(ResManager.streamingAssetPath + url);
		yield return www;
		if(www.isDone)
        {
            if (sr != null)
            {
                if (sr.sprite != null && sr.sprite.packed == false && sr.sprite.texture != null)
                {
                    DestroyImmediate(sr.sprite.texture, false);
                    DestroyImmediate(sr.sprite, false);
                }
                else
                {
                    sr.sprite = null;
                }
            }
            if (www.error == null || www.error.Length == 0)
			{
				Texture2D tex2d = www.textureNonReadable;

				tex2d.wrapMode = TextureWrapMode.Clamp;
                if (sr != null)
                {
                    // The new sprite covers the whole texture with a centred pivot. Its texture is
                    // not added to the caches; the next replacement on this renderer frees it.
                    sr.sprite = Sprite.Create(tex2d, new Rect(0, 0, tex2d.width, tex2d.height), Vector2.one * 0.5f);
                }
                tex2d.name = url;

				if(callBack != null)
				{
					callBack(tex2d);
				}
			}
			else
			{
				if(callBack != null)
				{
					callBack(null);
				}
			}
		}
		www.Dispose();
	}

    /// <summary>
    /// Same flow as the SpriteRenderer overload, plus SetNativeSize, which resizes the Image to the
    /// texture's pixel size.
    /// </summary>
    protected IEnumerator LoadSpriteAndReplace(string url, Image sr, Action<Texture2D> callBack = null)
	{
		WWW www = new WWW(ResManager.streamingAssetPath + url);
		yield return www;
		if(www.isDone)
        {
            if (sr != null)
            {
                if (sr.sprite != null && sr.sprite.packed == false && sr.sprite.texture != null)
                {
                    DestroyImmediate(sr.sprite.texture, false);
                    DestroyImmediate(sr.sprite, false);
                }
                else
                {
                    sr.sprite = null;
                }
            }
            if (www.error == null || www.error.Length == 0)
			{
				Texture2D tex2d = www.textureNonReadable;

				tex2d.wrapMode = TextureWrapMode.Clamp;
                if (sr != null)
                {
                    sr.sprite = Sprite.Create(tex2d, new Rect(0, 0, tex2d.width, tex2d.height), Vector2.one * 0.5f);
                    sr.SetNativeSize();
                }
                tex2d.name = url;

				if(callBack != null)
				{
					callBack(tex2d);
				}
			}
			else
			{
				if(callBack != null)
				{
					callBack(null);
				}
			}
		}
		www.Dispose();
	}

    /// <summary>
    /// The previous texture is always destroyed, and the new texture is assigned directly without
    /// building a sprite.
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
                if (sr != null) sr.texture = tex2d;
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

    /// <summary>
    /// Only loads and names the texture. It is not cached, so the callback's receiver owns it and
    /// OnDestroy will not free it.
    /// </summary>
    protected IEnumerator LoadTexture(string url,Action<Texture2D> callBack = null)
	{
		WWW www = new WWW(ResManager.streamingAssetPath + url);
		yield return www;
		if(www.isDone)
		{
            if (www.error == null || www.error.Length == 0)
			{
				Texture2D tex2d = www.textureNonReadable;
				tex2d.wrapMode = TextureWrapMode.Clamp;
				tex2d.name = url;
				if(callBack != null)
				{
					callBack(tex2d);
				}
			}
			else
			{
				if(callBack != null)
				{
					callBack(null);
				}
			}
		}
		www.Dispose();
	}

    protected virtual void OnStart()
	{
		onStartEvent.Invoke();
	}

	protected virtual void OnShow()
	{
		onShowEvent.Invoke();
	}

	public virtual void Close()
	{
		StartCoroutine(_Close());
	}

	/// <summary>
	/// The block layer goes up first so no input reaches the UI during the 0.5s wait and the exit
	/// animation. OnClose runs before Destroy, so listeners still see a live object.
	/// </summary>
	private IEnumerator _Close()
	{
        BlockLayer.Show("BlockLayer2");

        yield return new WaitForSeconds(0.5f);

        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close");

        if (animType == AnimType.TopToCenter)
		{
			yield return container.DOAnchorPosY(1200, 0.6f).SetEase(Ease.InBack).WaitForCompletion();
		}
		else
		{
			if(scaleCenter)
			{
				container.DOMove(scaleCenter.position, 0.6f).SetEase(Ease.OutQuart);
			}
			yield return container.DOScale(0, 0.6f).SetEase(Ease.OutQuart).WaitForCompletion();
		}

        yield return mask.DOFade(0, 0.35f).WaitForCompletion();

        BlockLayer.Remove();
        OnClose();
		Destroy(gameObject);
	}

    protected virtual void OnClose()
    {
        onCloseEvent.Invoke();
    }

    /// <summary>
    /// A sprite is destroyed only when its rect covers its whole texture. Sub-sprites cut from a
    /// sheet are left alone, and their shared texture is freed through loadedTexture2D.
    /// </summary>
    protected virtual void OnDestroy()
    {
        foreach(Sprite s in loadedSprite.Values)
        {
            if(s != null)
            {
                if(s.textureRect.width == s.texture.width && s.textureRect.height == s.texture.height)
                {
                    DestroyImmediate(s);
                }
            }
        }

        foreach (Texture2D s in loadedTexture2D.Values)
        {
            if (s != null)
            {
                DestroyImmediate(s);
            }
        }

        loadedSprite.Clear();
        loadedTexture2D.Clear();

        Messenger.RemoveListener("event_unlock_content", OnUnlockContents);
        Messenger.RemoveListener("event_unlock_level", OnUnlockLevels);
    }

    /// <summary>
    /// Loads the prefab by Resources name and parents it under the object tagged "Canvas" with unit
    /// scale and zero local position. scaleCenter is set right after Instantiate, so Start already
    /// sees it. Returns GetComponent&lt;T&gt;, which is null when the prefab lacks T.
    /// </summary>
    public static T Show<T>(string name, Transform scaleCenter = null)
	{
		Transform tf = Instantiate( Resources.Load<Transform>(name) );
        GameObject ca = GameObject.FindGameObjectWithTag("Canvas");
		tf.SetParent(ca.transform);
		tf.transform.localScale = Vector3.one;
		tf.transform.localPosition = Vector3.zero;
        BasePopUp bp = tf.GetComponent<BasePopUp>();
        if (bp)
        {
            bp.scaleCenter = scaleCenter;
        }
        return tf.GetComponent<T>();
	}
}
