/*
 * Base for page managers. On Start it listens for the two unlock events and loads its
 * preLoadTextures one by one into the shared static sprite table. It then calls Init, removes the
 * loading overlay and calls OnLoadingRemoved, hooks that subclasses fill in. On destroy it drops
 * only the sprite keys it added itself and destroys the sprites and textures it created, so art
 * loaded earlier by another page stays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BasePageManager : MonoBehaviour {

	public enum AssetPath { Resources, StreamingAssets }
	public enum AssetType { Texture2D, Sprite, Sprites }
	public enum AssetWrapMode { Clamp, Repeat }

	[Serializable]
	public class Asset {
		public AssetPath folder;
		public AssetType type;
		public string path;
		public bool readable;
		public AssetWrapMode warpMode;
		public Vector2 pivot = new Vector2 (0.5f, 0.5f);
		public SpriteMeshType meshType;
	}

	public static Dictionary<string, Sprite> loadedSprite = new Dictionary<string, Sprite> ();
	public static Dictionary<string, object> sharedData = new Dictionary<string, object> ();

	public Asset[] preLoadTextures;

	private List<string> m_LoadedKeys = new List<string> ();
	private List<UnityEngine.Object> m_Created = new List<UnityEngine.Object> ();

	protected IEnumerator Start () {
		Messenger.AddListener ("event_unlock_content", OnUnlockContents);
		Messenger.AddListener ("event_unlock_level", OnUnlockLevels);
		if (preLoadTextures != null) {
			foreach (Asset asset in preLoadTextures)
				yield return LoadAsset (asset);
		}
		Init ();
		if (Loading.current != null)
			Loading.current.Remove ();
		OnLoadingRemoved ();
	}

	IEnumerator LoadAsset (Asset asset) {
		// A key already in the table is skipped and not added to m_LoadedKeys, so this page will
		// not remove it later.
		if (loadedSprite.ContainsKey (asset.path))
			yield break;
		if (asset.folder == AssetPath.Resources) {
			if (asset.type == AssetType.Sprites) {
				foreach (Sprite s in Resources.LoadAll<Sprite> (asset.path))
					AddSprite (asset.path + "/" + s.name, s);
			} else {
				AddSprite (asset.path, Resources.Load<Sprite> (asset.path));
			}
			yield break;
		}
		WWW www = new WWW (ResManager.streamingAssetPath + asset.path);
		yield return www;
		if (string.IsNullOrEmpty (www.error)) {
			Texture2D tex2d = asset.readable ? www.texture : www.textureNonReadable;
			tex2d.wrapMode = asset.warpMode == AssetWrapMode.Clamp ? TextureWrapMode.Clamp : TextureWrapMode.Repeat;
			// The sprite spans the whole texture at 100 pixels per unit; a 1024 by 768 image
			// becomes 10.24 by 7.68 world units.
			Sprite sp = Sprite.Create (tex2d, new Rect (0, 0, tex2d.width, tex2d.height), asset.pivot, 100, 0, asset.meshType);
			AddSprite (asset.path, sp);
			m_Created.Add (sp);
			m_Created.Add (tex2d);
		} else {
			// On a failed request nothing is added and loading moves on to the next asset.
			print (www.error);
		}
		www.Dispose ();
	}

	void AddSprite (string key, Sprite sprite) {
		loadedSprite [key] = sprite;
		m_LoadedKeys.Add (key);
	}

	protected virtual void Init () {
	}

	protected virtual void OnLoadingRemoved () {
	}

	protected virtual void OnUnlockContents () {
	}

	protected virtual void OnUnlockLevels () {
	}

	protected virtual void OnDestroy () {
		Messenger.RemoveListener ("event_unlock_content", OnUnlockContents);
		Messenger.RemoveListener ("event_unlock_level", OnUnlockLevels);
		foreach (string key in m_LoadedKeys)
			loadedSprite.Remove (key);
		foreach (UnityEngine.Object obj in m_Created)
			DestroyImmediate (obj);
		m_LoadedKeys.Clear ();
		m_Created.Clear ();
	}
}
