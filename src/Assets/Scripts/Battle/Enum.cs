// 對戰結果 (Client.win)；這個全域型別遮住 System.Enum，要用 System.Enum 時寫全名
public static class Enum
{
	/// <summary>
	/// Client.win stores these as int, and 0 means no result yet (nextStep resets it).
	/// </summary>
	public enum Finish { LEFT = -1, RIGHT = 1, FIVECARD = 2 }
}
