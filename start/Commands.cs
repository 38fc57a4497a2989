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
			"type N T the keyboard types text T (the rest of the line, spaces kept) into the active input field named N\n" +
			"level N  a finger on level N's display on the map (1, 2 finite, 3 endless): a level not locked opens its popup\n" +
			"play N   the same, then press the popup's play button\n" +
			"swipe D  a finger swipes across the screen in three frames; D: left, right, up, down\n" +
			"tap      a finger taps the screen in two frames\n" +
			"key K    key K is pressed for a frame; the game reads only escape, the device's back key\n" +
			"screen   what the shown views display: their texts, sliders and buttons; the scene's texts outside them\n" +
			"pause    the game goes to the background; resume: it comes back\n" +
			"quit     close the game: its behaviours get OnApplicationQuit (the end of input closes it too)";

		private static Vector2 ScreenCenter => new Vector2(Screen.width, Screen.height) * 0.5f;

		/// <summary>Runs one typed line; false when the start should stop.</summary>
		public static bool Execute(string line, TextWriter output)
		{
			string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			switch (words[0].ToLowerInvariant())
			{
				case "quit":
					EngineHost.Quit();
					return false;
				case "wait":
					int frames = words.Length > 1 && int.TryParse(words[1], out int n) ? n : 1;
					EngineHost.Run(frames);
					return true;
				case "click":
					string name = line.Trim().Substring(words[0].Length).Trim();
					if (!UnityEngine.EventSystems.PointerInput.Click(MenuScene.Find(name)))
					{
						output.WriteLine($"Nothing to click named '{name}'.");
					}
					return true;
				case "type":
					var field = words.Length > 1 ? GameObject.Find(words[1])?.GetComponent<UnityEngine.UI.InputField>() : null;
					if (field == null || !field.IsInteractable())
					{
						output.WriteLine("Usage: type NAME TEXT, NAME an active input field");
						return true;
					}
					string rest = line.Trim().Substring(words[0].Length).TrimStart();
					field.text = rest.Substring(words[1].Length).Trim();
					return true;
				case "level":
				case "play":
					if (MenuScene.OpenLevel(words.Length > 1 && int.TryParse(words[1], out int level) ? level : 1, output) && words[0].ToLowerInvariant() == "play")
					{
						UnityEngine.EventSystems.PointerInput.Click(GameObject.Find("PlayButton"));
					}
					return true;
				case "swipe":
					if (words.Length < 2 || !Enum.TryParse(words[1], true, out SwipeDir dir) || dir == SwipeDir.None)
					{
						output.WriteLine("Usage: swipe left|right|up|down");
						return true;
					}
					Vector2 to = ScreenCenter + (dir == SwipeDir.Left ? Vector2.left : dir == SwipeDir.Right ? Vector2.right : dir == SwipeDir.Up ? Vector2.up : Vector2.down) * (Screen.width * 0.25f);
					Input.QueueTouch(TouchPhase.Began, ScreenCenter);
					Input.QueueTouch(TouchPhase.Moved, to);
					Input.QueueTouch(TouchPhase.Ended, to);
					return true;
				case "tap":
					Input.QueueTouch(TouchPhase.Began, ScreenCenter);
					Input.QueueTouch(TouchPhase.Ended, ScreenCenter);
					return true;
				case "key":
					if (words.Length > 1 && Enum.TryParse(words[1], true, out KeyCode key))
						Input.QueueKey(key);
					else
						output.WriteLine("Usage: key escape");
					return true;
				case "pause":
				case "resume":
					foreach (var behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
					{
						EngineHost.Invoke(behaviour, "OnApplicationPause", words[0] == "pause");
					}
					return true;
				case "screen":
					ScreensScene.Describe(output);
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
