/*
 * Marks the view preloaded on Start; subclasses may override PreLoadComplete.
 */
using UnityEngine;

public class BaseView : MonoBehaviour {

	public bool isPreloaded;

	protected void Start () {
		PreLoadComplete ();
	}

	protected virtual void PreLoadComplete () {
		isPreloaded = true;
	}
}
