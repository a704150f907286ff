using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The palette under the picture. Picks are ignored while the eraser or the outline view is on.
/// </summary>
public class PanelDown : MonoBehaviour {

	private List<Color> colors = new List<Color>();
	private bool isEraser;
	private bool isNormal;

	void onUp(List<Color> itemColors){
		colors = itemColors;
	}

	//颜色按钮,i从1开始
	void onColor(int i){
		if (isEraser || isNormal) {
			return;
		}
		Messenger.Broadcast<Color>("color", colors[i - 1]);
	}

	void onEraser(bool b){
		isEraser = b;
	}

	void onNormal(bool b){
		isNormal = b;
	}
}
