// Stand-in for the phone SDK's AndroidHelper: hands out the Android billing manager object (reached on Android only).
using UnityEngine;

public static class AndroidHelper
{
	public static AndroidJavaObject getIapManagerAndroidObject()
	{
		return new AndroidJavaObject("IapManager");
	}
}
