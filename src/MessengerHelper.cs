/*
 * Survives scene loads and clears Messenger's state after each new scene loads.
 */
using UnityEngine;

public sealed class MessengerHelper : MonoBehaviour
{
	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public void OnLevelWasLoaded(int unused)
	{
		Messenger.Cleanup();
	}
}
