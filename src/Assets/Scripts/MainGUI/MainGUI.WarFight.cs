/*
 * Draws the crusade screens and the card battle for MainGUI using Unity's immediate-mode GUI, so
 * every draw method runs once per GUI pass and rebuilds the whole screen each time. drawWar lists
 * entries from Globals.warList. Its buttons store the chosen entry in currentStageInfo and then
 * start showWarDetail, a point check for a fight, or an award request. fightSetting sets up the
 * battle scene, the two monster models and the starting hand. drawFighting then reads battle state
 * kept in Client on every frame and starts displayCards, desideCards and animateAttack. Hit-point
 * targets (hp1, hp2) are eased toward by hp1Displayed and hp2Displayed inside drawHealthPoint, and
 * displayHealth raises those targets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Boo.Lang.Runtime;
using UnityScript.Lang;

public partial class MainGUI : BasicView
{
	public virtual void drawWar()
	{
		backgroundSrc = "UI_crusade_bg";
		drawUserInfo();
		if (Button(screenWidth, 0, uiTex("btn_back"), TextAnchor.UpperRight))
		{
			subMenuBack();
		}
		GUI.Box(warBoxRect, string.Empty, rankBoardStyle);
		Label(warTitleRect, "討伐成功獎勵請於七日內領取", new Color(0.7529412f, 0.62352943f, 0.23921569f), TextAnchor.UpperCenter);
		// A null list draws only the frame and title. An empty list shows a placeholder message in
		// place of the scroll view.
		if (RuntimeServices.EqualityOperator(Globals.warList, null))
		{
			return;
		}
		if (Globals.warList.Count == 0)
		{
			Label(warScrollRect, "請繼續探索搜尋變異神魔的蹤跡", Color.white, TextAnchor.UpperCenter);
		}
		else
		{
			// Each entry uses a 150-pixel row, so the scroll content height is 150 times the entry
			// count.
			BeginScrollView(warScrollRect, new Vector2(warScrollRect.width, 150 * Globals.warList.Count));
			for (int i = 0; i < Globals.warList.Count; i++)
			{
				object warObj = Globals.warList[i];
				if (!(warObj is Hashtable))
				{
					warObj = RuntimeServices.Coerce(warObj, typeof(Hashtable));
				}
				Hashtable warInfo = (Hashtable)warObj;
				object monsterObj = warInfo["MonsterInfo"];
				if (!(monsterObj is Hashtable))
				{
					monsterObj = RuntimeServices.Coerce(monsterObj, typeof(Hashtable));
				}
				Hashtable monsterInfo = (Hashtable)monsterObj;
				// The card table is looked up by the monster's ID, and cardInfo supplies the
				// display name.
				object cardObj = Globals.all_card_info[GetID(monsterInfo)];
				if (!(cardObj is Hashtable))
				{
					cardObj = RuntimeServices.Coerce(cardObj, typeof(Hashtable));
				}
				Hashtable cardInfo = (Hashtable)cardObj;
				string doneTime = RuntimeServices.op_Addition(string.Empty, warInfo["DoneTime"]);
				// A DoneTime of "0" marks a battle still in progress. Any other value is printed
				// as the end date and offers the prize button.
				if (doneTime == "0")
				{
					Rect rect = drawImage(0, i * 150, uiTex("UI_crusade_infobar1"));
					GUI.BeginGroup(rect);
					Label(28, 12, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("LV", monsterInfo["LV"]), " 變異"), cardInfo["Name"]), warTextColor1);
					Label(28, 52, RuntimeServices.op_Addition("號召者：", warInfo["NickName"]), warTextColor2);
					Label(28, 92, "戰  況：討伐中", warTextColor2);
					TimeSpan timeSpan = globals.timeLeft(RuntimeServices.op_Addition(string.Empty, warInfo["OpenTime"]), UnityBuiltins.parseInt(RuntimeServices.op_Addition(string.Empty, warInfo["EffectTime"])));
					// Only the first 13 characters of the TimeSpan's string form are shown.
					Label(280, 12, RuntimeServices.op_Addition("剩餘時間：", (object)timeSpan).Substring(0, 13), warTextColor2);
					Label(600, 12, RuntimeServices.op_Addition("所需體力：", warInfo["UseEnergy"]), warTextColor2);
					if (Button(543, 55, "UI_crusade_record"))
					{
						// currentStageInfo refers to the same Hashtable held under "MonsterInfo",
						// so these writes also change that entry in warList.
						currentStageInfo = monsterInfo;
						currentStageInfo["BattleID"] = warInfo["BattleID"];
						currentStageInfo["Name"] = RuntimeServices.op_Addition("變異", cardInfo["Name"]);
						StartCoroutine_Auto(showWarDetail());
					}
					if (Button(720, 55, "UI_crusade_fight"))
					{
						// The fight starts only when the user's action points cover UseEnergy.
						// Otherwise the extra-use dialog opens. SceneFbxName is set here because
						// fightSetting later loads that scene.
						if (Globals.user_ActionPoint >= UnityBuiltins.parseInt(RuntimeServices.op_Addition(string.Empty, warInfo["UseEnergy"])))
						{
							currentStageInfo = monsterInfo;
							currentStageInfo["BattleID"] = warInfo["BattleID"];
							currentStageInfo["Name"] = RuntimeServices.op_Addition("變異", cardInfo["Name"]);
							SceneFbxName = "fight_a02";
							StartCoroutine_Auto(globals.checkUserPoint(UnityBuiltins.parseInt(RuntimeServices.op_Addition(string.Empty, warInfo["UseEnergy"])), "WAR"));
						}
						else
						{
							showUseExtraDialog();
						}
					}
					GUI.EndGroup();
				}
				else
				{
					Rect rect2 = drawImage(0, i * 150, uiTex("UI_crusade_infobar2"));
					GUI.BeginGroup(rect2);
					Label(28, 12, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("LV", monsterInfo["LV"]), " 變異"), cardInfo["Name"]), warTextColor1);
					Label(28, 52, RuntimeServices.op_Addition("號召者：", warInfo["NickName"]), warTextColor2);
					Label(28, 92, "戰  況：討伐成功", warTextColor2);
					Label(280, 12, RuntimeServices.op_Addition("結束日期：", doneTime), warTextColor2);
					if (Button(543, 55, "UI_crusade_record"))
					{
						currentStageInfo = monsterInfo;
						currentStageInfo["BattleID"] = warInfo["BattleID"];
						currentStageInfo["Name"] = RuntimeServices.op_Addition("變異", cardInfo["Name"]);
						StartCoroutine_Auto(showWarDetail());
					}
					// Because of the short-circuit &&, checkMonsterMax runs only on the frame the
					// prize button is clicked.
					if (Button(720, 55, "UI_crusade_prize") && checkMonsterMax())
					{
						object battleId = warInfo["BattleID"];
						if (!(battleId is string))
						{
							battleId = RuntimeServices.Coerce(battleId, typeof(string));
						}
						StartCoroutine_Auto(globals.getWarAward((string)battleId));
						// The loading dialog and isLoading are set right after the award coroutine
						// starts; that coroutine runs on later frames.
						showDialog("loading...");
						isLoading = true;
					}
					GUI.EndGroup();
				}
			}
			EndScrollView();
		}
	}

	/// <summary>
	/// The order matters: the loading state is shown, the coroutine waits for getWarDetail on
	/// currentStageInfo, and only then does the state switch to WarDetail. drawWarDetail reads keys
	/// such as HP, HP_ALL and BattleDetailList from currentStageInfo, so switching first would draw
	/// before the detail request finished.
	/// </summary>
	public virtual IEnumerator showWarDetail()
	{
		nowLoading();
		yield return StartCoroutine_Auto(globals.getWarDetail(currentStageInfo));
		currentState = MenuState.WarDetail;
		loadingComplete();
		ResetScrollView();
	}

	public virtual void drawWarDetail()
	{
		// showInfo switches this screen to the friend-detail view. Otherwise it draws the battle
		// record.
		if (showInfo)
		{
			backgroundSrc = "rank_bg";
			drawImage(new Vector2(133, 20), uiTex("rank_title_bg"));
			drawImage(new Vector2(-13, -24), uiTex("UI_friend_title"));
			StartCoroutine_Auto(drawFriendDetail());
		}
		else
		{
			backgroundSrc = "UI_crusade_bg";
			drawImage(192, 32, uiTex("rank_title_bg"));
			drawImage(0, -6, uiTex("UI_crusade_title"));
			Label(448, 42, "記  錄", new Color(0.8627451f, 0.20784314f, 0.019607844f), 40);
			if (Button(screenWidth, 0, uiTex("btn_back2"), TextAnchor.UpperRight))
			{
				StartCoroutine_Auto(warSetting());
			}
			GUI.Box(warBoxRect, string.Empty, rankBoardStyle);
			Rect rect = drawImage(warBoxRect.x + 15f, warBoxRect.y + 21f, uiTex("UI_crusade_infobar3"));
			GUI.BeginGroup(rect);
			drawImage(-17, -17, cardTex(RuntimeServices.op_Addition(RuntimeServices.op_Addition(string.Empty, currentStageInfo["MonsterID"]), "_l")));
			Label(223, 26, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("LV", currentStageInfo["LV"]), " "), currentStageInfo["Name"]), warTextColor1, 35);
			int hp = UnityBuiltins.parseInt(RuntimeServices.op_Addition(string.Empty, currentStageInfo["HP"]));
			// hpAll is a float so the divisions below are fractional and not integer division.
			float hpAll = UnityBuiltins.parseInt(RuntimeServices.op_Addition(string.Empty, currentStageInfo["HP_ALL"]));
			// The bar's width and its texture coordinates share the same ratio, so the texture is
			// cropped, not stretched. For example, HP 300 of 1200 gives a width of 108.25 pixels
			// and a horizontal texture coordinate span of 0.25.
			GUI.DrawTextureWithTexCoords(new Rect(294, 120, 433 * hp / hpAll, 19), uiTex("UI_crusade_hpbar"), new Rect(0, 0, hp / hpAll, 1), true);
			Label(new Rect(294, 124, 433, 19), RuntimeServices.op_Addition(RuntimeServices.op_Addition((object)hp, "/"), (object)hpAll), Color.white, 24f, TextAnchor.MiddleCenter);
			GUI.EndGroup();
			object detailObj = currentStageInfo["BattleDetailList"];
			if (!(detailObj is List<object>))
			{
				detailObj = RuntimeServices.Coerce(detailObj, typeof(List<object>));
			}
			List<object> detailList = (List<object>)detailObj;
			// Each participant row is 100 pixels tall.
			BeginScrollView(warDetailRect, new Vector2(warDetailRect.width, 100 * detailList.Count));
			for (int i = 0; i < detailList.Count; i++)
			{
				object playerObj = detailList[i];
				if (!(playerObj is Hashtable))
				{
					playerObj = RuntimeServices.Coerce(playerObj, typeof(Hashtable));
				}
				Hashtable playerInfo = (Hashtable)playerObj;
				rect = drawImage(0, i * 100, uiTex("UI_crusade_infobar4"));
				GUI.BeginGroup(rect);
				drawImage(20, 7, uiTex("UI_crusade_playerbg"));
				// Clicking a participant's avatar sets friendsMode to 5 and opens that player's
				// info through setShowFriend.
				if (Button(25, 14, uiTex(RuntimeServices.op_Addition("Char_s_", playerInfo["Gender"]))))
				{
					friendsMode = 5;
					StartCoroutine_Auto(setShowFriend(playerInfo));
				}
				Label(125, 15, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("LV.", playerInfo["LV"]), " "), playerInfo["NickName"]), warTextColor2);
				Label(125, 50, "累計傷害               攻擊次數", warTextColor2);
				Label(270, 52, RuntimeServices.op_Addition(string.Empty, playerInfo["ATK_Total"]), warTextColor1);
				Label(600, 52, RuntimeServices.op_Addition(string.Empty, playerInfo["count"]), warTextColor1);
				GUI.EndGroup();
			}
			EndScrollView();
		}
	}

	/// <summary>
	/// Prepares a battle. It plays music, loads the scene named by SceneFbxName at towerPos, spawns
	/// both monsters, deals five hand cards and resets the HP fields. Music is the WAR track when
	/// Client.you is "WAR". Otherwise Random.Range(0, 4) picks a suffix from 0 to 3. enemyHead
	/// ranges from 1 to 5.
	/// </summary>
	public virtual IEnumerator fightSetting()
	{
		Client.gameState = 0;
		rankBoardStyle.normal.background = uiTex("UI_fight_top03b_2");
		rankBoardStyle.border = new RectOffset(15, 10, 15, 15);
		if (Client.you == "WAR")
		{
			PlayMusic("suppress_fight", true);
		}
		else
		{
			PlayMusic(RuntimeServices.op_Addition("fight", (object)UnityEngine.Random.Range(0, 4)), true);
		}
		enemyHead = UnityEngine.Random.Range(1, 6);
		// Clearing yourCards means drawFighting does not start displayCards until the opponent's
		// cards arrive.
		Client.yourCards = null;
		movingPos = towerPos.position + new Vector3(0f, 5 * fscale, 5 * fscale);
		slowlyPos = towerPos.position;
		// The state switches to Fighting before the scene load is awaited.
		currentState = MenuState.Fighting;
		yield return StartCoroutine_Auto(loadScene(SceneFbxName, towerPos.position));
		object monsterId = Globals.CurrentMonsterInfo["MonsterID"];
		if (!(monsterId is string))
		{
			monsterId = RuntimeServices.Coerce(monsterId, typeof(string));
		}
		// The player's monster is chosen by Globals.CurrentMonsterInfo["MonsterID"], and the
		// GameObject is also named after that ID.
		myMonObj = (GameObject)UnityEngine.Object.Instantiate(monsterFBX((string)monsterId), monsterPos1.position, monsterPos1.rotation);
		object monsterName = Globals.CurrentMonsterInfo["MonsterID"];
		if (!(monsterName is string))
		{
			monsterName = RuntimeServices.Coerce(monsterName, typeof(string));
		}
		myMonObj.name = (string)monsterName;
		monsterObjects[0] = myMonObj;
		myMonObj.animation.CrossFade("ready");
		showEffect("Conjuring", monsterPos1);
		// The opponent model comes from Monster.getDefMonCombo using the player's monster element,
		// and it is placed at monsterPos2.
		yourMonObj = (GameObject)UnityEngine.Object.Instantiate(monsterFBX(Monster.getDefMonCombo(Globals.myMonInfo.element)), monsterPos2.position, monsterPos2.rotation);
		monsterObjects[1] = yourMonObj;
		yourMonObj.animation.CrossFade("ready");
		showEffect("Conjuring", monsterPos2);
		handCards = Globals.getHandCards();
		Client.myHandCards.Clear();
		// Five cards are popped from Globals.getHandCards, so that stack needs at least five
		// cards.
		Client.myHandCards.Push(handCards.Pop());
		Client.myHandCards.Push(handCards.Pop());
		Client.myHandCards.Push(handCards.Pop());
		Client.myHandCards.Push(handCards.Pop());
		Client.myHandCards.Push(handCards.Pop());
		int i = 0;
		while (i < 5)
		{
			deside[i] = 0;
			// Hand slot i starts at x = 980 + i*1000, off the right edge. drawFighting then moves
			// it 20% of the way toward targetPos[i] each frame, so the cards slide in.
			cardPos[i] = new Vector2(980 + i * 1000, screenHeight - handcardPos.y);
			targetPos[i] = new Vector2(handcardPos.x + i * handcardPos.z, screenHeight + frameAdjust.y - handcardPos.y);
			i++;
		}
		// Zeroing hp1max and hp2max makes drawFighting reload both max and current HP from Client
		// once fightStep reaches 2.
		hp2max = 0f;
		hp2 = 0;
		hp2Displayed = 0;
		hp1max = 0f;
		hp1 = 0;
		hp1Displayed = 0;
	}

	/// <summary>
	/// Draws the top battle bar: two HP bars, their numbers, the floating heal or damage numbers,
	/// and both portraits. It also eases the displayed HP toward the target HP on each call.
	/// </summary>
	public virtual void drawHealthPoint()
	{
		GUI.color = tintColor;
		drawImage(331, -22 - frameAdjust.y, uiTex("UI_fight_top02"));
		GUI.color = Color.white;
		int top = (int)(-frameAdjust.y);
		int fightStep = Client.fightStep;
		// During fight steps 3 to 8, the centre badge shows one of two textures depending on
		// Client.isAttack.
		if (fightStep >= 3 && fightStep <= 8)
		{
			drawImage(452, top, uiTex(!Client.isAttack ? "UI_fight_top05b" : "UI_fight_top05a"));
		}
		else
		{
			drawImage(452, top, uiTex("UI_fight_top05"));
		}
		GUI.DrawTexture(new Rect(0, top, 356, 80), uiTex("UI_fight_top03"));
		// A negative width mirrors the left frame onto the right side.
		GUI.DrawTexture(new Rect(960, top, -356, 80), uiTex("UI_fight_top03"));
		if (hp1max > 0f)
		{
			float ratio = hp1Displayed / hp1max;
			if (ratio > 0f)
			{
				GUI.DrawTextureWithTexCoords(new Rect(76, top + 20, 260f * ratio, 22), uiTex("UI_fight_top04"), new Rect(0, 0, 1 * ratio, 1), true);
			}
		}
		if (hp2max > 0f)
		{
			float ratio = hp2Displayed / hp2max;
			if (ratio > 0f)
			{
				// The opponent's bar is anchored at x = 884 and has a negative width, so it fills
				// leftward.
				GUI.DrawTextureWithTexCoords(new Rect(884, top + 20, -260f * ratio, 22), uiTex("UI_fight_top04"), new Rect(0, 0, 1 * ratio, 1), true);
			}
		}
		if (hp1max > 0f)
		{
			GUI.Label(new Rect(12, top + 16, 360, 40), RuntimeServices.op_Addition(RuntimeServices.op_Addition((object)hp1Displayed, "/"), (object)hp1max), middleCenterStyle);
		}
		if (hp2max > 0f)
		{
			GUI.Label(new Rect(594, top + 16, 360, 40), RuntimeServices.op_Addition(RuntimeServices.op_Addition((object)hp2Displayed, "/"), (object)hp2max), middleCenterStyle);
		}
		// hp1alpha counts down from 100 by one per call. It sets the opacity (alpha*0.01) and
		// raises the number from 0.3 to 0.4 scene units times fscale. A negative value runs the
		// same fade upward toward 0 and draws the negated Client.myValue.
		if (hp1alpha > 0)
		{
			hp1alpha--;
			Color color = GUI.color;
			color.a = hp1alpha * 0.01f;
			GUI.color = color;
			drawNumber3D(monsterPos1.position + new Vector3(0f, (0.4f - hp1alpha * 0.001f) * fscale, 0f), Client.myHealthValue);
			color = GUI.color;
			color.a = 1f;
			GUI.color = color;
		}
		else if (hp1alpha < 0)
		{
			hp1alpha++;
			Color color = GUI.color;
			color.a = -hp1alpha * 0.01f;
			GUI.color = color;
			drawNumber3D(monsterPos1.position + new Vector3(0f, (0.4f + hp1alpha * 0.001f) * fscale, 0f), -Client.myValue);
			color = GUI.color;
			color.a = 1f;
			GUI.color = color;
		}
		if (hp2alpha > 0)
		{
			hp2alpha--;
			Color color = GUI.color;
			color.a = hp2alpha * 0.01f;
			GUI.color = color;
			drawNumber3D(monsterPos2.position + new Vector3(0f, (0.4f - hp2alpha * 0.001f) * fscale, 0f), Client.yourHealthValue);
			color = GUI.color;
			color.a = 1f;
			GUI.color = color;
		}
		else if (hp2alpha < 0)
		{
			hp2alpha++;
			Color color = GUI.color;
			color.a = -hp2alpha * 0.01f;
			GUI.color = color;
			drawNumber3D(monsterPos2.position + new Vector3(0f, (0.4f + hp2alpha * 0.001f) * fscale, 0f), -Client.myValue);
			color = GUI.color;
			color.a = 1f;
			GUI.color = color;
		}
		// The displayed HP moves 20% of the remaining gap per call and snaps once within 5. For
		// example, 0 toward 100 gives 20, then 36, and so on.
		if (Mathf.Abs(hp1Displayed - hp1) > 5)
		{
			hp1Displayed = (int)(hp1Displayed + (hp1 - hp1Displayed) * 0.2f);
		}
		else
		{
			hp1Displayed = hp1;
		}
		if (Mathf.Abs(hp2Displayed - hp2) > 5)
		{
			hp2Displayed = (int)(hp2Displayed + (hp2 - hp2Displayed) * 0.2f);
		}
		else
		{
			hp2Displayed = hp2;
		}
		drawImage(6, top, uiTex(RuntimeServices.op_Addition("Char_s_", (object)Globals.user_gender)));
		drawImage(954, top, uiTex(RuntimeServices.op_Addition("Char_s_r", (object)enemyHead)), TextAnchor.UpperRight);
	}

	/// <summary>
	/// Draws a monster's stat panel and returns the new expanded state, which the caller stores and
	/// passes back in on the next frame. A null monster draws nothing and returns false.
	/// </summary>
	public virtual bool drawMonsterInfo(int x, int y, oneMonster info, bool toggle)
	{
		bool result;
		if (RuntimeServices.EqualityOperator(info, null))
		{
			result = false;
		}
		else
		{
			y = (int)(y - frameAdjust.y);
			info.getEffect();
			int height = 180;
			int width = 180;
			// A negative x measures from the right edge of the 960-wide layout. For example, x =
			// -6 gives 960 - 180 - 6 = 774.
			if (x < 0)
			{
				x = 960 - width + x;
			}
			if (toggle)
			{
				height = 290;
			}
			// An invisible button covering the panel flips the expanded state. Expanding raises
			// the panel height from 180 to 290 and adds the stunt text.
			if (GUI.Button(new Rect(x, y, width, height), string.Empty))
			{
				toggle = !toggle;
			}
			GUI.Box(new Rect(x, y, width, height), string.Empty, rankBoardStyle);
			drawImage(x + 65, y - 24 + height, (!toggle) ? uiTex("btn_down") : uiTex("btn_up"));
			drawImage(x + 12, y + 50, uiTex("UI_fight_top06"));
			jStyle_Title.fontSize = 30;
			GUI.Label(new Rect(x, y + 35, width, 40), info.Name, jStyle_Title);
			drawImage(x + 114, y + 100, cardTex(RuntimeServices.op_Addition(RuntimeServices.op_Addition("card_element", (object)info.Attribute), "_l")));
			drawImage(x + 10, y + 80, cardTex("card_btn_1_l"));
			drawImage(x + 10, y + 120, cardTex("card_btn_2_l"));
			// ATK2 and DEF2 are compared with base ATK and DEF. A higher ATK is red, a higher DEF
			// is cyan, a lower value of either is gray, and an equal value is white.
			if (info.ATK2 > info.ATK)
			{
				GUI.color = Color.red;
			}
			else if (info.ATK2 < info.ATK)
			{
				GUI.color = Color.gray;
			}
			else
			{
				GUI.color = Color.white;
			}
			GUI.Label(new Rect(x + 22, y + 80 + 4, 220f, 40f), RuntimeServices.op_Addition("  ", (object)info.ATK2));
			if (info.DEF2 > info.DEF)
			{
				GUI.color = Color.cyan;
			}
			else if (info.DEF2 < info.DEF)
			{
				GUI.color = Color.gray;
			}
			else
			{
				GUI.color = Color.white;
			}
			GUI.Label(new Rect(x + 22, y + 120 + 4, 220f, 40f), RuntimeServices.op_Addition("  ", (object)info.DEF2));
			GUI.color = Color.white;
			string text = string.Empty;
			if (toggle)
			{
				text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\u3000\n必殺:", info.StuntName), "\n條件:"), info.StuntDes), "\n"), info.StuntBattleDes);
			}
			jStyle_Description.fontSize = 20;
			jStyle_Description.alignment = TextAnchor.UpperLeft;
			GUI.Label(new Rect(x + 14, y + 140, 160f, 200f), text, jStyle_Description);
			result = toggle;
		}
		return result;
	}

	// 對戰畫面：血條、雙方神魔資訊、手牌 (點選後按 btn_ok 出牌；自動模式 5 秒未出牌時自動選)、對手的牌、必殺、攻擊動畫
	public virtual void drawFighting()
	{
		if (Client.fightStep >= 2)
		{
			// HP is loaded from Client only while hp1max is still 0, which is the reset value from
			// fightSetting.
			if (hp1max == 0f)
			{
				hp1max = Client.myMonInfo.HPMAX;
				hp1 = Client.myMonInfo.HP;
				hp2max = Client.yourMonInfo.HPMAX;
				hp2 = Client.yourMonInfo.HP;
			}
			toggleInfo1 = drawMonsterInfo(6, 46, Client.myMonInfo, toggleInfo1);
			toggleInfo2 = drawMonsterInfo(-6, 46, Client.yourMonInfo, toggleInfo2);
		}
		drawHealthPoint();
		Label(new Rect(roundDisplayPos.x - 150, roundDisplayPos.y, 300, 40), "第" + (Client.round + 1) + "回合", Color.white, TextAnchor.UpperCenter);
		// Card selection is open only in fight steps 3 or 5 while no opponent cards are shown. In
		// auto mode, a selection is made once 5 seconds pass after timeStamp.
		bool choosing = (Client.fightStep == 3 || Client.fightStep == 5) && Client.yourCards == null;
		bool auto = choosing && Client.isAuto && Time.time - timeStamp > 5f;
		// Slots 0 to 4 hold the player's hand and slots 5 to 9 hold the opponent's cards. All ten
		// ease toward their targets every frame.
		for (int i = 0; i < 10; i++)
		{
			cardPos[i] += (targetPos[i] - cardPos[i]) * 0.2f;
		}
		for (int i = 0; i < Client.myHandCards.length; i++)
		{
			// A clicked card toggles its deside flag while selection is open. A selected card is
			// raised 30 pixels.
			if (drawSmallCard(cardPos[i].x, cardPos[i].y - deside[i] * 30, Client.myHandCards[i]) && choosing)
			{
				deside[i] = 1 - deside[i];
			}
		}
		if (!choosing)
		{
			isAutoCardDesided = false;
		}
		else if (!isAutoCardDesided && (Button(940, 440, uiTex("btn_ok"), TextAnchor.LowerRight) || auto))
		{
			isAutoCardDesided = true;
			if (auto)
			{
				// Matched IDs are removed as they are used, so repeated IDs count only as often as
				// listed. For example, ids [7,7,9] with hand [7,3,7,7,9] selects slots 0, 2 and 4.
				IList ids = client.getMyCards(3, Client.clientState);
				for (int i = 0; i < Client.myHandCards.length; i++)
				{
					deside[i] = ids.Contains(GetID(Client.myHandCards[i])) ? 1 : 0;
					if (deside[i] == 1) ids.Remove(GetID(Client.myHandCards[i]));
				}
			}
			StartCoroutine(desideCards());
		}
		if (Client.yourCards != null)
		{
			// This starts every frame while yourCards is set. The isAnimate guard in displayCards
			// makes the extra starts exit at once.
			StartCoroutine(displayCards());
			for (int i = 0; i < Client.yourCards.length && i < 5; i++)
			{
				drawSmallCard(cardPos[i + 5].x, cardPos[i + 5].y, Client.yourCards[i]);
			}
		}
		drawStunt();
		if (Client.animateAttack)
		{
			// The flag is cleared before the coroutine starts, so each attack request plays one
			// animation. isAttack decides which side is the attacker.
			Client.animateAttack = false;
			if (Client.isAttack)
			{
				StartCoroutine(animateAttack(Client.myMonInfo, Client.yourMonInfo, myMonObj, yourMonObj));
			}
			else
			{
				StartCoroutine(animateAttack(Client.yourMonInfo, Client.myMonInfo, yourMonObj, myMonObj));
			}
		}
	}

	public virtual IEnumerator desideCards()
	{
		return new DesideCardsIterator(this).GetEnumerator();
	}

	/// <summary>
	/// Shows the opponent's cards, then sweeps them off screen. It ends by clearing yourCards and
	/// resetting timeStamp, which reopens selection and restarts the 5-second auto timer.
	/// </summary>
	public virtual IEnumerator displayCards()
	{
		if (isAnimate)
		{
			yield break;
		}
		isAnimate = true;
		animeState = 0;
		int i = 5;
		while (i < 10)
		{
			// Slot 5 lands at displayCardPos.x, and each later slot is displayCardPos.z further
			// right. The slots are placed at once, not eased.
			targetPos[i] = new Vector2(displayCardPos.x - 5 * displayCardPos.z + i * displayCardPos.z, displayCardPos.y);
			cardPos[i] = targetPos[i];
			i++;
		}
		if (Client.isAuto)
		{
			yield return new WaitForSeconds(0.5f);
		}
		else
		{
			// The pause lasts 0.5 seconds plus 0.5 per card outside auto mode. For example, three
			// cards give 2 seconds.
			yield return new WaitForSeconds(0.5f + Client.yourCards.length * 0.5f);
		}
		animeState = 1;
		i = 5;
		while (i < 10)
		{
			targetPos[i] = new Vector2(960 + smallCardSize.x, -smallCardSize.y);
			// Only slots holding a card play the sound and wait 0.1 seconds, so empty slots leave
			// without delay.
			if (i - 5 < Client.yourCards.length)
			{
				PlaySound("movecards");
				yield return new WaitForSeconds(0.1f);
			}
			i++;
		}
		Client.yourCards = null;
		isAnimate = false;
		animeState = 0;
		timeStamp = Time.time;
	}

	/// <summary>
	/// A positive healthValue adds to the target HP and sets the fade counter to 100.
	/// drawHealthPoint then shows the floating number and eases the bar up.
	/// </summary>
	public virtual void displayHealth()
	{
		if (Client.yourMonInfo.healthValue > 0)
		{
			hp2alpha = 100;
			Client.yourHealthValue = Client.yourMonInfo.healthValue;
			hp2 += Client.yourMonInfo.healthValue;
		}
		if (Client.myMonInfo.healthValue > 0)
		{
			hp1alpha = 100;
			Client.myHealthValue = Client.myMonInfo.healthValue;
			hp1 += Client.myMonInfo.healthValue;
		}
	}
}
