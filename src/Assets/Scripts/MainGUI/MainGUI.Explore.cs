/*
 * Draws the battle-result and exploration screens of the main menu GUI and moves the player
 * between them. drawReward is a coroutine run over a finished fight: it dims the view and shows
 * either a reward panel or, after an explore loss, a fail panel whose buttons load a scene and
 * then switch to another menu. exploreSetting prepares the explore menu, refreshing the special
 * map when needed and choosing a guide step. drawExplore then draws one of three levels chosen by
 * exploreState: the map list (1), the small stages of a map (2) or the fights of a stage (3).
 * warSetting switches to the war menu and waits for the war list, and all of these share fields
 * such as topLevelInfo, stageSmallInfo, currentStageInfo, exploreTopLevel and Client.you.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public partial class MainGUI : BasicView
{
	/// <summary>
	/// Because it yields, each button branch waits for loadScene to finish before calling the next
	/// setup method. When Client.win is FIVECARD it exits at once and draws only the monster panels
	/// and health.
	/// </summary>
	public virtual System.Collections.IEnumerator drawReward()
	{
		// The panels use mirrored offsets (6 and -6), and each call returns its toggle state,
		// which is stored back so the toggle keeps its value between passes.
		toggleInfo1 = drawMonsterInfo(6, 46, Client.myMonInfo, toggleInfo1);
		toggleInfo2 = drawMonsterInfo(-6, 46, Client.yourMonInfo, toggleInfo2);
		
		
		
		drawHealthPoint();
		
				
		// Half alpha plus an oversized rectangle larger than the screen dims the whole battle view
		// behind the panel. Alpha is set back to 1 afterwards so the panel itself draws opaque.
		Color dimColor = GUI.color;
		dimColor.a = 0.5f;
		GUI.color = dimColor;
		
		GUI.DrawTexture(new Rect(-500,-500,3000,3000), uiTex("00"));
		
		Color fullColor = GUI.color;
		fullColor.a = 1;
		GUI.color = fullColor;
		
		// A war result always gets the reward panel, whether or not it was won; other modes need a
		// right-side win.
		if(Client.win == (int)Enum.Finish.RIGHT || Client.you == "WAR")
		{
			Rect ui = drawImage(screenWidth/2, screenHeight/2, uiTex("UI_fight_report1"), TextAnchor.MiddleCenter);
			
			if(Client.you == "WAR")
				Label(ui, "\n參戰獎勵", Color.yellow, 43, TextAnchor.UpperCenter);
			else
				Label(ui, "\n勝利", Color.yellow, 43, TextAnchor.UpperCenter);
			
			GUI.color = Color.cyan;
			
			if(Client.you == "EXPLORE")
			{
				GUI.Label(new Rect(ui.x+140,ui.y+136,300,50),"" +topLevelInfo["StageRootName"]);
				
				GUI.Label(new Rect(ui.x+440,ui.y+136,300,50),"" +stageSmallInfo["StageSmallName"]+" "+currentStageInfo["StageFightName"]);
			}
			else if(Client.you == "WAR")
			{
				GUI.Label(new Rect(ui.x+140,ui.y+136,300,50),"LV."+currentStageInfo["LV"]+" "+currentStageInfo["Name"]);
			}
			
			GUI.color = Color.white;
			
			GUI.Label(new Rect(ui.x+260,ui.y+195,200,40),""+Globals.win_gold);
			
			GUI.Label(new Rect(ui.x+260,ui.y+245,200,40),""+Globals.win_exp);
			
			// Shows current action points over the cap for the user's level, which is read from
			// levelPoint at index user_LV.
			GUI.Label(new Rect(ui.x+560,ui.y+195,200,40),""+
				Globals.user_ActionPoint + "/"+Globals.levelPoint[Globals.user_LV]);
			
			// The level label and the bar come from userExp, not from Globals.user_EXP directly;
			// userExpTarget is refreshed to the latest value on every pass.
			GUI.Label(new Rect(ui.x+360,ui.y+380,200,40),"LV." + globals.getLevelByExp(userExp));
			
			userExpTarget = Globals.user_EXP;
			 
			float percentage = globals.getExpPercentage(userExp);
			
			// The texture coordinates are scaled together with the width, so the bar is cropped
			// rather than stretched. For example, 0.5 gives a 216.5 px bar showing the left half
			// of the texture. At 0 nothing is drawn.
			if(percentage > 0)
				GUI.DrawTextureWithTexCoords(new Rect(ui.x+expPos.x,ui.y+expPos.y,433*percentage,19),uiTex("UI_monster_mix_expbar_2"),
				                                              new Rect(0,0,1*percentage,1),
				                                              true);
			
			// For example, a percentage of 0.756 is shown as 75%.
			GUI.Label(new Rect(280,ui.y+310+30,400,50),""+Mathf.FloorToInt(percentage*100)+"%",middleCenterStyle);
			
			
			
			
			
			// Client.you is cleared after all three branches, so the next pass no longer matches
			// the EXPLORE or WAR checks.
			if(Button(ui.x + 594, ui.y + 395, uiTex("btn_ok2")))
			{
				if(Client.you == "EXPLORE")
				{	
					// Setting FIVECARD sends later passes into the else branch, where the method
					// exits early.
					if(showRecieveCard())
						Client.win = (int)Enum.Finish.FIVECARD;
					else
					{
						yield return StartCoroutine(loadScene(null, Vector3.zero));
						exploreSetting();
					}
				}
				else if(Client.you == "WAR")
				{
					StartCoroutine(warSetting());
					
				}
				else
				{	
					StartCoroutine(backMenu());
				}
					
				Client.you = null;
				
				
			}
			
		}
		else 
		{
			if(Client.win == (int)Enum.Finish.FIVECARD)
				yield break;
			
			// Only explore losses get the fail panel; any other loss shows just the dimmed view.
			if(Client.win == (int)Enum.Finish.LEFT && Client.you == "EXPLORE")
			{
				drawImage(screenWidth/2,screenHeight/2,uiTex("UI_fight_fail"), TextAnchor.MiddleCenter);
				
				
				// Each fail button waits for loadScene, clears Client.you and then calls its
				// menu's setup.
				if(Button(90,510, "btn_exit"))
				{
					yield return StartCoroutine(loadScene(null, Vector3.zero));
					
					Client.you = null;
					
					exploreSetting();
				}
					
				if(Button(480,510, "btn_monster", TextAnchor.UpperCenter))
				{
					yield return StartCoroutine(loadScene(null, Vector3.zero));
					
					Client.you = null;
					
					towerSetting();
				}
				
				if(Button(670, 510, "btn_summon"))
				{
					yield return StartCoroutine(loadScene(null, Vector3.zero));

					Client.you = null;
					
					summonSetting();
				}
				
				
			}
			
			
			
		}
	}
	
	public virtual void exploreSetting()
	{
		
		// The special map is fetched again when none is held, when the user is below level 5, or
		// when the held event has ended (no time left).
		if(Globals.specialMapInfo != null && Globals.user_LV >= 5)
		{
			var timeLeft = globals.timeLeft(Globals.SpecialEndTime);
			
			if(timeLeft.TotalSeconds <= 0)
				StartCoroutine(globals.getSpecialMap());
			
		}
		else
			StartCoroutine(globals.getSpecialMap());
		
		currentState = MenuState.Explore;
		ResetScrollView();
		
		PlayMusic("default",true);
		
		// A pending stage-open message is shown once, cleared and forces the map list; the guide
		// checks are skipped on that call.
		if(!string.IsNullOrEmpty(Globals.stageOpenMessage))
		{
			showDialog(Globals.stageOpenMessage);
			Globals.stageOpenMessage = null;
			
			exploreState = 1;
		}
		else //依顯示的步驟切換新關卡顯示引導
		{
			// The checks run from the highest guide step down, so the furthest one that applies
			// wins. For example, helpStep 40 at level 12 fails the first check (it needs 42) and
			// starts guide 40.
			if(helper.helpStep >= 42 && Globals.user_LV >= 10)
				helper.initHelp(45);
			else if(helper.helpStep >= 38 && Globals.user_LV >= 4)
				helper.initHelp(40);
			else if(helper.helpStep >= 23 && globals.stagePass > 1)
				helper.initHelp(25);
			else if(helper.helpStep >= 5 && globals.stagePass > 0)
				helper.initHelp(11);
		}
		
	}
	
	public virtual void drawExplore()
	{
		
		backgroundSrc ="UI_level_bg";
		
		
		Rect ui = new Rect();
		
		drawUserInfo();
		
		if(exploreState == 1)
		{	
			backgroundSrc ="UI_level_bg";
			
			
			if(Button(screenWidth, 0, uiTex("btn_back"), TextAnchor.UpperRight))
				StartCoroutine(backMenu());
			
			
			drawImage(480,105,uiTex("UI_level_board"),TextAnchor.UpperCenter);
			
			
			
			
			// Rows are the unlocked maps, topLevelPass + 1 capped at maxLevel, plus one slot for
			// the special map. Each row is 90 px high. For example, topLevelPass 2, maxLevel 5 and
			// a special map give usePass 4 and a content height of 360.
			int usePass = Mathf.Min(globals.maxLevel,globals.topLevelPass+1);
			
			
			if(Globals.specialMapInfo != null && Globals.user_LV >= 5)
				usePass++;
			
			BeginScrollView(exploreRect,new Vector2(exploreRect.width - 40,90*usePass));
			
			int count = 0;	
			
			if(Globals.specialMapInfo != null && Globals.user_LV >= 5)
			{
				var timeBefore = globals.timeLeft(Globals.SpecialStartTime);
				var timeLeft = globals.timeLeft(Globals.SpecialEndTime);
				
				// Outside the event window (not started or already ended) only the times are
				// logged; the row is not drawn and count does not advance.
				if(timeLeft.TotalSeconds <= 0 || timeBefore.TotalSeconds > 0)
				{	
					Debug.Log("timeLeft.TotalSeconds ="+timeLeft.TotalSeconds);
					Debug.Log("timeBefore.TotalSeconds ="+timeBefore.TotalSeconds);
				}
				else
				{	
					// Choosing the special map marks exploreTopLevel as -1 and jumps straight to
					// the fights of its first small stage, skipping state 2.
					if(Button(0, count, uiTex("UI_level_bar")))
					{
						topLevelInfo = Globals.specialMapInfo;
						
						exploreTopLevel = -1;
						exploreStageSmall = 0;
						
						exploreState = 3; 
						
						
						SceneFbxName = topLevelInfo["StageRootScene"] as string;
						
						backgroundSrc = "SR-000";
						
						return;
						
						
					}
					
					
					CustomBorderLabel(new Rect(100,30+count,400,40),Globals.specialMapInfo["StageRootName"] as string, GUI.skin.label,
					                  stageColor, Color.black, 2);
					
					// Total hours become a two-digit prefix before ":mm:ss". For example, 27 h 5 m
					// 9 s shows as 27:05:09.
					CustomBorderLabel(new Rect(604,30+count,400,40),((int)timeLeft.TotalHours).ToString("00")+timeLeft.ToString(@"\:mm\:ss"), GUI.skin.label,
					                  stageColor, Color.black, 2);
					
					count += 90;
				}
				
			}
			
		
			
			
			for(int i=0;i < globals.maxLevel && i <= globals.topLevelPass  ; ++i)
			{
				// topLevelInfo is overwritten for each row, so after the loop it holds the last
				// map drawn.
				topLevelInfo = globals.exploreMapAry[i] as Hashtable;
			
			
				if(i <= globals.topLevelPass)
				{
					if(Button(0, count, uiTex("UI_level_bar")))
					{
						exploreTopLevel = i;
						exploreState = 2;
					}
					
					CustomBorderLabel(new Rect(100,30+count,400,40),topLevelInfo["StageRootName"] as string, GUI.skin.label,
					     stageColor, Color.black, 2);
					
					CustomBorderLabel(new Rect(624,30+count,400,40),"已開啟", GUI.skin.label,
					                  openColor, Color.black, 2);
					
				}
				else
				{
					GUI.color = Color.gray;
					drawImage(0,count, uiTex("UI_level_bar"));
					
					CustomBorderLabel(new Rect(100,30+count,400,40),topLevelInfo["StageRootName"] as string, GUI.skin.label,
					                  Color.gray, Color.black, 2);
					
					Label(624,30+count,"未開啟",Color.black);
					
					GUI.color = Color.white;
				}
				
				count += 90;
			}
			
			
			EndScrollView();
		}
		else if(exploreState == 2)
		{	
			
			if(Button(screenWidth, 0, uiTex("btn_back2"), TextAnchor.UpperRight))
				exploreState = 1;
			
			
			// The special-map marker -1 is replaced by 0 so that exploreMapAry is never indexed at
			// -1.
			if(exploreTopLevel == -1) exploreTopLevel = 0;
			
			topLevelInfo = globals.exploreMapAry[exploreTopLevel] as Hashtable;
			
			
			
			backgroundSrc = topLevelInfo["StageRootID"] as string;
			
			// stagePosAry[j] and fight[4] are read for each small stage, so stagePosAry needs as
			// many entries as there are small stages, and each stage needs at least five fights.
			var s = topLevelInfo["StageSmall"] as IList;
			
			for(int j=0;j < s.Count ; ++j)
			{
				stageSmallInfo = s[j] as Hashtable;
				
				var pos = stagePosAry[j];
				
				var fight = stageSmallInfo["StageFight"] as IList;
				
				fightInfo = fight[4] as Hashtable;
				
				
				string st = (stageSmallInfo["StageSmallID"] as string);
				
				// The number comes from characters 3 to 5 of the ID. For example, an ID with "012"
				// there gives 12.
				int s_id = UnityScript.Lang.UnityBuiltins.parseInt(st.Substring(3,3));
				
				// Stages up to one past stageSmallPass are open. For example, stageSmallPass 3
				// opens 1–4, and only 1–3 get the finish mark. Locked stages show the monster
				// tinted black.
				if(s_id <= globals.stageSmallPass + 1) //普通牌卡片
					drawImage(pos.x + explore_monster_pos.x, pos.y + explore_monster_pos.y,cardTex(fightInfo["MonsterID"]+"_l"));
				else
				{
					GUI.color = Color.black;
					drawImage(pos.x + explore_monster_pos.x, pos.y + explore_monster_pos.y,cardTex(fightInfo["MonsterID"]+"_l"));
					GUI.color = Color.white;
					
				}
				
				if(s_id <= globals.stageSmallPass + 1) //普通牌按鈕
				{
					
					if(Button(pos.x,pos.y,uiTex("UI_level_btn1")))
					{
						exploreState = 3;
						exploreStageSmall = j;
						SceneFbxName = topLevelInfo["StageRootScene"] as string;
					}
					
					
					CustomBorderLabel(new Rect(pos.x,pos.y+152,200,40), stageSmallInfo["StageSmallName"] as string, middleCenterStyle, 
					                  stageColor, Color.black, 2);
					
					
					if(s_id <= globals.stageSmallPass)
						drawImage(pos.x+35 ,pos.y+55, uiTex("UI_level_finish"));
				}
				else
				{
					
					drawImage(pos.x,pos.y,uiTex("UI_level_btn2"));
					
					CustomBorderLabel(new Rect(pos.x,pos.y+152,200,40), stageSmallInfo["StageSmallName"] as string, middleCenterStyle, 
					                  Color.gray, Color.black, 2);
				}
				
				
			}
			
			
			ui = drawImage(27,128,uiTex("UI_level_titlebg"));
			
			// jStyle_Title is shared, so each state sets its own font size (44 here, 40 for
			// fights) before drawing.
			jStyle_Title.fontSize = 44;
			
			CustomBorderLabel(ui,topLevelInfo["StageRootName"]+"", jStyle_Title,stageColor,Color.black,3);
			
		}
		else if(exploreState == 3)
		{
			
			// Back returns to the map list from the special map, and to the small-stage list
			// otherwise.
			if(Button(screenWidth, 0, uiTex("btn_back2"), TextAnchor.UpperRight))
				if(exploreTopLevel == -1)
					exploreState = 1;
				else
				exploreState = 2;
			
			
			// If the event ends while this screen is open, state 1 takes effect on the next pass;
			// this pass still draws the fights.
			if(exploreTopLevel == -1) //活動地圖會強制返回主地圖
			{	
				backgroundSrc = "SR-000";
				
				var timeLeft = globals.timeLeft(Globals.SpecialEndTime);
				
				if(timeLeft.TotalSeconds <= 0)
				{
					exploreState = 1;
					
				}
			}
			else
				backgroundSrc = topLevelInfo["StageRootID"] as string;
			
			
			var s = topLevelInfo["StageSmall"] as IList;
			
			stageSmallInfo = s[exploreStageSmall] as Hashtable;
			
			ui = drawImage(27,128,uiTex("UI_level_titlebg"));
			jStyle_Title.fontSize = 40;
			
			CustomBorderLabel(ui,stageSmallInfo["StageSmallName"]+"", jStyle_Title,stageColor,Color.black,3);
			
			s = stageSmallInfo["StageFight"] as IList;
			
			for(int j=0;j < s.Count ; ++j)
			{
				fightInfo = s[j] as Hashtable;
				
				// Fight buttons are laid out 180 px apart from x 42. For example, j = 2 is placed
				// at x 402.
				Rect posRect = new Rect(42+j*180,210,158,40);
				
				string st = (fightInfo["StageFightID"] as string);
				
				int s_id = UnityScript.Lang.UnityBuiltins.parseInt(st.Substring(3,3));
				
				// && binds tighter than ||, so this reads as (regular map and id ≤ stagePass + 1)
				// or (special map and id ≤ SpecialPassStage + 1).
				if(exploreTopLevel >= 0 && s_id <= globals.stagePass + 1 || exploreTopLevel == -1 && s_id <= Globals.SpecialPassStage + 1) //一般關卡
				{
					
					// Because of short-circuiting, checkMonsterMax and checkCardMax run only on a
					// click, and both must pass. Enough action points for UseEnergy stores the
					// fight and starts checkUserPoint with that cost; otherwise the extra-use
					// dialog appears.
					if(Button(posRect.x, posRect.y,uiTex("UI_level_btn3a"))
					   && checkMonsterMax() && checkCardMax())
						
						if(Globals.user_ActionPoint >= UnityScript.Lang.UnityBuiltins.parseInt("" + fightInfo["UseEnergy"]))
						{	
							currentStageInfo = fightInfo;
							
							StartCoroutine(globals.checkUserPoint(
								UnityScript.Lang.UnityBuiltins.parseInt("" + currentStageInfo["UseEnergy"]), "EXPLORE"));
							
							
						}
						else
							showUseExtraDialog();
					
					// posRect moves down in steps: +10 for the name, +240 for the energy cost and
					// +40 for the status line.
					posRect.y += 10;
					
				CustomBorderLabel(posRect,""+ fightInfo["StageFightName"] ,jStyle_Title,stageColor,Color.black,3);
					
					posRect.y += 240;
					
					Label(posRect,"體力-"+ fightInfo["UseEnergy"],new Color(34/255f,217/255f,245/255f,1), TextAnchor.UpperCenter);
					
					posRect.y += 40;
					
					// Only the stage right after the passed count is marked new; lower ones are
					// marked passed.
					if(exploreTopLevel == -1)
						Label(posRect,(s_id != Globals.SpecialPassStage + 1 ? "已過關" : "新開啟"),new Color(1,240/255f,3/255f,1), TextAnchor.UpperCenter);
					else
						
						Label(posRect,(s_id != globals.stagePass + 1 ? "已過關" : "新開啟"),new Color(1,240/255f,3/255f,1), TextAnchor.UpperCenter);
					
				}
				else
				{
					drawImage(posRect.x, posRect.y,uiTex("UI_level_btn3b"));
					
					posRect.y += 10;
					
					CustomBorderLabel(posRect,""+ fightInfo["StageFightName"], jStyle_Title,Color.gray,Color.black,3);
					
					posRect.y += 240;
					
					Label(posRect, "體力-"+ fightInfo["UseEnergy"],Color.white, TextAnchor.UpperCenter);	
					
				}
				
			}
			
		}
		
		
		
		
	}
	
	/// <summary>
	/// loadScene is started without waiting, so the war list is fetched alongside it. warState and
	/// Client.you are reset only after getWarList completes, and guide 55 starts only when the list
	/// is not empty.
	/// </summary>
	public virtual IEnumerator warSetting()
	{
		backgroundSrc = "UI_crusade_bg";
		
		StartCoroutine(loadScene(null, Vector3.zero));
		
		
		currentState = MenuState.War;
		
		// The 25 px border on every side lets the rank board texture stretch with its corners kept
		// intact.
		rankBoardStyle.normal.background = uiTex("rank_board1");
		rankBoardStyle.border = new RectOffset(25,25,25,25);
		
		ResetScrollView();
		
		PlayMusic("suppress_bgm",true);
		
		yield return StartCoroutine(globals.getWarList());
		
		warState = 0;
		
		Client.you = null;
		
		if(Globals.warList.Count == 0)
		{	
		}
		else
			helper.initHelp(55);
		
	}
	
	
}
