/*
 * Tracks one fighter's stats in a card battle: base ATK and DEF, and the round values ATK2 and
 * DEF2. plusAry stores the bonuses and healing from the fighter's own cards, and minusAry stores
 * the penalties and effect from the opponent's cards. Each rebuilds ATK2 and DEF2 from both stored
 * totals, so either may run first. useEquipment adds on top of that, attackBy heals both sides
 * before dealing damage, and reset restores the base values for the next round.
 */
using System;
using System.Collections;
using UnityScript.Lang;

// 是否使用裝備 (compare 的結果)
public enum USEEQ { NO, YES }

// 對戰中的神魔：ATK/DEF 為基本值(含裝備)，ATK2/DEF2 為本回合出卡後的值
public class oneMonster
{
	public string MonsterID, Name, StuntName, StuntDes, StuntBattleDes, magicID;
	public int HP, HPMAX, ATK, ATK2, DEF, DEF2, Attribute, healthValue;
	public bool useMagic, useStunt;
	public UnityScript.Lang.Array equipment = new UnityScript.Lang.Array();
	/// <summary>
	/// These are the totals from the last plusAry and minusAry calls; heal waits here until cure,
	/// called from attackBy, moves it into HP.
	/// </summary>
	private int heal, plusATK, plusDEF, minusATK, minusDEF;
	private string effect = string.Empty;

	public int element { get { return Attribute; } }
	public string name { get { return MonsterID; } }
	public string monname { get { return Name; } }

	public oneMonster() {}

	// 神魔資料 all_card_info[id]，row (玩家的神魔、變異神魔) 有的欄位優先
	public oneMonster(string id, Hashtable row)
	{
		Hashtable info = (Hashtable)Globals.all_card_info[id];
		MonsterID = id;
		Name = "" + (row["Name"] ?? info["Name"]);
		Attribute = UnityBuiltins.parseInt("" + info["Attribute"]);
		HP = UnityBuiltins.parseInt("" + (row["HP"] ?? info["HP"]));
		// Without HP_ALL the maximum equals the HP just resolved, so a row carrying only HP starts
		// at full health.
		HPMAX = UnityBuiltins.parseInt("" + (row["HP_ALL"] ?? HP));
		ATK = ATK2 = UnityBuiltins.parseInt("" + (row["ATK"] ?? info["ATK"]));
		DEF = DEF2 = UnityBuiltins.parseInt("" + (row["DEF"] ?? info["DEF"]));
		StuntName = "" + info["StuntName"];
		StuntDes = "" + info["StuntDes"];
		StuntBattleDes = "" + info["StuntBattleDes"];
	}

	public static Hashtable cardInfo(object card)
	{
		return Globals.all_card_info[MainGUI.GetID(card)] as Hashtable ?? new Hashtable();
	}

	public static int cardValue(object card, string key)
	{
		return UnityBuiltins.parseInt("" + cardInfo(card)[key]);
	}

	// 自己出的卡：攻擊 +MyATKVal、防禦 +MyDEFVal、回復 MyHPVal，有 MagicID 的卡改用法術攻擊
	public virtual void plusAry(UnityScript.Lang.Array cards)
	{
		plusATK = plusDEF = heal = 0;
		useMagic = false;
		foreach (object card in cards)
		{
			plusATK += cardValue(card, "MyATKVal");
			plusDEF += cardValue(card, "MyDEFVal");
			heal += cardValue(card, "MyHPVal");
			if (cardInfo(card)["MagicID"] != null)
			{
				useMagic = true;
				magicID = "" + cardInfo(card)["MagicID"];
			}
		}
		// Example: ATK 100, own cards +30 and opponent's cards -20 give ATK2 110.
		ATK2 = ATK + plusATK - minusATK;
		DEF2 = DEF + plusDEF - minusDEF;
	}

	// 對方出的卡：攻擊 -OppATKVal、防禦 -OppDEFVal，卡上的狀態 (Effect) 落在自己身上
	public virtual void minusAry(UnityScript.Lang.Array cards)
	{
		minusATK = minusDEF = 0;
		effect = string.Empty;
		foreach (object card in cards)
		{
			minusATK += cardValue(card, "OppATKVal");
			minusDEF += cardValue(card, "OppDEFVal");
			if (cardInfo(card)["Effect"] != null)
				effect = "" + cardInfo(card)["Effect"];
		}
		ATK2 = ATK + plusATK - minusATK;
		DEF2 = DEF + plusDEF - minusDEF;
	}

	// 穿著 type 類裝備至少 count 件
	public virtual USEEQ compare(int type, int count)
	{
		foreach (oneEquipment eq in equipment)
			if (eq.type == type)
				count--;
		// Each matching item lowers count; with two weapons, compare(0, 2) gives YES and
		// compare(0, 3) gives NO.
		return (count <= 0) ? USEEQ.YES : USEEQ.NO;
	}

	// 使用裝備：本回合加上裝備的攻擊、防禦
	public virtual void useEquipment(UnityScript.Lang.Array items)
	{
		foreach (object item in items)
		{
			oneEquipment eq = item as oneEquipment;
			if (eq != null)
			{
				// This adds onto the round values, so a later plusAry or minusAry rebuilds ATK2
				// and DEF2 without the equipment.
				ATK2 += eq.ATK;
				DEF2 += eq.DEF;
			}
		}
	}

	// 被 attacker 攻擊：雙方先回復，傷害 = 攻方 ATK2 - 守方 DEF2 (法術只計基本 DEF)，不低於 0；攻方 HP 在 1/3 以下發動必殺，傷害 1.5 倍
	public virtual int attackBy(oneMonster attacker)
	{
		cure();
		attacker.cure();
		// This is checked after the attacker heals; with HPMAX 90 the stunt fires at HP 30 or
		// less, since 30 * 3 <= 90.
		attacker.useStunt = attacker.HP * 3 <= attacker.HPMAX;
		int damage = Math.Max(0, attacker.ATK2 - (attacker.useMagic ? DEF : DEF2));
		if (attacker.useStunt)
			damage = damage * 3 / 2;
		HP = Math.Max(0, HP - damage);
		return damage;
	}

	private void cure()
	{
		// Healing is capped at the missing HP: at 80 of 100 with heal 50, healthValue is 20 and HP
		// ends at 100.
		healthValue = Math.Min(heal, HPMAX - HP);
		HP += healthValue;
		heal = 0;
	}

	// 加上裝備的攻擊、防禦
	public virtual void setAddtionInfo()
	{
		foreach (oneEquipment eq in equipment)
		{
			ATK += eq.ATK;
			DEF += eq.DEF;
		}
		// Each call adds the equipment into the base values again.
		ATK2 = ATK;
		DEF2 = DEF;
	}

	// 回合結束
	public virtual void reset()
	{
		ATK2 = ATK;
		DEF2 = DEF;
		heal = plusATK = plusDEF = minusATK = minusDEF = 0;
		effect = string.Empty;
	}

	public virtual string getEffect()
	{
		return effect;
	}

	public virtual string ElementName()
	{
		// Attribute indexes this six-character string, so 0 gives 闇 and 3 gives 水; a value outside
		// 0 to 5 makes Substring throw.
		return "闇金木水火土".Substring(Attribute, 1);
	}

	public virtual string Dump()
	{
		return Name + " HP:" + HP + "/" + HPMAX + " ATK:" + ATK2 + "/" + ATK + " DEF:" + DEF2 + "/" + DEF;
	}
}
