// The start: plays the part of Unity's player loading a scene (the game, or with `viewer` the monster viewer),
// with the game server stand-in on this machine and the console as screen and input.
using System;
using UnityEngine;

public static class Program
{
	public static GameServer.Server server;

	public static void Main(string[] args)
	{
		// No argument, or any first argument but viewer, builds scene 0, the game; viewer builds
		// scene 1.
		Start(args.Length > 0 && args[0] == "viewer" ? 1 : 0);
		Engine.RunConsole(Console.In, Console.Out);
		server.Stop();
	}

	public static void Start(int level)
	{
		// A repeated Start stops the previous server before replacing it.
		if (server != null) server.Stop();
		server = new GameServer.Server();
		string url = server.Start();
		// Scene 0 captures this server's url, so Engine.Frame can rebuild the game scene on a
		// level switch without a new server.
		Engine.Scenes[0] = () => GameScene(url);
		Engine.Scenes[1] = ViewerScene;
		// Reset clears the objects and timers of any earlier scene before the chosen one is built.
		Engine.Reset();
		Engine.Scenes[level]();
	}

	static void GameScene(string url)
	{
		Globals.urlBase = url + "SWDCard/";
		Globals.NEWS_URL = Globals.urlBase + "news.jsp";
		Globals.HELP_URL = Globals.urlBase + "help.jsp";
		new GameObject("JParticleEffects");
		new GameObject("DirectionalLightA").AddComponent<Light>();
		GameObject go = new GameObject("Main Camera");
		go.AddComponent<Camera>();
		go.AddComponent<AudioSource>();
		go.AddComponent<NetworkView>();
		go.AddComponent<AssetBundleLoader>().bundleServerBase = url + "SWDCard/asset_bundles/";
		go.AddComponent<Globals>();
		go.AddComponent<Client>();
		go.AddComponent<HelperView>();
		MainGUI main = go.AddComponent<MainGUI>();
		// AddComponent has already run the Awake of MainGUI, so these fields are set after Awake
		// but before Start, which comes on the next Engine.Frame.
		main.menuMonsterPos = new GameObject("menuMonsterPos").transform;
		main.towerPos = new GameObject("towerPos").transform;
		main.monsterPos1 = new GameObject("monsterPos1").transform;
		main.monsterPos2 = new GameObject("monsterPos2").transform;
		main.demoMonsterPos = new GameObject("demoMonsterPos").transform;
		main.effPlane = new GameObject("effPlane");
		main.effPlane.AddComponent<Renderer>();
		main.stuntFont = new GUIStyle();
		main.renderTex = new RenderTexture();
	}

	static void ViewerScene()
	{
		new GameObject("Main Camera").AddComponent<Camera>().gameObject.AddComponent<CameraController>();
		new GameObject("DemoMonster").AddComponent<DemoMonster>();
	}
}
