/// <summary>
/// Registers a builder for each scene and each prefab the code loads from Resources. Each part of
/// the game adds its own in its file.
/// </summary>
public static partial class Scenes
{
	public static void Register()
	{
		RegisterPages();
		RegisterLevel1();
		RegisterLevel2();
		RegisterLevel3();
		RegisterLevel4();
		RegisterLevel5();
		RegisterLevel6();
	}

	static partial void RegisterPages();
	static partial void RegisterLevel1();
	static partial void RegisterLevel2();
	static partial void RegisterLevel3();
	static partial void RegisterLevel4();
	static partial void RegisterLevel5();
	static partial void RegisterLevel6();
}
