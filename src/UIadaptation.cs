/*
 * Measures screen width over height against 16:9; at 1280 by 720 the scale is 1, not above.
 */
using UnityEngine;

public class UIadaptation {

	//屏幕比16:9宽
	public static bool IsScreenAbove16_9{
		get{
			return (float)Screen.width / Screen.height > 16f / 9f;
		}
	}

	//屏幕宽度相对16:9的倍数
	public static float ScreenScale_Base16_9{
		get{
			return (float)Screen.width / Screen.height / (16f / 9f);
		}
	}
}
