using UnityEngine;

/// <summary>
/// Sends the Android back key (Escape) to the current scene's receiver as "onKeyCode".
/// </summary>
public class keyMonitor : MonoBehaviour {

	private static keyMonitor instance;
	public GameObject CurrentReceiver;

	public static keyMonitor getInstance(){
		if (instance == null) {
			GameObject go = new GameObject("keyMonitor");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<keyMonitor>();
		}
		return instance;
	}

	void Update(){
		if (Input.GetKeyDown(KeyCode.Escape) && CurrentReceiver != null) {
			CurrentReceiver.SendMessage("onKeyCode", KeyCode.Escape);
		}
	}
}
