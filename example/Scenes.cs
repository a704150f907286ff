// The engine's part: the boot and painting scenes, built in code as the editor's scenes would hold them, and a
// player's touches and taps played into the stand-in frame loop. The tests use the same code.
using System;
using System.Globalization;
using UnityEngine;

public static class Scenes
{
	/// <summary>The tag of the loader's key object, which the sound bundle is XOR-ed with.</summary>
	public const string bundleKey = "colourKey";
	static readonly Color clear = new Color(0, 0, 0, 0);
	static ItselfAudio audio;

	/// <summary>Builds the sound object (once: it is kept), then a loader, and runs frames until "home" loads.</summary>
	public static ItselfAudio Boot(bool isDeleteData = false)
	{
		if (audio == null)
		{
			GameObject sound = new GameObject("audio") { tag = "audio" };
			audio = sound.AddComponent<ItselfAudio>();
			audio.m_AudioBG = sound.AddComponent<AudioSource>();
			audio.m_AudioEffect = sound.AddComponent<AudioSource>();
			audio.m_AudioPaint = sound.AddComponent<AudioSource>();
			audio.m_AudioPaint.clip = blank("paint");
			sound.AddComponent<AudioListener>();
			audio.acButtonNormal = blank("button");
			audio.acBGHome = blank("bgHome");
			audio.acSuccess = blank("success");
			audio.penSmile1 = blank("penSmile1");
			audio.penSmile2 = blank("penSmile2");
			audio.penSmile3 = blank("penSmile3");
			audio.acOmaButton = blank("omaButton");
			audio.acFindButton = blank("findButton");
			audio.acOmaMapButton = blank("omaMapButton");
			audio.effects = new AudioClip[6];
			audio.nums = new AudioClip[10];
		}
		AndroidUnityInteraction loader = new GameObject("loader").AddComponent<AndroidUnityInteraction>();
		loader.isDeleteData = isDeleteData;
		loader.go = new GameObject("key") { tag = bundleKey };
		Application.loadedLevelName = null;
		for (int i = 0; Application.loadedLevelName != "home" && i < 100; i++)
			Engine.RunFrame();
		return audio;
	}

	/// <summary>
	/// Loads level "draw" and builds it for the map and item, then runs its first frame. Both items are 64 by 32
	/// pixels, one pixel a screen pixel: item1 lies on screen from (608, 344) to (671, 375), item2 200 to its right.
	/// Layer 1's check has a red region (left) and a blue one (right) under a transparent band of 8 rows, which
	/// layer 2's green region fills.
	/// </summary>
	public static PanelDraw Painting(int mapNum, int itemNum)
	{
		Exchange.mapNum = mapNum;
		Exchange.itemNum = itemNum;
		Application.LoadLevel("draw");
		GameObject camera = new GameObject("Main Camera");
		camera.transform.position = new Vector3(0, 0, -10);
		camera.AddComponent<Camera>().orthographicSize = Screen.height / 200f;
		GameObject root = new GameObject("PanelDraw");
		ItemMove range = root.AddComponent<ItemMove>();
		range.width = new Vector2(-1, 1);
		range.height = new Vector2(1, -1);
		for (int n = 1; n <= 2; n++)
		{
			GameObject item = child(root, "item" + n, new Vector3(2 * (n - 1), 0, 0));
			item.tag = "item";
			item.AddComponent<BoxCollider>().size = new Vector3(0.64f, 0.32f, 1);
			layer(item, 1, (x, y) => y >= 24 ? clear : x < 32 ? new Color(1, 0, 0) : new Color(0, 0, 1), new Color(1, 1, 0), new Color(1, 0, 1));
			layer(item, 2, (x, y) => y >= 24 ? new Color(0, 1, 0) : clear, new Color(1, 0, 1), new Color(0, 1, 1));
		}
		PanelDraw draw = root.AddComponent<PanelDraw>();
		draw.bg = new GameObject("bg");
		draw.bgPaint = new GameObject("bgPaint");
		child(draw.bgPaint, "p3", Vector3.zero);
		draw.buttonBack = button("back", -5.5f, 3);
		draw.buttonEraser = button("buttonEraser", 5.5f, 3);
		draw.buttonNormalAll = button("buttonNormalAll", 5.5f, 1.5f);
		draw.buttonDone = button("buttonDone", 5.5f, -2.5f);
		draw.buttonDone.GetComponent<tk2dSprite>().SetSprite("tiny1");
		draw.panel_down = new GameObject("panel_down");
		draw.panel_down.AddComponent<PanelDown>();
		draw.panelExitInstantiate = new GameObject("panelExit");
		draw.panelExitInstantiate.AddComponent<PanelExit>();
		draw.panelExitInstantiate.AddComponent<tk2dSprite>();
		draw.tinyInstantiate = new GameObject("tiny");
		draw.tinyInstantiate.AddComponent<tk2dSprite>();
		draw.tinyInstantiate.AddComponent<BoxCollider>();
		draw.scoreInstantiate = new GameObject("panelScore");
		draw.scoreInstantiate.AddComponent<PanelScore>();
		draw.scoreInstantiate.AddComponent<tk2dTextMesh>();
		Engine.MakePrefab(draw.panelExitInstantiate);
		Engine.MakePrefab(draw.tinyInstantiate);
		Engine.MakePrefab(draw.scoreInstantiate);
		Engine.RunFrame();
		return draw;
	}

