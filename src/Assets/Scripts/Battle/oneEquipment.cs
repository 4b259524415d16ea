using System.Collections;
using UnityScript.Lang;

// 穿著的裝備：type 為 activeEquip 的欄位 (0 武器 1 頭具 2 防具 3 足具 4 飾品 5 特殊)
public class oneEquipment
{
	public string id, name;
	public int type, ATK, DEF;

	/// <summary>
	/// id must be a key of all_card_info, or reading info fails on the null lookup.
	/// </summary>
	public oneEquipment(string id, int type)
	{
		Hashtable info = (Hashtable)Globals.all_card_info[id];
		this.id = id;
		this.type = type;
		name = "" + info["Name"];
		ATK = UnityBuiltins.parseInt("" + info["ATK"]);
		DEF = UnityBuiltins.parseInt("" + info["DEF"]);
	}
}
