/*
 * Draws, in immediate mode, the card views, the pop-up dialogs and several menu screens of
 * MainGUI, so each method redraws its part and reads button clicks every time it is called. Three
 * flags, isShowCard, isWarTicket and isShowUse, are the shared state: showRecieveCard and
 * showUseExtraDialog set them, drawDialog chooses a dialog from them, and onCloseDialog clears all
 * three. drawCard and drawSmallCard draw the card faces used by the dialogs, and drawCard also
 * edits the passed card record when its equip buttons are pressed. The remaining methods draw the
 * player header, the information, announcement, settings and opponent-pick screens from Globals
 * and Client data.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;

public partial class MainGUI : BasicView
{
	
	/// <summary>
	/// Draws numOfStar star images from right to left, starting at x+100 and moving 25 left each
	/// time; 3 stars land at x+100, x+75 and x+50, and zero or a negative count draws nothing.
	/// </summary>
	public virtual void drawStar(float x, float y, int numOfStar)
	{
		for (int i = 0; i < numOfStar; i++)
		{
			drawImage(x+100-25*i, y, cardTex("card_btn_3_l"));
		}
	}
	
	/// <summary>
	/// Returns the card's info table so callers can read fields such as Name; returns null and
	/// draws nothing when GetID gives null or no info can be found.
	/// </summary>
	public virtual Hashtable drawCard(int x, int y, object card, bool showEquipButton)
	{
		Hashtable rec = card as Hashtable;
		string id = GetID(card);
		// When the catalog has no entry, the record itself serves as info; a non-Hashtable card
		// with no catalog entry gives null.
		Hashtable info = id == null ? null : (Globals.all_card_info[id] as Hashtable ?? rec);
		if (info == null) return null;
		// Lookup helper: a non-null value on the owned record overrides the catalog value for the
		// same key.
		Func<string, object> v = k => (rec != null && rec[k] != null) ? rec[k] : info[k];
		drawImage(new Rect(x, y, normalCardSize.x, normalCardSize.y), cardTex(id + "_l"));
		Label(new Rect(x, y + 10, normalCardSize.x, 40), string.Empty + info["Name"], Color.white, 26, TextAnchor.MiddleCenter);
		drawStar(x + 8, y + 50, Convert.ToInt32(info["Star"]));
		if (info["Attribute"] != null) drawImage(x + 180, y + 8, cardTex("card_element" + info["Attribute"] + "_l"));
		if (v("LV") != null) Label(x + 16, y + 230, "LV" + v("LV"), Color.white);
		if (v("HP") != null) Label(x + 110, y + 230, "HP " + v("HP"), Color.white);
		// When neither the record nor the info has ATK or DEF, the MyATKVal or MyDEFVal field of
		// info is used instead.
		object atk = v("ATK") ?? info["MyATKVal"], def = v("DEF") ?? info["MyDEFVal"];
		if (atk != null) { drawImage(x + 10, y + 270, cardTex("card_btn_1_l")); Label(x + 50, y + 272, string.Empty + atk, Color.white); }
		if (def != null) { drawImage(x + 120, y + 270, cardTex("card_btn_2_l")); Label(x + 160, y + 272, string.Empty + def, Color.white); }
		if (showEquipButton && rec != null && currentState == MenuState.Deck)
		{
			// Compares the boxed value with 1 through the Boo runtime, not by the object reference
			// that a plain == on object would use, so a stored int 1 matches.
			bool inHand = Boo.Lang.Runtime.RuntimeServices.EqualityOperator(rec["HandCard"], 1);
			if (Button(x + normalCardSize.x / 2, y + normalCardSize.y + 17, uiTex(inHand ? "btn_unequip" : "btn_equip"), TextAnchor.UpperCenter))
			{
				rec["HandCard"] = inHand ? 0 : 1;
				// The flag is set before CheckHandCardNum runs, so the check counts this card;
				// when that call returns 1, the equip is reverted and the error dialog opens.
				if (!inHand && globals.CheckHandCardNum() == 1) { rec["HandCard"] = 0; showDialog(Globals.HanCardErrorMessage); }
			}
		}
		else if (showEquipButton && rec != null && currentState == MenuState.Equip)
		{
			// Each equipType slot holds at most one record, and worn == rec compares Hashtable
			// references.
			Hashtable worn = Globals.activeEquip[equipType];
			if (Button(x + normalCardSize.x / 2, y + normalCardSize.y + 17, uiTex(worn == rec ? "btn_unequip" : "btn_equip"), TextAnchor.UpperCenter))
			{
				// Only equipping is checked with isAbleToDress; unequipping the worn record is
				// always allowed.
				if (worn != rec && !globals.isAbleToDress(info)) showDialog(Globals.unable_to_dress);
				else
				{
					// Clears the old item first. If rec was the worn one, the result is rec
					// inactive and the slot null; otherwise rec becomes active and fills the slot.
					// updateEquipEffect runs after the slot changes.
					if (worn != null) worn["Active"] = 0;
					rec["Active"] = worn == rec ? 0 : 1;
					Globals.activeEquip[equipType] = worn == rec ? null : rec;
					globals.updateEquipEffect();
				}
			}
		}
		return info;
	}
	
	/// <summary>
	/// Returns true on the frame the card is clicked; the LV caption appears only for Hashtable
	/// records that have LV.
	/// </summary>
	public virtual bool drawSmallCard(float x, float y, object card)
	{
		Hashtable rec = card as Hashtable;
		bool clicked = Button(new Rect(x, y, smallCardSize.x, smallCardSize.y), cardTex(GetID(card)), true);
		if (rec != null && rec["LV"] != null) Label(new Rect(x, y + smallCardSize.y - 30, smallCardSize.x, 30), "LV" + rec["LV"], Color.white, 20, TextAnchor.MiddleCenter);
		return clicked;
	}
	
	/// <summary>
	/// Priority order is card reward, then war monster, then the use-item dialog, then the base
	/// dialog.
	/// </summary>
	public override void drawDialog()
	{
		if (isShowCard)
		{
			// 抽卡序列
			drawRecieveCard ();
		}
		else if (isWarTicket)
		{
			// 變異神魔出現序列
			drawRecieveWarTicket();
		}
		else if (isShowUse)
		{
			drawUseDialog();
		}
		else
		{
			base.drawDialog();
		}
	}
	
	public override void onCloseDialog ()
	{
		isShowUse = false;
		isShowCard = false;
		isWarTicket = false;
	}
	
	/// <summary>
	/// A pending received card is handled before a war monster, and each flag stops its sequence
	/// from reopening while it is shown. Returns true only when a dialog was opened.
	/// </summary>
	public virtual bool showRecieveCard ()
	{
		
		if (Globals.recievedCardInfo != null && !isShowCard)
		{
			dialogResult = 0;
			isShowDialog = true;
			isShowCard = true;
			
			PlayMusic("GetNewCard", false);
			return true;
		}
		else if (Globals.warMonsterInfo != null && !isWarTicket)
		{
			dialogResult = 0;
			isShowDialog = true;
			isWarTicket = true;
			
			// Start time for the timed intro in drawRecieveWarTicket.
			timeStamp = Time.time;
			PlayMusic("suppress_bgm", true);
			return true;
		}
		else
		{
			return false;
		}
	}
	
	public virtual void drawRecieveCard ()
	{
		Rect r = drawImage(screenWidth/2, screenHeight/2, uiTex("UI_fight_report_bg"), TextAnchor.MiddleCenter);
		Label(r, "\n獲得新卡片", warTextColor2, 43, TextAnchor.UpperCenter);
		// Equip buttons are off here; a null info skips the congratulation text.
		Hashtable info = drawCard((int)(r.x+100), (int)(r.y+122), Globals.recievedCardInfo, false);
		if (info != null) Label(warHintTextRect, "恭喜獲得[" + info["Name"] + "]!", Color.white, 28);
		if (SuperButton(r.x+594, r.y+395, uiTex("btn_ok2")))
		{
			Globals.recievedCardInfo = null;
			closeDialog();
			// Calling showRecieveCard again opens any queued card or war monster next; only when
			// nothing is queued and Client.win equals FIVECARD does the win get reset and the
			// scene load.
			if (!showRecieveCard() && Client.win == (int)Enum.Finish.FIVECARD)
			{
				Client.win = 0;
				StartCoroutine_Auto(loadScene(null, Vector3.zero));
				exploreSetting();
			}
		}
	}
	
	public virtual void drawRecieveWarTicket ()
	{
		// Seconds since showRecieveCard stamped timeStamp; under 4 plays the intro, after that
		// shows the result panel.
		float time = Time.time-timeStamp;	// 消息序列時間
		
		if (time < 4)
		{
			// 入場
			
			float alpha = 0.75f;
			Color c = GUI.color;
			c.a = alpha;
			GUI.color = c;
			drawImage(screenWidth/2, screenHeight/2, uiTex("00"), 0, 30, TextAnchor.MiddleCenter);
			
			//開合百葉窗，光
			alpha = 0.5f + 0.5f * Mathf.Sin(Time.time*12);
			c = GUI.color;
			c.a = alpha;
			GUI.color = c;
			drawImage(screenWidth/2, screenHeight/2, uiTex("UI_monster_mix_light1"), 0, 2.5f, TextAnchor.MiddleCenter);
			
			alpha = 1;
			c = GUI.color;
			c.a = alpha;
			GUI.color = c;
			
			// 手風琴背景
			drawImage(screenWidth/2, screenHeight/2, uiTex("UI_crusade_startbg"), 0, 1.3f, TextAnchor.MiddleCenter);
			
			drawImage(screenWidth/2, screenHeight/2, uiTex("UI_crusade_start1"), 0, 1.3f, TextAnchor.MiddleCenter);
			
			alpha = .5f;
			c = GUI.color;
			c.a = alpha;
			GUI.color = c;
			// Scale (1-time)*3 is clamped to 1.3..10: at time 0 it is 3, at 0.5 it is 1.5, and
			// from about 0.57 on it stays at 1.3, shrinking onto the layer below.
			drawImage(screenWidth/2, screenHeight/2, uiTex("UI_crusade_start1"), 0, Mathf.Clamp((1-time)*3, 1.3f, 10), TextAnchor.MiddleCenter);
			
			// 指南針
			alpha = 1f;
			c = GUI.color;
			c.a = alpha;
			GUI.color = c;
			
			// Steps 0,1,2 every third of a second, choosing 30, 130 or 230 for the image's fourth
			// argument.
			int whichOne = Mathf.FloorToInt(time*3) % 3;
			
			if (whichOne == 0)
			{
				drawImage(screenWidth/2, screenHeight/2, uiTex("UI_light_5"), 30, 2, TextAnchor.MiddleCenter);
			}
			else if (whichOne == 1)
			{
				drawImage(screenWidth/2, screenHeight/2, uiTex("UI_light_5"), 130, 2, TextAnchor.MiddleCenter);
			}
			else if (whichOne == 2)
			{
				drawImage(screenWidth/2, screenHeight/2, uiTex("UI_light_5"), 230, 2, TextAnchor.MiddleCenter);
			}
		}
		else
		{
			Rect r = drawImage(screenWidth/2, screenHeight/2, uiTex("UI_fight_report_bg"), TextAnchor.MiddleCenter);
				
			
			jStyle_Title.fontSize = 40;
			Label(r, "\n變異神魔出現", warTextColor2, 43, TextAnchor.UpperCenter);
			drawCard((int)(r.x+100), (int)(r.y+122), Globals.warMonsterInfo, false);
			drawImage(r.x+100-31, r.y+122-31, "card_specialeffect");
			
			Label(warHintTextRect, "變異神魔出現，已向好友呼叫支援，快去討伐吧!", Color.white, 28);
			if (SuperButton(r.x+594, r.y+395, uiTex("btn_ok2")))
			{
				// Clears the pending monster before closing so a later showRecieveCard does not
				// show it again, then starts warSetting.
				Globals.warMonsterInfo = null;
				closeDialog();
				
				StartCoroutine_Auto(warSetting());
				Client.win = 0;
			}
		}
	}
	
	/// <summary>
	/// drawDialog shows drawUseDialog from the next draw on.
	/// </summary>
	public virtual void showUseExtraDialog ()
	{
		isShowDialog = true;
		isShowUse = true;
	}
	
	public virtual void drawUseDialog()
	{
		// 使用附掛道具對話
		
		float alpha = 0.3f;
		Color c = GUI.color;
		c.a = alpha;
		GUI.color = c;
		drawImage(screenWidth/2, screenHeight/2, uiTex("00"), 0, 30, TextAnchor.MiddleCenter);
		
		alpha = 1;
		c = GUI.color;
		c.a = alpha;
		GUI.color = c;
		
		// Everything up to EndGroup is placed relative to the group origin at (235,163).
		GUI.BeginGroup(new Rect(255-20, 163, 600, 315), uiTex("UI_info_board"));
			
			jStyle_Description.alignment = TextAnchor.MiddleCenter;
			jStyle_Description.fontSize = 24;
			GUI.Label(useTextRect, "體力不足要快速恢復嗎?", middleCenterStyle);
			
			// Both rows share useExtraPos.x; useExtraPos.y and .z are the two row heights.
			Label(useExtraPos.x, useExtraPos.y, "還元丹: " + Globals.user_Point50, Color.white);
			Label(useExtraPos.x, useExtraPos.z, "仙靈藥: " + Globals.user_PointAll, Color.white);
			GUI.Label(useTextRect2, "(3分鐘回復1點)", middleCenterStyle);
			
			// In SIMPLE_VER only the text and the back button are shown.
			if (!SIMPLE_VER)
			{
				if (Globals.user_Point50 > 0)
				{
					if (SuperButton(useExtraPos.x+useBtnPos.x, useExtraPos.y+useBtnPos.y, uiTex("btn_use")))
					{
						// Hides the dialog and sets isLoading while the useExtra coroutine runs;
						// isShowDialog is left as it is.
						StartCoroutine_Auto(base.globals.useExtra(1));
						
						isShowUse = false;
						isLoading = true;
					}
				}
				else // 沒有了
				{
					if (SuperButton(useExtraPos.x+useBtnPos.x, useExtraPos.y+useBtnPos.y, uiTex("btn_buy3")))
					{
						gotoItemStore();
						closeDialog();
					}
				}
				
				if (Globals.user_PointAll > 0)
				{
					if (SuperButton(useExtraPos.x+useBtnPos.x, useExtraPos.z+useBtnPos.y, uiTex("btn_use")))
					{
						StartCoroutine_Auto(globals.useExtra(2));
						
						isShowUse = false;
						isLoading = true;
					}
				}
				else
				{
					if (SuperButton(useExtraPos.x+useBtnPos.x, useExtraPos.z+useBtnPos.y, uiTex("btn_buy3")))
					{
						closeDialog();
						gotoItemStore();
					}
				}
			}
			
			if (SuperButton(useCancelPos.x, useCancelPos.y, uiTex("btn_back")))
				closeDialog();
		GUI.EndGroup();
	}
	
	public virtual void drawUserInfo()
	{
		// 頭像
		drawImage(0, -10, uiTex("UI_playertop"));
		
		// The avatar is a plain image while exploring; elsewhere it toggles between the
		// Information screen and MainMenu.
		if (currentState == MenuState.Explore)
		{
			drawImage(18, 4, uiTex("Char_m_"+Globals.user_gender));
		}
		else if (Button(18, 4, uiTex("Char_m_"+Globals.user_gender)))
		{
			if (currentState == MenuState.Information)
				currentState = MenuState.MainMenu;
			else
			{
				ResetScrollView();		// 每次開時都設定為在上面(0)
				currentState = MenuState.Information;
				// The text is fetched once when the screen opens, then drawn by drawInformation.
				information = this.globals.getInformation();
			}
		}
		
		BlackBorderLabel(new Rect(136, 15, 250, 40), string.Empty + Globals.user_nickname);
		
		GUI.Label(new Rect(428, 15, 60, 40), string.Empty + Globals.user_LV, middleCenterStyle);
		userExp = Globals.user_EXP;
		userExpTarget = Globals.user_EXP;
		
		// The fill width and its texture coordinates are scaled together, so the fill is cropped,
		// not squashed: 0.25 gives an 85px bar showing the left quarter of the texture.
		float expPer = globals.getExpPercentage(Globals.user_EXP);
		
		Rect expRect = new Rect(509, 14, 340, 30);
		GUI.DrawTexture(expRect, uiTex("UI_level_expbar1"));
		expRect.width *= expPer;
		GUI.DrawTextureWithTexCoords(expRect, uiTex("UI_level_expbar2"), new Rect(0,0,1*expPer,1), true);
		
		expRect.width = 340;
		expRect.y += 5;
		// Floor means 0.999 shows as 99%.
		GUI.Label(expRect, Mathf.FloorToInt(expPer*100) + "%", middleCenterStyle);
		
		
		BlackBorderLabel(new Rect(180, 60, 120, 40), string.Empty + Globals.user_gold);
		BlackBorderLabel(new Rect(385, 60, 120, 40), string.Empty + globals.user_token);
		// Purchase buttons need PAID_AVAILIBLE, a non-simple build and a negative lockMenuSelect.
		if (PAID_AVAILIBLE && !SIMPLE_VER && lockMenuSelect < 0 &&Button(496, 56, uiTex("btn_buygold")) )
			gotoTokenStore();
			
		// The maximum comes from levelPoint indexed by the user's level.
		BlackBorderLabel(new Rect(652, 60, 120, 40), Globals.user_ActionPoint + "/" + Globals.levelPoint[Globals.user_LV], middleCenterStyle);
		if (PAID_AVAILIBLE && !SIMPLE_VER && lockMenuSelect < 0 && Button(780, 56, uiTex("btn_buypower")))
			showUseExtraDialog();
		
	}
	
	public virtual void drawInformation()
	{
		GUI.Box(informationRect, string.Empty);

		if (Button(576, 110, uiTex("btn_back"), TextAnchor.UpperLeft))
			currentState = MenuState.MainMenu;
		
		BeginScrollView(informationRect, new Vector2(informationRect.width, informationRect.height));
		drawImage(264, informationRect.height, uiTex("Char_"+Globals.user_gender), TextAnchor.LowerCenter);
		BlackBorderLabel(new Rect(40, 40, 472, 420), information);

		EndScrollView();
	}
	
	public virtual void drawAnnouncement()
	{
		GUI.Box(settingRect, string.Empty);

		if (Button(settingRect.x+settingRect.width, settingRect.y, uiTex("btn_back"), TextAnchor.UpperRight))
			selectMenuItem(99);

		BeginScrollView(settingRect, new Vector2(settingRect.width, settingRect.height));
		
		// A null sys_newsArray is taken to mean the news is still loading.
		if (Globals.sys_newsArray == null)
			BlackBorderLabel(new Rect(20, 150, 472, 500), "載入中...");
		else
			BlackBorderLabel(new Rect(20, 0, 472, 500), Globals.sys_newsString);
		
		EndScrollView();
	}
	
	public virtual void drawSetting()
	{
		GUI.Box(settingRect, string.Empty);
		
		if (Button(settingRect.x+settingRect.width, settingRect.y, uiTex("btn_back"), TextAnchor.UpperRight))
		{
			selectMenuItem(99);
			// Leaving the screen saves both volumes.
			saveSoundSetting();
		}
		
		
		// Half of 364, doubled again below, so both bars are 364px wide.
		float width = (364f/2);
		
		GUI.BeginGroup(settingRect);
		drawImage(36, 0, uiTex("UI_soundInfo"));
		GUI.DrawTexture(new Rect(96, 150, width*2, 30), uiTex("UI_soundbar2"));
		// The fill uses musicVol from before this call's slider update, within 0..1.
		GUI.DrawTextureWithTexCoords(new Rect(96, 150, width*2*(musicVol), 30), uiTex("UI_soundbar1"), new Rect(0,0,musicVol,1), true);
		musicVol = GUI.HorizontalSlider(new Rect(96, 150-10, width*2, 50), musicVol, 0, 1);
		// Only the music volume is applied to audio at once; soundVol is just stored.
		audio.volume = musicVol;
		GUI.DrawTexture(new Rect(96, 280, width*2, 30), uiTex("UI_soundbar2"));
		GUI.DrawTextureWithTexCoords(new Rect(96, 280, width*2*(soundVol), 30), uiTex("UI_soundbar1"), new Rect(0,0,soundVol,1), true);
		soundVol = GUI.HorizontalSlider(new Rect(96, 280-10, width*2, 50), soundVol, 0, 1);

		GUI.EndGroup();
		
	}
	
	public virtual void drawPrepare()
	{
		
		
		drawImage(482-300, 93-7, uiTex("UI_text_001"));
		if (Button(300, screenHeight-100-20, uiTex("ui_singleplayer")))
		{
			client.Pick("AI");
			showDialog("對戰準備中...");
		}
				
		drawImage(inputPos.x, inputPos.y, uiTex("UI_login_bar01"));
		oppoName = TextField(new Rect(inputPos.x, inputPos.y, 327, 60), oppoName, 14);
		// The OK button appears only for a non-empty name; otherwise a placeholder label is drawn.
		if (oppoName != string.Empty)
		{
			if (Button(inputPos.x+335, inputPos.y+20, uiTex("UI_info_ok")))
			{
				client.Pick(oppoName);
				showDialog("對戰請求中...");
			}
		}
		else
		{
			GUI.color = Color.black;
			textStyle.alignment = TextAnchor.MiddleCenter;
			GUI.Label(new Rect(inputPos.x, inputPos.y, 327, 60), "對手暱稱", textStyle);
			GUI.color = Color.white;
		}
		
		// oppoNick[0] is a message shown when there are no other entries; entries 1..14 are listed
		// in the two columns below, and any beyond 14 are ignored.
		if (Client.oppoNick != null)
		if (Client.oppoNick.Length > 1)
		{
			for (int i = 1; i < Client.oppoNick.Length && i < 15; i++)
			{
				// Each entry is split on ';' with the nick in field 0 and the level in field 3, so
				// it needs at least four fields.
				string[] fields = Client.oppoNick[i].Split(";"[0]);
				string nick = fields[0];
				string lv = fields[3];
				
				if (pickedPlayer == i)
				{
					// Entries 1–7 go in the left column at y=180+60i; later ones go in the right
					// column shifted up 420, so entry 8 sits at y=240, level with entry 1.
					drawImage((i > 7) ? 280 : 30, 180+i*60-((i > 7) ? 420 : 0), uiTex("title_red"));
				}
				if (GUI.Button(new Rect((i > 7) ? 280 : 30, 180+i*60-((i > 7) ? 420 : 0), 200, 40), nick + " (LV" + lv + ")"))
				{
					pickedPlayer = i;
					oppoName = nick;
				}
			}
		}
		else
		{
			BlackBorderLabel(new Rect(30, 240, 200, 40), Client.oppoNick[0]);
		}
		else
		{
			// Until oppoNick exists, only the initializing text is shown.
			BlackBorderLabel(new Rect(200, 200, 200, 50), "初始設定...");
		}
		
	}
}
