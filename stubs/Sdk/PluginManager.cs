// Stand-in for the phone SDK's PluginManager (native plugins, billing): the network check answers at once with this
// machine's state, billing always answers unpaid (IsAdRemovedByIAP is get-only and false), QuitGame quits.
using System;
using System.Net.NetworkInformation;
using UnityEngine;

public class PluginManager
{
	public static PluginManager Instance { get; } = new PluginManager();

	public bool IsAdRemovedByIAP => false;

	public void AddNetworkCheckCallBack(Action<string> callback)
	{
		callback(NetworkInterface.GetIsNetworkAvailable() ? "online" : "offline");
	}

	public void QuitGame()
	{
		Application.Quit();
	}
}
