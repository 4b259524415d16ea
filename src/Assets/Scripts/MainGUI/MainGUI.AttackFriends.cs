/*
 * Plays one battle exchange and the screens around it: the attack and defence animation, the
 * frame-by-frame magic texture, the animated stunt-name title, push registration retries, the gift
 * box list and the friend search, invite and detail views. Coroutines and the GUI draw methods
 * talk only through shared fields. The displayStunt coroutines write stuntName, stuntNameScale and
 * the colours, and drawStunt reads them during GUI passes. loadMagicTex fills effPhoto, and
 * displayMagic then plays it. showWait and fetching stop a second server request while one is
 * running. showResult switches on a one-second feedback overlay. Server results arrive through
 * static Globals fields once the matching globals coroutine has been awaited.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityScript.Lang;
using Boo.Lang.Runtime;

public partial class MainGUI : BasicView 
{
	/// <summary>
	/// Runs the attacker's move, either magic or a charge with an optional stunt title. Then the
	/// defender takes a hit when Client.myValue is positive, or defends otherwise. After that,
	/// status effects are shown, the HP bars are updated from Client, client.nextStep is started,
	/// the attacker steps back, and a death sequence plays if defInfo.HP is zero or less.
	/// </summary>
	public virtual IEnumerator animateAttack(oneMonster atkInfo, oneMonster defInfo, GameObject atkFbx, GameObject defFbx)
	{
		yield return new WaitForSeconds(0.5f);
		if (atkInfo.useMagic)
		{
			// effPhoto must be filled before displayMagic reads it; the half-second wait follows
			// the load.
			this.loadMagicTex(atkInfo.magicID);
			yield return new WaitForSeconds(0.5f);
			this.showEffect("Magic", atkFbx.transform);
			// The queued "ready" clip returns the model to idle once the magic clip ends.
			atkFbx.animation.CrossFade("magic");
			atkFbx.animation.CrossFadeQueued("ready");
			yield return new WaitForSeconds(1.5f);
			// Waiting on the coroutine keeps displayHealth from running until every frame has
			// played.
			yield return StartCoroutine(this.displayMagic());
			this.displayHealth();
		}
		else
		{
			if (atkInfo.useStunt)
			{
				// The switch is on the constant 2, so displayStunt2 runs. It is started without
				// waiting, so the title animates while the charge goes on.
				switch (2)
				{
				case 1:
					StartCoroutine(this.displayStunt1(atkInfo.StuntName, atkInfo.Attribute));
					break;
				case 2:
					StartCoroutine(this.displayStunt2(atkInfo.StuntName, atkInfo.Attribute));
					break;
				case 3:
					StartCoroutine(this.displayStunt3(atkInfo.StuntName, atkInfo.Attribute));
					break;
				case 4:
					StartCoroutine(this.displayStunt4(atkInfo.StuntName, atkInfo.Attribute));
					break;
				case 5:
					StartCoroutine(this.displayStunt5(atkInfo.StuntName, atkInfo.Attribute));
					break;
				default:
					StartCoroutine(this.displayStunt5(atkInfo.StuntName, atkInfo.Attribute));
					break;
				}
				this.showEffect("Attack_" + atkInfo.Attribute, atkFbx.transform);
				yield return new WaitForSeconds(0.8f);
			}
			else
			{
				yield return new WaitForSeconds(0.1f);
			}
			this.displayHealth();
			// Indexing a missing clip gives no state, so the crossfade is skipped for models
			// without a "run" clip.
			if (atkFbx.animation["run"])
			{
				atkFbx.animation.CrossFade("run");
			}
			// Charges forward 0.4 × fscale on z. The move back near the end subtracts the same
			// amount, so the two must change together or the model drifts from its spot.
			iTween.MoveBy(atkFbx, iTween.Hash(new object[]
			{
				"z", 
				0.4f * this.fscale, 
				"easeType", 
				"easeInOutExpo", 
				"loopType", 
				"none", 
				"time", 
				1f
			}));
			yield return new WaitForSeconds(0.5f);
			atkFbx.animation.CrossFade("attack");
			atkFbx.animation.CrossFadeQueued("ready");
		}
		// A null or empty effect shows nothing; otherwise the effect name is "Make" plus the
		// status.
		string atkStatus = atkInfo.getEffect();
		if (!string.IsNullOrEmpty(atkStatus))
		{
			this.showEffect("Make" + atkStatus, atkFbx.transform);
		}
		if (Client.myValue > 0)
		{
			if (atkInfo.useMagic)
			{
				this.showEffect("Claw", defFbx.transform);
			}
			else
			{
				yield return new WaitForSeconds(0.5f);
				this.showEffect("Blood", defFbx.transform);
			}
			// hp1 comes from myMonInfo and hp2 from yourMonInfo. So when Client.isAttack is true
			// the defender uses the side-2 bar, and otherwise the side-1 bar.
			if (Client.isAttack)
			{
				hp2alpha = -100;
			}
			else
			{
				hp1alpha = -100;
			}
			defFbx.animation.CrossFade("hurt");
			defFbx.animation.CrossFadeQueued("ready");
			// Red tint for half a second, then back to white, so the hit flashes once.
			tintColor = Color.red;
			yield return new WaitForSeconds(0.5f);
			tintColor = Color.white;
			yield return new WaitForSeconds(0.5f);
		}
		else
		{
			yield return new WaitForSeconds(0.3f);
			if (defFbx.animation["defence"])
			{
				defFbx.animation.CrossFade("defence");
			}
			if (Client.isAttack)
			{
				hp2alpha = -100;
			}
			else
			{
				hp1alpha = -100;
			}
			if (atkInfo.useMagic)
			{
				yield return new WaitForSeconds(0.3f);
			}
			else
			{
				// Knocks the defender back 0.2 × fscale over 0.5 s. The second tween starts after
				// a 1 s delay and undoes it, ending at 1.5 s.
				iTween.MoveBy(defFbx, iTween.Hash(new object[]
				{
					"z", 
					-0.2f * this.fscale, 
					"loopType", 
					"none", 
					"time", 
					0.5f
				}));
				iTween.MoveBy(defFbx, iTween.Hash(new object[]
				{
					"z", 
					0.2f * this.fscale, 
					"loopType", 
					"none", 
					"time", 
					0.5f, 
					"delay", 
					1f
				}));
				// The wait of 1.2 s is shorter than the 1.5 s the tweens need, so "ready" fades in
				// while the defender is still sliding forward.
				yield return new WaitForSeconds(1.2f);
			}
			defFbx.animation.CrossFade("ready");
		}
		string defStatus = defInfo.getEffect();
		if (!string.IsNullOrEmpty(defStatus))
		{
			this.showEffect("Make" + defStatus, defFbx.transform);
		}
		// The HP bars take new values only here, after the hit has been shown.
		hp1 = Client.myMonInfo.HP;
		hp2 = Client.yourMonInfo.HP;
		// nextStep is started, not awaited, so the next step runs while the return move and any
		// death animation still play.
		StartCoroutine(client.nextStep());
		if (!atkInfo.useMagic)
		{
			iTween.MoveBy(atkFbx, iTween.Hash(new object[]
			{
				"z", 
				-0.4f * this.fscale, 
				"easeType", 
				"easeInOutExpo", 
				"loopType", 
				"none", 
				"time", 
				1f
			}));
			yield return new WaitForSeconds(1f);
		}
		// Uses the HP in defInfo as passed in, not the Client copy read above.
		if (defInfo.HP <= 0)
		{
			defFbx.animation.CrossFade("dead");
			yield return new WaitForSeconds(1f);
			this.showEffect("Death", defFbx.transform);
			yield return new WaitForSeconds(1f);
			atkFbx.animation.CrossFade("victory");
		}
	}
	
	/// <summary>
	/// Fills each effPhoto slot with the texture named magicID, a dash and the 1-based slot number.
	/// For example, magicID "X" and 60 slots give "X-1" to "X-60".
	/// </summary>
	public virtual void loadMagicTex(string magicID)
	{
		for (int i = 0; i < effPhoto.Length; i++)
		{
			this.effPhoto[i] = this.magicTex(magicID + "-" + (i + 1) + string.Empty);
		}
	}
	
	/// <summary>
	/// Shows the effect plane and sets its yaw to 270 when Client.isAttack is true, 90 otherwise.
	/// It then steps through the frames, about 0.03 s apart, and hides the plane. The loop reads
	/// effPhoto[0..59], so effPhoto needs at least 60 entries. Null slots are skipped with no wait,
	/// so missing frames shorten playback.
	/// </summary>
	public virtual IEnumerator displayMagic()
	{
		this.effPlane.renderer.enabled = true;
		Vector3 euler = new Vector3(90, (float)((!Client.isAttack) ? 90 : 270), 0);
		// Quaternion is a struct, so the rotation is copied, changed and assigned back; changing
		// the copy alone would not turn the plane.
		Quaternion rotation = this.effPlane.transform.rotation;
		rotation.eulerAngles = euler;
		this.effPlane.transform.rotation = rotation;
		for (int i = 0; i < 60; i++)
		{
			if (this.effPhoto[i] == null)
			{
				continue;
			}
			this.effPlane.renderer.material.mainTexture = this.effPhoto[i];
			yield return new WaitForSeconds(0.03f);
		}
		this.effPlane.renderer.enabled = false;
	}
	
	/// <summary>
	/// Draws an outline by drawing the text eight times, shifted by borderWidth in each straight
	/// and diagonal direction in borderColor. The real text is drawn on top last. GUI.color is
	/// reset to white so later GUI calls are not tinted.
	/// </summary>
	public virtual void CustomBorderLabel(Rect rect, string text, GUIStyle style, Color textColor, Color borderColor, float borderWidth)
	{
		GUI.color = borderColor;
		GUI.Label(new Rect(rect.x + borderWidth, rect.y, rect.width, rect.height), text, style);
		GUI.Label(new Rect(rect.x - borderWidth, rect.y, rect.width, rect.height), text, style);
		GUI.Label(new Rect(rect.x, rect.y + borderWidth, rect.width, rect.height), text, style);
		GUI.Label(new Rect(rect.x, rect.y - borderWidth, rect.width, rect.height), text, style);
		GUI.Label(new Rect(rect.x + borderWidth, rect.y + borderWidth, rect.width, rect.height), text, style);
		GUI.Label(new Rect(rect.x - borderWidth, rect.y + borderWidth, rect.width, rect.height), text, style);
		GUI.Label(new Rect(rect.x + borderWidth, rect.y - borderWidth, rect.width, rect.height), text, style);
		GUI.Label(new Rect(rect.x - borderWidth, rect.y - borderWidth, rect.width, rect.height), text, style);
		GUI.color = textColor;
		GUI.Label(rect, text, style);
		GUI.color = Color.white;
	}
	
	public virtual void drawStunt()
	{
		if (!string.IsNullOrEmpty(this.stuntName))
		{
			Matrix4x4 backupMatrix = GUI.matrix;
			// Scales the GUI around the centre of the 960-wide layout. The saved matrix is
			// restored afterwards, or every later GUI call would be scaled too. The scale is also
			// passed as the border width, so the outline grows with the text.
			GUIUtility.ScaleAroundPivot(Vector2.one * this.stuntNameScale, new Vector2((float)480, (float)(this.screenHeight / 2)));
			this.CustomBorderLabel(new Rect(0f, 0f, (float)960, (float)this.screenHeight), this.stuntName, this.stuntFont, this.stuntNameColor, this.stuntNameBorder, this.stuntNameScale);
			GUI.matrix = backupMatrix;
		}
	}
	
	/// <summary>
	/// t runs from 0 to 3 in 0.03 steps, about 100 ticks. s = clamp(1.5·sin(πt/3), 0, 1) rises to 1
	/// by t ≈ 0.7, holds, and falls after t ≈ 2.3. For example, t = 0.3 gives s ≈ 0.46, scale ≈
	/// 3.15 and alpha ≈ 0.46. So the title shrinks from 5× to 1× while fading in. Setting stuntName
	/// to null at the end stops drawStunt from drawing it.
	/// </summary>
	public virtual IEnumerator displayStunt1(string stunt, int att)
	{
		this.stuntName = stunt;
		float t = 0;
		this.stuntNameColor = (Color)MainGUI.stuntColors[att];
		this.stuntNameBorder = Color.black;
		this.stuntNameFrame = new Rect(0f, 0f, (float)960, (float)this.screenHeight);
		while (t < 3)
		{
			t += 0.03f;
			float sinValue = Mathf.Clamp(Mathf.Sin(t / 3 * 3.1415927f) * 1.5f, 0f, 1);
			this.stuntNameScale = 5 - sinValue * 4;
			this.stuntNameColor.a = sinValue;
			this.stuntNameBorder.a = sinValue * 0.7f;
			yield return new WaitForSeconds(0.03f);
		}
		this.stuntName = null;
	}
	
	/// <summary>
	/// Same curve as displayStunt1, but with a white border, 0.05 steps and 0.02 s waits, so it
	/// takes about 60 ticks instead of 100.
	/// </summary>
	public virtual IEnumerator displayStunt2(string stunt, int att)
	{
		this.stuntName = stunt;
		float t = 0;
		this.stuntNameColor = (Color)MainGUI.stuntColors[att];
		this.stuntNameBorder = Color.white;
		this.stuntNameFrame = new Rect(0f, 0f, (float)960, (float)this.screenHeight);
		while (t < 3)
		{
			t += 0.05f;
			float sinValue = Mathf.Clamp(Mathf.Sin(t / 3 * 3.1415927f) * 1.5f, 0f, 1);
			this.stuntNameScale = 5 - sinValue * 4;
			this.stuntNameColor.a = sinValue;
			this.stuntNameBorder.a = sinValue * 0.7f;
			yield return new WaitForSeconds(0.02f);
		}
		this.stuntName = null;
	}
	
	/// <summary>
	/// Same curve, but the border gets a new random colour on every tick. The border colour is not
	/// reset at the start, and the random RGB overwrites it on the first tick.
	/// </summary>
	public virtual IEnumerator displayStunt3(string stunt, int att)
	{
		this.stuntName = stunt;
		float t = 0;
		this.stuntNameColor = (Color)MainGUI.stuntColors[att];
		this.stuntNameFrame = new Rect(0f, 0f, (float)960, (float)this.screenHeight);
		while (t < 3)
		{
			t += 0.03f;
			float sinValue = Mathf.Clamp(Mathf.Sin(t / 3 * 3.1415927f) * 1.5f, 0f, 1);
			this.stuntNameScale = 5 - sinValue * 4;
			this.stuntNameColor.a = sinValue;
			this.stuntNameBorder.r = UnityEngine.Random.value;
			this.stuntNameBorder.g = UnityEngine.Random.value;
			this.stuntNameBorder.b = UnityEngine.Random.value;
			this.stuntNameBorder.a = sinValue * 0.7f;
			yield return new WaitForSeconds(0.03f);
		}
		this.stuntName = null;
	}
	
	/// <summary>
	/// Same curve, but the text gets a new random colour on every tick while its alpha follows the
	/// curve.
	/// </summary>
	public virtual IEnumerator displayStunt4(string stunt, int att)
	{
		this.stuntName = stunt;
		float t = 0;
		this.stuntNameColor = (Color)MainGUI.stuntColors[att];
		this.stuntNameBorder = Color.black;
		this.stuntNameFrame = new Rect(0f, 0f, (float)960, (float)this.screenHeight);
		while (t < 3)
		{
			t += 0.03f;
			float sinValue = Mathf.Clamp(Mathf.Sin(t / 3 * 3.1415927f) * 1.5f, 0f, 1);
			this.stuntNameScale = 5 - sinValue * 4;
			this.stuntNameColor.r = UnityEngine.Random.value;
			this.stuntNameColor.g = UnityEngine.Random.value;
			this.stuntNameColor.b = UnityEngine.Random.value;
			this.stuntNameColor.a = sinValue;
			this.stuntNameBorder.a = sinValue * 0.7f;
			yield return new WaitForSeconds(0.03f);
		}
		this.stuntName = null;
	}
	
	/// <summary>
	/// The scale stays at 2.2 while stuntNameFrame.x moves left by 14 − 10s each tick, starting at
	/// 220. That is 14 px per tick while hidden and 4 px at full opacity, so the text slows while
	/// it is visible.
	/// </summary>
	public virtual IEnumerator displayStunt5(string stunt, int att)
	{
		this.stuntName = stunt;
		float t = 0;
		this.stuntNameColor = (Color)MainGUI.stuntColors[att];
		this.stuntNameBorder = Color.black;
		this.stuntNameFrame = new Rect((float)220, 0f, (float)960, (float)this.screenHeight);
		while (t < 3)
		{
			t += 0.03f;
			float sinValue = Mathf.Clamp(Mathf.Sin(t / 3 * 3.1415927f) * 1.5f, 0f, 1);
			this.stuntNameScale = 2.2f;
			this.stuntNameFrame.x = this.stuntNameFrame.x - (14 - sinValue * 10);
			this.stuntNameColor.a = sinValue;
			this.stuntNameBorder.a = sinValue * 0.2f;
			yield return new WaitForSeconds(0.03f);
		}
		this.stuntName = null;
	}
	
	/// <summary>
	/// Keeps the registration string and schedules pushSetup after 1 s, then every 90 s, until it
	/// is cancelled.
	/// </summary>
	public virtual void PushInit(string reg)
	{
		this.myReg = reg;
		InvokeRepeating("pushSetup", (float)1, (float)90);
	}
	
	public virtual void clearPush()
	{
	}
	
	/// <summary>
	/// Does nothing until a user ID is set, and leaves the repeat in place. The repeat is cancelled
	/// only once Globals.tokenAdded is 1 after a registration attempt; otherwise the next repeat
	/// tries again.
	/// </summary>
	public virtual IEnumerator pushSetup()
	{
		if (Globals.user_ID > 0)
		{
			if (this.myReg != null)
			{
				yield return StartCoroutine(this.globals.registerPush(this.myReg, Globals.user_ID));
				Debug.Log("Send push reg OK");
				if (Globals.tokenAdded == 1)
				{
					CancelInvoke("pushSetup");
				}
			}
			else
			{
				Debug.Log("NotificationServices error");
			}
		}
	}
	
	/// <summary>
	/// fetching blocks a second claim while one is in progress. The gift list is fetched again
	/// after the claim, so giftBoxNo and the drawn rows no longer include the claimed gift.
	/// </summary>
	public virtual IEnumerator fetchGift(int gid, int gType)
	{
		if (this.fetching)
		{
			yield break;
		}
		this.fetching = true;
		yield return StartCoroutine(this.globals.fetchGift(gid, gType));
		yield return StartCoroutine(this.globals.getGiftBoxList());
		this.fetching = false;
		this.showResult = true;
		yield return new WaitForSeconds((float)1);
		this.showResult = false;
	}
	
	public virtual void giftBoxSetting()
	{
		this.currentState = MenuState.GiftBox;
		// The list request is not awaited, so drawGiftBox shows whatever GiftBoxList holds until
		// the request completes.
		StartCoroutine(this.globals.getGiftBoxList());
	}
	
	/// <summary>
	/// Runs on each GUI pass. Each gift is a 105-px row at y = 105·i inside a scroll view of height
	/// 105·giftBoxNo; for example, 3 gifts give 315 px.
	/// </summary>
	public virtual void drawGiftBox()
	{
		this.backgroundSrc = "rank_bg";
		this.drawImage(new Vector2((float)133, (float)20), this.uiTex("rank_title_bg"));
		this.drawImage(new Vector2((float)-13, (float)-24), this.uiTex("UI_gift_title"));
		this.drawImage(new Vector2((float)588, (float)8), this.uiTex("UI_friend_titlebg"));
		this.Label(new Rect((float)610, (float)34, (float)200, (float)30), "件數：" + Globals.giftBoxNo, new Color((float)1, 0.5803922f, 0.01568628f), (float)28);
		if (this.Button((float)960, (float)0, this.uiTex("btn_back"), TextAnchor.UpperRight))
		{
			if (!this.showWait)
			{
				this.selectMenuItem(99);
			}
		}
		this.rankBoardStyle.normal.background = this.uiTex("rank_board1");
		this.rankBoardStyle.border = new RectOffset(20, 20, 20, 20);
		GUI.Box(this.giftBoxRect, string.Empty, this.rankBoardStyle);
		this.Label(new Rect((float)25, (float)104, (float)910, (float)56), "禮物存放僅能保留30日，較久的會被自動刪除。", new Color((float)229 / 255, (float)201 / 255, (float)163 / 255), (float)25, TextAnchor.MiddleCenter);
		this.BeginScrollView(this.giftBoxScrollRect, new Vector2((float)910, (float)(105 * Globals.giftBoxNo)));
		for (int i = 0; i < Globals.giftBoxNo; i++)
		{
			// Entries may not be typed Hashtable, so they are coerced through the Boo runtime
			// before the cast.
			object hashObj = Globals.GiftBoxList[i];
			if (!(hashObj is Hashtable))
			{
				hashObj = RuntimeServices.Coerce(hashObj, typeof(Hashtable));
			}
			Hashtable hash = (Hashtable)hashObj;
			this.drawImage(new Vector2((float)28, (float)(105 * i)), this.uiTex("UI_gift_info"));
			Rect position = new Rect((float)63, (float)(105 * i + 15), (float)300, (float)40);
			object text = hash["Title"];
			if (!(text is string))
			{
				text = RuntimeServices.Coerce(text, typeof(string));
			}
			this.Label(position, (string)text, new Color((float)232 / 255, (float)226 / 255, (float)178 / 255), (float)25, TextAnchor.MiddleLeft);
			this.Label(new Rect((float)373, (float)(105 * i + 15), (float)400, (float)40), "飛鴿送達時間：" + hash["SendTime"], new Color((float)232 / 255, (float)226 / 255, (float)178 / 255), (float)25, TextAnchor.MiddleLeft);
			string detailStr = string.Empty;
			// GiftType sets the detail text. Types 1–3 show the count before the label; for
			// example, type 2 with GiftCount 100 gives "100 " + gString[1]. Types 7–8 show the
			// label then "x" and the count. Any other type looks up the card name. gString is
			// indexed by type − 1, so it needs an entry for every type that appears.
			int type = RuntimeServices.UnboxInt32(hash["GiftType"]);
			switch (type)
			{
			case 1:
			case 2:
			case 3:
				detailStr = hash["GiftCount"] + " " + this.gString[type - 1];
				break;
			case 7:
			case 8:
				detailStr = this.gString[type - 1] + " x" + hash["GiftCount"];
				break;
			default:
				string cardid = hash["GiftItem"] + string.Empty;
				// Spaces are removed so the item value matches the keys in all_card_info.
				cardid = cardid.Replace(" ", string.Empty);
				object cardObj = Globals.all_card_info[cardid];
				if (!(cardObj is Hashtable))
				{
					cardObj = RuntimeServices.Coerce(cardObj, typeof(Hashtable));
				}
				Hashtable card = (Hashtable)cardObj;
				// If the card is not found or has no Name, only the type label is shown.
				if (card != null && card.ContainsKey("Name"))
				{
					detailStr = this.gString[type - 1] + " " + card["Name"];
				}
				else
				{
					detailStr = this.gString[type - 1];
				}
				break;
			}
			this.Label(new Rect((float)63, (float)(105 * i + 55), (float)450, (float)40), detailStr, new Color((float)247 / 255, (float)172 / 255, (float)66 / 255), (float)25, TextAnchor.MiddleLeft);
			// The fetching check stops a click during a claim from starting a second fetch.
			if (this.Button((float)723, (float)(105 * i + 20), this.uiTex("btn_receive")))
			{
				if (!this.fetching)
				{
					this.StartCoroutine(this.fetchGift(RuntimeServices.UnboxInt32(hash["recid"]), type));
				}
			}
		}
		this.EndScrollView();
		if (this.fetching)
		{
			// The spinner angle is FloorToInt(Time.time × 25) × 12, which turns in 12° steps at
			// 300°/s. For example, Time.time = 1 gives 300°.
			this.drawImage(480, 320, this.uiTex("00_loading2"), (float)(Mathf.FloorToInt(Time.time * 300 / 12) * 12), 1, TextAnchor.MiddleCenter);
		}
		if (this.showResult)
		{
			this.drawImage(new Vector2((float)136, (float)304), this.uiTex("UI_friend_feedback"));
			this.Label(new Rect((float)23, (float)304, (float)914, (float)101), "領取成功", new Color((float)1, 0.5803922f, 0.01568628f), (float)30, TextAnchor.MiddleCenter);
		}
	}
	
	/// <summary>
	/// Searches by ID. An empty uid returns with searchNo at 0 and no request sent. searchTypeLV is
	/// cleared so that inviteFriend clears these results instead of running a level search again.
	/// No results opens a dialog.
	/// </summary>
	public virtual IEnumerator refreshSearch(string uid)
	{
		if (this.showWait)
		{
			yield break;
		}
		this.searchNo = 0;
		this.searchTypeLV = false;
		if (uid != string.Empty)
		{
			this.showWait = true;
			yield return StartCoroutine(this.globals.getSearchList(uid));
			this.showWait = false;
		}
		else
		{
			yield break;
		}
		if (Globals.searchList != null)
		{
			this.searchNo = Globals.searchList.Count;
		}
		if (this.searchNo == 0)
		{
			this.errStr = "查無此俠士。";
			this.showDialog(this.errStr);
		}
	}
	
	/// <summary>
	/// Searches by level and sets searchTypeLV so that inviteFriend runs this search again
	/// afterwards. No results sets searchNo to −1, not 0, with no dialog. That keeps it apart from
	/// the 0 set at the start.
	/// </summary>
	public virtual IEnumerator refreshSearch(int ulv)
	{
		if (this.showWait)
		{
			yield break;
		}
		this.searchNo = 0;
		this.showWait = true;
		this.searchTypeLV = true;
		yield return StartCoroutine(this.globals.getSearchList(ulv));
		this.showWait = false;
		if (Globals.searchList != null)
		{
			this.searchNo = Globals.searchList.Count;
		}
		if (this.searchNo == 0)
		{
			this.searchNo = -1;
		}
	}
	
	/// <summary>
	/// The detail view is switched on only after the friend's details have been loaded into
	/// Globals.friendInfo.
	/// </summary>
	public virtual IEnumerator setShowFriend(Hashtable friendInfo)
	{
		this.showFriend = friendInfo;
		yield return StartCoroutine(this.globals.getFriendInfo(UnityBuiltins.parseInt(string.Empty + this.showFriend["UserID"])));
		this.showInfo = true;
	}
	
	/// <summary>
	/// The friend list is fetched again after the server call, and the message shows the points the
	/// server returned in Globals.addSummonPt.
	/// </summary>
	public virtual IEnumerator exciteFriend(int fuid)
	{
		if (this.showWait)
		{
			yield break;
		}
		this.showWait = true;
		yield return StartCoroutine(this.globals.exciteFriend(fuid));
		yield return StartCoroutine(this.globals.getFriendList());
		this.showWait = false;
		this.errStr = "召喚點數增加" + Globals.addSummonPt + "點";
		this.showResult = true;
		yield return new WaitForSeconds((float)1);
		this.showResult = false;
	}

	/// <summary>
	/// Unlike the other handlers, a call made while showWait is set simply does nothing.
	/// </summary>
	public virtual IEnumerator acceptGiftSingle(int fuid)
	{
		if (!this.showWait)
		{
			this.showWait = true;
			yield return StartCoroutine(this.globals.getGift(fuid));
			yield return StartCoroutine(this.globals.getFriendGiftNotice());
			this.showWait = false;
			this.errStr = "召喚點數增加" + Globals.addSummonPt + "點";
			this.showResult = true;
			yield return new WaitForSeconds((float)1);
			this.showResult = false;
		}
	}

	public virtual IEnumerator acceptGiftAll()
	{
		if (this.showWait)
		{
			yield break;
		}
		this.showWait = true;
		// Passes −1 instead of a friend ID and then refreshes the gift notices.
		yield return StartCoroutine(this.globals.getGift(-1));
		yield return StartCoroutine(this.globals.getFriendGiftNotice());
		this.showWait = false;
		this.errStr = "召喚點數增加" + Globals.addSummonPt + "點";
		this.showResult = true;
		yield return new WaitForSeconds((float)1);
		this.showResult = false;
	}

	public virtual IEnumerator acceptApply(int fuid, bool yn)
	{
		if (this.showWait)
		{
			yield break;
		}
		// The quota is checked only when accepting; a refusal still goes through when the list is
		// full.
		if (yn && Globals.friendNo >= Globals.friendQuota)
		{
			this.errStr = "好友人數已滿，無法新增好友。";
			this.showDialog(this.errStr);
			yield break;
		}
		this.showWait = true;
		yield return StartCoroutine(this.globals.acceptApply(fuid, yn));
		yield return StartCoroutine(this.globals.getFriendInvitedNotice());
		this.showWait = false;
		// After an accept, a false applyResult means the other player's list was full.
		if (yn && !Globals.applyResult)
		{
			this.errStr = "對方好友人數已滿，無法新增好友。";
			this.showDialog(this.errStr);
		}
	}

	public virtual IEnumerator inviteFriend(int fuid)
	{
		if (this.showWait)
		{
			yield break;
		}
		if (Globals.friendNo < Globals.friendQuota)
		{
			this.showWait = true;
			yield return StartCoroutine(this.globals.inviteFriend(fuid));
			this.showWait = false;
			// After a level search, the invite runs the search again. After an ID search, searchNo
			// is set to 0, which clears the results.
			if (this.searchTypeLV)
			{
				this.StartCoroutine(this.refreshSearch(Globals.user_LV));
			}
			else
			{
				this.searchNo = 0;
			}
			if (Globals.resSucc)
			{
				this.errStr = "已經送出邀請";
				this.showResult = true;
				yield return new WaitForSeconds((float)1);
				this.showResult = false;
			}
			else
			{
				this.errStr = Globals.desc;
				this.showDialog(this.errStr);
			}
		}
		else
		{
			this.errStr = "好友人數已滿，無法新增好友。";
			this.showDialog(this.errStr);
		}
	}
	
	/// <summary>
	/// helpStep 40 or less opens the view in mode 3, where the detail view offers an invite;
	/// otherwise mode 0, where it offers excite and delete. The flags are reset so an overlay or
	/// wait state left over from earlier is not shown.
	/// </summary>
	public virtual void friendsSetting()
	{
		if (this.helper.helpStep <= 40)
		{
			this.friendsMode = 3;
		}
		else
		{
			this.friendsMode = 0;
		}
		this.showInfo = false;
		this.showResult = false;
		this.showWait = false;
		this.searchID = string.Empty;
		this.StartCoroutine(this.globals.getFriendList());
		this.friendScrollRect = new Rect((float)156, (float)157, (float)790, (float)464);
		this.currentState = MenuState.Friends;
		this.ResetScrollView();
	}

	/// <summary>
	/// Draws a friend's details with buttons that depend on friendsMode: 0 gives excite and delete,
	/// 2 gives agree and refuse, 3 gives invite. Delete, agree and refuse await the server call
	/// before refreshing the list. Excite and invite start coroutines that set showWait themselves.
	/// The back button hides the view and ends this pass early.
	/// </summary>
	public virtual IEnumerator drawFriendDetail()
	{
		Hashtable friendDetail = Globals.friendInfo;
		this.Label(new Rect(0f, (float)32, (float)960, (float)40), "詳細資訊", new Color((float)220 / 255, (float)53 / 255, (float)5 / 255), (float)35, TextAnchor.MiddleCenter);
		if (this.Button((float)960, (float)0, this.uiTex("btn_back2"), TextAnchor.UpperRight))
		{
			this.showInfo = false;
			yield break;
		}
		this.drawCard(150, 150, friendDetail["MonsterInfo"], true);
		this.drawImage(new Vector2((float)401, (float)136), this.uiTex("UI_friend_infobg"));
		this.drawImage(new Vector2((float)448, (float)153), this.uiTex("Char_m_" + friendDetail["Gender"]));
		this.Label(new Rect((float)549, (float)206, (float)350, (float)40), "LV" + this.showFriend["LV"] + "    " + friendDetail["NickName"], new Color((float)250 / 255, (float)250 / 255, (float)250 / 255), (float)32, TextAnchor.MiddleLeft);
		this.Label(new Rect((float)671, (float)274, (float)200, (float)40), friendDetail["FriendCount"] + "/" + friendDetail["FriendQuota"], new Color(1f, (float)148 / 255, (float)4 / 255), (float)32, TextAnchor.MiddleLeft);
		this.Label(new Rect((float)671, (float)328, (float)200, (float)40), friendDetail["MonsterCount"] + "/" + friendDetail["MonsterQuota"], new Color(1f, (float)148 / 255, (float)4 / 255), (float)32, TextAnchor.MiddleLeft);
		if (this.friendsMode == 0)
		{
			// The boxed value is compared through the Boo runtime; the excite button appears only
			// when isExcition equals 0.
			if (RuntimeServices.EqualityOperator(this.showFriend["isExcition"], 0))
			{
				if (this.Button((float)698, (float)469, this.uiTex("UI_friend_Excitation")))
				{
					this.StartCoroutine(this.exciteFriend(UnityBuiltins.parseInt(string.Empty + friendDetail["UserID"])));
					this.showInfo = false;
				}
			}
			if (this.Button((float)467, (float)469, this.uiTex("UI_friend_del")))
			{
				yield return StartCoroutine(this.globals.removeFriend(UnityBuiltins.parseInt(string.Empty + friendDetail["UserID"])));
				this.StartCoroutine(this.globals.getFriendList());
				this.showInfo = false;
			}
		}
		else if (this.friendsMode == 2)
		{
			if (this.Button((float)467, (float)469, this.uiTex("UI_friend_agree")))
			{
				yield return StartCoroutine(this.globals.acceptApply(RuntimeServices.UnboxInt32(friendDetail["UserID"]), true));
				this.StartCoroutine(this.globals.getFriendInvitedNotice());
				this.showInfo = false;
			}
			if (this.Button((float)698, (float)469, this.uiTex("UI_friend_Refuse")))
			{
				yield return StartCoroutine(this.globals.acceptApply(RuntimeServices.UnboxInt32(friendDetail["UserID"]), false));
				this.StartCoroutine(this.globals.getFriendInvitedNotice());
				this.showInfo = false;
			}
		}
		else if (this.friendsMode == 3)
		{
			if (this.Button((float)698, (float)469, this.uiTex("UI_friend_invite")))
			{
				this.StartCoroutine(this.inviteFriend(UnityBuiltins.parseInt(string.Empty + friendDetail["UserID"])));
				this.showInfo = false;
			}
		}
	}
}