	/// <summary>
	/// Plays one input line as one frame: down X Y, move X Y, up (screen pixels), key Escape,
	/// send OBJECT MESSAGE [N] (a button tap), rest (the ad SDK's rest reminder); wait SECONDS runs frames.
	/// </summary>
	public static void Play(string line)
	{
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (w.Length == 0 ? "" : w[0])
		{
			case "down":
				Input.buttonDown = true;
				goto case "move";
			case "move":
				Input.mousePosition = new Vector3(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture), 0);
				break;
			case "up":
				Input.buttonUp = true;
				break;
			case "key":
				Input.keyDown = Enum.Parse<KeyCode>(w[1]);
				break;
			case "send":
				GameObject target = GameObject.Find(w[1]);
				if (target == null)
					Console.WriteLine("no object: " + w[1]);
				else
					target.SendMessage(w[2], w.Length > 3 ? int.Parse(w[3]) : null);
				break;
			case "rest":
				ADControl.getInstance().ShowRest();
				break;
			case "wait":
				for (float end = Time.time + float.Parse(w[1], CultureInfo.InvariantCulture); Time.time < end;)
					Engine.RunFrame();
				return;
			default:
				Console.WriteLine("unknown input: " + line);
				return;
		}
		Engine.RunFrame();
	}

	static AudioClip blank(string name) => AudioClip.Create(name, 4000, 1, 8000, false);

	static GameObject child(GameObject parent, string name, Vector3 localPosition)
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent.transform;
		g.transform.localPosition = localPosition;
		return g;
	}

	static void layer(GameObject item, int n, Func<int, int, Color> check, params Color[] palette)
	{
		GameObject line = child(item, "line" + n, Vector3.zero);
		line.AddComponent<ItemColor>().colors = palette;
		child(line, "check", Vector3.zero).AddComponent<SpriteRenderer>().sprite = Sprite.Create(texture(check));
		Texture2D draw = texture((x, y) => check(x, y).a == 0 ? clear : Color.white);
		child(line, "draw", Vector3.zero).AddComponent<SpriteRenderer>().sprite = Sprite.Create(draw);
		child(line, "normal", Vector3.zero).AddComponent<MeshRenderer>().enabled = false;
		// The scripts read a layer's pixels from p3 less 0.1 down (see PanelDraw.Update).
		child(line, "p3", new Vector3(-0.32f, -0.06f, 0));
	}

	static Texture2D texture(Func<int, int, Color> pixel)
	{
		Texture2D t = new Texture2D(64, 32);
		Color[] colors = new Color[64 * 32];
		for (int i = 0; i < colors.Length; i++)
			colors[i] = pixel(i % 64, i / 64);
		t.SetPixels(colors);
		return t;
	}

	static GameObject button(string name, float x, float y)
	{
		GameObject b = new GameObject(name);
		b.transform.position = new Vector3(x, y, -1);
		b.AddComponent<tk2dSprite>();
		b.AddComponent<BoxCollider>();
		return b;
	}
}
