// Stand-in for the Unity player: the frame loop (Engine, the one stand-in-only class), time, input, screen,
// level loading and the device calls. What a player would see or hear is printed as one plain line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<Coroutine> coroutines = new List<Coroutine>();

		/// <summary>Runs one frame: Start for new behaviours, Update, coroutines, tweens; then time moves on.</summary>
		public static void RunFrame()
		{
			foreach (MonoBehaviour b in live().Where(b => !b.started && !b.destroyed))
			{
				b.started = true;
				b.call("Start");
			}
			foreach (MonoBehaviour b in live())
				if (b.started && !b.destroyed)
					b.call("Update");
			foreach (Coroutine c in coroutines.ToList())
				if (!c.step())
					coroutines.Remove(c);
			DG.Tweening.Tween.update(Time.deltaTime);
			Time.time += Time.deltaTime;
			Time.frameCount++;
			Input.buttonDown = Input.buttonUp = false;
			Input.keyDown = null;
		}

		/// <summary>Takes the object and its children out of the scene, to be used as a prefab.</summary>
		public static void MakePrefab(GameObject prefab)
		{
			foreach (GameObject g in prefab.tree())
				GameObject.scene.Remove(g);
		}

		static List<MonoBehaviour> live() =>
			GameObject.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
	}

	public static class Time
	{
		public static float time;
		public static float deltaTime = 0.05f;
		public static int frameCount;
	}

	public static class Input
	{
		public static Vector3 mousePosition;
		/// <summary>Stand-in only: what the next frame sees pressed, released or typed.</summary>
		public static bool buttonDown, buttonUp;
		public static KeyCode? keyDown;

		public static bool GetMouseButtonDown(int button) => buttonDown;
		public static bool GetMouseButtonUp(int button) => buttonUp;
		public static bool GetKeyDown(KeyCode key) => keyDown == key;
	}

	public enum KeyCode { Escape }
	public enum RuntimePlatform { Android, WindowsEditor }
	public enum SystemLanguage { Chinese, ChineseSimplified, ChineseTraditional, English }

	public static class Screen
	{
		public static int width = 1280, height = 720;
	}

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static string streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		/// <summary>persistentData under the working folder.</summary>
		public static string persistentDataPath = Path.GetFullPath("persistentData");
		public static string loadedLevelName;

		/// <summary>Destroys what was not kept, then sends OnLevelWasLoaded to what was.</summary>
		public static void LoadLevel(string name)
		{
			foreach (GameObject g in GameObject.scene.Where(g => g.transform.parent == null && !g.keep).ToList())
				Object.Destroy(g);
			loadedLevelName = name;
			Console.WriteLine("level loaded: " + name);
			foreach (GameObject g in GameObject.scene.ToList())
				foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
					b.call("OnLevelWasLoaded", 0);
		}
	}

	public static class PlayerPrefs
	{
		public static void DeleteAll() => Console.WriteLine("saved settings cleared");
	}

	public static class Resources
	{
		public static void UnloadUnusedAssets() { }
	}

	public static class Handheld
	{
		public static void Vibrate() => Console.WriteLine("vibrate");
	}

	public class AndroidJavaObject : IDisposable
	{
		string javaName;
		public AndroidJavaObject(string javaName) => this.javaName = javaName;
		public T GetStatic<T>(string fieldName) => (T)(object)new AndroidJavaObject(javaName + "." + fieldName);
		public void Call(string methodName, params object[] args) =>
			Console.WriteLine("android call: " + javaName + "." + methodName + "(" + string.Join(", ", args) + ")");
		/// <summary>No Java reference is held here to release.</summary>
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
