using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Locks every collider in the scene so nothing can be touched, and unlocks those it locked.
/// </summary>
public class LockScreen {

	private static LockScreen instance = new LockScreen();
	private List<Collider> locked = new List<Collider>();

	public static LockScreen getInstance(){
		return instance;
	}

	public void lockAll(){
		foreach (Collider c in Object.FindObjectsOfType<Collider>()) {
			if (c.enabled) {
				c.enabled = false;
				locked.Add(c);
			}
		}
	}

	public void unlockAll(){
		foreach (Collider c in locked) {
			if (c != null) {
				c.enabled = true;
			}
		}
		locked.Clear();
	}
}
