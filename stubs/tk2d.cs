// Stand-in for 2D Toolkit's sprite and text mesh: nothing is drawn; what they show is printed.
using System;
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
}

public class tk2dSprite : MonoBehaviour
{
	public tk2dSpriteDefinition CurrentSprite { get; private set; } = new tk2dSpriteDefinition();

	public void SetSprite(string name)
	{
		CurrentSprite = new tk2dSpriteDefinition { name = name };
		Console.WriteLine("sprite " + gameObject.name + ": " + name);
	}
}

public class tk2dTextMesh : MonoBehaviour
{
	string shown;

	public string text
	{
		get => shown;
		set
		{
			shown = value;
			Console.WriteLine("text " + gameObject.name + ": " + value);
		}
	}
}
