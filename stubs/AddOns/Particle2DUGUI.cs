// Stand-in for the Particle2DUGUI UI particle add-on: Play() only reports "particle: <object name>" to the host's log.
using UnityEngine;

public class Particle2DUGUI : MonoBehaviour
{
	public void Play()
	{
		Host.Log("particle: " + gameObject.name);
	}
}
