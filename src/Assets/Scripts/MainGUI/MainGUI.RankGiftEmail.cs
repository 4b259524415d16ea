/*
 * Draws several menu screens with Unity's immediate-mode GUI, each redrawn every frame: the rank
 * board, the daily login gift, email binding and the asset-download progress screen. It also
 * supplies integer sort keys read from card and monster hashtables, and coroutines for periodic
 * server polling, scene swapping and entering the main menu. The draw methods keep their progress
 * in shared fields such as rankType, timeStamp and currentState, so one frame's outcome steers the
 * next. Each coroutine is a hand-written state machine: MoveNext switches on _state, Yield(n,
 * value) hands back a value and resumes at case n, and state 1 means finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityScript;
using UnityScript.Lang;
using Boo.Lang;
using Boo.Lang.Runtime;

public partial class MainGUI : BasicView
{
	/// <summary>
	/// Called every GUI frame. rankType 0 marks a board that has not been loaded yet; tabs and data
	/// use indices 1 to 5 into rankTypeStr.
	/// </summary>
	public virtual void drawRank()
	{
		if (Button(960, 0, uiTex("btn_back"), TextAnchor.UpperRight))
		{
			subMenuBack();
		}
		if (rankType == 0)
		{
			// rankType is set before rankSetting starts, so the next frame sees a non-zero value
			// and does not start the coroutine again.
			rankType = 1;
			StartCoroutine_Auto(rankSetting());
		}
		backgroundSrc = "rank_bg";
		backgroundAlpha = 1;
		drawImage(160, 16, uiTex("rank_title_bg"));
		drawImage(-9, -27, uiTex("rank_title_b1"));
		drawImage(240, 0, uiTex("rank_title_" + rankTypeStr[rankType]));
		int i = 1;
		// Five tabs stacked 75 px apart, from y=128 for i=1 to y=428 for i=5. The active tab is
		// drawn as a plain "_o" image rather than a button, so clicking it again does nothing.
		while (i <= 5)
		{
			if (rankType != i)
			{
				if (Button(0, 53 + i * 75, uiTex("rank_tab_" + rankTypeStr[i])))
				{
					rankType = i;
					// Switching tabs requests that category's list and resets the scroll position
					// so the new list starts at the top.
					StartCoroutine_Auto(globals.getRank(rankType));
					ResetScrollView();
				}
			}
			else
			{
				drawImage(0, 53 + i * 75, uiTex("rank_tab_" + rankTypeStr[i] + "_o"));
			}
			i++;
		}
		GUI.Box(rankBoardFrame, string.Empty, rankBoardStyle);
		drawImage(rankBoardFrame.x + 19, rankBoardFrame.y + 16, uiTex("rank_bar1"));
		drawImage(rankBoardFrame.x + 555, rankBoardFrame.y + 64, uiTex("rank_bar_" + rankTypeStr[rankType]));
		// The player's own row. The score column reads the key named by rankTypeStr[rankType], so
		// each category's score field has the same name as its tab texture suffix.
		if (Globals.UserRank[rankType] != null)
		{
			Label(myRankRect, string.Empty + Globals.UserRank[rankType]["Rank"], myRankColor, TextAnchor.MiddleCenter);
			Label(myNameRect, string.Empty + Globals.UserRank[rankType]["NickName"], myRankColor, TextAnchor.MiddleLeft);
			Label(myInfoRect, string.Empty + Globals.UserRank[rankType][rankTypeStr[rankType]], myRankColor, TextAnchor.MiddleCenter);
		}
		if (Globals.Ranks[rankType] != null)
		{
			int count = Globals.Ranks[rankType].length;
			// Content height is 48 px per row; for example 20 rows give a 960 px scrollable area.
			BeginScrollView(rankScrollFrame, new Vector2(rankScrollFrame.width, (float)(48 * count)));
			// Rect is a struct, so these are copies. Shifting them by the scroll frame's x
			// converts the player-row columns into the scroll view's local coordinates without
			// changing the originals.
			Rect rankRect = myRankRect;
			rankRect.x -= rankScrollFrame.x;
			Rect nameRect = myNameRect;
			nameRect.x -= rankScrollFrame.x;
			Rect infoRect = myInfoRect;
			infoRect.x -= rankScrollFrame.x;
			int j = 0;
			while (j < count)
			{
				object obj = Globals.Ranks[rankType][j];
				if (!(obj is Hashtable))
				{
					obj = RuntimeServices.Coerce(obj, typeof(Hashtable));
				}
				Hashtable hashtable = (Hashtable)obj;
				int rank = RuntimeServices.UnboxInt32(hashtable["Rank"]);
				int rowY = j * 48;
				drawImage(19, rowY, uiTex("rank_bar2"));
				rankRect.y = (float)rowY;
				nameRect.y = (float)rowY;
				infoRect.y = (float)rowY;
				// Ranks 1 to 3 get a medal image named "rank_top" plus the rank; every other rank
				// is drawn as a number.
				if (rank <= 3)
				{
					drawImage(rankRect.x, rankRect.y, uiTex("rank_top" + rank));
				}
				else
				{
					Label(rankRect, string.Empty + rank, Color.white, TextAnchor.MiddleCenter);
				}
				Label(nameRect, string.Empty + hashtable["NickName"], rankColor, TextAnchor.MiddleLeft);
				Label(infoRect, string.Empty + hashtable[rankTypeStr[rankType]], rankColor, TextAnchor.MiddleCenter);
				j++;
			}
			EndScrollView();
		}
	}

	public virtual IEnumerator dailyGiftSetting()
	{
		// Waits for the login-award request to finish before deciding whether the gift screen is
		// needed.
		yield return StartCoroutine_Auto(globals.getLoginAward());
		if (Globals.dailyGiftList != null)
		{
			currentState = MenuState.Gift;
		}
		// Resets the stamp animation in drawDailyGift to its waiting-for-touch state.
		timeStamp = -1;
	}

	public virtual void drawDailyGift()
	{
		backgroundSrc = "UI_login_bg";
		if (Globals.dailyGiftList != null)
		{
			// The background variant follows the number of gifts; for example 30 gifts select
			// "UI_dailyGift_bg30". The returned rect anchors the gift grid.
			Rect tempRect = drawImage(480, 10, "UI_dailyGift_bg" + Globals.dailyGiftList.Count, TextAnchor.UpperCenter);
			// Builds the month title. Months above 10 prefix "十" and look up the remainder, so 12
			// uses "十" + chineseNum[2]; months 1 to 10 look up chineseNum directly.
			Label(new Rect(0f, 14f, 960f, 40f), (Globals.LoginMonth > 10 ? "十" + chineseNum[Globals.LoginMonth - 10] : "" + chineseNum[Globals.LoginMonth]) + "月每日登入獎勵", new Color(0.9490196f, 0.8f, 0.14117648f), 40, TextAnchor.UpperCenter);
			// LoginCount is 1-based, so todayIndex is today's zero-based slot; only slots before
			// it get a check mark in the loop.
			int todayIndex = Globals.LoginCount - 1;
			for (int i = 0; i < Globals.dailyGiftList.Count; i++)
			{
				// Six columns per row. The z and w of daily_gift_pos are the column and row
				// spacing; for example i=7 lands in column 1, row 1.
				int tx = (int)(tempRect.x + daily_gift_pos.x + (float)(i % 6) * daily_gift_pos.z);
				int ty = (int)(tempRect.y + daily_gift_pos.y + (float)(i / 6) * daily_gift_pos.w);
				drawImage(tx, ty, "UI_dailyGift_pic" + Globals.dailyGiftList[i]);
				if (i < todayIndex)
				{
					// Check marks use fixed 128 by 78 spacing from daily_check_pos, which is not
					// offset by tempRect.
					tx = (int)(daily_check_pos.x + (float)((i % 6) * 128));
					ty = (int)(daily_check_pos.y + (float)((i / 6) * 78));
					drawImage(tx, ty, "UI_dailyGift_check", 0f, 0.3f, TextAnchor.MiddleCenter);
				}
			}
			// timeStamp -1 means waiting for a touch. The first press records the time and starts
			// the stamp animation for today's slot.
			if (timeStamp == -1)
			{
				if (isDown)
				{
					timeStamp = Time.time;
				}
			}
			else
			{
				// Progress reaches 1 after about 0.45 s (1/2.2). Over that time the stamp moves
				// from screen centre (480,320) to today's slot while its opacity value falls from
				// 2 to 0.3.
				float progress = Mathf.Clamp((Time.time - timeStamp) * 2.2f, 0f, 1f);
				int tx = (int)Mathf.Lerp(480f, daily_check_pos.x + (float)((todayIndex % 6) * 128), progress);
				int ty = (int)Mathf.Lerp(320f, daily_check_pos.y + (float)((todayIndex / 6) * 78), progress);
				float opacity = Mathf.Lerp(2f, 0.3f, progress);
				drawImage(tx, ty, "UI_dailyGift_check", 0f, opacity, TextAnchor.MiddleCenter);
				// Timeline from the touch: stamp only during the first second, the reward message
				// from 1 to 3 s, and after 3 s a prompt to tap anywhere to continue.
				if (Time.time - timeStamp <= 3f)
				{
					if (Time.time - timeStamp <= 1f)
					{
						return;
					}
					drawImage(480, 320, "UI_dailyGift_msg", TextAnchor.MiddleCenter);
					Label(new Rect(0f, 0f, 960f, 640f), "恭喜你，獎勵已送至禮物寶匣!", new Color(0.9490196f, 0.8784314f, 0.28235295f), TextAnchor.MiddleCenter);
				}
				else
				{
					Label(new Rect(0f, 508f, 960f, 40f), "請按任一處進入遊戲", new Color(0.56078434f, 0.23529412f, 0.05882353f), TextAnchor.UpperCenter);
					if (isDown)
					{
						// Clearing dailyGiftList marks the gift as shown; MainMenuEnter only
						// resumes the tutorial when this list is null. Resetting isDown keeps the
						// same press from being handled twice.
						Globals.dailyGiftList = null;
						StartCoroutine_Auto(backMenu());
						isDown = false;
					}
				}
			}
		}
		else
		{
			// With no gift list there is nothing to show, so the screen leaves straight away.
			StartCoroutine_Auto(backMenu());
		}
	}

	public virtual void emailSetting()
	{
		// rankBoardStyle is a shared field, so this also replaces the board texture and 20 px
		// nine-slice border that drawRank uses.
		rankBoardStyle.normal.background = uiTex("rank_board1");
		rankBoardStyle.border = new RectOffset(20, 20, 20, 20);
		currentState = MenuState.InputEmail;
	}

	/// <summary>
	/// Everything between BeginGroup and EndGroup is positioned relative to emailRect.
	/// isRegistEmail 0 shows the input form and 1 the success message; any other value draws only
	/// the empty frame.
	/// </summary>
	public virtual void drawInputEmail()
	{
		drawImage(-27, -27, "UI_acc_title");
		GUI.Box(emailRect, string.Empty, rankBoardStyle);
		GUI.BeginGroup(emailRect);
		if (Globals.isRegistEmail == 0)
		{
			Label(40f, 40f, "1.申請綁定，日後可協助您找回帳密，建議立即申請。\n2.每組Email僅限綁定一組遊戲帳號! ", emailColor);
			Label(90f, 185f, "您的Email帳號", Color.white);
			Rect rect = drawImage(318, 170, "UI_acc_input");
			// Input is limited to 50 characters.
			email = TextField(rect, email, 50);
			if (Button(200, 315, "btn_cancel"))
			{
				subMenuBack();
			}
			if (Button(570, 315, "btn_ok"))
			{
				StartCoroutine_Auto(globals.RegistEmail(email));
			}
		}
		else
		{
			if (Globals.isRegistEmail == 1)
			{
				Label(new Rect(0f, 30f, emailRect.width, 40f), "恭喜您,帳號綁定成功! ", new Color(0.98039216f, 0.8392157f, 0.48235294f), 35, TextAnchor.UpperCenter);
				Label(new Rect(0f, 140f, emailRect.width, 40f), "日後若忘記帳號密碼,請透過此Email查詢回覆。", Color.white, TextAnchor.UpperCenter);
				// Centring the button on half the group width places it in the middle of the
				// frame.
				if (Button(emailRect.width / 2f, 315, "btn_ok", TextAnchor.UpperCenter))
				{
					subMenuBack();
				}
			}
		}
		// Closes the group on every path, keeping BeginGroup and EndGroup paired.
		GUI.EndGroup();
	}

	public virtual void drawDownloadAssets()
	{
		backgroundSrc = "UI_monster_mix_bg0a";
		backgroundAlpha = 1;
		// The backdrop image is drawn at 60% alpha, then GUI.color alpha is restored to 1 so the
		// text and bars below are opaque.
		Color color = GUI.color;
		color.a = 0.6f;
		GUI.color = color;
		drawImage(480, 320, uiTex("00"), 0f, 30, TextAnchor.MiddleCenter);
		Color opaqueColor = GUI.color;
		opaqueColor.a = 1f;
		GUI.color = opaqueColor;
		float loadingPercentage = loader.getLoadingPercentage();
		Label(new Rect(0f, 98f, 960f, 40f), "資料更新載入中…", loadingColor, TextAnchor.UpperCenter);
		// The loader's fraction is floored to a whole percent; for example 0.457 shows "45%".
		Label(new Rect(0f, 228f, 960f, 40f), Mathf.FloorToInt(loadingPercentage * 100f) + "%", loadingColor, TextAnchor.UpperCenter);
		GUI.DrawTexture(new Rect(269f, 150f, 422f, 75f), uiTex("00_loading3_bar1"));
		// The fill's width and its texture-coordinate width both scale with the fraction, so the
		// bar texture is cropped rather than squeezed.
		GUI.DrawTextureWithTexCoords(new Rect(269f, 150f, 422f * loadingPercentage, 75f), uiTex("00_loading3_bar2"), new Rect(0f, 0f, 1f * loadingPercentage, 1f));
		// After 2 s of game time, the chat line index changes every 10 s and wraps through
		// talkingText; for example at t=25 it is 2 % talkingText.Length.
		if (Time.time > 2f)
		{
			currentTalkingWord = Mathf.FloorToInt(Time.time / 10f) % talkingText.Length;
			if (currentTalkingWord != currentTalkingWordTmp)
			{
				// When the line changes, a random pet from 0 to 4 becomes the speaker; the int
				// Range upper bound is exclusive.
				currentTalkingPet = UnityEngine.Random.Range(0, 5);
				currentTalkingWordTmp = currentTalkingWord;
			}
			// The network notice shows only between 2 s and 7 s of game time.
			if (Time.time < 7f)
			{
				Label(new Rect(0f, 310f, 960f, 40f), "若在3G網路環境下載，可能需耗費較久的時間，請您耐心稍候", Color.white, TextAnchor.UpperCenter);
			}
		}
		for (int i = 0; i < 5; i++)
		{
			// The speaking pet uses frame help_arrow_index and gets a chat bubble; the other pets
			// stay on frame 1.
			if (i == currentTalkingPet)
			{
				drawImage(pet_pos_x[i], 412, "Helper_pet" + (i + 1) + "-" + help_arrow_index);
				Rect tempRect = drawImage(talking_pos_x[i], 315, "00_loading3_chat");
				Label(tempRect, talkingText[currentTalkingWord], talkingColor, TextAnchor.MiddleCenter);
			}
			else
			{
				drawImage(pet_pos_x[i], 412, "Helper_pet" + (i + 1) + "-1");
			}
		}
	}

	/// <summary>
	/// Sort-key helpers return one integer per item rather than comparing two items. This one and
	/// CompareStar, CompareATKVal and CompareDEFVal look up the card record by GetID(x); the others
	/// read the key straight from x.
	/// </summary>
	public virtual int CompareLV(object x)
	{
		object obj = Globals.all_card_info[GetID(x)];
		if (!(obj is Hashtable))
		{
			obj = RuntimeServices.Coerce(obj, typeof(Hashtable));
		}
		Hashtable hashtable = (Hashtable)obj;
		// Concatenating with an empty string turns whatever is stored, a boxed number or text,
		// into a string for parseInt.
		return UnityBuiltins.parseInt(string.Empty + hashtable["LV"]);
	}

	public virtual int CompareMonsterLV(object x)
	{
		object obj = x;
		if (!(x is Hashtable))
		{
			obj = RuntimeServices.Coerce(obj, typeof(Hashtable));
		}
		Hashtable hashtable = (Hashtable)obj;
		return UnityBuiltins.parseInt(string.Empty + hashtable["LV"]);
	}

	public virtual int CompareStar(object x)
	{
		object obj = Globals.all_card_info[GetID(x)];
		if (!(obj is Hashtable))
		{
			obj = RuntimeServices.Coerce(obj, typeof(Hashtable));
		}
		Hashtable hashtable = (Hashtable)obj;
		return UnityBuiltins.parseInt(string.Empty + hashtable["Star"]);
	}

	/// <summary>
	/// Reads "Active" directly from the item, like the other helpers that take a record rather than
	/// an ID.
	/// </summary>
	public virtual int CompareActive(object x)
	{
		object obj = x;
		if (!(x is Hashtable))
		{
			obj = RuntimeServices.Coerce(obj, typeof(Hashtable));
		}
		Hashtable hashtable = (Hashtable)obj;
		return UnityBuiltins.parseInt(string.Empty + hashtable["Active"]);
	}

	public virtual int CompareATK(object x)
	{
		object obj = x;
		if (!(x is Hashtable))
		{
			obj = RuntimeServices.Coerce(obj, typeof(Hashtable));
		}
		Hashtable hashtable = (Hashtable)obj;
		return UnityBuiltins.parseInt(string.Empty + hashtable["ATK"]);
	}

	public virtual int CompareDEF(object x)
	{
		object obj = x;
		if (!(x is Hashtable))
		{
			obj = RuntimeServices.Coerce(obj, typeof(Hashtable));
		}
		Hashtable hashtable = (Hashtable)obj;
		return UnityBuiltins.parseInt(string.Empty + hashtable["DEF"]);
	}

	public virtual int CompareHP(object x)
	{
		object obj = x;
		if (!(x is Hashtable))
		{
			obj = RuntimeServices.Coerce(obj, typeof(Hashtable));
		}
		Hashtable hashtable = (Hashtable)obj;
		return UnityBuiltins.parseInt(string.Empty + hashtable["HP"]);
	}

	public virtual int CompareHandCard(object x)
	{
		object obj = x;
		if (!(x is Hashtable))
		{
			obj = RuntimeServices.Coerce(obj, typeof(Hashtable));
		}
		Hashtable hashtable = (Hashtable)obj;
		return UnityBuiltins.parseInt(string.Empty + hashtable["HandCard"]);
	}

	public virtual int CompareATKVal(object x)
	{
		object obj = Globals.all_card_info[GetID(x)];
		if (!(obj is Hashtable))
		{
			obj = RuntimeServices.Coerce(obj, typeof(Hashtable));
		}
		Hashtable hashtable = (Hashtable)obj;
		return UnityBuiltins.parseInt(string.Empty + hashtable["MyATKVal"]);
	}

	public virtual int CompareDEFVal(object x)
	{
		object obj = Globals.all_card_info[GetID(x)];
		if (!(obj is Hashtable))
		{
			obj = RuntimeServices.Coerce(obj, typeof(Hashtable));
		}
		Hashtable hashtable = (Hashtable)obj;
		return UnityBuiltins.parseInt(string.Empty + hashtable["MyDEFVal"]);
	}

	/// <summary>
	/// Both coroutines start in the same frame; backMenu does not wait for the device check to
	/// finish.
	/// </summary>
	public virtual void RepeatLogin()
	{
		StartCoroutine_Auto(globals.checkUserByDevice());
		StartCoroutine_Auto(backMenu());
	}

	/// <summary>
	/// Refreshes user points when the app regains focus, but only while the globals component
	/// reference is still valid.
	/// </summary>
	public virtual void OnApplicationFocus(bool focus)
	{
		if (focus)
		{
			if (globals)
			{
				updateUserPointThread();
			}
		}
	}

	public virtual void OnApplicationPause(bool pause)
	{
	}

	[Serializable]
	internal sealed class UpdateLoop : GenericGenerator<Coroutine>
	{
		/// <summary>
		/// The MainGUI whose fields and coroutines the loop reads and starts; passed on to each new
		/// enumerator.
		/// </summary>
		internal MainGUI Owner;

		public UpdateLoop(MainGUI self_)
		{
			this.Owner = self_;
		}

		public override IEnumerator<Coroutine> GetEnumerator()
		{
			return new UpdateLoop.UpdateLoopEnumerator(this.Owner);
		}

		[Serializable]
		internal sealed class UpdateLoopEnumerator : GenericGeneratorEnumerator<Coroutine>, IEnumerator
		{
			internal MainGUI Owner;

			public UpdateLoopEnumerator(MainGUI self_)
			{
				this.Owner = self_;
			}

			/// <summary>
			/// One polling pass. It does nothing if less than 10 s have passed since
			/// lastUpdateTime. It ends without updating the timestamp while user_ID is 0 or less,
			/// so the next call retries.
			/// </summary>
			public override bool MoveNext()
			{
				switch (this._state)
				{
				case 1:
					return false;
				// Resumes after the notice request and falls through to the user-point check.
				case 2:
					break;
				case 3:
					this.YieldDefault(1);
					return false;
				default:
					if (Time.time - this.Owner.lastUpdateTime < 10f)
					{
						return false;
					}
					if (Globals.user_ID <= 0)
					{
						this.YieldDefault(1);
						return false;
					}
					// The time is stamped before the requests, so a slow request cannot trigger a
					// second pass within 10 s.
					this.Owner.lastUpdateTime = Time.time;
					if (this.Owner.currentState == MenuState.MainMenu || this.Owner.currentState == MenuState.SubMenu)
					{
						return this.Yield(2, this.Owner.StartCoroutine_Auto(this.Owner.globals.getNotice()));
					}
					break;
				}
				// MainMenu waits for both requests in turn, SubMenu only for notices, and Explore
				// and War only for user points.
				if (this.Owner.currentState == MenuState.MainMenu || this.Owner.currentState == MenuState.Explore || this.Owner.currentState == MenuState.War)
				{
					return this.Yield(3, this.Owner.StartCoroutine_Auto(this.Owner.globals.getUserPoint()));
				}
				this.YieldDefault(1);
				return false;
			}
		}
	}

	[Serializable]
	internal sealed class SceneLoader : GenericGenerator<object>
	{
		internal string SceneName;

		internal Vector3 Position;

		internal MainGUI Owner;

		public SceneLoader(string name, Vector3 pos, MainGUI self_)
		{
			this.SceneName = name;
			this.Position = pos;
			this.Owner = self_;
		}

		public override IEnumerator<object> GetEnumerator()
		{
			return new SceneLoader.SceneLoaderEnumerator(this.SceneName, this.Position, this.Owner);
		}

		[Serializable]
		internal sealed class SceneLoaderEnumerator : GenericGeneratorEnumerator<object>, IEnumerator
		{
			/// <summary>
			/// Loop counters and enumerators are stored as fields because locals would not survive
			/// between MoveNext calls.
			/// </summary>
			internal int Index;

			internal new object Current;

			internal IEnumerator Enumerator;

			internal GameObject LoadedScene;

			internal string SceneName;

			internal Vector3 Position;

			internal MainGUI Owner;

			public SceneLoaderEnumerator(string name, Vector3 pos, MainGUI self_)
			{
				this.SceneName = name;
				this.Position = pos;
				this.Owner = self_;
			}

			public override bool MoveNext()
			{
				switch (this._state)
				{
				case 1:
					return false;
				case 2:
					// An empty scene name skips loading and goes straight to the final step after
					// 0.2 s, so loadingComplete still runs.
					if (string.IsNullOrEmpty(this.SceneName))
					{
						return this.Yield(6, new WaitForSeconds(0.2f));
					}
					return this.Yield(3, new WaitForSeconds(0.1f));
				case 3:
					// A missing scene is logged and also routed to the final step, so the loading
					// screen is still closed.
					this.LoadedScene = (GameObject)this.Owner.loader.loadScene(this.SceneName);
					if (this.LoadedScene == null)
					{
						Debug.LogError("loadScene: scene/" + this.SceneName + " NOT exist.");
						return this.Yield(6, new WaitForSeconds(0.2f));
					}
					this.Owner.sceneObject = (GameObject)UnityEngine.Object.Instantiate(this.LoadedScene);
					this.Owner.sceneObject.transform.position = this.Position;
					this.Owner.sceneObject.name = this.SceneName;
					// Yields the new instance, which is not a YieldInstruction, so the coroutine
					// pauses one frame before the two 0.2 s waits.
					return this.Yield(4, this.Owner.sceneObject);
				case 4:
					return this.Yield(5, new WaitForSeconds(0.2f));
				case 5:
					return this.Yield(6, new WaitForSeconds(0.2f));
				case 6:
					this.Owner.loadingComplete();
					// The WAR client mode tints the main directional light red; every other mode
					// uses white.
					if (Client.you == "WAR")
					{
						this.Owner.DirectionalLightA.light.color = Color.red;
					}
					else
					{
						this.Owner.DirectionalLightA.light.color = Color.white;
					}
					this.YieldDefault(1);
					return false;
				}
				// First step: show loading, then destroy the menu monster, every monster object
				// and all tracked colliders before swapping scenes.
				this.Owner.nowLoading();
				UnityEngine.Object.Destroy(this.Owner.menuMonster);
				this.Owner.menuMonster = null;
				this.Index = 0;
				while (this.Index < this.Owner.monsterObjects.Length)
				{
					if (this.Owner.monsterObjects[this.Index])
					{
						UnityEngine.Object.Destroy(this.Owner.monsterObjects[this.Index]);
						this.Owner.monsterObjects[this.Index] = null;
					}
					this.Index++;
				}
				this.Enumerator = UnityRuntimeServices.GetEnumerator(this.Owner.colliders);
				while (this.Enumerator.MoveNext())
				{
					this.Current = this.Enumerator.Current;
					object obj = this.Current;
					if (!(obj is UnityEngine.Object))
					{
						obj = RuntimeServices.Coerce(obj, typeof(UnityEngine.Object));
					}
					UnityEngine.Object.Destroy((UnityEngine.Object)obj);
					UnityRuntimeServices.Update(this.Enumerator, this.Current);
				}
				this.Owner.colliders.Clear();
				if (this.Owner.sceneObject)
				{
					// If the requested scene is already the active one, it is kept and loading
					// ends without reloading.
					if (this.Owner.sceneObject.name == this.SceneName)
					{
						this.Owner.loadingComplete();
						return false;
					}
					UnityEngine.Object.Destroy(this.Owner.sceneObject);
					this.Owner.sceneObject = null;
				}
				// Waits for the garbage-collection coroutine between teardown and loading the new
				// scene.
				return this.Yield(2, this.Owner.StartCoroutine_Auto(BasicView.GC()));
			}
		}
	}

	[Serializable]
	internal sealed class MainMenuEnter : GenericGenerator<Coroutine>
	{
		internal MainGUI Owner;

		public MainMenuEnter(MainGUI self_)
		{
			this.Owner = self_;
		}

		public override IEnumerator<Coroutine> GetEnumerator()
		{
			return new MainMenuEnter.MainMenuEnterEnumerator(this.Owner);
		}

		[Serializable]
		internal sealed class MainMenuEnterEnumerator : GenericGeneratorEnumerator<Coroutine>, IEnumerator
		{
			internal MainGUI Owner;

			public MainMenuEnterEnumerator(MainGUI self_)
			{
				this.Owner = self_;
			}

			public override bool MoveNext()
			{
				// Two steps: the first sets up the menu and waits for the background scene to load
				// at the origin; the second runs once that scene is ready.
				if (this._state == 1)
				{
					return false;
				}
				if (this._state != 2)
				{
					this.Owner.rotateTower = -1.2217305f;
					this.Owner.backgroundSrc = null;
					this.Owner.currentState = MenuState.MainMenu;
					return this.Yield(2, this.Owner.StartCoroutine_Auto(this.Owner.loadScene(this.Owner.getMainMenuBg(), Vector3.zero)));
				}
				this.Owner.PlayMusic("default", true);
				this.Owner.ResetScrollView();
				// Tutorial help resumes only when no user gift and no daily gift list are pending.
				// helpStep ranges map to restart points: up to 9 gives 1, 11–16 gives 12, 18–23
				// gives 18, 25–29 gives 26 and 31–37 gives 31. Steps 10, 17, 24, 30 and above 37
				// force nothing; for example step 14 restarts at 12.
				if (RuntimeServices.EqualityOperator(Globals.user_gift, null) && RuntimeServices.EqualityOperator(Globals.dailyGiftList, null))
				{
					if (this.Owner.helper.helpStep <= 9)
					{
						this.Owner.helper.forceHelp(1);
					}
					else
					{
						if (11 <= this.Owner.helper.helpStep && this.Owner.helper.helpStep <= 16)
						{
							this.Owner.helper.forceHelp(12);
						}
						else
						{
							if (18 <= this.Owner.helper.helpStep && this.Owner.helper.helpStep <= 23)
							{
								this.Owner.helper.forceHelp(18);
							}
							else
							{
								if (25 <= this.Owner.helper.helpStep && this.Owner.helper.helpStep <= 29)
								{
									this.Owner.helper.forceHelp(26);
								}
								else
								{
									if (31 <= this.Owner.helper.helpStep && this.Owner.helper.helpStep <= 37)
									{
										this.Owner.helper.forceHelp(31);
									}
								}
							}
						}
					}
				}
				if (this.Owner.demoMonster)
				{
					UnityEngine.Object.Destroy(this.Owner.demoMonster);
				}
				this.YieldDefault(1);
				return false;
			}
		}
	}

	[Serializable]
	internal sealed partial class BattleResultSequence : GenericGenerator<YieldInstruction>
	{
		/// <summary>
		/// GetEnumerator builds a fresh state machine bound to this owner for each enumeration.
		/// </summary>
		internal MainGUI Owner;

		public BattleResultSequence(MainGUI self_)
		{
			this.Owner = self_;
		}

		public override IEnumerator<YieldInstruction> GetEnumerator()
		{
			return new BattleResultSequence.BattleResultSequenceEnumerator(this.Owner);
		}

		[Serializable]
		internal sealed partial class BattleResultSequenceEnumerator : GenericGeneratorEnumerator<YieldInstruction>, IEnumerator
		{
			/// <summary>
			/// Kept as enumerator fields so the values persist across MoveNext steps of the
			/// sequence.
			/// </summary>
			internal string StageFightId;

			internal int WarStartHP;

			internal MainGUI Owner;

			public BattleResultSequenceEnumerator(MainGUI self_)
			{
				this.Owner = self_;
			}
		}
	}
}
