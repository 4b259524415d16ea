using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the program as Program.cs joins it: a fresh server, a fresh scene, and the game's statics as at launch.
public abstract class GameTest : IDisposable
{
	/// <summary>
	/// These are looked up on every access, because each test builds a new scene and server.
	/// </summary>
	protected GameServer.State server => Program.server.State;
	protected MainGUI main => GameObject.Find("Main Camera").GetComponent<MainGUI>();
	protected Globals globals => GameObject.Find("Main Camera").GetComponent<Globals>();
	protected Client client => GameObject.Find("Main Camera").GetComponent<Client>();
	protected GameServer.Account tester => server.ByName("tester");

	/// <summary>
	/// The snapshot of the game's static fields is taken once, while the first test is constructed
	/// and before Program.Start runs. Every later test restores from it. Tests share these statics
	/// and the one Program.server, so parallel runs are switched off for the assembly.
	/// </summary>
	static Dictionary<FieldInfo, object> launch;

	protected GameTest()
	{
		// Clears saved settings so volumes and the like do not carry over between tests.
		PlayerPrefs.DeleteAll();
		if (launch == null)
			launch = typeof(Globals).Assembly.GetTypes().Where(t => t.Namespace == null && t != typeof(Program) && !t.IsGenericTypeDefinition)
				.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)).Where(f => !f.IsLiteral && !f.IsInitOnly)
				.ToDictionary(f => f, f => Copy(f.GetValue(null)));
		// The stored values are copied again on restore, so a test that edits an array, Hashtable
		// or list leaves the snapshot unchanged.
		foreach (KeyValuePair<FieldInfo, object> f in launch) f.Key.SetValue(null, Copy(f.Value));
		Program.Start(0);
	}

	static object Copy(object v)
	{
		// The copy is shallow: arrays, Hashtables and generic lists get a new container that holds
		// the same elements. Any other value is shared as it is.
		return v is Array ? ((Array)v).Clone() : v is Hashtable ? new Hashtable((Hashtable)v) : v is IList && v.GetType().IsGenericType ? Activator.CreateInstance(v.GetType(), v) : v;
	}

	public void Dispose() { Program.server.Stop(); Engine.Reset(); }

	// the splash, then the screen that follows the device's auto-login (or the Register/Login buttons)
	protected string Launch(string account = null)
	{
		// Mapping this device to the account makes the client auto-login.
		if (account != null) server.Devices[SystemInfo.deviceUniqueIdentifier] = account;
		Engine.RunUntilIdle();
		return Wait(9);
	}

	// logged in as the seeded `tester` (today's award already taken), at the main menu once the news page is closed
	protected string LaunchAtMenu()
	{
		// Marks today's award as taken, so the award screen is skipped.
		server.ByName("tester").LastAward = server.Now();
		Launch("tester");
		// Closes the news web view that opens after login.
		return Send("HandleMessage", "/close");
	}

	// a main-menu wheel item: the first tap turns the wheel to it, the second opens it
	protected string Open(string item) { LaunchAtMenu(); Click(item); Wait(2); return Click(item); }

	// frames one by one (Idle would run through a timed banner) until the screen shows the text
	protected bool Seen(string text, int frames)
	{
		for (int i = 0; i < frames; i++) { Engine.Frame(); if (Engine.Screen().Contains(text)) return true; }
		return false;
	}

	protected string Idle() { Engine.RunUntilIdle(); return Engine.Screen(); }
	protected string Click(string name) { Assert.True(Engine.Click(name), "no button " + name + " on:\n" + Engine.Screen()); return Idle(); }
	protected string Click(int n) { Assert.True(Engine.Click(n), "no button " + n + " on:\n" + Engine.Screen()); return Idle(); }
	protected string Type(int field, string text) { Engine.Type(field, text); Engine.Frame(); return Idle(); }
	protected string Wait(float seconds) { Engine.Wait(seconds); return Idle(); }
	protected string Back() { Engine.Back(); return Idle(); }
	protected string Send(string method, string text) { Assert.True(Engine.Send(method, text)); return Idle(); }
}
