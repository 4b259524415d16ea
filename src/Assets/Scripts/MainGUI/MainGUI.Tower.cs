/*
 * Draws the monster collection screen inside MainGUI, with a browse tab (towerType 0) and a fusion
 * tab (towerType 1). On the browse tab the selected monster can be shown, set as active or sold.
 * On the fusion tab, synthMode works as a state machine: 0 is the two-slot setup screen, 1 and 2
 * pick the base and the material from the grid, 3 plays the fusion animation and 4 shows the
 * result report. The fusion flow starts globals.CompositeGold to price a pair and
 * globals.Composite to perform it, then reads Globals.synthPrice, synthOK and synthOBJ as those
 * coroutines fill them in. Animation counters change once per drawTower call, and SSynth runs on a
 * one-second timer. The two OldTmp methods show a 3D model of the selected monster and step
 * through the list on a swipe.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

public partial class MainGUI : BasicView
{
	public virtual void drawTower()
	{
		base.backgroundSrc = "UI_card_bg";
		drawImage(0f, 0f, uiTex("UI_monster_title"));
		// Keeps towerSelect inside the collection's index range before it is used to index
		// Globals.mcards.
		if (towerSelect >= Globals.mcards.Count)
		{
			towerSelect = Globals.mcards.Count - 1;
		}
		else if (towerSelect < 0)
		{
			towerSelect = 0;
		}
		Hashtable cardData = (Hashtable)Globals.mcards[towerSelect];
		string cardId = GetID(cardData);
		Hashtable cardInfo = (Hashtable)Globals.all_card_info[cardId];
		// The tab texture name ends in 1 for the active tab and 0 otherwise.
		if (synthMode == 0 && Button(294f, 0f, uiTex("UI_monster_a" + ((towerType == 0) ? 1 : 0))))
		{
			towerType = 0;
		}
		// Entering the fusion tab clears both slots each time. The sentinels are leftCard -1 and
		// rightCard -2, and synthPrice -2 makes the cost show as "--".
		if (synthMode == 0 && Button(474f, 0f, uiTex("UI_monster_b" + ((towerType == 1) ? 1 : 0))))
		{
			towerType = 1;
			synthMode = 0;
			leftCard = -1;
			rightCard = -2;
			leftSynthObj = null;
			rightSynthObj = null;
			Globals.synthPrice = -2;
			helper.initHelp(28);
		}
		// The back button is hidden during the animation and the report (modes 3 and 4). In the
		// picking modes it returns to the setup screen instead of leaving the menu.
		if (synthMode != 4 && synthMode != 3 && Button(960f, 0f, uiTex("btn_back"), TextAnchor.UpperRight))
		{
			if (synthMode != 0)
			{
				synthMode = 0;
			}
			else
			{
				StartCoroutine(backMenu());
			}
		}
		if (towerType == 1)
		{
			if (synthMode == 0)
			{
				Rect rect = new Rect(80f, 96f, 800f, 530f);
				GUI.Box(rect, string.Empty);
				drawImage(rect.x + 339f, rect.y + 186f, uiTex("UI_monster_mix_arrow"));
				drawImage(rect.x + 73f, rect.y + 33f, uiTex("UI_monster_mix_card1"));
				drawImage(rect.x + 466f, rect.y + 33f, uiTex("UI_monster_mix_card2"));
				if (leftCard >= 0)
				{
					drawCard((int)(rect.x + 86f), (int)(rect.y + 46f), leftSynthObj, false);
				}
				if (rightCard >= 0)
				{
					drawCard((int)(rect.x + 479f), (int)(rect.y + 46f), rightSynthObj, false);
				}
				// Clicking the base slot opens the grid in mode 1. selectedCard is reset, so no
				// preview or confirm button appears until a card is clicked.
				if (GUI.Button(new Rect(rect.x + 73f, rect.y + 33f, 260f, 358f), string.Empty))
				{
					synthMode = 1;
					selectedCard = -1;
				}
				if (leftCard < 0)
				{
					if (helper.helpStep == 28 && !helper.enabled)
					{
						drawImage(rect.x + 73f + arrow_pos_ary[8].x, rect.y + 33f + arrow_pos_ary[8].y, (help_arrow_index != 1) ? "Helper_arrow_1b" : "Helper_arrow_1a", arrow_pos_ary[8].z, 1f);
					}
				}
				else
				{
					// The material slot only responds once a base has been chosen.
					if (GUI.Button(new Rect(rect.x + 466f, rect.y + 33f, 260f, 358f), string.Empty))
					{
						// Refuses when no card could be shown as material. This happens with one
						// card, or with two cards where the base is not active: the other card
						// must then be the active one, and mode 2 hides active monsters.
						if (Globals.mcards.Count <= 1 || (Globals.mcards.Count == 2 && !RuntimeServices.EqualityOperator(leftSynthObj["Active"], 1)))
						{
							showDialog("已無可作爲素材的神魔。");
						}
						else
						{
							synthMode = 2;
							selectedCard = -1;
						}
					}
					if (helper.helpStep == 28 && rightCard < 0 && !helper.enabled)
					{
						drawImage(rect.x + 466f + arrow_pos_ary[8].x, rect.y + 33f + arrow_pos_ary[8].y, (help_arrow_index != 1) ? "Helper_arrow_1b" : "Helper_arrow_1a", arrow_pos_ary[8].z, 1f);
					}
				}
				drawImage(rect.x + 78f, rect.y + 410f, uiTex("UI_monster_mix_bg1"));
				GUI.Label(new Rect(rect.x + 112f, rect.y + 420f, 400f, 36f), "擁有    " + Globals.user_gold);
				GUI.Label(new Rect(rect.x + 112f, rect.y + 460f, 400f, 36f), "費用    " + ((Globals.synthPrice >= 0) ? Globals.synthPrice.ToString() : "--"));
				drawImage(rect.x + 184f, rect.y + 416f, uiTex("money_a"));
				drawImage(rect.x + 184f, rect.y + 456f, uiTex("money_a"));
				// The confirm button needs both slots filled with different objects and a known
				// price (>= 0).
				if (leftCard >= 0 && rightCard >= 0 && !object.ReferenceEquals(leftSynthObj, rightSynthObj) && Globals.synthPrice >= 0)
				{
					if (Globals.synthPrice > Globals.user_gold)
					{
						GUI.contentColor = Color.red;
						GUI.Label(new Rect(rect.x + 512f, rect.y + 460f, 400f, 36f), "金額不足");
						GUI.contentColor = Color.black;
					}
					else
					{
						if (Button(rect.x + 584f, rect.y + 426f, uiTex("btn_ok2")))
						{
							StopMusic();
							synthMode = 3;
							synthPhase = 0;
							int level = UnityBuiltins.parseInt(string.Empty + leftSynthObj["LV"]);
							Hashtable monsterInfo = (Hashtable)Globals.all_card_info[leftSynthObj["MonsterID"]];
							int star = UnityBuiltins.parseInt(string.Empty + monsterInfo["Star"]);
							// Total EXP to reach level L is 15*L*(L-1)/2, and the cap is
							// 20+star*10. For example, level 3 gives lastLvlExp 45 and nextLvlExp
							// 90, and a 2-star card caps at 40 with maxLvlExp 39*40*15/2 = 11700.
							// At the cap, nextLvlExp is -1.
							lastLvlExp = (level - 1) * level * 15 / 2;
							nextLvlExp = (level >= 20 + star * 10) ? (-1) : (level * (level + 1) * 15 / 2);
							maxLvlExp = (20 + star * 10 - 1) * (20 + star * 10) * 15 / 2;
							// In mode 3, synthVisualStep drops by 12 per frame, so 300 gives 25
							// frames of the cards sliding together. synthVisualStepAux then counts
							// 60 frames of the EXP bar filling.
							synthVisualStep = 300;
							synthVisualStepAux = 60;
							extraWait = 200;
							StartCoroutine(globals.Composite(RuntimeServices.UnboxInt32(leftSynthObj["MonsterRecID"]), RuntimeServices.UnboxInt32(rightSynthObj["MonsterRecID"])));
							PlaySound("fuse_first");
						}
						if (helper.helpStep == 28 && leftCard >= 0 && rightCard >= 0 && !helper.enabled)
						{
							drawImage(rect.x + 584f + arrow_pos_ary[9].x, rect.y + 426f + arrow_pos_ary[9].y, (help_arrow_index != 1) ? "Helper_arrow_1b" : "Helper_arrow_1a", arrow_pos_ary[9].z, 1f);
						}
					}
				}
				else if (Globals.synthPrice == -1)
				{
					synthVisualStep += 6;
				}
				else
				{
					drawImage(rect.x + 584f, rect.y + 426f, uiTex("btn_ok2b"));
				}
				if (Globals.synthPrice == -1)
				{
					// The spinner angle advances at 300 degrees per second in 12-degree steps. For
					// example, at Time.time 1.0 it is floor(25)*12 = 300.
					drawImage(445f, 519f, uiTex("00_loading2"), Mathf.FloorToInt(Time.time * 300f / 12f) * 12, 1f);
				}
			}
			else if (synthMode == 1 || synthMode == 2)
			{
				if (selectedCard >= 0)
				{
					drawCard(23, 213, cardData, true);
					// The selected card is previewed on the left. A card already at its level cap
					// gets no confirm button when picking the base.
					if ((synthMode != 1 || !maxLVSelected) && Button(23f + normalCardSize.x / 2f, 560f, uiTex("btn_ok"), TextAnchor.UpperCenter))
					{
						if (synthMode == 1)
						{
							leftCard = selectedCard;
							// towerSelect equals the clicked grid index, because both are set
							// together when a small card is clicked.
							leftSynthObj = (Hashtable)Globals.mcards[towerSelect];
						}
						else if (synthMode == 2)
						{
							rightCard = selectedCard;
							rightSynthObj = (Hashtable)Globals.mcards[towerSelect];
						}
						if (leftCard >= 0 && rightCard >= 0)
						{
							// Once both slots hold a card, the price request starts, and
							// Globals.synthPrice is updated by that coroutine.
							StartCoroutine(globals.CompositeGold(RuntimeServices.UnboxInt32(leftSynthObj["MonsterRecID"]), RuntimeServices.UnboxInt32(rightSynthObj["MonsterRecID"])));
						}
						synthMode = 0;
					}
				}
			}
			else if (synthMode == 3)
			{
				// Copies synthRT into synthTex every frame, then restores whichever render texture
				// was active before.
				RenderTexture active = RenderTexture.active;
				RenderTexture.active = synthRT;
				synthTex.ReadPixels(new Rect(0f, 0f, synthRT.width, synthRT.height), 0, 0);
				synthTex.Apply();
				RenderTexture.active = active;
				base.backgroundSrc = "UI_monster_mix_bg0a";
				drawImage(screenWidth / 2 - 308, 410f, uiTex("UI_monster_mix_bg0b"));
				synthVisualStep -= 12;
				// shownExp starts each frame from the base card's EXP and is then moved toward the
				// fused value.
				int shownExp = UnityBuiltins.parseInt(leftSynthObj["EXP"] + string.Empty);
				if (synthVisualStep <= 0)
				{
					if (Globals.synthOK)
					{
						if (synthVisualStepAux == 60)
						{
							PlaySound("fuse");
						}
						synthVisualStepAux--;
						int newExp = UnityBuiltins.parseInt(string.Empty + Globals.synthOBJ["EXP"]);
						int expGain = newExp - shownExp;
						if (synthVisualStepAux > 0)
						{
							// Linear fill over 60 frames. For example, with aux at 30 the bar
							// shows half the gain. The first visible frame has aux 59, so it shows
							// 1/60 of the gain.
							shownExp += (60 - synthVisualStepAux) * expGain / 60;
							if (UnityBuiltins.parseInt(string.Empty + Globals.synthOBJ["LevelUP"]) == 1)
							{
								drawImage(330f, 0f, uiTex("UI_monster_mix_levelup"));
							}
						}
						else
						{
							shownExp = newExp;
							// Phase 0 fires once: it triggers the explosion, and SSynth sets phase
							// 2 one second later, which hands off to the report in mode 4.
							if (synthPhase == 0)
							{
								synthParticleEffect.SendMessage("showBomb");
								synthPhase = 1;
								Invoke("SSynth", 1f);
							}
							if (synthPhase == 2)
							{
								synthParticleEffect.SendMessage("shutDown");
								synthVisualStep = 60;
								synthVisualStepAux = 60;
								synthMode = 4;
								PlaySound("fuse_finsh");
								tempSynthObj = null;
								// tempSynthObj keeps the base card's pre-fusion stats for the
								// report. leftSynthObj is the Hashtable taken from Globals.mcards,
								// so overwriting it below updates the collection entry itself.
								tempSynthObj = new Hashtable();
								tempSynthObj.Add("LV", leftSynthObj["LV"]);
								tempSynthObj.Add("EXP", leftSynthObj["EXP"]);
								tempSynthObj.Add("HP", leftSynthObj["HP"]);
								tempSynthObj.Add("ATK", leftSynthObj["ATK"]);
								tempSynthObj.Add("DEF", leftSynthObj["DEF"]);
								leftSynthObj["LV"] = Globals.synthOBJ["LV"];
								leftSynthObj["EXP"] = Globals.synthOBJ["EXP"];
								leftSynthObj["HP"] = Globals.synthOBJ["HP"];
								leftSynthObj["ATK"] = Globals.synthOBJ["ATK"];
								leftSynthObj["DEF"] = Globals.synthOBJ["DEF"];
							}
						}
					}
					else
					{
						// When Globals.synthOK is false, the lightning effect is sent instead of
						// the EXP animation.
						synthParticleEffect.SendMessage("showLightening");
					}
					Color color = GUI.color;
					color.a = blinkAlpha;
					GUI.color = color;
					drawImage(480f, 320f, uiTex("UI_monster_mix_light1"), Time.time * 79f, 2.5f, TextAnchor.MiddleCenter);
					Color halfColor = GUI.color;
					halfColor.a = 0.5f;
					GUI.color = halfColor;
					drawImage(480f, 320f, uiTex("UI_monster_mix_light1"), Time.time * 46f, 2.5f, TextAnchor.MiddleCenter);
					GUI.color = Color.white;
					drawImage(screenWidth / 2 - 144, 71f, uiTex("UI_monster_mix_cardeffect1"));
					drawCard(screenWidth / 2 - 117, 98, leftSynthObj, false);
					GUI.DrawTexture(renderRect, synthTex, ScaleMode.ScaleAndCrop);
					drawImage(screenWidth / 2 - 234, 450f, uiTex("UI_monster_mix_expbar_1"));
					if (shownExp < maxLvlExp)
					{
						// Inverts the EXP formula to get the level. For example, E=60 gives
						// sqrt(1+32)=5.745, (5.745-1)/2=2.37, floor 2, so level 3. levelExp is
						// 60-45=15 out of 15*3=45 needed, so the bar shows 33%.
						float shownLevel = (Mathf.Sqrt(1f + 8f * (float)shownExp / 15f) - 1f) * 0.5f;
						shownLevel = Mathf.Floor(shownLevel) + 1f;
						float levelExp = (float)shownExp - (shownLevel - 1f) * shownLevel * 7.5f;
						float levelExpNeeded = 15f * shownLevel;
						float expRatio = levelExp / levelExpNeeded;
						GUI.DrawTexture(new Rect(screenWidth / 2 - 217, 487f, 433f * expRatio, 19f), uiTex("UI_monster_mix_expbar_2"));
						GUI.Label(new Rect(screenWidth / 2 - 30, 483f, 150f, 37f), (int)(100f * expRatio) + "%");
					}
					else
					{
						GUI.DrawTexture(new Rect(screenWidth / 2 - 217, 487f, 433f, 19f), uiTex("UI_monster_mix_expbar_2"));
						GUI.Label(new Rect(screenWidth / 2 - 100, 450f, 150f, 37f), "MAX");
					}
				}
				else
				{
					synthParticleEffect.SendMessage("showHoly");
					// Before contact, each card sits synthVisualStep/2 pixels from the centre
					// line. For example, at step 300 they are 150 px to either side, and they meet
					// at 0.
					drawImage(screenWidth / 2 - 144 + synthVisualStep / 2, 71f, uiTex("UI_monster_mix_cardeffect1"));
					drawCard(screenWidth / 2 - 117 + synthVisualStep / 2, 98, rightSynthObj, false);
					drawImage(screenWidth / 2 - 144 - synthVisualStep / 2, 71f, uiTex("UI_monster_mix_cardeffect1"));
					drawCard(screenWidth / 2 - 117 - synthVisualStep / 2, 98, leftSynthObj, false);
					GUI.DrawTexture(new Rect(screenWidth / 2 - 117 - synthVisualStep / 2, 98f, 233f, 330f), synthTex, ScaleMode.ScaleAndCrop);
					GUI.DrawTexture(new Rect(screenWidth / 2 - 117 + synthVisualStep / 2, 98f, 233f, 330f), synthTex, ScaleMode.ScaleAndCrop);
				}
			}
			else if (synthMode == 4)
			{
				if (synthVisualStep > 0)
				{
					// synthVisualStep starts at 60 and drops by 2 per frame, so the card slides
					// for 30 frames. The report appears only when it reaches 0.
					synthVisualStep -= 2;
				}
				base.backgroundSrc = "UI_monster_mix_bg0a";
				drawImage(screenWidth / 2 - 308, 410f, uiTex("UI_monster_mix_bg0b"));
				if (synthVisualStep == 0)
				{
					drawImage(393f, 102f, uiTex("UI_monster_mix_report"));
					Hashtable resultInfo = (Hashtable)Globals.all_card_info[leftSynthObj["MonsterID"]];
					GUI.color = Color.white;
					jStyle_Title.fontSize = 40;
					GUI.Label(new Rect(440f, 144f, 200f, 40f), string.Empty + resultInfo["Name"], jStyle_Title);
					jStyle_Title.fontSize = 34;
					drawStar(668f, 162f, UnityBuiltins.parseInt(string.Empty + resultInfo["Star"]));
					jStyle_Description.alignment = TextAnchor.UpperRight;
					jStyle_Description.fontSize = 30;
					GUI.color = Color.white;
					// The left column shows the pre-fusion snapshot and the right column at x 728
					// shows the new stats.
					GUI.Label(new Rect(555f, 228f, 80f, 40f), string.Empty + tempSynthObj["LV"], jStyle_Description);
					GUI.Label(new Rect(555f, 282f, 80f, 40f), string.Empty + tempSynthObj["EXP"], jStyle_Description);
					GUI.Label(new Rect(555f, 336f, 80f, 40f), string.Empty + tempSynthObj["HP"], jStyle_Description);
					GUI.Label(new Rect(555f, 390f, 80f, 40f), string.Empty + tempSynthObj["ATK"], jStyle_Description);
					GUI.Label(new Rect(555f, 444f, 80f, 40f), string.Empty + tempSynthObj["DEF"], jStyle_Description);
					if (UnityBuiltins.parseInt(string.Empty + Globals.synthOBJ["LevelUP"]) == 1)
					{
						// New stats turn green on a level-up, and the EXP value is always green.
						GUI.color = Color.green;
					}
					GUI.Label(new Rect(728f, 228f, 80f, 40f), string.Empty + leftSynthObj["LV"], jStyle_Description);
					GUI.Label(new Rect(728f, 336f, 80f, 40f), string.Empty + leftSynthObj["HP"], jStyle_Description);
					GUI.Label(new Rect(728f, 390f, 80f, 40f), string.Empty + leftSynthObj["ATK"], jStyle_Description);
					GUI.Label(new Rect(728f, 444f, 80f, 40f), string.Empty + leftSynthObj["DEF"], jStyle_Description);
					GUI.color = Color.green;
					GUI.Label(new Rect(728f, 282f, 80f, 40f), string.Empty + leftSynthObj["EXP"], jStyle_Description);
					GUI.color = Color.white;
					if (Button(741f, 512f, uiTex("btn_ok2")))
					{
						PlayMusic("default", true);
						// On confirm, the material is removed from the collection and gold is set
						// from the server's value. The base is then reselected by its new index.
						Globals.mcards.Remove(rightSynthObj);
						Globals.user_gold = RuntimeServices.UnboxInt32(Globals.synthOBJ["Gold"]);
						towerSelect = leftCard = Globals.mcards.IndexOf(leftSynthObj);
						synthMode = 0;
						Globals.synthPrice = -2;
						// A base that has reached its cap (star*10+20) is cleared from the slot,
						// so a new base must be picked.
						if (RuntimeServices.EqualityOperator(leftSynthObj["LV"], UnityBuiltins.parseInt(string.Empty + resultInfo["Star"]) * 10 + 20))
						{
							leftCard = -1;
							leftSynthObj = null;
						}
						rightCard = -2;
						rightSynthObj = null;
						helper.initHelp(29);
					}
				}
				drawImage((float)((screenWidth / 2 - 204) * synthVisualStep / 100) + 66f, 100f, uiTex("UI_monster_mix_cardeffect1"));
				drawCard((screenWidth / 2 - 210) * synthVisualStep / 100 + 93, 126, leftSynthObj, false);
				if (synthVisualStep == 0 && UnityBuiltins.parseInt(string.Empty + Globals.synthOBJ["LevelUP"]) == 1)
				{
					drawImage(580f, 96f, uiTex("UI_monster_mix_levelup2"));
					if (UnityBuiltins.parseInt(string.Empty + Globals.synthOBJ["isBonus"]) == 1)
					{
						drawImage(480f, 0f, uiTex("UI_monster_mix_perfect"));
					}
				}
			}
			// Only the picking modes fall through to the card grid below.
			if (synthMode != 1 && synthMode != 2)
			{
				return;
			}
		}
		GUI.Box(deckBoxRect, string.Empty);
		// Scroll height uses ceil(count/4) rows. For example, 9 cards give (9+3)/4 = 3 rows.
		BeginScrollView(deckScrollViewRect, new Vector2(deckScrollViewRect.width, (float)((Globals.mcards.Count + 3) / 4) * smallCardSpace.y));
		int skipped = 0;
		for (int i = 0; i < Globals.mcards.Count; i++)
		{
			Hashtable monster = (Hashtable)Globals.mcards[i];
			// On the fusion tab, mode 1 hides the chosen material and mode 2 hides active monsters
			// and the chosen base. On the browse tab every card is shown.
			if (towerType != 1 || (synthMode != 1 || !object.ReferenceEquals(monster, rightSynthObj)) && (synthMode != 2 || (!RuntimeServices.EqualityOperator(monster["Active"], 1) && !object.ReferenceEquals(monster, leftSynthObj))))
			{
				// Subtracting skipped packs visible cards without gaps. For example, index 5 with
				// one card hidden lands in slot 4, which is row 1, column 0.
				Vector2 slot = new Vector2((float)((i - skipped) % 4) * smallCardSpace.x, (float)((i - skipped) / 4) * smallCardSpace.y);
				Hashtable monsterInfo = (Hashtable)Globals.all_card_info[monster["MonsterID"]];
				int star = UnityBuiltins.parseInt(string.Empty + monsterInfo["Star"]);
				int level = RuntimeServices.UnboxInt32(monster["LV"]);
				// isMaxLV is recomputed for each card before drawSmallCard. maxLVSelected keeps
				// the value for the card that was clicked.
				isMaxLV = ((level != 20 + star * 10) ? false : true);
				if (drawSmallCard(slot.x, slot.y, monster))
				{
					towerSelect = i;
					selectedCard = i;
					maxLVSelected = ((!isMaxLV) ? false : true);
				}
				// If nothing is selected, selection falls back to the active monster.
				if (RuntimeServices.EqualityOperator(monster["Active"], 1) && towerSelect == -1)
				{
					towerSelect = i;
				}
				continue;
			}
			skipped++;
		}
		EndScrollView();
		if (towerType == 0)
		{
			// Changing the sort spinner reruns towerSetting.
			if (Spinner(678, 16, TOWER_SORT_TYPE_STR))
			{
				towerSetting();
			}
			Rect infoRect = new Rect(10f, 96f, 260f, 102f);
			GUI.Box(infoRect, string.Empty);
			GUI.BeginGroup(infoRect);
			GUI.contentColor = Color.white;
			GUI.Label(new Rect(16f, 12f, infoRect.width, 30f), "神魔數 " + Globals.mcards.Count + "/" + Globals.MONSTER_NUM_MAX);
			drawImage(28f, 53f, uiTex("money_a"));
			GUI.Label(new Rect(70f, 54f, infoRect.width, 30f), string.Empty + Globals.user_gold);
			GUI.contentColor = Color.white;
			GUI.EndGroup();
			drawCard(23, 213, cardData, true);
			// Equip and sell are offered only for monsters that are not the active one.
			if (!RuntimeServices.EqualityOperator(cardData["Active"], 1))
			{
				if (Button(23f, 560f, uiTex("btn_equip")))
				{
					StartCoroutine(globals.updateMonster(cardData));
					showDialog("出場神魔設定為[" + cardInfo["Name"] + "]!");
					currentCardID = null;
					towerSetting();
				}
				if (Button(23f + normalCardSize.x, 560f, uiTex("btn_sell2"), TextAnchor.UpperRight))
				{
					sellItemCheck((string)cardData["MonsterID"], 1, cardData["MonsterRecID"], cardData);
				}
			}
			if (helper.helpStep <= 28 && !helper.enabled)
			{
				drawImage(474f + arrow_pos_ary[4].x, arrow_pos_ary[4].y, (help_arrow_index != 1) ? "Helper_arrow_1b" : "Helper_arrow_1a", arrow_pos_ary[4].z, 1f);
			}
		}
	}

	/// <summary>
	/// Called by name through Invoke one second after the explosion. It lets mode 3 move on to the
	/// report.
	/// </summary>
	public virtual void SSynth()
	{
		synthPhase = 2;
	}

	public virtual void towerSettingOldTmp()
	{
		currentState = MenuState.Tower;
		base.backgroundSrc = "UI_fight_bg1";
		if (demoMonster)
		{
			UnityEngine.Object.Destroy(demoMonster);
		}
		// Unlike drawTower, this wraps around: past the end goes to 0, and below 0 goes to the
		// last card.
		if (towerSelect >= Globals.mcards.Count)
		{
			towerSelect = 0;
		}
		else if (towerSelect < 0)
		{
			towerSelect = Globals.mcards.Count - 1;
		}
		Hashtable monster = (Hashtable)Globals.mcards[towerSelect];
		// The previous model was destroyed above, so only one demo model exists at a time. The new
		// one is rotated 150 degrees around the y axis.
		demoMonster = (GameObject)UnityEngine.Object.Instantiate(monsterFBX((string)monster["MonsterID"]), demoMonsterPos.position, Quaternion.Euler(0f, 150f, 0f));
	}

	public virtual void drawTowerOldTmp()
	{
		drawUserInfo();
		GUI.DrawTexture(new Rect(300f, 60 + (screenHeight - 520) / 2, 512f, 512f), renderTex);
		if (towerSelect != -1 && towerSelect < Globals.mcards.Count)
		{
			drawCard(40, 70 + (screenHeight - 520) / 2, Globals.mcards[towerSelect], true);
		}
		// A finished swipe (isUp) steps one monster when rotateTower passes ±0.5. The swipe is
		// then consumed, so it fires only once.
		if (isUp)
		{
			if (rotateTower > 0.5f)
			{
				towerSelect++;
				towerSettingOldTmp();
			}
			else if (rotateTower < -0.5f)
			{
				towerSelect--;
				towerSettingOldTmp();
			}
			rotateTower = 0f;
			isUp = false;
		}
		if (Button(960f, 60f, uiTex("btn_back"), TextAnchor.UpperRight))
		{
			// The demo model is destroyed before leaving so it does not remain in the scene.
			UnityEngine.Object.Destroy(demoMonster);
			demoMonster = null;
			StartCoroutine(backMenu());
		}
	}
}
