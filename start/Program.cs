using System;
using System.IO;
using UnityEngine;

namespace Venus.Start
{
	/// <summary>
	/// The program's start: does what the Unity player does with the game's scene. It builds the scene's objects,
	/// runs the player loop and reads typed lines from standard input as the device.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			return Run(Console.In, Console.Out);
		}

		public static int Run(TextReader input, TextWriter output)
		{
			EngineHost.LogSink = (message, type) => output.WriteLine(type == LogType.Log ? message : $"[{type}] {message}");
			MainScene.Build();
			EngineHost.Frame();
			string line;
			while (!EngineHost.QuitRequested && (line = input.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#"))
				{
					continue;
				}
				output.WriteLine("> " + line);
				if (!Commands.Execute(line, output))
				{
					break;
				}
			}
			EngineHost.Quit();
			output.WriteLine($"Stopped after {Time.frameCount} frames ({Time.time:F2} s of game time).");
			return 0;
		}
	}
}
