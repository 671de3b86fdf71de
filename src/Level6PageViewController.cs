/// <summary>
/// Level 6 view; Init does nothing, and BaseView sets the preload flag.
/// </summary>
public class Level6PageViewController : BaseView {

	public void Init()
	{
	}
}
