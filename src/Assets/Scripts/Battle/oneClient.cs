/*
 * Holds one connected client's data: network player, nick, location, shared table reference, and
 * match fields, with -1 and empty-string values marking unassigned index, opponent and match.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;
[Serializable]
public class oneClient
{
	public Array table;
	public int idx;
	public NetworkPlayer player;
	public string nick;
	public Vector3 gps;
	public string matchID;
	public int oppoIdx;
	public int state;
	
	public oneClient()
	{
		idx = -1;
		nick = string.Empty;
		gps = Vector3.zero;
		matchID = string.Empty;
		oppoIdx = -1;
	}
	public virtual void init ( Array tab, NetworkPlayer myPlayer, string myNick, Vector2 location )
	{
		table = tab;
		idx = -1;
		player = myPlayer;
		nick = myNick;
		// The Vector2 location converts implicitly to Vector3, so gps gets z = 0.
		gps = location;
		matchID = string.Empty;
		oppoIdx = -1;
		state = 0;
	}
}
