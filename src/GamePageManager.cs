/*
 * Page manager base that adds the end-of-level particles, six step flags and a wait for a scene to
 * unlock.
 */
using System;
using UnityEngine;

public class GamePageManager : BasePageManager {

	public Particle2DUGUI levelfinishParticle, quanpingParticle, quanpingsmallParticle, togetherParticle;
	public bool STEP_1, STEP_2, STEP_3, STEP_4, STEP_5, STEP_6;

	private Action m_SceneLockCallback;

	protected void ShowSceneLock (string sceneName, Action callback) {
		int i = sceneName.Length;
		while (i > 0 && char.IsDigit (sceneName [i - 1]))
			i--;
		// The number comes from the name's trailing digits: "level5" gives 5, and the callback
		// runs now if the map's unlocked level is at least 5, else it is kept until
		// event_unlock_level. The name must end in a digit.
		if (int.Parse (sceneName.Substring (i)) <= UnlockManager.instance.GetUnlockMapLevel ()) {
			callback ();
			return;
		}
		m_SceneLockCallback = callback;
		Messenger.AddListener ("event_unlock_level", OnSceneUnlocked);
	}

	void OnSceneUnlocked () {
		Action callback = m_SceneLockCallback;
		m_SceneLockCallback = null;
		Messenger.RemoveListener ("event_unlock_level", OnSceneUnlocked);
		callback ();
	}

	protected override void OnDestroy () {
		base.OnDestroy ();
		if (m_SceneLockCallback != null) {
			m_SceneLockCallback = null;
			Messenger.RemoveListener ("event_unlock_level", OnSceneUnlocked);
		}
	}
}
