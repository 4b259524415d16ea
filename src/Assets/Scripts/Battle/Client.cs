/*
 * Serves as both ends of a card-battle network link, using legacy Unity RPCs. As server, it keeps
 * a table of logged-in players, pairs them and relays battle messages between paired players. As
 * client, it logs in, picks or accepts an opponent and runs the battle as a step machine. Outgoing
 * battle messages go through SendData: it sends an RPC to svrTransfer, or, against the AI, hands
 * the message to AIRecieve, whose reply comes back through RecieveData. RecieveData and nextStep
 * share the static fightStep, clientState, isAttack, round and monster state, and they move the
 * battle from the opening roll through card play and attacks to the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public partial class Client: MonoBehaviour {

	/// <summary>
	/// Set to 1 by InitGame, 2 when a game ends, 3 when a winner is decided and -1 on disconnect.
	/// </summary>
	public static int gameState;
	public static bool isAI = false;
	public static bool isAuto = true;
	/// <summary>
	/// Holds status text for display, or the raw comma-split opponent list from clientRecvWL.
	/// </summary>
	public static string[] oppoNick;
	public static string me;
	public static string you;
	public static string yourMonsterID = null;
	public static bool isLogin = false;
	/// <summary>
	/// Set to 1 when a request arrives, 3 when ours was rejected and 4 when it was accepted; Accept
	/// and Reject reset it to 0.
	/// </summary>
	public static int matchRequest = 0;
	/// <summary>
	/// First holds this side's random roll from InitGame, then the damage value computed in each
	/// attack step.
	/// </summary>
	public static int myValue;
	public static int yourValue;
	public static int myHealthValue;
	public static int yourHealthValue;
	/// <summary>
	/// 1 when this side attacks in even rounds, 2 when it defends in them; it is chosen by the
	/// opening roll.
	/// </summary>
	public static int clientState;
	/// <summary>
	/// Current battle phase; RecieveData and nextStep each branch on it and advance it.
	/// </summary>
	public static int fightStep;
	public static int round;
	public static int win;
	public static string battleID;
	public static bool isAttack;
	public static oneMonster myMonInfo;
	public static oneMonster yourMonInfo;
	public static UnityScript.Lang.Array myCards = new UnityScript.Lang.Array();
	public static UnityScript.Lang.Array yourCards;
	public static UnityScript.Lang.Array myHandCards = new UnityScript.Lang.Array();
	public static bool addCard;
	public static bool animateAttack;
	public static bool animateMagic;
	private Globals globals;
	private int isServer = 2;
	private int listenPort = 25000;
	private string remoteGUID = string.Empty;
	private bool useNat = false;
	private float gameStartTime;
	private string remoteIP = "203.0.113.10";
	private string connectionInfo = string.Empty;
	private bool serverStarted = false;
	/// <summary>
	/// Server-side player slots holding oneClient entries; a slot whose state is 2 counts as free
	/// and is reused by tableInsert.
	/// </summary>
	private UnityScript.Lang.Array theTable = new UnityScript.Lang.Array();
	private int cnt;
	public UnityScript.Lang.Array aiHandCard;
	private UnityScript.Lang.Array desideCardsAI = new UnityScript.Lang.Array();
	public static bool DEBUG_CLIENT = false;

	/// <summary>
	/// Pairs two table slots and gives both the same match ID. The nick at the higher index always
	/// comes first, so argument order does not matter: for c1=5, c2=2 the ID is time-nick5-nick2,
	/// and for c1=2, c2=5 it is also time-nick5-nick2.
	/// </summary>
	public virtual bool clientMatched(int c1, int c2) {
		oneClient self = theTable[c1] as oneClient;
		oneClient opp = theTable[c2] as oneClient;
		self.oppoIdx = c2;
		opp.oppoIdx = c1;
		string str = null;
		if (c1 > c2)
			str = DateTime.Now.ToString("hh:mm:ss-MM/dd/yy") + "-" + self.nick + "-" + opp.nick;
		else
			str = DateTime.Now.ToString("hh:mm:ss-MM/dd/yy") + "-" + opp.nick + "-" + self.nick;
		self.matchID = str;
		opp.matchID = str;
		// State 1 marks a live match; OnPlayerDisconnected and svrEndgame test for it.
		self.state = 1;
		opp.state = 1;
		return true;
	}

	/// <summary>
	/// Reuses the first free slot before growing the table. With slot states [0, 2, 1], the new
	/// client takes index 1 and nothing is pushed.
	/// </summary>
	public virtual int tableInsert(oneClient client) {
		int i;

		for (i=0; i<theTable.length; i++) {
			oneClient c = theTable[i] as oneClient;
			if (c.state == 2) {
				theTable[i] = client;
				client.idx = i;
				return i;
			}
		}
		theTable.Push(client);
		client.idx = theTable.length - 1;
		return theTable.length - 1;
	}

	/// <summary>
	/// Marks the slot free instead of removing it, so the indexes other clients store as oppoIdx
	/// stay valid.
	/// </summary>
	public virtual bool tableDelete(int index) {
		if ((index < 0) || (index >= theTable.length))
			return false;
		oneClient client = theTable[index] as oneClient;
		client.state = 2;
		return true;
	}

	/// <summary>
	/// Returns the first live slot with this nick, or -1; free slots are skipped so that stale
	/// entries never match.
	/// </summary>
	public virtual int tableFind(string nick) {
		int i;

		for (i=0; i<theTable.length; i++) {
			oneClient v = theTable[i] as oneClient;


			if (v.state == 2)
				continue;
			if (v.nick == nick) {
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Builds a comma list of other live players whose stored position is within 0.00005 units of
	/// loc. The list always starts with the _NULL_ marker, so no match gives just that marker.
	/// </summary>
	public virtual string tableFind(int selfIdx, Vector3 loc) 
	{
		string searchList = "_NULL_";
		for (int i=0; i<theTable.length; i++) {
			oneClient v = theTable[i] as oneClient;

			if (v.state == 2)
				continue;
          	if (Vector3.Distance(v.gps, loc) < 0.00005f && i != selfIdx)
				searchList += "," + v.nick;
		}

		return searchList;
		
	}

	/// <summary>
	/// Finds a live player by its network endpoint. The server RPC handlers use this to map the
	/// calling NetworkPlayer back to its slot.
	/// </summary>
	public virtual int tableFind(string ip, int port) {
		int i;
		for (i = 0; i<theTable.length; i++) {
			oneClient v = theTable[i] as oneClient;

			if (v.state == 2)
				continue;
			NetworkPlayer pv = v.player;
			if (pv.port == port && pv.ipAddress == ip) {
				return i;
			}
		}
		return -1;
	}

	[RPC]
	public virtual void svrLogin(NetworkPlayer player, Vector3 loc, string nick) {
		int idxNick = -1;
		idxNick = tableFind(nick);
		if (idxNick >= 0) {
			Debug.Log("Login Error: Nick name exists");
			networkView.RPC("clientRecvResult", player, 0, 0);
			return;
		}
		oneClient client = new oneClient();
		client.init(theTable, player, nick, loc);
		tableInsert(client);
		networkView.RPC("clientRecvResult", player, 0, 1);
		Debug.Log("Login Server ...ok");
	}

	[RPC]
	public virtual void svrOpponent(NetworkPlayer player, int command, string opp) {
		oneClient self, opponent;
		int idxMe = tableFind(player.ipAddress, player.port);
		int idxYou = tableFind(opp);
		if (idxYou < 0) {
			Debug.Log("svrOpponent fail:" + opp);
			return;
		}
		self = theTable[idxMe] as oneClient;
		opponent = theTable[idxYou] as oneClient;
		Debug.Log("svrOpponent:" + self.nick + " command:" + command + "  op:" + opp + " " + opponent.nick);
		// Command 0 puts both players into state 3 and links them while the target decides.
		// Command 1 returns both to state 0. Command 2 matches them and sends both sides the start
		// message with the shared match ID.
		switch (command) {
		case 0: // request match
			self.state = 3;
			opponent.state = 3;
			self.oppoIdx = idxYou;
			opponent.oppoIdx = idxMe;
			networkView.RPC("clientRecvMatchReq", opponent.player, self.nick);
			break;
		case 1: // reject match
			self.state = 0;
			opponent.state = 0;
			self.oppoIdx = -1;
			opponent.oppoIdx = -1;
			networkView.RPC("clientRecvResult", opponent.player, 1, 0);
			break;
		case 2: // accept match
			clientMatched(idxMe, idxYou);
			networkView.RPC("clientRecvResult", opponent.player, 1, 1);
			networkView.RPC("clientRecvResult", self.player, 1, 1);
			networkView.RPC("clientRecvStartGame", opponent.player, self.nick, self.matchID);
			networkView.RPC("clientRecvStartGame", self.player, opponent.nick, opponent.matchID);
			break;
		}
		Debug.Log("svrOpponent ok");
	}

	[RPC]
	public virtual void svrEndgame(NetworkPlayer player) {
		int idxMe = tableFind(player.ipAddress, player.port);
		oneClient self = null, opponent = null;
		if (idxMe >= 0)
			self = theTable[idxMe] as oneClient;
		if (self != null && (self.state == 1 || self.state == 3)) {
			if (self.oppoIdx < theTable.length)
				opponent = theTable[self.oppoIdx] as oneClient;
			networkView.RPC("clientRecvResult", opponent.player, 2, 1);
			if (self != null) {
				self.state = 0;
				self.matchID = string.Empty;
				self.oppoIdx = -1;
			}
			if (opponent != null) {
				opponent.state = 0;
				opponent.matchID = string.Empty;
				opponent.oppoIdx = -1;
			}
		}
		networkView.RPC("clientRecvResult", player, 2, 1);
		Debug.Log("svrEndgame ok");
	}

	[RPC]
	public virtual void svrTransfer(string nick, string opp, string payload) {
		int idxOpp = tableFind(opp);
		int idxNick = tableFind(nick);
		oneClient self = null, opponent = null;
		self = theTable[idxNick] as oneClient;
		if (idxOpp >= 0) {
			opponent = theTable[idxOpp] as oneClient;
			networkView.RPC("clientRecvData", opponent.player, nick, payload);
			networkView.RPC("clientRecvResult", self.player, 4, 1);
			Debug.Log("svrTransfer ok");
		} else {
			Debug.Log("svrTransfer fail:" + opp);
			networkView.RPC("clientRecvResult", self.player, 4, 0);
		}
	}

	[RPC]
	public virtual void clientRecvWL(string cList) {
		if (cList.Length <= 6)
			oppoNick = new string[]{"查無對手"};
		else {
			oppoNick = cList.Split(","[0]);
			for (int i=1; i<oppoNick.Length; i++) {
				string[] strs = oppoNick[i].Split(";"[0]);
				string nick = strs[0];
				string degree = strs[3];
				
				Globals.oppInfo[nick] = degree;
			}
		}
	}

	[RPC]
	public virtual void clientRecvMatchReq(string nick) {
		Debug.Log("MatchRequest=" + nick);
		// Stores the requester so that Accept and Reject know whom to answer.
		you = nick;
		matchRequest = 1;
	}

	[RPC]
	public virtual void clientRecvStartGame(string nick, string matchID) {
		Debug.Log("StartGame=" + matchID+":"+nick);
		// The match ID from the server becomes battleID before InitGame sends the opening roll.
		battleID = matchID;
		InitGame();
	}

	[RPC]
	public virtual void clientRecvResult(int command, int result) {
		switch (command) {
		case 0:
			Debug.Log("Login fight server:" + result);
			if (result == 1) {
				isLogin = true;
				oppoNick = new string[]{"登入成功"};
			} else
				oppoNick = new string[]{"登入失敗"};
			break;
		case 1:
			if (result == 0) {
				Debug.Log("MatchRequest Rejected:" + result);
				matchRequest = 3;
			} else {
				Debug.Log("MatchRequest Accepted:" + result);
				matchRequest = 4;
			}
			break;
		case 2:
			Debug.Log("EndGame:" + result);
			gameState = 2;
			break;
		case 3:
			Debug.Log("Opponent Disconnect=" + result);
			gameState = -1;
			break;

		case 4:
			break;
		}
	}

	[RPC]
	public virtual void clientRecvData(string nick, string data) {
		// Runs the payload through the same battle step machine the AI replies use.
		StartCoroutine(RecieveData(data));
	}
	
	public virtual void OnServerInitialized() {
		if (useNat) {
			Debug.Log("==> GUID is " + Network.player.guid + ". Use this on clients to connect with NAT punchthrough.");
		}
		serverStarted = true;
	}


	public virtual void OnPlayerConnected(NetworkPlayer player) {
		Debug.Log("Player connected from " + player.ipAddress +":" + player.port);
	}

	/// <summary>
	/// Cleans up by the player's state. A waiting player only frees its slot. A matched (1) or
	/// picking (3) player also triggers (3, 1) to the opponent, which sets the opponent's gameState
	/// to -1, and the opponent returns to state 0. Buffered RPCs from the player are then removed.
	/// </summary>
	public virtual void OnPlayerDisconnected(NetworkPlayer player) {
		int idxMe = tableFind(player.ipAddress, player.port);
		oneClient self = null;
		if (idxMe >= 0)
			self = theTable[idxMe] as oneClient;
		else
			return;
		oneClient opponent = null;
		if (self.state == 1 || self.state == 3) {
			if (self.oppoIdx < theTable.length)
				opponent = theTable[self.oppoIdx] as oneClient;
		}
		if (idxMe == -1 || self.state == 2)
			Debug.Log("Player disconnect: invalid player");
		else if (self.state == 0) {
			Debug.Log("Player disconnect: waiting player "+self.nick);
			tableDelete(idxMe);
		} else if (self.state == 1) {
			Debug.Log("Player disconnect: matching player "+self.nick);
			networkView.RPC("clientRecvResult", opponent.player, 3, 1);
			tableDelete(idxMe);
			if (opponent != null) {
				opponent.state = 0;
				opponent.matchID = string.Empty;
				opponent.oppoIdx = -1;
			}
		} else if (self.state == 3) {
			Debug.Log("Player disconnect: picking player "+self.nick);
			networkView.RPC("clientRecvResult", opponent.player, 3, 1);
			tableDelete(idxMe);
			if (opponent != null) {
				opponent.state = 0;
				opponent.oppoIdx = -1;
			}
		}
		Network.RemoveRPCs(player);
	}

	public virtual void OnConnectedToServer() {
		Debug.Log("Server connected.");
		oppoNick = new string[]{"伺服器連接成功"};
	}

	public virtual void OnDisconnectedFromServer() {
		Debug.Log("Disconnected from server");
		isLogin = false;
		if (isAI) {
		} else {
			gameState = -1;
		}
		oppoNick = new string[]{"伺服器中斷"};
	}

	public virtual void OnFailedToConnect(NetworkConnectionError error) {
		Debug.Log("Failed to connect to server");
		isLogin = false;
		oppoNick = new string[]{"伺服器無法連接"};
	}

	public virtual void ConnectSvr() {
		oppoNick = new string[]{"正在連線..."};
	}

	public static void Disconnect() {
		isLogin = false;
		gameState = -1;
		if (Network.peerType != NetworkPeerType.Disconnected)
			Network.Disconnect(200);
	}

	public virtual bool CheckNet() {
		return (Network.peerType != NetworkPeerType.Disconnected);
	}
	
	public virtual void SendMesg(string str) {
		Debug.Log("Send mesg:" + str);
		// Sends to the first connection; for a client that is the server.
		networkView.RPC("RecvMsg", Network.connections[0], str, 0);
	}

	public virtual void Start() {
		ConnectSvr();
		globals = GetComponent(typeof(Globals)) as Globals;
		// The auto-play choice persists between sessions and defaults to true.
		isAuto = PlayerPrefsX.GetBool("isAuto", true);
	}

	public virtual void Login(string username, Vector3 loc) {
		if (isLogin) {
			return;
		}
		// Without a client connection, this only resets the status text and does not send a login.
		if (Network.peerType != NetworkPeerType.Client) {
			ConnectSvr();
			return;
		}
		me = username;
		networkView.RPC("svrLogin", RPCMode.Server, Network.player, loc, me);
		Debug.Log("Login: username= " + username + " Server=" + Network.connections[0].ipAddress + "  port=" + Network.connections[0].port);
	}

	public virtual void InitAI() {
		// Gives AI battles a local battle ID ending in -AI, because no server match ID exists.
		battleID = DateTime.Now.ToString("hh:mm:ss-MM/dd/yy") + "-" + me + "-AI";
		aiHandCard = Globals.getAIHandCards(MainGUI.exploreTopLevel);
	}

	public virtual void InitGame() {
		gameStartTime = Time.time;
		// The roll lies in 0 to 99999. The peer compares it in step 1 to decide who attacks first.
		myValue = UnityEngine.Random.Range(0, 100000);
		fightStep = 1;
		yourValue = 0;
		yourMonsterID = null;
		clientState = 0;	// reset game state
		gameState = 1;
		// Against the AI, this reaches AIRecieve case '1', which picks clientState at random;
		// fightStep is 1 here, so the reply enters RecieveData at step 1.
		SendData("1" + myValue);
		return;
	}

	public virtual void Pick(string username) {
		you = username;
		// These reserved names, and any name starting with M-0, start a local AI battle at once,
		// with no server round trip.
		if (username == "AI" || username == "EXPLORE" || username == "WAR" || username.StartsWith("M-0", StringComparison.Ordinal)) {
			isAI = true;
			InitAI();
			InitGame();
		} else if (me == you) {
			Debug.Log("me == you == " + me);
			return;
		} else {
			// Looks up the opponent's details in the background when Globals.oppInfo has no entry
			// yet.
			if (Globals.oppInfo[username] == null)
				StartCoroutine(globals.checkUser(username));
			myValue = 0;
			isAI = false;
			networkView.RPC("svrOpponent", RPCMode.Server, Network.player, 0, username);
		}
	}

	public virtual void Accept() {
		// Uses the requester saved by clientRecvMatchReq; the server then sends
		// clientRecvStartGame to both sides.
		networkView.RPC("svrOpponent", RPCMode.Server, Network.player, 2, you);
		matchRequest = 0;
		clientState = 0;
		fightStep = 0;
		isAI = false;
	}

	public virtual void Reject() {
		networkView.RPC("svrOpponent", RPCMode.Server, Network.player, 1, you);
		matchRequest = 0;
	}

	public virtual void SendData(string data) {
		if (DEBUG_CLIENT) Debug.Log("SendData: " + data);
		// AI battles never touch the network; messages are answered locally by AIRecieve.
		if (isAI)
			StartCoroutine(AIRecieve(data));
		else if (Network.peerType == NetworkPeerType.Client)
			networkView.RPC("svrTransfer", RPCMode.Server, me, you, data);
	}

	/// <summary>
	/// The first character of the message selects the AI's reaction. The reply is wrapped as
	/// "0,&lt;fightStep&gt;,&lt;data&gt;" so that RecieveData reads the current fightStep as its
	/// step.
	/// </summary>
	public virtual IEnumerator AIRecieve(string data) {
		char cmd = data[0];
		switch (cmd) {
		// for init
		case '1':
		case '2':
			if (cmd == '1') {
				if (UnityEngine.Random.Range(0, 2) == 0)
					clientState = 1;
				else
					clientState = 2;
			}
			yield return new WaitForSeconds(1);
			// Answers with fightStep and a defensive combo built from the player's monster
			// element.
			string str = fightStep + Monster.getDefMonCombo(Globals.myMonInfo.element);
			data = "2" + str;
			break;
		case '5':
		case '8':
			// No reply is sent for these messages.
			yield break;
		// for set left cards.
		case '3':
		// for the first-time
		case '4':
			if (cmd == '3') {
				yield return new WaitForSeconds(0.5f);
				// Jumping to 7 makes the reply enter RecieveData at the attack step.
				fightStep = 7;
			}
			// Applies both hands to both monsters, the player's cards first and then up to three
			// random AI cards, before the AI monster's equipment is applied.
			myMonInfo.plusAry(myCards);
			yourMonInfo.minusAry(myCards);
			yourCards = getAICards(data.Substring(1), 0);
			yourMonInfo.plusAry(yourCards);
			myMonInfo.minusAry(yourCards);
			if (myMonInfo.compare(2, 1) == USEEQ.NO)
				myMonInfo.plusAry(myCards);
			yourMonInfo.useEquipment(yourMonInfo.equipment);
			// The reply then carries no payload, so RecieveData step 4 sees an empty card list.
			data = string.Empty;
			break;
		}
		StartCoroutine(RecieveData("0," + fightStep + "," + data));
	}

	public virtual void EndGame() {
		if (Network.peerType == NetworkPeerType.Client)
			networkView.RPC("svrEndgame", RPCMode.Server, Network.player);
		// Ends locally even when offline; the server's (2, 1) reply sets the same value again.
		gameState = 2;
		return; 
	}

	public virtual IEnumerator RecieveData(string data) {
		// Field 1 is the step number and field 2 the payload.
		string[] strs = data.Split(","[0]);
		int step = int.Parse(strs[1]);
		switch (step) {
		// 預備階段：(猜拳)
		case 1:
			if (isAI) goto case 2;
			// A tie also sets 1. Example: my roll is 400 and the peer sends 700, so clientState is
			// 1.
			if (int.Parse(strs[2]) >= myValue)
				clientState = 1;	// 攻擊AI
			else
				clientState = 2;	// 防守AI
			break;
		// 戰鬥與購卡準備階段：
		case 2:
		// init step
			fightStep = 2;
			// From here on the attacker is chosen from clientState; round parity then alternates
			// it.
			isAttack = (clientState == 1);
			yourMonsterID = Globals.myMonInfo.element + ","+strs[2];
			
			myMonInfo = Globals.myMonInfo;
			myMonInfo.setAddtionInfo();
			yourMonInfo = Globals.detailProperty(yourMonsterID);
			myHealthValue = myMonInfo.HP;
			yourHealthValue = yourMonInfo.HP;
			if (DEBUG_CLIENT) Debug.Log("2 "+myMonInfo.Dump());
			// After this wait, nextStep runs as far as its first wait, and only then is myMonInfo
			// reset.
			yield return new WaitForSeconds(2);
			StartCoroutine(nextStep());
			myMonInfo.reset();
			break;
		// 生成後卡
		case 3:
			// Uses the state's top three hand cards, ranked by getMyCards.
			myCards = getMyCards(3, clientState);
			SendData("3");		// send I get my cards.
			if (DEBUG_CLIENT) {
				string str = "My cards:";
				for (int i=0; i<myCards.length; i++) {
					oneMonster one = myCards[i] as oneMonster;
					str += one.name + ";";
				}
				Debug.Log(str);
			}
			if (isAI)
				StartCoroutine(nextStep());
			break;
		// 等待接受對方後卡
		// 等待接受玩家使用防具
		case 4:
			// An empty payload, as in the AI's reply to "4", only advances the phase.
			fightStep = 5;
			if (strs[2] != string.Empty) {
				yourCards = getOppoCards(strs[2]);
				if (DEBUG_CLIENT) {
					string str = "Opp cards:";
					for (int i=0; i<yourCards.length; i++) {
						oneMonster one = yourCards[i] as oneMonster;
						str += one.name + ";";
					}
					Debug.Log(str);
				}
		}
			break;
		// 收到後卡:
		case 5:
		// 使用防具、銷毀後卡
		case 6:

			for (int i=0; i<Globals.myMonInfo.equipment.Count; i++) {
				oneEquipment one = Globals.myMonInfo.equipment[i] as oneEquipment;
				if (DEBUG_CLIENT) Debug.Log("Get_Id="+one.id+" at "+i);
			}
			for (int i=0; i<yourCards.length; i++) {
				oneEquipment one = yourCards[i] as oneEquipment;
				if (DEBUG_CLIENT) Debug.Log("Use_Id="+one.id+" at "+i);
			}

			// Applies the opponent's played cards to the opponent monster.
			yourMonInfo.useEquipment(yourCards);
			break;
		// fight cycle
		case 7:
			switch (clientState) {
			case 1:
				// Only the side whose clientState is 1 applies the opponent's equipment here.
				yourMonInfo.useEquipment(yourMonInfo.equipment);
				break;
			case 2:
				break;
			}
			if (DEBUG_CLIENT) {
				string str = "Opp monster :" + yourMonInfo.ElementName() + "-" + yourMonInfo.monname + " " + yourMonInfo.HP + "/" + yourMonInfo.HPMAX;
				for (int i=0; i<yourMonInfo.equipment.Count; i++) {
					oneEquipment one = yourMonInfo.equipment[i] as oneEquipment;
					str += "\nEquip:" + one.name;
				}
				Debug.Log(str);
			}
			fightStep = 8;
			if (isAttack) {
				// When attacking, the damage comes from the opponent monster being attacked by
				// ours. Achievement checks for 500 and 1000 or more run only against the AI.
				myValue = yourMonInfo.attackBy(myMonInfo);
				if (DEBUG_CLIENT) Debug.Log("Attack by tagent:" + myValue);
				if (isAI) {
					if (myValue >= 500) {
						StartCoroutine(globals.addAchievementPer(30, 1));
						if (myValue >= 1000)
							StartCoroutine(globals.addAchievementPer(31, 1));
					}
				}
			} else {
				myValue = myMonInfo.attackBy(yourMonInfo);
				if (DEBUG_CLIENT) Debug.Log("Attack by user:" + myValue);
			}
			if (DEBUG_CLIENT) Debug.Log("send mystr:" + myValue);
			SendData("8," + myValue);
			// A flag for another component to play the attack animation.
			animateAttack = true;
			break;
		// attack server response
		case 8:
			yourValue = int.Parse(strs[2]);
			if (DEBUG_CLIENT) Debug.Log("Recv attack:" + myMonInfo.Dump());
			// A loss is checked before a win, so if both monsters are down the result is a loss.
			if (myMonInfo.HP <= 0) {
				fightStep = 9;
				SendData("9");
			} else if (yourMonInfo.HP <= 0) {
				if (myMonInfo.HP == myMonInfo.HPMAX) {
					StartCoroutine(globals.addAchievementPer(32, 1));
				} else if (myMonInfo.HP <= myMonInfo.HPMAX * 0.05) {
					StartCoroutine(globals.addAchievementPer(33, 1));
				}
				if (round <= 1) {
					StartCoroutine(globals.addAchievementPer(36, 1));
				} else if (round > 18) {
					StartCoroutine(globals.addAchievementPer(37, 1));
				}
				float timeGoesBy = Time.time - gameStartTime;
				// Game time is measured from InitGame: 70 seconds or less counts as a fast win,
				// and 600 seconds or more as a slow one.
				if (timeGoesBy <= 70) {
					StartCoroutine(globals.addAchievementPer(34, 1));
				} else if (timeGoesBy >= 600) {
					StartCoroutine(globals.addAchievementPer(35, 1));
				}
				fightStep = 9;
				SendData("9");
			} else {
				yourMonInfo.reset();
				myMonInfo.reset();
				round += 1;
				// Attack alternates by round. With clientState 1, round 1 makes this side defend
				// and round 2 makes it attack again.
				if (round % 2 == 0)
					isAttack = (clientState == 1);
				else
					isAttack = (clientState != 1);
				// The attacker goes on to step 4 and the defender to step 6.
				fightStep = (isAttack) ? 4 : 6;
				if (isAttack) {
					MainGUI.timeStamp = Time.time;
					// With auto play off, the attacker pauses 0.8 seconds before acting.
					if (!isAuto)
						yield return new WaitForSeconds(0.8f);
				}
			}
			break;
		case 9:
			// The winner is whichever side still has HP.
			win = (int)((myMonInfo.HP > 0) ? Enum.Finish.RIGHT : Enum.Finish.LEFT);
			gameState = 3;
			break;
		}
		yield return new WaitForSeconds(Time.fixedDeltaTime);
	}

	/// <summary>
	/// Drives this side's next move from the current fightStep after waits for pacing. Steps 3 and
	/// 5 send and apply our cards, step 7 computes damage, and step 8 checks the result and sets up
	/// the next round.
	/// </summary>
	public virtual IEnumerator nextStep() {
		if (DEBUG_CLIENT) Debug.Log("nextStep: fightStep="+fightStep);
		if (fightStep == 2) {
			round = 0;
			win = 0;
			yield return new WaitForSeconds(2);
			isAttack = (clientState == 1);
			// The first attacker plays its cards at step 3, and the defender waits at step 4.
			fightStep = (isAttack) ? 3 : 4;
			MainGUI.timeStamp = Time.time;
		} else if (fightStep == 3) {
			// Our monster receives the card effects, and the same cards are subtracted from the
			// opponent monster.
			SendData("3" + myCards.Join(","));
			myMonInfo.plusAry(myCards);
			yourMonInfo.minusAry(myCards);
			yield return new WaitForSeconds(0.4f);
			fightStep = 6;
		} else if (fightStep == 5) {
			SendData("5" + myCards.Join(","));
			myMonInfo.plusAry(myCards);
			yourMonInfo.minusAry(myCards);
			yield return new WaitForSeconds(0.2f);
			fightStep = 7;
			SendData("7");
		} else if (fightStep == 7) {
			yield return new WaitForSeconds(0.2f);
			fightStep = 8;
			if (isAttack) {
				myValue = yourMonInfo.attackBy(myMonInfo);
				// Achievement checks for 500 and 1000 or more damage run for any opponent here.
				if (myValue >= 500) {
					StartCoroutine(globals.addAchievementPer(30, 1));
					if (myValue >= 1000)
						StartCoroutine(globals.addAchievementPer(31, 1));
				}
			} else {
				myValue = myMonInfo.attackBy(yourMonInfo);
			}
			SendData("8" + myValue);
			animateAttack = true;
		} else if (fightStep == 8) {
			if (myMonInfo.HP <= 0) {
				fightStep = 9;
				SendData("9");
			} else if (yourMonInfo.HP <= 0) {
				if (myMonInfo.HP == myMonInfo.HPMAX) {
					StartCoroutine(globals.addAchievementPer(32, 1));
				} else if (myMonInfo.HP <= myMonInfo.HPMAX * 0.05f) {
					StartCoroutine(globals.addAchievementPer(33, 1));
				}
				if (round <= 1) {
					StartCoroutine(globals.addAchievementPer(36, 1));
				} else if (round > 18) {
					StartCoroutine(globals.addAchievementPer(37, 1));
				}
				float timeGoesBy = Time.time - gameStartTime;
				if (timeGoesBy <= 70) {
					StartCoroutine(globals.addAchievementPer(34, 1));
				} else if (timeGoesBy >= 600) {
					StartCoroutine(globals.addAchievementPer(35, 1));
				}
				fightStep = 9;
				SendData("9");
			} else {
				yourMonInfo.reset();
				myMonInfo.reset();
				round += 1;
				if (round % 2 == 0)
					isAttack = (clientState == 1);
				else
					isAttack = (clientState != 1);
				// The next attacker goes to step 3 and the defender to step 4.
				fightStep = (isAttack) ? 3 : 4;
				if (isAttack) {
					MainGUI.timeStamp = Time.time;
						if (!isAuto)
							yield return new WaitForSeconds(0.8f);
				}
			}
		}
		// A defender facing the AI clears its hand and sends "4"; the AI answers by playing its
		// cards.
		if (isAI && fightStep == 4) {
			myCards.Clear();
			SendData("4");
		}
		yield return null;
	}

	// 自動出卡：手牌中攻擊 (防守時防禦) 最高的 n 張
	public virtual UnityScript.Lang.Array getMyCards(int n, int state) {
		// Maps each hand card to its ID, then sorts in descending order by attack or defense value
		// according to isAttack.
		List<object> cards = new List<object>();
		foreach (object card in myHandCards)
			cards.Add(MainGUI.GetID(card));
		string key = isAttack ? "MyATKVal" : "MyDEFVal";
		cards.Sort((a, b) => oneMonster.cardValue(b, key) - oneMonster.cardValue(a, key));
		// Takes at most n cards: from five cards with n=3 the top three are returned, and from two
		// cards both are returned.
		return new UnityScript.Lang.Array(cards.GetRange(0, Math.Min(n, cards.Count)));
	}

	public virtual UnityScript.Lang.Array getOppoCards(string csv) {
		// Splits a comma list of opponent card IDs into an array.
		return new UnityScript.Lang.Array(csv.Split(","[0]));
	}

	// AI 從牌組隨機出 1~3 張
	public virtual UnityScript.Lang.Array getAICards(string cards, int n) {
		UnityScript.Lang.Array ary = new UnityScript.Lang.Array();
		// Each pick is drawn at random from aiHandCard with replacement, so the same card can
		// appear twice; an empty AI hand gives an empty array.
		for (int i = UnityEngine.Random.Range(1, 4); i > 0 && aiHandCard.length > 0; i--)
			ary.Push(aiHandCard[UnityEngine.Random.Range(0, aiHandCard.length)]);
		return ary;
	}

	public virtual void Main() {
	}
}
