/*
 * Routes main-menu and sub-menu selections and runs the summon screen, from choosing a summon to
 * showing the card it returns. selectMenuItem maps numeric item ids to screen setups; drawSubMenu
 * draws a grid of buttons whose ids run from 100. On the summon screen, a button passes a currency
 * check and a capacity check, then sets selectSummon and summonType and either calls DoSummon at
 * once or hands its name to a confirm dialog. DoSummon starts globals.doSummon, which fills
 * Globals.recievedCardInfo. drawSummon then picks a view from the shared static summonState: 1
 * animates, 2 and 3 show the result, and summonSetting resets it to 0.
 */
using System;
using System.Collections;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

public partial class MainGUI : BasicView
{
	public virtual void selectMenuItem(object item)
	{
		// While lockMenuSelect is 0 or more, only the locked item passes; the one exception is
		// item 99 when the lock is above 100. For example, lock 102 lets 99 through, but lock 3 or
		// lock 100 blocks it. Ids are boxed objects, so each check uses the Boo runtime equality.
		if (lockMenuSelect >= 0 && !Boo.Lang.Runtime.RuntimeServices.EqualityOperator(item, lockMenuSelect))
		{
			if (lockMenuSelect <= 100 || !Boo.Lang.Runtime.RuntimeServices.EqualityOperator(item, 99))
			{
				return;
			}
		}
		// Both menuIconName.Length and 0 open explore, so an id one past the last icon also goes
		// there.
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(item, menuIconName.Length) || Boo.Lang.Runtime.RuntimeServices.EqualityOperator(item, 0))
		{
			exploreState = 1;
			exploreSetting();
		}
		else if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(item, 1))
		{
			towerSetting();
		}
		else if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(item, 2))
		{
			deckSetting(0);
		}
		else if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(item, 3))
		{
			if (SIMPLE_VER)
			{
				summonSetting();
			}
			else if (helper.helpStep == 46)
			{
				gotoEquipStore();
			}
			else
			{
				gotoItemStore();
			}
		}
		else if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(item, 4))
		{
			summonSetting();
		}
		else if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(item, 99))
		{
			currentState = MenuState.SubMenu;
		}
		else if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(item, 100))
		{
			// Ids 100 to 109 come from drawSubMenu, which adds 100 to the grid index.
			if (Globals.user_LV < 10)
			{
				showDialog("人物等級需達10級");
			}
			else
			{
				equipSetting(0);
			}
		}
		else if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(item, 101))
		{
			achiSetting();
		}
		else if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(item, 102))
		{
			StartCoroutine_Auto(warSetting());
		}
		else if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(item, 103))
		{
			ActivateWebView(Globals.HELP_URL);
		}
		else if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(item, 104))
		{
			// The news page gets the user id, check key, platform type and device type as query
			// parameters appended to NEWS_URL.
			ActivateWebView(
				Globals.NEWS_URL + 
				"?UserID=" + 
				Globals.user_ID + 
				"&CheckKey=" + 
				Globals.CheckKey + 
				"&SalesPlatform=" + 
				globals.getPlatformType() + 
				"&DeviceType=" + 
				globals.getDeviceType());
		}
		else if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(item, 105))
		{
			currentState = MenuState.Promotion;
			ResetScrollView();
		}
		else if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(item, 106))
		{
			if (Globals.user_LV < 4)
			{
				showDialog("人物等級需達4級");
			}
			else
			{
				friendsSetting();
			}
		}
		else if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(item, 107))
		{
			currentState = MenuState.Setting;
		}
		else if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(item, 108))
		{
			giftBoxSetting();
		}
		else if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(item, 109))
		{
			emailSetting();
		}
	}

	public virtual void subMenuBack()
	{
		selectMenuItem(99);
	}

	public virtual void drawSubMenu()
	{
		backgroundSrc = "rank_bg";
		if (Button(960, 0, uiTex("btn_back"), TextAnchor.UpperRight))
		{
			StartCoroutine_Auto(backMenu());
		}
		drawImage(0, 0, uiTex("menu_title_b0"));
		// Once an email is registered, only 9 buttons are drawn, which hides index 9 (id 109,
		// emailSetting).
		int itemCount = 10;
		if (Globals.isRegistEmail != 0)
		{
			itemCount = 9;
		}
		for (int i = 0; i < itemCount; i++)
		{
			// Four columns, 169 apart; rows are 161 apart. For example, i = 5 gives x = 189 + 169
			// = 358 and y = 115 + 161 = 276.
			int btnX = 189 + 169 * (i % 4);
			int btnY = 115 + 161 * (i / 4);
			if (Button(btnX, btnY, uiTex(Boo.Lang.Runtime.RuntimeServices.op_Addition("menu_btn_", i + 1))))
			{
				selectMenuItem(i + 100);
			}
			// Indexes 2, 6 and 8 get a badge from notice flags, and index 9 gets one while no
			// email is registered. help_arrow_index shifts the badge vertically, so it moves in
			// step with the helper arrow.
			if (i == 2)
			{
				if (Globals.haveWarAward == 1 || Globals.haveWar == 1)
				{
					drawImage(btnX + 95, btnY - 15 + help_arrow_index, "btn_more");
				}
			}
			else if (i == 6)
			{
				if (Globals.haveFriendGift == 1 || Globals.haveFriendInvited == 1)
				{
					drawImage(btnX + 95, btnY - 15 + help_arrow_index, "btn_more");
				}
			}
			else if (i == 8)
			{
				if (Globals.haveGiftBoxNotice == 1)
				{
					drawImage(btnX + 95, btnY - 15 + help_arrow_index, "btn_more");
				}
			}
			else if (i == 9 && Globals.isRegistEmail == 0)
			{
				drawImage(btnX + 95, btnY - 15 + help_arrow_index, "btn_more");
			}
			// The arrow marks the locked button only while the helper is not enabled, using offset
			// entry 5 of arrow_pos_ary.
			if (lockMenuSelect == i + 100 && !helper.enabled)
			{
				drawImage(btnX + arrow_pos_ary[5].x, btnY + arrow_pos_ary[5].y, (help_arrow_index == 1) ? "Helper_arrow_1a" : "Helper_arrow_1b", arrow_pos_ary[5].z, 1f);
			}
		}
	}

	/// <summary>
	/// Resets the summon screen to its selection view (summonState 0) and restarts its music. A
	/// help step of 12 or less is moved to 15. Any earlier demoMonster is destroyed first so that
	/// only one particle object exists at a time.
	/// </summary>
	public virtual void summonSetting()
	{
		rankBoardStyle.normal.background = this.uiTex("rank_board1");
		rankBoardStyle.border = new RectOffset(20, 20, 20, 20);
		this.currentState = MenuState.Summon;
		MainGUI.summonState = 0;
		this.PlayMusic("summon_bgm", true);
		if (this.helper.helpStep <= 12)
		{
			this.helper.initHelp(15);
		}
		if (this.demoMonster)
		{
			UnityEngine.Object.Destroy(this.demoMonster);
		}
		UnityEngine.Object particlePrefab = Resources.Load("Particals/lavaSimpeBlue");
		this.demoMonster = (UnityEngine.Object.Instantiate(particlePrefab, this.demoMonsterPos.position + this.summonParticalPos, Quaternion.identity) as GameObject);
	}

	public virtual void drawSummon()
	{
		if (MainGUI.summonState == 1)
		{
			this.drawSummonAnimation();
		}
		else if (MainGUI.summonState == 2 || MainGUI.summonState == 3)
		{
			this.drawSummonResult();
		}
		else
		{
			this.backgroundSrc = "UI_summon_bg";
			// The full version past help step 17 scrolls a 1870-high area holding the three paid
			// panels plus the free panel in summonRect4. Otherwise only the free panel is drawn,
			// with tutorial arrows for steps 15 and 16.
			if (!MainGUI.SIMPLE_VER && this.helper.helpStep > 17)
			{
				this.BeginScrollView(this.summonScrollRect, new Vector2(960f, 1870f));
				this.drawPaidSummon();
				GUI.BeginGroup(this.summonRect4, string.Empty, this.rankBoardStyle);
				this.drawFreeSummon();
				GUI.EndGroup();
				this.EndScrollView();
			}
			else
			{
				GUI.BeginGroup(this.summonScrollRect, string.Empty, this.rankBoardStyle);
				this.drawFreeSummon();
				GUI.EndGroup();
				if (this.helper.helpStep == 15 && !this.helper.enabled)
				{
					this.drawImage(this.summonScrollRect.x + 660 + this.arrow_pos_ary[3].x, this.summonScrollRect.y + 15 + this.arrow_pos_ary[3].y, (MainGUI.help_arrow_index == 1) ? "Helper_arrow_1a" : "Helper_arrow_1b", this.arrow_pos_ary[3].z, 1f);
				}
				if (this.helper.helpStep == 16 && !this.helper.enabled)
				{
					this.drawImage(this.summonScrollRect.x + 675 + this.arrow_pos_ary[3].x, this.summonScrollRect.y + 250 + this.arrow_pos_ary[3].y, (MainGUI.help_arrow_index == 1) ? "Helper_arrow_1a" : "Helper_arrow_1b", this.arrow_pos_ary[3].z, 1f);
				}
			}
			// The back button, title and balances are drawn after the panels, so they appear on
			// top of them.
			if (this.Button(960, 0, this.uiTex("btn_back"), TextAnchor.UpperRight))
			{
				this.StartCoroutine_Auto(this.backMenu());
			}
			this.drawImage(-8, -8, this.uiTex("UI_summon_title"));
			this.drawImage(286, 31, this.uiTex("UI_summon_info"));
			this.Label(346, 36, string.Empty + this.globals.user_token, new Color(253 / 255f, 250 / 255f, 211 / 255f));
			this.Label(678, 36, string.Empty + Globals.user_SummonPoint, new Color(253 / 255f, 250 / 255f, 211 / 255f));
		}
	}

	/// <summary>
	/// Draws three panels with the same layout. Each reads a card-info entry, coerces it to a
	/// Hashtable and parses its Token field as the cost. The button's &amp;&amp; chain
	/// short-circuits, so the checks run only on a click, and a failed token check skips the
	/// capacity check.
	/// </summary>
	public virtual void drawPaidSummon()
	{
		Hashtable summonInfo = null;
		int cost = default(int);
		GUI.BeginGroup(this.summonRect1, string.Empty, this.rankBoardStyle);
		object rareMonsterEntry = Globals.all_card_info["U-002"];
		if (!(rareMonsterEntry is Hashtable))
		{
			rareMonsterEntry = Boo.Lang.Runtime.RuntimeServices.Coerce(rareMonsterEntry, typeof(Hashtable));
		}
		summonInfo = (Hashtable)rareMonsterEntry;
		cost = UnityBuiltins.parseInt(string.Empty + summonInfo["Token"]);
		this.drawImage(450, 10, this.uiTex("UI_summon_subtitle_bg"), TextAnchor.UpperCenter);
		this.Label(new Rect(0f, 20f, 920f, 40f), "稀有神魔召喚", this.summonTitleColor, 30f, TextAnchor.UpperCenter);
		this.drawImage(36, 112, this.uiTex("UI_summon_banner1"));
		// Type 1 pairs with checkMonsterMax, while types 2 and 3 use checkCardMax. The same
		// summonType later picks the result subtitle texture.
		if (this.Button(675, 162, this.uiTex("UI_summon_start")) && this.checkToken(cost) && this.checkMonsterMax())
		{
			this.selectSummon = "U-002";
			MainGUI.summonType = 1;
			// DoSummon is not called here. Its name goes to showDialog alongside a null first
			// entry, so the summon starts from the dialog and not from this click.
			this.showDialog("確定以" + cost + "元寶召喚稀有神魔?", new string[]
			{
				null,
				"DoSummon"
			});
		}
		this.Label(680, 372, "每回：" + cost + "元寶", this.summonCostColor);
		GUI.EndGroup();
		GUI.BeginGroup(this.summonRect2, string.Empty, this.rankBoardStyle);
		object rareCreatureEntry = Globals.all_card_info["U-004"];
		if (!(rareCreatureEntry is Hashtable))
		{
			rareCreatureEntry = Boo.Lang.Runtime.RuntimeServices.Coerce(rareCreatureEntry, typeof(Hashtable));
		}
		summonInfo = (Hashtable)rareCreatureEntry;
		cost = UnityBuiltins.parseInt(string.Empty + summonInfo["Token"]);
		this.drawImage(450, 10, this.uiTex("UI_summon_subtitle_bg"), TextAnchor.UpperCenter);
		this.Label(new Rect(0f, 20f, 920f, 40f), "稀有活物召喚", this.summonTitleColor, 30f, TextAnchor.UpperCenter);
		this.drawImage(36, 112, this.uiTex("UI_summon_banner2"));
		if (this.Button(675, 162, this.uiTex("UI_summon_start")) && this.checkToken(cost) && this.checkCardMax())
		{
			this.selectSummon = "U-004";
			MainGUI.summonType = 2;
			this.showDialog("確定以" + cost + "元寶召喚稀有活物?", new string[]
			{
				null,
				"DoSummon"
			});
		}
		this.Label(680, 372, "每回：" + cost + "元寶", this.summonCostColor);
		GUI.EndGroup();
		GUI.BeginGroup(this.summonRect3, string.Empty, this.rankBoardStyle);
		object magicEntry = Globals.all_card_info["U-005"];
		if (!(magicEntry is Hashtable))
		{
			magicEntry = Boo.Lang.Runtime.RuntimeServices.Coerce(magicEntry, typeof(Hashtable));
		}
		summonInfo = (Hashtable)magicEntry;
		cost = UnityBuiltins.parseInt(string.Empty + summonInfo["Token"]);
		this.drawImage(450, 10, this.uiTex("UI_summon_subtitle_bg"), TextAnchor.UpperCenter);
		this.Label(new Rect(0f, 20f, 920f, 40f), "奇術召喚", this.summonTitleColor, 30f, TextAnchor.UpperCenter);
		this.drawImage(36, 112, this.uiTex("UI_summon_banner3"));
		if (this.Button(675, 162, this.uiTex("UI_summon_start")) && this.checkToken(cost) && this.checkCardMax())
		{
			this.selectSummon = "U-005";
			MainGUI.summonType = 3;
			this.showDialog("確定以" + cost + "元寶召喚特殊奇術? ", new string[]
			{
				null,
				"DoSummon"
			});
		}
		this.Label(680, 372, "每回：" + cost + "元寶", this.summonCostColor);
		GUI.EndGroup();
	}

	/// <summary>
	/// Point-cost summons call DoSummon directly, with no confirm dialog. Help steps decide which
	/// is visible: the first at step 15 or 17 and above, the second from step 16. So at step 16,
	/// only the second one shows.
	/// </summary>
	public virtual void drawFreeSummon()
	{
		object monsterEntry = Globals.all_card_info["U-001"];
		if (!(monsterEntry is Hashtable))
		{
			monsterEntry = Boo.Lang.Runtime.RuntimeServices.Coerce(monsterEntry, typeof(Hashtable));
		}
		Hashtable summonInfo = (Hashtable)monsterEntry;
		int cost = UnityBuiltins.parseInt(string.Empty + summonInfo["SummonPoint"]);
		this.drawImage(35, 35, this.uiTex("UI_summon_banner4"));
		if (this.helper.helpStep == 15 || this.helper.helpStep >= 17)
		{
			if (this.Button(675, 15, this.uiTex("UI_summon_start")) && this.checkSummonPoint(cost) && this.checkMonsterMax())
			{
				this.selectSummon = "U-001";
				MainGUI.summonType = 1;
				this.DoSummon();
			}
			this.Label(660, 215, "每回：" + cost + "召喚點數", this.summonCostColor);
		}
		if (this.helper.helpStep >= 16)
		{
			object cardEntry = Globals.all_card_info["U-003"];
			if (!(cardEntry is Hashtable))
			{
				cardEntry = Boo.Lang.Runtime.RuntimeServices.Coerce(cardEntry, typeof(Hashtable));
			}
			summonInfo = (Hashtable)cardEntry;
			cost = UnityBuiltins.parseInt(string.Empty + summonInfo["SummonPoint"]);
			this.drawImage(35, 270, this.uiTex("UI_summon_banner5"));
			if (this.Button(675, 250, this.uiTex("UI_summon_start")) && this.checkSummonPoint(cost) && this.checkCardMax())
			{
				this.selectSummon = "U-003";
				MainGUI.summonType = 2;
				this.DoSummon();
			}
			this.Label(660, 450, "每回：" + cost + "召喚點數", this.summonCostColor);
		}
	}

	/// <summary>
	/// Passes when the token balance covers the cost. For example, 30 tokens against a cost of 50
	/// returns false and shows both numbers. When PAID_AVAILIBLE is set, the dialog also offers
	/// gotoTokenStore.
	/// </summary>
	public virtual bool checkToken(int cost)
	{
		int result;
		if (this.globals.user_token >= cost)
		{
			result = 1;
		}
		else
		{
			if (!MainGUI.PAID_AVAILIBLE)
			{
				this.showDialog("元寶不足\n持有元寶：" + this.globals.user_token + "\n所需元寶：" + cost);
			}
			else
			{
				this.showDialog("元寶不足，立即補充?\n\n持有元寶：" + this.globals.user_token + "\n所需元寶：" + cost, new string[]
				{
					null,
					"gotoTokenStore"
				});
			}
			result = 0;
		}
		return result != 0;
	}

	/// <summary>
	/// Same pattern as checkToken but for summon points; the shortfall dialog offers
	/// friendsSetting.
	/// </summary>
	public virtual bool checkSummonPoint(int cost)
	{
		int result;
		if (Globals.user_SummonPoint >= cost)
		{
			result = 1;
		}
		else
		{
			this.showDialog("點數不足，快去激勵好友!\n\n持有點數：" + Globals.user_SummonPoint + "\n所需點數：" + cost, new string[]
			{
				null,
				"friendsSetting"
			});
			result = 0;
		}
		return result != 0;
	}

	/// <summary>
	/// fadeInAlpha = 1 starts the flash fade in drawSummonAnimation. timeStamp starts its
	/// five-second minimum. The card starts at y 720, below the view, so it can rise. The doSummon
	/// coroutine uses selectSummon, so selectSummon must be set before this is called.
	/// </summary>
	public virtual void DoSummon()
	{
		this.fadeInAlpha = 1f;
		MainGUI.timeStamp = Time.time;
		this.summonCardPos = new Vector2(480f, 720f);
		this.StartCoroutine_Auto(this.globals.doSummon(this.selectSummon));
		this.StopMusic();
		this.PlaySound("summon");
	}

	public virtual void drawSummonAnimation()
	{
		this.backgroundSrc = "UI_summon_bg2";
		// glowAlpha swings between 0.6 and 1.0, while pulseAlpha below swings between 0 and 1.
		// GUI.color is restored to alpha 1 after each so that later draws stay opaque.
		float glowAlpha = 0.8f + Mathf.Sin(Time.time * this.summonBlinkFrequency) * 0.2f;
		Color color = GUI.color;
		color.a = glowAlpha;
		GUI.color = color;
		this.drawImage(480, 320, this.uiTex("UI_summon_light1"), 0f, 2.2f, TextAnchor.MiddleCenter);
		color = GUI.color;
		color.a = 1f;
		GUI.color = color;
		this.drawImage(480, 254, this.uiTex("UI_summon_light6"), TextAnchor.UpperCenter);
		float pulseAlpha = 0.5f + Mathf.Sin(Time.time * this.summonBlinkFrequency) * 0.5f;
		color = GUI.color;
		color.a = pulseAlpha;
		GUI.color = color;
		this.drawImage(480, 254, this.uiTex("UI_summon_light7"), TextAnchor.UpperCenter);
		color = GUI.color;
		color.a = 1f;
		GUI.color = color;
		// fadeInAlpha falls by 0.05 per call, so the flash lasts about 20 calls before the card
		// effect starts.
		if (this.fadeInAlpha <= 0f)
		{
			GUI.BeginGroup(this.summonCardRect);
			this.drawFrameImage(this.summonCardPos, this.uiTex("UI_summon_cardeffect1"), 0, new Vector2(1f, 1f), 0, new Vector2((this.summonCardPos.y <= 82f) ? this.blinkAlpha : 1f, 1f), TextAnchor.UpperCenter);
			GUI.EndGroup();
			// The card rises 2 per call, from 720 to 82, which takes about 319 calls. After that,
			// the animation ends only when more than 5 seconds have passed since DoSummon,
			// blinkAlpha is above 0.85 and a card has arrived.
			if (!(this.summonCardPos.y <= 82f))
			{
				this.summonCardPos.y -= 2f;
			}
			else if (!(Time.time - MainGUI.timeStamp <= 5f) && !(this.blinkAlpha <= 0.85f) && Globals.recievedCardInfo != null)
			{
				this.isDown = true;
			}
			// The background swaps to the shaking version only while the sine is above 0.8, which
			// gives short periodic flashes.
			if (!(Mathf.Sin(Time.time * this.summonQuakeFrequency) <= 0.8f))
			{
				this.backgroundSrc = "UI_summon_bg2a";
			}
		}
		else
		{
			color = GUI.color;
			color.a = this.fadeInAlpha;
			GUI.color = color;
			this.drawImage(480, 320, this.uiTex("00"), 0f, 30f, TextAnchor.MiddleCenter);
			this.fadeInAlpha -= 0.05f;
		}
		GUI.DrawTexture(this.renderRect, this.renderTex, ScaleMode.ScaleAndCrop, true, 0f);
		// Resets timeStamp for the 1.4-second reveal and places the card at x 336 for state 2.
		if (this.isDown && Globals.recievedCardInfo != null)
		{
			MainGUI.timeStamp = Time.time;
			MainGUI.summonState = 2;
			this.summonCardPos = new Vector2(336f, 82f);
			this.PlaySound("summon_finish");
			this.isDown = false;
		}
	}

	public virtual void drawSummonResult()
	{
		this.backgroundSrc = "UI_summon_bg2";
		Color color = GUI.color;
		color.a = this.fadeInAlpha;
		GUI.color = color;
		// fadeInAlpha climbs back by 0.05 per call up to 1, so the backdrop grows from scale 2.2
		// to 2.5 as it fades in.
		this.drawImage(480, 320, this.uiTex("UI_summon_bg3"), 0f, 2.2f + this.fadeInAlpha * 0.3f, TextAnchor.MiddleCenter);
		color = GUI.color;
		color.a = 1f;
		GUI.color = color;
		if (!(this.fadeInAlpha >= 1f))
		{
			this.fadeInAlpha += 0.05f;
		}
		this.drawImage(480, 254, this.uiTex("UI_summon_light6"), TextAnchor.UpperCenter);
		if (MainGUI.summonState == 2)
		{
			color = GUI.color;
			color.a = this.blinkAlpha;
			GUI.color = color;
			// The two light layers use angles of Time.time times 79 and times 46, so they turn at
			// different rates.
			this.drawImage(480, 320, this.uiTex("UI_monster_mix_light1"), Time.time * 79f, 2.5f, TextAnchor.MiddleCenter);
			color = GUI.color;
			color.a = 0.5f;
			GUI.color = color;
			this.drawImage(480, 320, this.uiTex("UI_monster_mix_light1"), Time.time * 46f, 2.5f, TextAnchor.MiddleCenter);
			color = GUI.color;
			color.a = 1f;
			GUI.color = color;
			this.drawImage(this.summonCardPos.x, this.summonCardPos.y, this.uiTex("UI_summon_cardeffect1"));
			this.drawCard((int)(this.summonCardPos.x + 28), (int)(this.summonCardPos.y + 28), Globals.recievedCardInfo, false);
			// State 3 begins only after 1.4 seconds and while blinkAlpha is under 0.2.
			if (!(Time.time - MainGUI.timeStamp <= 1.4f) && !(this.blinkAlpha >= 0.2f))
			{
				MainGUI.summonState = 3;
			}
		}
		else if (MainGUI.summonState == 3)
		{
			this.drawImage(this.summonCardPos.x, this.summonCardPos.y, this.uiTex("UI_summon_cardeffect1"));
			Hashtable cardInfo = this.drawCard((int)(this.summonCardPos.x + 28), (int)(this.summonCardPos.y + 28), Globals.recievedCardInfo, false);
			// If drawCard returns no info, the received card is logged and cleared, and the screen
			// resets to its selection view.
			if (cardInfo == null)
			{
				UnityEngine.Debug.LogError("drawSummonResult: Card info = " + Bootstrapper.infoDetail(Globals.recievedCardInfo));
				Globals.recievedCardInfo = null;
				this.summonSetting();
				return;
			}
			if (!(this.summonCardPos.x <= 75f))
			{
				// Each call closes 7% of the gap to 74. From 336, the first step gives 336 - 18.34
				// = 317.66. Because the target is below the 75 threshold, the slide always ends.
				this.summonCardPos.x = this.summonCardPos.x + (74f - this.summonCardPos.x) * 0.07f;
			}
			else
			{
				this.drawImage(480, 0, this.uiTex("UI_summon_subtitle" + MainGUI.summonType), TextAnchor.UpperCenter);
				// The panel x follows the card: at x 75, 388 + (75 - 82) × 1.6 = 376.8.
				Rect position = this.drawImage(388 + (this.summonCardPos.x - 82f) * 1.6f, 100, this.uiTex("UI_summon_infobg"));
				GUI.BeginGroup(position);
				this.jStyle_Title.fontSize = 40;
				GUI.Label(new Rect(46f, 36f, 200f, 50f), string.Empty + cardInfo["Name"], this.jStyle_Title);
				if (Boo.Lang.Runtime.RuntimeServices.ToBool(cardInfo["Star"]))
				{
					this.drawStar(270f, 60f, UnityBuiltins.parseInt(string.Empty + cardInfo["Star"]));
				}
				this.Label(new Rect(52f, 116f, 400f, 230f), string.Empty + cardInfo["Description"], new Color(0.9822222f, 0.853333354f, 0.786666691f), TextAnchor.UpperLeft);
				if (this.summonCardPos.x <= 75f && this.Button(346, 376, this.uiTex("btn_ok2")))
				{
					// Confirming advances the tutorial from 15 to 16 or from 16 to 17. Clearing
					// recievedCardInfo before summonSetting keeps a later animation from seeing
					// the old card.
					if (this.helper.helpStep == 15)
					{
						this.helper.initHelp(16);
					}
					else if (this.helper.helpStep == 16)
					{
						this.helper.initHelp(17);
					}
					Globals.recievedCardInfo = null;
					this.summonSetting();
				}
				GUI.EndGroup();
			}
		}
	}

	/// <summary>
	/// Wraps BattleResultSequence's enumerator so the caller gets an IEnumerator.
	/// </summary>
	public virtual IEnumerator rewardSetting()
	{
		return new BattleResultSequence(this).GetEnumerator();
	}
}
