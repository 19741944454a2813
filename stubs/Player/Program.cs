// Stand-in for the Unity player on the phone: builds the main scene in code, runs frames of game
// time, takes typed commands in place of touches, keys and the phone's tilt, and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using BallGame;
using UnityEngine;

public static class Player
{
	public static void Main(string[] args)
	{
		BuildScene(args.Length > 0 ? args[0] : "save");
		Host.Frame();
		Host.Frame();
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			try
			{
				Console.Write(Command(line));
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + e);
			}
		}
	}

	/// <summary>Builds the main scene the game's code looks up, and the object that starts it.</summary>
	public static void BuildScene(string dataPath)
	{
		Host.Reset();
		Host.DataPath = dataPath;

		GameObject uiRoot = Make("UI Root", null, 8);
		uiRoot.transform.position = new Vector3(10000, 0, 0);
		Camera uiCamera = Make("Camera", uiRoot, 8).AddComponent<Camera>();
		GameObject windows = Make("Windows", uiRoot, 8);
		GameObject widgetBG = Make("WidgetBG", uiRoot, 8);
		widgetBG.SetActive(false);
		GameObject widgets = Make("Widgets", uiRoot, 8);
		GameObject boxes = Make("Boxes", uiRoot, 8);

		GameObject configObj = Make("GameConfig", null, 0);
		configObj.tag = "GameConfig";
		GameConfig config = configObj.AddComponent<GameConfig>();
		config.UIWindowRoot = windows.transform;
		config.m_WidgetRoot = widgets.transform;
		config.m_WidgetBG = widgetBG;
		config.m_BoxRoot = boxes.transform;
		config.m_NGUIRoot = uiRoot;
		config.m_UICamera = uiCamera;
		config.m_SceneCamera = Make("SceneCamera", configObj, 11).AddComponent<Camera>();
		config.m_LevelBG = Make("LevelBG", configObj, 11);
		config.m_LevelBG.AddComponent<SpriteRenderer>();
		config.m_BarrierRoot = Make("BarrierRoot", configObj, 9).transform;
		config.m_AnimationRoot = Make("AnimationRoot", configObj, 11).transform;
		config.m_AnimRecycleRoot = Make("AnimRecycleRoot", configObj, 11).transform;
		config.m_TemplateRoot = Make("TemplateRoot", configObj, 11).transform;

		// The field: 7 x 11 grid cells of about one ball (IceAnchor), row 1 on the bottom (top surface y -20.3),
		// walls at |x| 3.68 up to y -9.5; the Spawn at the origin. Walls are solid boxes of one unit.
		GameObject walls = Make("Walls", configObj, 11);
		BallGameWallManager wallManager = walls.AddComponent<BallGameWallManager>();
		config.m_WallManager = wallManager;
		wallManager.m_NormalWalls = Make("NormalWalls", walls, 11);
		wallManager.m_MultiSpawnWalls = Make("MultiSpawnWalls", walls, 11);
		wallManager.m_GravityWalls = Make("GravityWalls", walls, 11);
		// normal: the field's sides, and a funnel above them that takes the balls spawned at x -5..4, y -3..4
		Transform normal = wallManager.m_NormalWalls.transform;
		Box("Left", normal, -4.18f, -27.25f, 1, 35.5f, 0);
		Box("Right", normal, 4.18f, -27.25f, 1, 35.5f, 0);
		Slab("FunnelLeft", normal, -4.18f, -10, -6.25f, -4);
		Slab("FunnelRight", normal, 4.18f, -10, 6.25f, -4);
		Box("UpperLeft", normal, -6.25f, 2, 1, 12, 0);
		Box("UpperRight", normal, 6.25f, 2, 1, 12, 0);
		// multi-spawn (as BallGameWallManager moves them; here for BallEnter row 11): on the left the spawn point at the
		// field's side in a gap of the wall at row 11, a ramp and a cap outside it (lowered to row n for 1|n); on the right
		// a lid over the field at row 11 with a hole over column 7 under the spawn point (shifted left to column n for
		// n|11, lowered for 7|n).
		Transform multi = wallManager.m_MultiSpawnWalls.transform;
		wallManager.m_MultiSpawn_Left = Box("Left", multi, -4.18f, -27.5f, 1, 35, 0);
		wallManager.m_MultiSpawn_LeftTopGap = Box("LeftTopGap", multi, -4.18f, -2.4f, 1, 12, 0);
		wallManager.m_MultiSpawn_LeftTop = Slab("LeftTop", multi, -6.6f, -9.7f, -3.68f, -10.5f);
		wallManager.m_MultiSpawn_TopLeft = Box("TopLeft", multi, -7.1f, -4.4f, 1, 10, 0);
		wallManager.m_MultiSpawn_SpawnLeft = Place("SpawnLeft", multi, -3.2f, -9.4f);
		wallManager.m_MultiSpawn_Right = Box("Right", multi, 4.18f, -25, 1, 40, 0);
		wallManager.m_MultiSpawn_TopRight = Box("TopRight", multi, -1.05f, -8.3f, 7.3f, 1, 0);
		wallManager.m_MultiSpawn_RightTopGap = Box("RightTopGap", multi, 6.85f, -8.3f, 6.3f, 1, 0);
		wallManager.m_MultiSpawn_RightTop = Box("RightTop", multi, 2.1f, -2.9f, 1, 9.8f, 0);
		wallManager.m_MultiSpawn_SpawnRight = Place("SpawnRight", multi, 3.15f, -7.3f);
		// gravity: a closed box; AdjustGravityWall sets the top to about y 5.18 of the walls, just over row 11
		Transform gravity = wallManager.m_GravityWalls.transform;
		gravity.localPosition = new Vector3(0, -13.48f, 0);
		Box("Left", gravity, -4.18f, -10, 1, 40, 0);
		Box("Right", gravity, 4.18f, -10, 1, 40, 0);
		wallManager.m_Gravity_Top = Box("Top", gravity, 0, 6, 9.4f, 1, 0);

		GameObject sceneRoot = Make("BallGameScene", null, 11);
		sceneRoot.tag = "BallGameSceneRoot";
		BallGameSceneManager scene = sceneRoot.AddComponent<BallGameSceneManager>();
		sceneRoot.AddComponent<BallSaveManager>();
		scene.Spawn = Make("Spawn", sceneRoot, 11).AddComponent<BallGameSpawn>();
		scene.IceAnchor = new Transform[] { Place("IceAnchor0", sceneRoot.transform, -3.15f, -19.8f), Place("IceAnchor1", sceneRoot.transform, -2.1f, -18.76f) };
		scene.IceRoot = Make("IceRoot", sceneRoot, 11);
		scene.GuideHand = Make("GuideHand", sceneRoot, 11);
		scene.GuideHand.SetActive(false);
		scene.GuideBgMask = Make("GuideBgMask", sceneRoot, 11);
		scene.GuideBgMask.AddComponent<SpriteRenderer>();
		scene.GuideBgMask.SetActive(false);
		scene.UnUseBallRoot = Make("UnUseBallRoot", sceneRoot, 11).transform;
		scene.RecycleEffectRoot = Make("RecycleEffectRoot", sceneRoot, 11).transform;
		scene.EffectRoot = Make("EffectRoot", sceneRoot, 11).transform;
		GameObject bottom = Make("Bottom", sceneRoot, 11);
		bottom.transform.localPosition = new Vector3(0, -20.8f, 0);
		bottom.AddComponent<BoxCollider>().size = new Vector3(20, 1, 1);
		bottom.AddComponent<BottomTrigger>();

		Make("StartGame", null, 0).AddComponent<StartGame>();
	}

	static GameObject Make(string name, GameObject parent, int layer)
	{
		GameObject go = new GameObject(name);
		go.layer = layer;
		if (parent != null)
		{
			go.transform.parent = parent.transform;
			go.transform.localPosition = Vector3.zero;
		}
		return go;
	}

	static Transform Place(string name, Transform parent, float x, float y)
	{
		GameObject go = Make(name, parent.gameObject, parent.gameObject.layer);
		go.transform.localPosition = new Vector3(x, y, 0);
		return go.transform;
	}

	// A solid box of that centre, width, height and angle about z (degrees).
	static Transform Box(string name, Transform parent, float x, float y, float width, float height, float angle)
	{
		Transform t = Place(name, parent, x, y);
		t.eulerAngles = new Vector3(0, 0, angle);
		t.gameObject.AddComponent<BoxCollider>().size = new Vector3(width, height, 1);
		return t;
	}

	// A solid box one unit thick along the line from (x1, y1) to (x2, y2).
	static Transform Slab(string name, Transform parent, float x1, float y1, float x2, float y2)
	{
		float dx = x2 - x1, dy = y2 - y1;
		return Box(name, parent, (x1 + x2) / 2, (y1 + y2) / 2, (float)Math.Sqrt(dx * dx + dy * dy), 1, (float)(Math.Atan2(dy, dx) * 180 / Math.PI));
	}

	/// <summary>Runs one command of the player; returns what it prints.</summary>
	public static string Command(string line)
	{
		string[] parts = line.Split(new char[] { ' ' }, 2);
		string arg = parts.Length > 1 ? parts[1].Trim() : "";
		switch (parts[0])
		{
			case "screen":
				return Screen();
			case "click":
				return Click(arg) ? "" : "cannot tap " + arg + "\n";
			case "press":
			case "move":
				string[] xy = arg.Split(' ');
				Vector3 point = new Vector3(float.Parse(xy[0]), float.Parse(xy[1]), 0);
				Host.SetMouse(point, parts[0] == "press", true, false);
				Host.Frame();
				Host.SetMouse(point, false, true, false);
				return "";
			case "release":
				Host.SetMouse(Input.mousePosition, false, false, true);
				Host.Frame();
				return "";
			case "wait":
				Host.Wait(float.Parse(arg));
				return "";
			case "tilt":
				string[] g = arg.Split(' ');
				Host.SetAcceleration(new Vector3(float.Parse(g[0]), float.Parse(g[1]), float.Parse(g[2])));
				Host.Frame();
				return "";
			case "key":
				Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg));
				Host.Frame();
				return "";
			case "pause":
			case "resume":
				Host.Broadcast("OnApplicationPause", parts[0] == "pause");
				Host.Frame();
				return "";
			case "quit":
				Application.Quit();
				return "";
		}
		return "unknown command: " + line + "\n";
	}

	/// <summary>What NGUI does on a tap: the object's onClick listener, then its OnClick message; then one frame, which sees the touch's release over the object.</summary>
	public static bool Click(string path)
	{
		GameObject go = GameObject.Find(path);
		if (go == null || go.collider == null || !go.collider.enabled)
			return false;
		Host.SetMouse(Game.GameConfig.m_UICamera.WorldToScreenPoint(go.transform.position), false, false, true);
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener != null && listener.onClick != null)
			listener.onClick(go);
		if (go != null && go.activeInHierarchy && HasOnClick(go))
			go.SendMessage("OnClick");
		Host.Frame();
		return true;
	}

	/// <summary>The active objects under the UI root, the ball scene and the game config, and the scene's other sprites (the tip icon over a chain), one a line.</summary>
	public static string Screen()
	{
		StringBuilder sb = new StringBuilder();
		foreach (GameObject root in Host.RootObjects())
		{
			if (root.activeSelf && (root.name == "UI Root" || root.name == "BallGameScene" || root.name == "Game" || root.name == "GameConfig" || root.GetComponent<SpriteRenderer>() != null))
				Print(root.transform, root.name, sb);
		}
		return sb.ToString();
	}

	static void Print(Transform t, string path, StringBuilder sb)
	{
		StringBuilder line = new StringBuilder();
		UILabel label = t.GetComponent<UILabel>();
		if (label != null && label.enabled)
			line.Append(" text=\"" + label.text + "\"");
		UISprite sprite = t.GetComponent<UISprite>();
		if (sprite != null && sprite.enabled)
			line.Append(" sprite=" + sprite.spriteName);
		BallObjectBase ball = t.GetComponent<BallObjectBase>();
		if (ball != null)
			line.Append(" ball=" + ball.GetType().Name + " color=" + ball.Color + " at=(" + t.position.x.ToString("0.00") + ", " + t.position.y.ToString("0.00") + ")");
		BarrierBase barrier = t.GetComponent<BarrierBase>();
		if (barrier != null)
			line.Append(" barrier=" + barrier.GetType().Name + " at=(" + t.position.x.ToString("0.00") + ", " + t.position.y.ToString("0.00") + ")");
		SpriteRenderer renderer = t.GetComponent<SpriteRenderer>();
		if (renderer != null && renderer.enabled && renderer.sprite != null)
			line.Append(" sprite=" + renderer.sprite.name);
		if (t.gameObject.collider != null && t.gameObject.collider.enabled && (t.GetComponent<UIEventListener>() != null || HasOnClick(t.gameObject)))
			line.Append(" [tap]");
		AudioSource audio = t.GetComponent<AudioSource>();
		if (audio != null && audio.isPlaying && audio.clip != null)
			line.Append(" plays=" + audio.clip.name + (audio.loop ? " loop" : "") + (audio.mute ? " muted" : "") + " volume=" + audio.volume);
		if (line.Length > 0 || t.childCount == 0)
			sb.Append(path).Append(line).Append('\n');
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (child.gameObject.activeSelf)
				Print(child, path + "/" + child.name, sb);
		}
	}

	static bool HasOnClick(GameObject go)
	{
		foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
			if (b.GetType().GetMethod("OnClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic) != null)
				return true;
		return false;
	}
}
