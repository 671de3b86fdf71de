// Stand-in for the Bones2D armature add-on: ChangeSpriteFrame puts a texture on the SpriteRenderer of the slot of that name.
using UnityEngine;

namespace Bones2D
{
	public class Armature : MonoBehaviour
	{
		public void ChangeSpriteFrame(string slot, Texture texture, Material material)
		{
			ChangeSpriteFrame(slot, texture, material, false);
		}

		public void ChangeSpriteFrame(string slot, Texture texture, Material material, bool flag)
		{
			Transform t = FindSlot(transform, slot);
			SpriteRenderer sr = t != null ? t.GetComponent<SpriteRenderer>() : null;
			Texture2D tex = texture as Texture2D;
			if (sr != null && tex != null)
				sr.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
		}

		static Transform FindSlot(Transform parent, string name)
		{
			for (int i = 0; i < parent.childCount; i++)
			{
				Transform c = parent.GetChild(i);
				if (c.name == name) return c;
				Transform f = FindSlot(c, name);
				if (f != null) return f;
			}
			return null;
		}
	}
}
