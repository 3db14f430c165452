// The host: does Unity's part for the game. It builds the scene, gives it its first frame, then takes
// one command a line from standard input (a button's name, "Card N", "Close", "wait S", "quit") and
// prints the screen after each.
using System;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		int seed = Array.IndexOf(args, "--seed");
		if (seed != -1)
			UnityEngine.Random.InitState(int.Parse(args[seed + 1]));
		var scene = new SlotScene();
		Engine.Update(0);
		Console.WriteLine(scene.Screen());
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			if (words[0] == "quit")
				break;
			Console.WriteLine("> " + line.Trim());
			bool done;
			try
			{
				done = Command(scene, words);
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
				done = true;
			}
			if (Application.loadedLevelName == "MainMenuScene")
			{
				Console.WriteLine("The main menu (MainMenuScene) is not part of this project; the game ends here.");
				return;
			}
			if (!done)
				Console.WriteLine("\"" + line.Trim() + "\" can't be clicked now; nothing changed.");
			Console.WriteLine(scene.Screen());
		}
	}

	static bool Command(SlotScene scene, string[] words)
	{
		if (words[0] == "wait" && words.Length == 2)
		{
			scene.Wait(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
			return true;
		}
		if (words[0] == "Card" && words.Length == 2)
			return scene.ClickCard(int.Parse(words[1]));
		if (words[0] == "Close")
			return scene.Close();
		return scene.Click(words[0]);
	}
}
