/*
 * Overlay that survives the scene change and loads the scene named in UnlockManager.loadingScenes
 * after half a second. It stays until the new page manager calls Remove.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour {

	public static Loading current;

	void Awake () {
		current = this;
		DontDestroyOnLoad (gameObject);
	}

	IEnumerator Start () {
		yield return new WaitForSeconds (0.5f);
		SceneManager.LoadScene (UnlockManager.loadingScenes);
	}

	public void Remove () {
		if (current == this)
			current = null;
		Destroy (transform.root.gameObject);
	}

	void OnDestroy () {
		if (current == this)
			current = null;
	}
}
