// Stand-in for the phone SDK's ModuleManager (ad modules): EnterModule reports "module: <name>" (plus " (ad)") to the host's log.
using UnityEngine;

public class ModuleManager
{
	public static ModuleManager Instance { get; } = new ModuleManager();

	public void EnterModule(string name, bool showAd = true)
	{
		Host.Log("module: " + name + (showAd ? " (ad)" : ""));
	}
}
