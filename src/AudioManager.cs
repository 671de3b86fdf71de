/*
 * Plays clips from Resources on child AudioSources of one lasting object. Music keeps one source
 * per path, reused on each play, whose volume is its own value scaled by bgMusicVolume. Sound
 * effects each get a fresh source that is destroyed when its clip ends, and they ignore that
 * scale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour {

	private static AudioManager s_Instance;
	public static AudioManager Instance {
		get {
			// Created on first use and kept across scene loads, so every scene shares the same
			// sources.
			if (s_Instance == null) {
				GameObject go = new GameObject ("AudioManager");
				DontDestroyOnLoad (go);
				s_Instance = go.AddComponent<AudioManager> ();
			}
			return s_Instance;
		}
	}

	private Dictionary<string, AudioSource> m_Music = new Dictionary<string, AudioSource> ();
	private Dictionary<string, float> m_Volume = new Dictionary<string, float> ();
	private float m_BgMusicVolume = 1;

	public float bgMusicVolume {
		get { return m_BgMusicVolume; }
		set {
			m_BgMusicVolume = value;
			foreach (KeyValuePair<string, AudioSource> pair in m_Music)
				pair.Value.volume = m_Volume [pair.Key] * value;
		}
	}

	public void PlayMusic (string path, float volume = 1, bool loop = false, bool stopOthers = false) {
		if (stopOthers) {
			foreach (KeyValuePair<string, AudioSource> pair in m_Music)
				if (pair.Key != path)
					pair.Value.Stop ();
		}
		AudioSource source;
		if (!m_Music.TryGetValue (path, out source)) {
			source = CreateSource (path);
			m_Music [path] = source;
		}
		m_Volume [path] = volume;
		source.clip = Resources.Load<AudioClip> (path);
		source.loop = loop;
		source.volume = volume * m_BgMusicVolume;
		source.Play ();
	}

	public void StopMusicByPath (string path) {
		AudioSource source;
		if (m_Music.TryGetValue (path, out source))
			source.Stop ();
	}

	public void PlaySoundEffect (string path, float volume = 1, float delay = 0) {
		StartCoroutine (PlayEffect (path, volume, delay));
	}

	IEnumerator PlayEffect (string path, float volume, float delay) {
		if (delay > 0)
			yield return new WaitForSeconds (delay);
		AudioSource source = CreateSource (path);
		source.clip = Resources.Load<AudioClip> (path);
		source.volume = volume;
		source.Play ();
		// With no clip, the object is destroyed with no delay.
		Destroy (source.gameObject, source.clip != null ? source.clip.length : 0);
	}

	AudioSource CreateSource (string path) {
		GameObject go = new GameObject (path);
		go.transform.SetParent (transform);
		return go.AddComponent<AudioSource> ();
	}
}
