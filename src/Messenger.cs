/*
 * Keeps one multicast delegate per event name. AddListener combines each handler onto that name's
 * entry, and Broadcast casts the entry to the signature it expects and calls every handler in the
 * order added. Cleanup empties the whole table at once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Listeners by event name. MessengerHelper, made on first use, clears them on every level load.
/// </summary>
public static class Messenger {

	private static Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

	static Messenger(){
		new GameObject("MessengerHelper").AddComponent<MessengerHelper>();
	}

	public static void AddListener(string eventType, Callback handler){
		addListener(eventType, handler);
	}

	public static void AddListener<T>(string eventType, Callback<T> handler){
		addListener(eventType, handler);
	}

	private static void addListener(string eventType, Delegate handler){
		Delegate d;
		eventTable.TryGetValue(eventType, out d);
		// TryGetValue leaves d null for a new name, and Combine(null, handler) returns just the
		// handler; Combine throws if the entry already holds another delegate type.
		eventTable[eventType] = Delegate.Combine(d, handler);
	}

	//没有监听的事件什么也不做
	public static void Broadcast(string eventType){
		Delegate d;
		if (eventTable.TryGetValue(eventType, out d)) {
			((Callback)d)();
		}
	}

	public static void Broadcast<T>(string eventType, T arg1){
		Delegate d;
		if (eventTable.TryGetValue(eventType, out d)) {
			((Callback<T>)d)(arg1);
		}
	}

	public static void Cleanup(){
		eventTable.Clear();
	}
}
