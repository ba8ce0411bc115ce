// The start: builds the first scene, runs frames at 60 per second and turns typed commands into touches.
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
	public const string PrefsFile = "game.prefs";

	public static void Main(string[] args)
	{
		PlayerPrefs.UseFile(PrefsFile);
		Scenes.Start(args);
		Host.Frame();
		Console.WriteLine(Host.Show());

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			string rest = string.Join(" ", words.Skip(1));
			switch (words[0])
			{
				case "tap":
					Host.Tap();
					Host.Frame();
					break;
				case "click":
					if (!Host.Click(rest))
						Console.WriteLine("no visible button " + rest);
					Host.Frame();
					break;
				case "hold":
					string name = string.Join(" ", words.Skip(1).Take(words.Length - 2));
					if (!Host.PointerDown(name))
						Console.WriteLine("no visible object " + name);
					Host.Run(float.Parse(words.Last()));
					Host.PointerUp(name);
					Host.Frame();
					break;
				case "key":
					Host.PressKey(Enum.Parse<KeyCode>(rest));
					Host.Frame();
					break;
				case "wait":
					Host.Run(float.Parse(rest));
					break;
				case "show":
					Console.WriteLine(Host.Show());
					break;
				default:
					Console.WriteLine("commands: tap | click NAME | hold NAME SECONDS | key KEY | wait SECONDS | show");
					break;
			}
		}

		PlayerPrefs.Save();
	}
}
