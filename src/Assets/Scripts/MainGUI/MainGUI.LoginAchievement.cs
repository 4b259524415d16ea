/*
 * Draws MainGUI's splash intro, login form, multi-step registration wizard, promotion page,
 * achievement list and pop-up notice, and prepares the rank board, all with Unity's immediate-mode
 * GUI. Each draw method is meant to be called on every GUI pass: it redraws the current page,
 * reads button clicks, and may change currentState or registerStep, so the change shows on the
 * next pass. Network work runs as coroutines on globals, and the draw methods poll their outcomes
 * (Globals.loginState, Globals.requestResult, Globals.user_recommendID, Globals.user_Achievement)
 * to move on. registerStep is shared by the splash, login and register pages, and the account,
 * password, nickname and redeemId fields keep their text across passes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class MainGUI : BasicView
{
    /// <summary>
    /// registerStep drives this page: -2 waits on the login outcome, 0 is the editable account
    /// form, -1 is that form after submitting, and 1 to 6 are gender, monster pick, monster
    /// confirm, success, loading and promotion. Only the branch for the current step is drawn each
    /// pass.
    /// </summary>
    public virtual void drawRegister()
    {
        backgroundSrc = "UI_login_bg";
        // Polls Globals.loginState each pass. -1 falls back to the account form, 0 starts
        // dailyGiftSetting, and a positive value resumes the wizard at that step number.
        if (registerStep == -2) {
            drawImage (141, 10, uiTex ("UI_login_title01"));

            BlackBorderLabel (new Rect (0, screenHeight - 300, 960, 300), Globals.loadingDescription, middleCenterStyle);
            if (Globals.loginState == -1)
                registerStep = 0;
            else if (0 == Globals.loginState)
                StartCoroutine (dailyGiftSetting ());
            else if (Globals.loginState > 0)
                registerStep = Globals.loginState;
        }
        //try to create a account
        else if (registerStep == 0 || registerStep == -1) {//註冊
            drawImage (480, 0, "UI_login_title01", TextAnchor.UpperCenter);
            GUI.Box (registerRect, string.Empty);
            GUI.BeginGroup (registerRect);
            // The hint states the length rules; the last argument of the TextField and
            // PasswordField calls below matches only the upper limits (14, 14 and 7).
            Label(new Rect(0, 40, registerRect.width, 80), "點擊帳密處可重設帳密，規則為英/數4-14字;暱稱為中/英2-7字", Color.white, TextAnchor.UpperCenter);
            // 帳號
            Label (40, 132, "帳 號", Color.white);
            Rect tmpPos = drawImage (130, 120, uiTex ("UI_login_bar02"));
            account = TextField (tmpPos, account, 14);
            // 密碼
            Label (428, 132, "密 碼", Color.white);
            tmpPos = drawImage (510, 120, uiTex ("UI_login_bar02"));
            password = PasswordField (tmpPos, password, '*', 14);
            // 暱稱
            Label (40, 235, "暱 稱", Color.white);
            tmpPos = drawImage (130, 220, uiTex ("UI_login_bar02"));
            nickname = TextField (tmpPos, nickname, 7);
            // 推薦人
            tmpPos = drawImage (462, 220, uiTex ("UI_login_bar01"));
            // The placeholder is drawn only while redeemId is exactly string.Empty, and the field
            // is drawn over it.
            if (redeemId == string.Empty)
                Label (tmpPos, "請輸入推薦ID(非必需)", nameColor, TextAnchor.MiddleCenter);
            redeemId = TextField (tmpPos, redeemId, 14);
            Label(new Rect(0, 310, registerRect.width, 40), "**輸入推薦ID可獲得2星神魔", Color.white, TextAnchor.UpperCenter);

            // Step -1 shows the form without buttons while RegistUser runs. Success moves on to
            // gender selection. A non-empty result description or an open dialog drops back to 0,
            // so the user can edit and resubmit.
            if (registerStep == -1) {//註冊中
                //OK
                if (Globals.requestResult == true)
                    registerStep = 1;
                else if (!string.IsNullOrEmpty(Globals.requestResultDesc) || isShowDialog)
                    registerStep = 0;
            }
            else if (registerStep == 0) {//註冊中
                // 取消 OK
                if (Button(200, 368, uiTex("btn_cancel"))) {
                    currentState = MenuState.Splash;
                    registerStep = 0;
                }
                if (Button(500, 368, uiTex("btn_ok"))) {
                    // Setting -1 right after starting the request hides the OK button, so the same
                    // registration cannot be sent twice from one click sequence.
                    StartCoroutine(globals.RegistUser(account, nickname, password, redeemId));
                    registerStep = -1;
                }
            }
            GUI.EndGroup();
        }
        else {
            // The gender-1 tab offers characters 1 to 5 and the gender-2 tab offers 6 to 10.
            // Switching tabs sets charactor to 0, so a pick from the other tab can't carry over.
            if(registerStep == 1) { //選擇性別
                drawImage (18, 9, uiTex ("UI_login_title02"));

                Rect tmpPos = new Rect (62, 133, 835, 468);
                GUI.Box (tmpPos, string.Empty);
                if (gender == 1) {
                    drawImage (tmpPos.x + 40, tmpPos.y - 47, uiTex ("reg_player_tab_1a"));
                    if (Button (tmpPos.x + 201, tmpPos.y - 47, uiTex ("reg_player_tab_2b"))) {
                        gender = 2;
                        charactor = 0;
                    }

                    drawImage (tmpPos.x + 46, tmpPos.y + 34, uiTex ("reg_player1"));
                    for (int i=0; i<5; i++)
                        if (i + 1 == charactor) {
                            // The selected slot shows its highlight at full alpha. Every other
                            // slot is drawn at alpha 0, so it acts as an invisible button over the
                            // portrait sheet.
                            GUI.color = new Color (GUI.color.r, GUI.color.g, GUI.color.b, 1);
                            drawImage (tmpPos.x + 46 + 150 * i, tmpPos.y + 34, uiTex ("reg_player_select"));
                        } else {
                            GUI.color = new Color (GUI.color.r, GUI.color.g, GUI.color.b, 0);
                            if (Button (tmpPos.x + 46 + 150 * i, tmpPos.y + 34, uiTex ("reg_player_select")))
                                charactor = i + 1;
                        }
                    // Restores alpha after the loop; otherwise everything drawn later would stay
                    // invisible.
                    GUI.color = new Color (GUI.color.r, GUI.color.g, GUI.color.b, 1);
				}else if (gender == 2) {
                    if (Button (tmpPos.x + 40, tmpPos.y - 47, uiTex ("reg_player_tab_1b"))) {
                        gender = 1;
                        charactor = 0;
                    }
                    drawImage (tmpPos.x + 201, tmpPos.y - 47, uiTex ("reg_player_tab_2a"));

                    drawImage (tmpPos.x + 46, tmpPos.y + 34, uiTex ("reg_player2"));
                    for (int i=0; i<5; i++)
                        if (i + 1 + 5 == charactor) {
                            GUI.color = new Color (GUI.color.r, GUI.color.g, GUI.color.b, 1);
                            drawImage (tmpPos.x + 46 + 150 * i, tmpPos.y + 34, uiTex ("reg_player_select"));
                        } else {
                            GUI.color = new Color (GUI.color.r, GUI.color.g, GUI.color.b, 0);
                            if (Button (tmpPos.x + 46 + 150 * i, tmpPos.y + 34, uiTex ("reg_player_select")))
                                charactor = i + 1 + 5;
                        }
                    GUI.color = new Color (GUI.color.r, GUI.color.g, GUI.color.b, 1);
                }

                // OK
                if (charactor != 0 && Button(tmpPos.x + 648, tmpPos.y + 405, uiTex("UI_info_ok"))) {
                    StartCoroutine(globals.RegistGender(charactor));

                    registerStep = 2;
                }
            }
            else if(registerStep == 2) { //選神魔
                drawImage (18, 9, uiTex ("UI_login_title02"));

                GUI.Box (new Rect (119, 145, 738, 393), string.Empty);
                GUI.BeginGroup (new Rect (119, 145, 738, 500));

                BlackBorderLabel(new Rect(79, 33, 575, 44), "請選擇即將與您一同戰鬥的夥伴", middleCenterStyle);

                // Five columns 135 px apart. Clicking column i stores i as an index into
                // InitMonsters. The previous demo model is destroyed before a new one is spawned
                // at demoMonsterPos, so at most one model exists.
                for (int i = 0; i < 5; i++) {
                    drawImage (71 + 135 * i, 97, cardTex ("card_element" + (i+1) + "_l"));
                    if (Button (36 + 135 * i, 154, uiTex ("UI_login_monster0" + (i+1) + "_s"))) {
                        pickedMonster = i;
                        registerStep = 3;
                        if (demoMonster)
                            Destroy (demoMonster);
                        demoMonster = Instantiate (monsterFBX (InitMonsters [pickedMonster]), demoMonsterPos.position, Quaternion.identity) as GameObject;
					}
				}
                GUI.EndGroup ();
            }
            else if(registerStep == 3) { //確認神魔
                drawImage (18, 9, uiTex ("UI_login_title02"));

                GUI.Box (new Rect (119, 145, 738, 393), string.Empty);
                GUI.BeginGroup (new Rect (119, 145, 738, 500));

                // Transform.Rotate with Vector3.up turns the model one degree about y per pass, so
                // spin speed follows the GUI pass rate.
                if (demoMonster)
                    demoMonster.transform.Rotate (Vector3.up);
                GUI.DrawTexture (new Rect (30, 30, 328, 328), renderTex);
                // Shows the card for the picked monster, looked up through InitMonsters into
                // Globals.all_card_info.
                drawCard ((int)mchCardPos.x, (int)mchCardPos.y, Globals.all_card_info [InitMonsters [pickedMonster]], true);

                // 取消
                if (Button(mchBtnPos.x, mchBtnPos.y, uiTex("btn_cancel"))) {
                    // Going back to step 2 also destroys the model; step 2 spawns a fresh one on
                    // the next pick.
                    registerStep = 2;
                    Destroy (demoMonster);
                }
                // OK
                if (Button(mchBtnPos.z, mchBtnPos.y, uiTex("btn_ok"))) {
                    // The model is kept and plays its victory animation through the success page.
                    // It is destroyed only when step 5 sees a recommend ID.
                    registerStep = 4;
                    StartCoroutine (globals.RegistMonster (InitMonsters [pickedMonster]));
                    demoMonster.animation.CrossFade ("victory");
                }

                GUI.EndGroup ();
			}
            else if(registerStep == 4) {//註冊成功
                drawImage (18, 9, uiTex ("UI_login_title02"));

                GUI.Box(registerRect, string.Empty);
                GUI.BeginGroup(registerRect);
                Label (headRect, "註冊成功!", new Color(0.9686274f, 0.6823529f, 0.20f), 40, TextAnchor.UpperCenter);
                Label (titleRect, "歡迎您進入軒轅神魔傳的世界。", Color.white, 30, TextAnchor.UpperCenter);
                Label (bodyRect, "提醒您:之後可至選單>帳號綁定,輸入電郵地址,日後若有\n忘記帳密情形,可透過此電郵地址查詢。", new Color(0.8117647f, 0.8117647f, 0.8117647f), 25, TextAnchor.UpperCenter);
                //直接登入
                if (Button(bodyRect.width / 2, 338, uiTex("btn_play"), TextAnchor.UpperCenter)) {
                    // Logs in with Globals.user_account and Globals.user_password, not the form
                    // fields, passing true as the third argument, then waits at step 5.
                    StartCoroutine(globals.Login(Globals.user_account, Globals.user_password, true));
                    registerStep = 5;
                }
                GUI.EndGroup();
            }
            else if (5 == registerStep) {
                drawImage (18, 9, uiTex ("UI_login_title02"));

                GUI.Box (registerRect, string.Empty);
                GUI.BeginGroup (registerRect);
                Label (110, 310, "讀取中，請稍候…", Color.white);
                GUI.EndGroup ();
                // Step 5 shows a loading label until the login fills Globals.user_recommendID,
                // then removes the demo model and moves to the promotion page.
                if (Globals.user_recommendID != null) {
                    Destroy (demoMonster);
                    registerStep = 6;
                }
            }
            else if (6 == registerStep) {//推薦好友頁面
                drawImage (18, 0, uiTex ("UI_login_title02"));

                GUI.Box (promotionRect, string.Empty);
                // The scroll content has a fixed height of 1100 regardless of how many promotion
                // cards there are.
                BeginScrollView (new Rect (promotionRect.x, promotionRect.y + 5, promotionRect.width, promotionRect.height - 10), new Vector2 (promotionRect.width, 1100));
                BlackBorderLabel(new Rect(29, 32, 674, 217), "您的推薦ID：" + Globals.user_recommendID + "\n現在邀請好友一同加入獲得稀有神魔～"  + "\n只要好友於註冊時輸入您的推薦ID，雙方都能獲得獨一無二的獎勵喔！");
                for (int i=0; i<promotionCards.Length; i++) {
                    // Three cards per row: i = 4 gives column 4 % 3 = 1 and row 4 / 3 = 1, so it
                    // sits one promotionPos.width right and one promotionPos.height down.
                    int posX = (int)(promotionPos.x + ((i % 3) * promotionPos.width));
                    int posY = (int)(promotionPos.y + ((i / 3) * promotionPos.height));
                    Label (posX, posY - 40, promotionStrings[i], Color.white);
                    drawCard (posX, posY, promotionCards [i], false);
                }
                EndScrollView ();
                //返回
                if (Button (420, 560, uiTex ("btn_ok"))) {
                    // Leaves registration the same way the splash page does for loginState 0:
                    // backMenu plus dailyGiftSetting.
                    StartCoroutine (backMenu ());
                    StartCoroutine (dailyGiftSetting());
                }
            }
        }
    }

    /// <summary>
    /// Once Globals.loginState is 0 or above, control returns to the splash page, whose -2 branch
    /// acts on the result.
    /// </summary>
    public virtual void drawLogin()
    {
        backgroundSrc = "UI_login_bg";
        drawImage (141, 10, uiTex ("UI_login_title01"));
		
		if (Globals.loginState >= 0)
			currentState = MenuState.Splash;
		else {//login
			// A loginState of -1 re-enables the buttons by resetting registerStep to 0. Changing
			// it to -2 makes this reset happen only once per result.
			if (Globals.loginState == -1) {
				registerStep = 0;
				Globals.loginState = -2;
			}
			
			GUI.Box (new Rect (136, 191, 738, 329), string.Empty);
			BlackBorderLabel (new Rect (136, 230, 738, 40), "請輸入您舊有的帳號及密碼", middleCenterStyle);
			GUI.BeginGroup (new Rect (136, 191, 738, 329));
				
				Rect tmpPos = drawImage (28, 112, uiTex ("UI_login_bar01"));
				if (account == string.Empty)
					Label (tmpPos, "帳號", Color.black, TextAnchor.MiddleCenter);
				// The field uses a fixed rect equal to the bar drawn at 28,112, so typed text lies
				// over the placeholder.
				account = TextField (new Rect (28, 112, 327, 60), account, 14);
				
				tmpPos = drawImage (374, 112, uiTex ("UI_login_bar01"));
				if (password == string.Empty)
					Label (tmpPos, "密碼", Color.black, TextAnchor.MiddleCenter);
				password = PasswordField (new Rect (374, 112, 327, 60), password, '*', 14);
				
			GUI.EndGroup ();
			
			if (registerStep == 0) {
				// OK
				if (Button (580, 410, uiTex ("btn_ok"))) {
					// Setting -2 hides OK and Cancel while the Login coroutine runs. It also makes
					// the splash page treat the user as connecting once loginState is set.
					registerStep = -2;
					StartCoroutine (globals.Login (account, password, false));
				}
				// Cancel
				if (Button (280, 410, uiTex ("btn_cancel"))) {
					registerStep = 0;
					currentState = MenuState.Splash;
				}
			}
		}
    }
	
    public virtual void drawSplash()
    {
        // During the intro, alpha = |2 sin(t / splashTime * 3π)| is 0 at t = splashTime / 3 and
        // 2·splashTime / 3, so each of the three backgrounds is swapped while fully faded.
        if (Time.timeSinceLevelLoad < splashTime) {//片頭
            backgroundAlpha = Mathf.Abs (2 * Mathf.Sin (Time.timeSinceLevelLoad / splashTime * Mathf.PI * 3));
            isShowDialog = false;
            if (Time.timeSinceLevelLoad < splashTime / 3)
                backgroundSrc = "00-logo_telsalia";
            else if (Time.timeSinceLevelLoad < splashTime * 2 / 3)
                backgroundSrc = "00-logo_nordeTia";
            else backgroundSrc = "0splash";

            // A tap sets splashTime to 0, ending the intro on the next pass; clearing isDown keeps
            // that tap from counting again.
            if (isDown) {
                splashTime = 0;
                isDown = false;
            }
        }
        else {
				backgroundAlpha = 1;
			backgroundSrc = "0splash";
			
			if (registerStep == -2) {//網路連線中
					Label (110, 600, "讀取中，請稍候…", Color.white);	
				// The fourth argument advances in steps of 12 at 300 per second, e.g. Time.time
				// 1.0 gives FloorToInt(25) * 12 = 300.
				drawImage (70, 600, uiTex ("00_loading2"), Mathf.FloorToInt (Time.time * 300 / 12) * 12, 1, TextAnchor.MiddleCenter);
				// -1 shows the register and login buttons. 0 enters the main menu through
				// backMenu, dailyGiftSetting and menu item 104 once t strictly exceeds splashTime.
				// A positive value opens the register page at that step.
				if (Globals.loginState == -1) {
						registerStep = 0;
					loadingComplete ();
				} else if (Globals.loginState == 0) {
					if (Time.timeSinceLevelLoad > splashTime) {
						StartCoroutine (backMenu());
						StartCoroutine (dailyGiftSetting());
						selectMenuItem (104);
					}
				} else if (Globals.loginState > 0) {
					loadingComplete ();
					registerStep = Globals.loginState;
					currentState = MenuState.Register;
				}
			} else {//正常模式
					loadingComplete ();
				
				backgroundSrc = "0splash";
				// Register prefills the form from the stored Globals account and password, while
				// Login clears both fields for fresh entry.
				if (Button (220, 530, uiTex ("btn_register"), TextAnchor.UpperCenter)) {
					currentState = MenuState.Register;
					registerStep = 0;
					account = Globals.user_account;
					password = Globals.user_password;
				}
				if (Button (740, 530, uiTex ("btn_login"), TextAnchor.UpperCenter)) {
					currentState = MenuState.Login;
					registerStep = 0;
					account = string.Empty;
					password = string.Empty;
				}
			}
        }
    }
	
	/// <summary>
	/// Same layout as registration step 6, but the back button leaves through menu item 99 instead
	/// of backMenu.
	/// </summary>
	public virtual void drawPromotion()
	{
		drawImage (18, 0, uiTex ("UI_login_title02"));
		
		GUI.Box (promotionRect, string.Empty);
		BeginScrollView (new Rect (promotionRect.x, promotionRect.y + 5, promotionRect.width, promotionRect.height - 10), new Vector2 (promotionRect.width, 1100));
		BlackBorderLabel(new Rect(29, 32, 674, 217), "您的推薦ID：" + Globals.user_recommendID + "\n現在邀請好友一同加入獲得稀有神魔～"  + "\n只要好友於註冊時輸入您的推薦ID，雙方都能獲得獨一無二的獎勵喔！");
		for (int i=0; i<promotionCards.Length; i++) {
			int posX = (int)(promotionPos.x + ((i % 3) * promotionPos.width));
			int posY = (int)(promotionPos.y + ((i / 3) * promotionPos.height));
			Label (posX, posY - 40, promotionStrings[i], Color.white);
			drawCard (posX, posY, promotionCards [i], false);
		}
		EndScrollView ();
		if (Button (960, 0, uiTex ("btn_back"), TextAnchor.UpperRight)) 
			selectMenuItem (99);
	}

    /// <summary>
    /// Holds noticeId for 10 seconds and then clears it. A noticeId of 0 means no notice, so
    /// achievement id 0 can never be shown here.
    /// </summary>
    public virtual IEnumerator showNotice(int aid)
    {
        noticeId = aid;
        yield return new WaitForSeconds(10);
        noticeId = 0;
    }

    public virtual void drawAchievementNotice()
    {
        // A new id is popped only while no notice is showing and no user gift or daily gift list
        // is set, so queued notices appear one at a time and wait behind gifts.
        if (Globals.noticeAry.length > 0 && noticeId == 0 && Globals.user_gift == null && Globals.dailyGiftList == null)
            StartCoroutine(showNotice(Convert.ToInt32(Globals.noticeAry.Pop())));
        if (noticeId != 0) {
            GUI.BeginGroup(noticePos);
            drawImage(10, 3, uiTex("rank_achi_bar1"));
            // achiTitleRect and achiInfoRect are shared with drawAchievement, which moves their y
            // for each row, so they are reset to first-row offsets here.
            achiTitleRect.y = 5;
            achiInfoRect.y = 40;
            BorderLabel(achiTitleRect, string.Empty + Globals.AchievementTitle[noticeId], TextAnchor.MiddleCenter, fontColor1 , borderColor1, 1);
            Label (achiInfoRect, string.Empty + Globals.AchievementInfo [noticeId], infoColor1, TextAnchor.MiddleCenter);
            achiNumber(new Vector2 (643, 38), string.Empty + Globals.AchievementGetToken [noticeId], uiTex("rank_achi_no1"), TextAlignment.Center);
            drawImage(22, 14, uiTex("ach_" + noticeId));
            GUI.EndGroup();
        }
    }

    /// <summary>
    /// Sets the board style with 30 px borders, switches to the achievement page, resets scrolling
    /// and starts fetching achievements. The list draws once Globals.user_Achievement is non-null.
    /// </summary>
    public virtual void achiSetting()
    {
        rankBoardStyle.normal.background = uiTex("rank_board2");
        rankBoardStyle.border = new RectOffset(30, 30, 30, 30);
        currentState = MenuState.Achievement;
        ResetScrollView();
        StartCoroutine (globals.getUserAchievement ());
    }

    public virtual void drawAchievement()
    {
        //返回
        if (Button(960, 0, uiTex("btn_back"), TextAnchor.UpperRight)) {//返回
            subMenuBack();
        }
        
        bool isComplete;
        
        backgroundSrc = "rank_bg";
        backgroundAlpha = 1;
        
        drawImage(-9, -27, uiTex("rank_title_b2"));
        
        GUI.Box(achiBoardFrame, string.Empty, rankBoardStyle);
        // Until the fetch fills user_Achievement, only the back button, title and empty board are
        // drawn.
        if (Globals.user_Achievement == null)
            return;
        int shownCount = 0;
        // The first pass counts the entries that have a non-empty title, so the scroll height is
        // 90 per shown row. For 3 shown entries that is a height of 270.
        for(int i = 0; i < Globals.user_Achievement.Count; i++){//get ach total
            Hashtable achievement = (Hashtable)Globals.user_Achievement[i];
            int achievementNumber = Convert.ToInt32(achievement["AchievementID"]);
            if(Globals.AchievementTitle[achievementNumber] == null || Globals.AchievementTitle[achievementNumber] == string.Empty){
                continue;
            }
			else shownCount++;
        }
        BeginScrollView (achiScrollFrame, new Vector2(700, 90 * shownCount));
        shownCount = 0;
        // The second pass applies the same title filter, so rows are drawn at 0, 90, 180 and match
        // the height computed above.
        for(int i = 0; i < Globals.user_Achievement.Count; i++){
            Hashtable achievement = (Hashtable)Globals.user_Achievement[i];
            int achievementNumber = Convert.ToInt32(achievement["AchievementID"]);
            if(Globals.AchievementTitle[achievementNumber] == null || Globals.AchievementTitle[achievementNumber] == string.Empty){
                continue;
            }
            int yDelta = shownCount * 90;
            shownCount++;
            // An entry counts as complete when its myAchievementList value is at least 1. Complete
            // rows use bar1, no1, the first color set and their own icon; incomplete rows use
            // bar2, no2, the second colors and the generic ach_0 icon.
            isComplete = Globals.myAchievementList[achievementNumber] >= 1;
            
            achiTitleRect.y = 5 + yDelta;
            achiInfoRect.y = 40 + yDelta;
            
            if(isComplete){//completed
                drawImage(10, 3 + yDelta, uiTex("rank_achi_bar1"));
                BorderLabel(achiTitleRect, Globals.AchievementTitle[achievementNumber], TextAnchor.MiddleCenter, fontColor1, borderColor1, 1);
                Label (achiInfoRect, Globals.AchievementInfo [achievementNumber], infoColor1, TextAnchor.MiddleCenter);
                achiNumber(new Vector2(643, 38 + yDelta), string.Empty + Globals.AchievementGetToken [achievementNumber], uiTex("rank_achi_no1"), TextAlignment.Center);
                drawImage(22, 14 + yDelta, uiTex("ach_" + achievementNumber));
            }else{//incomplete
                drawImage(10, 3 + yDelta, uiTex("rank_achi_bar2"));
                BorderLabel(achiTitleRect, Globals.AchievementTitle[achievementNumber], TextAnchor.MiddleCenter, fontColor2, borderColor2, 1);
                Label (achiInfoRect, Globals.AchievementInfo [achievementNumber], infoColor2, TextAnchor.MiddleCenter);
                achiNumber(new Vector2(643, 38 + yDelta), string.Empty + Globals.AchievementGetToken [achievementNumber], uiTex("rank_achi_no2"), TextAlignment.Center);
                drawImage(22, 14 + yDelta, uiTex("ach_0"));
            }
        }
        
        EndScrollView();
    }

    public virtual IEnumerator rankSetting()
    {
        // Waits for getRank(1) to finish before switching to the rank page, so the page opens with
        // data in place. The board then uses 20 px borders.
        yield return StartCoroutine(globals.getRank(1));
        ResetScrollView();
        currentState = MenuState.Rank;
        rankBoardStyle.normal.background = uiTex("rank_board1");
        rankBoardStyle.border = new RectOffset(20, 20, 20, 20);
    }
}
