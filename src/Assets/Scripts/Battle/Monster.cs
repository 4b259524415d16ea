// AI 的神魔：探索關卡、變異神魔的 MonsterID，沒有關卡時依屬性選預設神魔
public static class Monster
{
	public static string getDefMonCombo(int element)
	{
		// Element 7 gives 7 % 5 + 1 = 3, so M-003; element 0 gives M-001.
		return (MainGUI.currentStageInfo != null) ? "" + MainGUI.currentStageInfo["MonsterID"] : "M-00" + (element % 5 + 1);
	}
}
