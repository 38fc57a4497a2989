using System;
using System.IO;
using UnityEngine;

namespace Venus.Start
{
	/// <summary>The typed lines the start understands: the device's input and the waiting between it.</summary>
	public static class Commands
	{
		public const string Help =
			"wait N   run N frames\n" +
			"click X  tap the active GameObject named X (its buttons and pointer handlers)\n" +
			"quit     stop (the end of input stops too)";

		/// <summary>Runs one typed line; false when the start should stop.</summary>
		public static bool Execute(string line, TextWriter output)
		{
			string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			switch (words[0].ToLowerInvariant())
			{
				case "quit":
					return false;
				case "wait":
					int frames = words.Length > 1 && int.TryParse(words[1], out int n) ? n : 1;
					EngineHost.Run(frames);
					return true;
				case "click":
					string name = line.Trim().Substring(words[0].Length).Trim();
					if (!UnityEngine.EventSystems.PointerInput.Click(GameObject.Find(name)))
					{
						output.WriteLine($"Nothing to click named '{name}'.");
					}
					return true;
				case "help":
					output.WriteLine(Help);
					return true;
				default:
					output.WriteLine($"Unknown command '{words[0]}'. Commands:\n{Help}");
					return true;
			}
		}
	}
}
