using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Makes scene objects in code, as a scene file would hold them: the host's part. Canvas objects
/// are placed in canvas units (100 make one world unit, one screen pixel).
/// </summary>
public static class Build
{
	/// <summary>The main camera and the Canvas-tagged root at scale 0.01.</summary>
	public static Transform Canvas()
	{
		var cam = new GameObject("Main Camera") { tag = "MainCamera" };
		cam.AddComponent<Camera>();
		var canvas = new GameObject("Canvas", typeof(RectTransform)) { tag = "Canvas" };
		canvas.transform.localScale = Vector3.one * 0.01f;
		return canvas.transform;
	}

	/// <summary>A root for a prefab (a popup or the block layer).</summary>
	public static RectTransform Root(string name) => (RectTransform)new GameObject(name, typeof(RectTransform)).transform;

	public static RectTransform Ui(Transform parent, string name, float x = 0, float y = 0)
	{
		var t = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
		t.SetParent(parent, false);
		t.anchoredPosition = new Vector2(x, y);
		return t;
	}

	public static T Ui<T>(Transform parent, string name, float x = 0, float y = 0) where T : Component => Ui(parent, name, x, y).gameObject.AddComponent<T>();

	/// <summary>An object outside the canvas (sprites, armatures), in world units.</summary>
	public static Transform World(Transform parent, string name, float x = 0, float y = 0)
	{
		var t = new GameObject(name).transform;
		t.SetParent(parent, false);
		t.localPosition = new Vector3(x, y, 0);
		return t;
	}

	public static T Add<T>(this Component c) where T : Component => c.gameObject.AddComponent<T>();

	public static T Hide<T>(this T c) where T : Component
	{
		c.gameObject.SetActive(false);
		return c;
	}

	public static RectTransform Size(this RectTransform t, float w, float h)
	{
		t.sizeDelta = new Vector2(w, h);
		return t;
	}

	/// <summary>A button that no script handles.</summary>
	public static Button Button(Transform parent, string name, float x, float y) => Ui<Image>(parent, name, x, y).Add<Button>();

	public static Button Button(Transform parent, string name, UnityAction onClick, float x = 0, float y = 0)
	{
		var b = Button(parent, name, x, y);
		b.onClick.AddPersistentListener(onClick);
		return b;
	}

	public static Button Button<A>(Transform parent, string name, UnityAction<A> onClick, A arg, float x = 0, float y = 0)
	{
		var b = Button(parent, name, x, y);
		b.onClick.AddPersistentListener(onClick, arg);
		return b;
	}

	/// <summary>Wires an EventTrigger entry of the object to a scene method.</summary>
	public static void On(Component c, EventTriggerType type, UnityAction call) => Entry(c, type).AddPersistentListener(call);
	public static void On<A>(Component c, EventTriggerType type, UnityAction<A> call, A arg) => Entry(c, type).AddPersistentListener(call, arg);

	static EventTrigger.TriggerEvent Entry(Component c, EventTriggerType type)
	{
		var trigger = c.GetComponent<EventTrigger>() ?? c.Add<EventTrigger>();
		var entry = new EventTrigger.Entry { eventID = type };
		trigger.triggers.Add(entry);
		return entry.callback;
	}

	/// <summary>A 2D box collider of w x h canvas units, on a canvas object.</summary>
	public static BoxCollider2D Collider(Transform parent, string name, float x, float y, float w, float h)
	{
		var c = Ui<BoxCollider2D>(parent, name, x, y);
		c.size = new Vector2(w, h);
		return c;
	}

	/// <summary>Ten choice icons in a list: each "itemN" holds a hidden "select" marker and a button
	/// named prefix + N that calls choose(N), with a ToolIconButton; icons from `firstLocked` on are
	/// Full_Decora, with a lock.</summary>
	public static Button[] Icons(Transform content, string prefix, UnityAction<int> choose, int firstLocked, System.Func<int, Vector2> place)
	{
		var buttons = new Button[10];
		for (int n = 1; n <= 10; n++)
		{
			var item = Ui(content, "item" + n, place(n).x, place(n).y);
			Ui<Image>(item, "select").Hide();
			var btn = buttons[n - 1] = Button(item, prefix + n, choose, n);
			var icon = btn.Add<ToolIconButton>();
			icon.lockIcon = Ui<Image>(btn.transform, "lock").Hide().gameObject;
			if (n >= firstLocked) icon.iapShopType = IapPopUp.IapShopType.Full_Decora;
		}
		return buttons;
	}

	/// <summary>A CollisionTriggerTool on a drag tool, raising the handler while its drag target lies
	/// on one of the colliders.</summary>
	public static CollisionTriggerTool Trigger(Component tool, UnityAction<CollisionTriggerTool> handler, params Collider2D[] colliders)
	{
		var t = tool.Add<CollisionTriggerTool>();
		t.drager = tool.GetComponent<UGUIDrag>();
		t.colliders = colliders;
		t.onTrigger.AddPersistentListener(handler);
		return t;
	}

	/// <summary>A draggable tool: the drag moves the object itself, or the given child.</summary>
	public static UGUIDrag Tool(Transform parent, string name, float x, float y, bool enabled = true)
	{
		var image = Ui<Image>(parent, name, x, y);
		Ui<Image>(image.transform, "Image");
		var drag = image.Add<UGUIDrag>();
		drag.enabled = enabled;
		return drag;
	}

	/// <summary>Images listed in a page's or popup's preLoadTextures, from StreamingAssets.</summary>
	public static BasePageManager.Asset[] Preload(params string[] paths) => paths.Select(p => new BasePageManager.Asset
	{
		folder = BasePageManager.AssetPath.StreamingAssets, type = BasePageManager.AssetType.Sprite, path = p, pivot = Vector2.one * 0.5f
	}).ToArray();

	/// <summary>The four particle systems every game page has.</summary>
	public static void Particles(GamePageManager page, Transform canvas)
	{
		page.levelfinishParticle = Ui<Particle2DUGUI>(canvas, "levelfinishParticle");
		page.quanpingParticle = Ui<Particle2DUGUI>(canvas, "quanpingParticle");
		page.quanpingsmallParticle = Ui<Particle2DUGUI>(canvas, "quanpingsmallParticle");
		page.togetherParticle = Ui<Particle2DUGUI>(canvas, "togetherParticle");
	}

	/// <summary>An animated model: an Animator with an Armature, and a "slots" child holding one
	/// sprite slot per name (names after "-" start hidden).</summary>
	public static Animator Model(Transform parent, string name, out Transform slots, params string[] slotNames)
	{
		var model = World(parent, name);
		model.Add<Bones2D.Armature>();
		slots = World(model, "slots");
		foreach (var s in slotNames)
		{
			var slot = World(slots, s.TrimStart('-'));
			slot.Add<SpriteRenderer>();
			if (s.StartsWith("-")) slot.gameObject.SetActive(false);
		}
		return model.Add<Animator>();
	}

	/// <summary>A popup prefab: the root with its controller, a full-screen mask and a container.</summary>
	public static T Popup<T>(string name) where T : BasePopUp
	{
		var root = Root(name);
		var popup = root.Add<T>();
		popup.mask = Ui(root, "mask").Size(2000, 2000).Add<Image>();
		popup.container = Ui(root, "container");
		return popup;
	}
}
