/// <summary>
/// Global click-lock flags that game code sets and Reset clears.
/// </summary>
public static class EventControl
{
	public static bool isLockedClickOnItem = false;

	public static bool isLockedClickOnGameUIControl;

	public static void Reset()
	{
		isLockedClickOnItem = false;
		isLockedClickOnGameUIControl = false;
	}
}
