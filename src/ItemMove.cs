using UnityEngine;

//拖动范围
public class ItemMove : MonoBehaviour {
	//(最小x, 最大x)
	public Vector2 width;
	//(最大y, 最小y)
	public Vector2 height;
}
