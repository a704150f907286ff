/*
 * Stores the colour array Scenes assigns to a layer; getColor returns that same array.
 */
using UnityEngine;

//这一层可用的颜色
public class ItemColor : MonoBehaviour {

	public Color[] colors;

	public Color[] getColor(){
		return colors;
	}
}
