/// <summary>
/// Shop types of the lockable items; nothing in the game opens a shop.
/// </summary>
public static class IapPopUp {

	public enum IapShopType
	{
		None,
		Full_Decora
	}
}
