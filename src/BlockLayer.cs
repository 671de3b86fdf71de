/*
 * Keeps at most one input-blocking layer on the canvas, made from a named Resources prefab.
 */
using UnityEngine;

public class BlockLayer : MonoBehaviour {

	private static BlockLayer s_Current;

	public static void Show (string prefabName) {
		if (s_Current != null)
			return;
		s_Current = Instantiate (Resources.Load<BlockLayer> (prefabName));
		Transform tf = s_Current.transform;
		tf.SetParent (GameObject.FindGameObjectWithTag ("Canvas").transform);
		tf.localPosition = Vector3.zero;
		tf.localScale = Vector3.one;
		tf.SetAsLastSibling ();
	}

	public static void Remove (float delay = 0) {
		if (s_Current == null)
			return;
		Destroy (s_Current.gameObject, delay);
		// Cleared at once, so Show can add a new layer while the old one waits out its delay.
		s_Current = null;
	}
}
