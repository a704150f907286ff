// The start: boots the game, opens the painting scene for a map and an item, then plays the player's input
// from standard input, one line a frame, until its end.
using System;

public static class Program
{
	public static void Main(string[] args)
	{
		if (args.Length < 2)
		{
			Console.WriteLine("usage: dotnet run --project example -- MAP ITEM < input");
			return;
		}
		Scenes.Boot();
		Scenes.Painting(int.Parse(args[0]), int.Parse(args[1]));
		string line;
		while ((line = Console.ReadLine()) != null)
			Scenes.Play(line);
	}
}
