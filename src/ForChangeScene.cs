/// <summary>
/// Holds one scene name in a static field that outlasts scene loads.
/// </summary>
public static class ForChangeScene {

	public static string preSceneName;
}
