/*
 * Draws the friends screen of the main menu on each GUI pass: a header, a back button, four tabs
 * (friends, received encouragements, friend applications, player search) and overlays for results
 * and waiting. drawFriends picks the tab from friendsMode, sets friendScrollRect for it, then
 * calls drawFriendBoard, which reads the shared Globals lists and counts and starts a coroutine
 * for each action. Clicking an inactive tab starts a Globals coroutine and changes friendsMode, so
 * the new board is drawn from the next pass on. towerSetting resets tower and synthesis state and
 * reorders Globals.mcards by the chosen sort.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;

public partial class MainGUI : BasicView{
	
	public virtual void drawFriends()
	{
		backgroundSrc = "rank_bg";
		drawImage(new Vector2(133,20),uiTex("rank_title_bg"));
		drawImage(new Vector2(-13,-24),uiTex("UI_friend_title"));
				
		if(showInfo)
		{
			// While showInfo holds, the detail view replaces the rest of this screen, and the
			// coroutine is started again on every GUI pass in which it holds.
			StartCoroutine(drawFriendDetail());
			return;
		}
		
		drawImage(new Vector2(588,8),uiTex("UI_friend_titlebg"));
		Label(new Rect(610,34,200,30),"好友   "+Globals.friendNo+"/"+Globals.friendQuota,new Color(1,0.58f,0.015f),28);
		// Button is evaluated first, so the back button is always drawn, but it only acts while
		// showWait is false.
		if(Button(960,0,uiTex("btn_back"),TextAnchor.UpperRight) && !showWait)	subMenuBack();
		
		// Each tab is drawn either as a highlighted image, with its board and scroll area, or as a
		// clickable button. The scroll area's top differs per tab (157, 181, 107, 239) to leave
		// room for that tab's own header content.
		if(friendsMode==0)
		{
			drawImage(new Vector2(0,144),uiTex("UI_friends_tab_member_o"));
			friendScrollRect = new Rect(156,157,790,464);
			drawFriendBoard(0);
		}
		else if(Button(0,144,uiTex("UI_friends_tab_member")))
		{
			StartCoroutine(globals.getFriendList());
			friendsMode = 0;
		}
		
		if(friendsMode==1)
		{
			drawImage(new Vector2(0,238),uiTex("UI_friends_tab_gift_o"));
			friendScrollRect = new Rect(156,181,790,440);
			drawFriendBoard(1);
		}
		else if(Button(0,238,uiTex("UI_friends_tab_gift")))
		{
			StartCoroutine(globals.getFriendGiftNotice());
			friendsMode = 1;
		}
		
		if(friendsMode==2)
		{
			drawImage(new Vector2(0,332),uiTex("UI_friends_tab_message_o"));
			friendScrollRect = new Rect(156,107,790,514);
			drawFriendBoard(2);
		}
		else if(Button(0,332,uiTex("UI_friends_tab_message")))
		{
			StartCoroutine(globals.getFriendInvitedNotice());
			friendsMode = 2;
		}
		
		if(friendsMode==3)
		{
			drawImage(new Vector2(0,426),uiTex("UI_friends_tab_search_o"));
			friendScrollRect = new Rect(156,239,790,382);
			drawFriendBoard(3);
		}
		else if(Button(0,426,uiTex("UI_friends_tab_search")))
		{
			// The search tab loads nothing on entry; results come only from the search buttons.
			friendsMode = 3;
		}
		
		// The badges at y 306 and 212 sit just above the message tab (332) and the gift tab (238).
		if(Globals.haveFriendInvited==1)	drawImage(new Vector2(0,306),uiTex("btn_more"));
		if(Globals.haveFriendGift==1)	drawImage(new Vector2(0,212),uiTex("btn_more"));
		//error msg
		if(showResult)
		{
			drawImage(new Vector2(207,314),uiTex("UI_friend_feedback"));
			Label(new Rect(150,314,802,101),errStr,new Color(1,0.58f,0.015f),30,TextAnchor.MiddleCenter);
		}
		
		// The fourth argument grows by 300 per second in steps of 12; at Time.time 1.03 it is
		// floor(25.75)*12 = 300.
		if(showWait)	drawImage(480,320,uiTex("00_loading2"),Mathf.FloorToInt(Time.time*300/12)*12,1);
	}
	
	public virtual void drawFriendBoard(int mode)
	{
		rankBoardStyle.normal.background=uiTex("rank_board1");
		rankBoardStyle.border=new RectOffset(20,20,20,20);
		GUI.Box(new Rect(150,102,802,525),"",rankBoardStyle);
		
		if(mode==0)
		{
			Label(new Rect(151,104,781,56),"每日可激勵好友一次，每次激勵可獲得10點召喚點數。",new Color(0.898f,0.788f,0.639f),25,TextAnchor.MiddleCenter);
			// Rows are 100 units tall, so the content height is 100 times the count and row i
			// starts at y = 100*i.
			BeginScrollView(friendScrollRect, new Vector2(788,100*Globals.friendNo));
			
			for(int i=0;i<Globals.friendNo;i++)
			{
				Hashtable friend = (Hashtable)Globals.friendList[i];
				
				drawImage(new Vector2(0,100*i),uiTex("UI_friend_infobar"));
				drawImage(33,100*i+16,uiTex("UI_crusade_playerbg"));
				if(Button(38,100*i+23,uiTex("Char_s_"+friend["Gender"])))
				{
					StartCoroutine(setShowFriend(friend));
				}
				Label(new Rect(120,100*i,100,100),"LV"+friend["LV"],new Color(1,0.58f,0.015f),25,TextAnchor.MiddleLeft);
				Label(new Rect(220,100*i,300,100),""+friend["NickName"],new Color(1,0.58f,0.015f),25,TextAnchor.MiddleLeft);
				
				// Concatenating with "" compares the value as a string whether it is stored as a
				// number or text; a missing key yields "" and hides the button.
				if(friend["isExcition"]+""=="0" && Button(610,100*i+24,uiTex("UI_friend_Excitation")) )
				{
					StartCoroutine(exciteFriend(int.Parse(friend["UserID"]+"")));
				}	
			}
			
			EndScrollView();
		}
		else if(mode==1)
		{
			Label(new Rect(400,119,502,56),"通知存放僅能保留七日，較久的會被自動刪除。",new Color(0.898f,0.788f,0.639f),22,TextAnchor.MiddleCenter);
			BeginScrollView(friendScrollRect, new Vector2(788,100*Globals.giftNo));
			
			for(int j=0;j<Globals.giftNo;j++)
			{
				Hashtable gift = (Hashtable)Globals.giftList[j];
				
				drawImage(new Vector2(0,100*j),uiTex("UI_friend_infobar"));
				Label(new Rect(35,100*j,350,100),"從"+gift["NickName"]+"獲得激勵",new Color(1,0.58f,0.015f),25,TextAnchor.MiddleLeft);
				Label(new Rect(390,100*j,200,100),""+gift["giftTime"],new Color(1,0.58f,0.015f),25,TextAnchor.MiddleLeft);
				
				if(Button(610,100*j+24,uiTex("UI_friend_accept")))
				{
					// EndScrollView runs before the early return so every BeginScrollView stays
					// paired, and no further rows are drawn this pass after an action.
					StartCoroutine(acceptGiftSingle(int.Parse(gift["giveUserid"]+"")));
					EndScrollView();
					return;
				}
			}
			
			EndScrollView();
			
			// Accepting all is offered only when gifts exist; otherwise a disabled image is drawn
			// in its place.
			if(Globals.giftNo>0)
			{
				if(Button(192,119,uiTex("UI_friend_agree2")))	StartCoroutine(acceptGiftAll());
			}
			else
				drawImage(new Vector2(192,119),uiTex("UI_friend_agree2_off"));
		}
		else if(mode==2)
		{
			if(Globals.applyNo==0)	Label(new Rect(151,127,800,30),"目前沒有來自其他俠士的交友申請。",new Color(0.898f,0.788f,0.639f),25,TextAnchor.MiddleCenter);
			BeginScrollView(friendScrollRect, new Vector2(788,100*Globals.applyNo));
			
			for(int s=0;s<Globals.applyNo;s++)
			{
				Hashtable applicant = (Hashtable)Globals.applyList[s];
				
				drawImage(new Vector2(0,100*s),uiTex("UI_friend_infobar"));
				drawImage(35,100*s+16,uiTex("UI_crusade_playerbg"));
				if(Button(40,100*s+23,uiTex("Char_s_"+applicant["Gender"])))
				{
					StartCoroutine(setShowFriend(applicant));
				}
				Label(new Rect(135,100*s+30,350,30),"LV"+applicant["LV"]+"   "+applicant["NickName"],new Color(1,0.58f,0.015f),25,TextAnchor.MiddleLeft);
				Label(new Rect(135,100*s+62,350,30),"向你申請好友，是否同意？",new Color(0.8f,0.592f,0.18f),25,TextAnchor.MiddleLeft);
				
				if(Button(475,100*s+24,uiTex("UI_friend_agree")))
				{
					StartCoroutine(acceptApply(int.Parse(applicant["UserID"]+""),true));
					EndScrollView();
					return;
				}
				
				if(Button(624,100*s+24,uiTex("UI_friend_Refuse")))
				{
					StartCoroutine(acceptApply(int.Parse(applicant["UserID"]+""),false));
					EndScrollView();
					return;
				}
			}
	
			EndScrollView();
		}
		else if(mode==3)
		{	
			Label(new Rect(151,127,800,30),"您可在此搜尋玩家，申請為好友",new Color(0.898f,0.788f,0.639f),25,TextAnchor.MiddleCenter);
			drawImage(new Vector2(186,168),uiTex("UI_friend_input"));
			// The placeholder is drawn under the text field only while nothing has been typed.
			if(searchID==string.Empty) Label(new Rect(186,168,295,54),"請輸入暱稱",new Color(0.019f,0.019f,0.019f),20,TextAnchor.MiddleCenter);
			searchID = TextField(new Rect(186,168,295,54),searchID,20);
			
			if(Button(496,162,uiTex("UI_friend_search")))
			{
				// An empty name is ignored instead of being searched.
				if(searchID!=string.Empty)	StartCoroutine(refreshSearch(searchID));
			}
			
			if(Button(687,162,uiTex("UI_friend_search2")))
			{
				// The second button searches by the player's own level through the other
				// refreshSearch overload.
				StartCoroutine(refreshSearch(Globals.user_LV));
			}
			
			// A negative searchNo is shown as "no players of similar level"; zero just gives an
			// empty list.
			if(searchNo<0)
			{
				Label(friendScrollRect,"目前無相近等級玩家",Color.white,TextAnchor.UpperCenter);
				
			}
			else
			{
				BeginScrollView(friendScrollRect, new Vector2(788,100*searchNo));
				
				for(int i=0;i<searchNo;i++)
				{
					Hashtable searchResult = (Hashtable)Globals.searchList[i];
					
					drawImage(new Vector2(0,100*i),uiTex("UI_friend_infobar"));
					drawImage(35,100*i+16,uiTex("UI_crusade_playerbg"));
					if(Button(40,100*i+23,uiTex("Char_s_"+searchResult["Gender"])))
					{
						StartCoroutine(setShowFriend(searchResult));
					}
					Label(new Rect(135,100*i+30,100,30),"LV"+searchResult["LV"],new Color(1,0.58f,0.015f),25,TextAnchor.MiddleLeft);
					Label(new Rect(235,100*i+30,300,30),""+searchResult["NickName"],new Color(1,0.58f,0.015f),25,TextAnchor.MiddleLeft);
					Label(new Rect(135,100*i+62,200,30),"好友人數 "+searchResult["FriendCount"]+"/"+searchResult["FriendQuota"],new Color(0.8f,0.592f,0.18f),25,TextAnchor.MiddleLeft);
				    
				    	
					// Level searches always show the invite button; name searches show it only for
					// status "0". Any other status sets errStr (1, 2 or 3 each have a message;
					// other values keep the previous text), zeroes searchNo so the loop stops, and
					// opens a dialog.
					if(searchTypeLV || searchResult["status"]+""=="0")
					{	
						if(Button(610,100*i+24,uiTex("UI_friend_invite")))
						{
							helper.initHelp(42);
							StartCoroutine(inviteFriend(int.Parse(searchResult["UserID"]+"")));
							// Only a level search closes the scroll view and returns here; a name
							// search keeps drawing the remaining rows.
							if(searchTypeLV)	{ EndScrollView(); return; }
						}
					}
					else
					{
						if(searchResult["status"]+"" == "1")				errStr = "已送邀請給對方";
						else if(searchResult["status"]+"" == "2")			errStr = "對方已邀請自己";
						else if(searchResult["status"]+"" == "3")			errStr = "已是好友";
						searchNo = 0;
						showDialog(errStr);
					}
				}
	
				EndScrollView();
			}
			
			// The tutorial arrow shows while helpStep is at most 40 and the helper is idle: offset
			// from the level-search button by arrow_pos_ary[6] when there are no results, else
			// placed at arrow_pos_ary[7]; help_arrow_index chooses which of the two images is
			// drawn.
			if(helper.helpStep<=40)		
			{
				if(!helper.enabled)
				{
					if(searchNo==0)
						drawImage(687+arrow_pos_ary[6].x,162+arrow_pos_ary[6].y,help_arrow_index==1? "Helper_arrow_1a":"Helper_arrow_1b",arrow_pos_ary[6].z,1);
					else
						drawImage(arrow_pos_ary[7].x,arrow_pos_ary[7].y,help_arrow_index==1? "Helper_arrow_1a":"Helper_arrow_1b",arrow_pos_ary[7].z,1);
				}
			}
		}
		
	}
	
	public virtual void towerSetting()
	{
		// Up to help step 18 the tutorial is forced back to step 18 and the tower is not entered;
		// past it, step 27 is started and the menu switches.
		if(helper.helpStep<=18)
		{
			helper.forceHelp(18);
			return;
		} else {
			helper.initHelp(27);
		}
		
		currentState = MenuState.Tower;
		ResetScrollView();
		
		towerSelect = 0;
		towerType = 0;
		
		synthMode = 0;
		leftCard = -1;
		rightCard = -2;
		leftSynthObj = null;
		rightSynthObj = null;
		cardPage=1;
		
		// spinner_select values 0 to 5 each pick one sort key, highest first; any other value
		// leaves the card order unchanged. ToList replaces Globals.mcards with the new order.
		switch(spinner_select)
		{
			case 0:
				Globals.mcards=Globals.mcards.OrderByDescending(new Func<object,int>(CompareActive)).ToList();
				break;
			case 1:
				Globals.mcards=Globals.mcards.OrderByDescending(new Func<object,int>(CompareStar)).ToList();
				break;
			case 2:
				Globals.mcards=Globals.mcards.OrderByDescending(new Func<object,int>(CompareATK)).ToList();
				break;
			case 3:
				Globals.mcards=Globals.mcards.OrderByDescending(new Func<object,int>(CompareDEF)).ToList();
				break;
			case 4:
				Globals.mcards=Globals.mcards.OrderByDescending(new Func<object,int>(CompareHP)).ToList();
				break;
			case 5:
				Globals.mcards=Globals.mcards.OrderByDescending(new Func<object,int>(CompareMonsterLV)).ToList();
				break;
		}
	}
}
