using UnityEngine;

/// <summary>
/// One layer of the picture being painted: its check pixels (one colour a region), where it lies, its draw
/// texture, and how many of its pixels are filled (Current) out of those that can be (Max).
/// </summary>
public class ItemData {
	public Color[] Check;
	public Vector2 P3;
	public float SCALE;
	public int CheckWidth;
	public int CheckHeight;
	public Texture2D BaseDraw;
	public long Current;
	public long Max;

	public ItemData(Color[] check, Vector2 p3, float scale, int width, int height, Texture2D draw){
		Check = check;
		P3 = p3;
		SCALE = scale;
		CheckWidth = width;
		CheckHeight = height;
		BaseDraw = draw;
		for (int i = 0; i < check.Length; i++) {
			if (!check[i].a.Equals(0f)) {
				Max++;
			}
		}
	}
}
