// Stand-in for the Unity player: builds the main scene, runs frames of simulated time and reads typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Altetia.UI;
using Altetia.UIControl.Button;
using UnityEngine;
using ValreRio.ValdaLor.Core;

namespace Player
{
	public static class Program
	{
		/// <summary>
		/// Each frame advances simulated time by this fixed 1/30 s, unlike a real Unity player,
		/// whose frame time varies. A wait runs its seconds divided by this step, rounded up, as
		/// frames: about 30 for each second.
		/// </summary>
		const float STEP = 1f / 30f;

		public static int Main(string[] args)
		{
			int width = 1280, height = 720;
			string data = Path.Combine(Environment.CurrentDirectory, "PlayerData");
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
					case "--width": width = int.Parse(args[i + 1]); break;
					case "--height": height = int.Parse(args[i + 1]); break;
					case "--data": data = args[i + 1]; break;
					default: Console.Error.WriteLine("usage: Player [--width W] [--height H] [--data DIR] < commands"); return 2;
				}
			}
			Directory.CreateDirectory(data);
			// The screen size comes from the arguments, 1280 by 720 by default, instead of from a
			// device display.
			Host.SetScreen(width, height);
			Host.PersistentDataPath = data;
			MainScene.Load();

			string line;
			while ((line = Console.ReadLine()) != null)
			{
				string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0 || words[0].StartsWith("#")) continue;
				Console.WriteLine("> " + line.Trim());
				if (words[0] == "quit") break;
				try
				{
					Run(words, line.Trim());
				}
				catch (Exception e)
				{
					Console.WriteLine("! " + e.Message);
				}
				Console.Out.Flush();
			}
			Host.Quit();
			Console.Out.Flush();
			return 0;
		}

		static void Run(string[] words, string line)
		{
			switch (words[0])
			{
				case "wait":
					Frames((int)Math.Ceiling(float.Parse(words[1], CultureInfo.InvariantCulture) / STEP));
					break;
				case "tap":
					Vector2 at = ScreenPointOf(line.Substring(4).Trim());
					Touch(at, TouchPhase.Began);
					Touch(at, TouchPhase.Ended);
					Host.SetTouches();
					Frames(1);
					break;
				case "swipe":
					Swipe(words[1], words.Length > 2 ? int.Parse(words[2]) : 1, words.Length > 3 ? float.Parse(words[3], CultureInfo.InvariantCulture) : 400f);
					break;
				case "pinch":
					Pinch(float.Parse(words[1], CultureInfo.InvariantCulture));
					break;
				case "type":
					Host.TypeText(line.Substring(4).Trim());
					Frames(1);
					break;
				case "enter":
					Host.SubmitText();
					Frames(1);
					break;
				case "marker":
					string state = words[2];
					VuforiaDevice.SetTarget(words[1], state == "lost" ? TrackableBehaviour.Status.NOT_FOUND : TrackableBehaviour.Status.TRACKED, state == "found");
					Frames(1);
					break;
				case "show":
					Show();
					break;
				default:
					throw new ArgumentException("unknown command " + words[0]);
			}
		}

		static void Frames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				Host.Frame(STEP);
			}
		}

		static void Touch(Vector2 position, TouchPhase phase, params Vector2[] more)
		{
			List<Touch> touches = new List<Touch>();
			// Every synthetic touch reports a tapCount of 1, whereas Unity counts quick repeated
			// taps at one spot.
			touches.Add(new Touch { fingerId = 0, position = position, phase = phase, tapCount = 1 });
			for (int i = 0; i < more.Length; i++)
			{
				touches.Add(new Touch { fingerId = i + 1, position = more[i], phase = phase, tapCount = 1 });
			}
			Host.SetTouches(touches.ToArray());
			Frames(1);
		}

		static Vector2 ScreenPointOf(string name)
		{
			GameObject go = GameObject.Find(name);
			if (go == null)
			{
				throw new ArgumentException("no active object named " + name);
			}
			Collider2D collider = go.GetComponent<Collider2D>();
			Vector3 world = collider != null ? collider.bounds.center : go.transform.position;
			Camera camera = GameObject.FindWithTag("Camera2DUI").GetComponent<Camera>();
			return camera.WorldToScreenPoint(world);
		}

		static void Swipe(string direction, int fingers, float pixels)
		{
			Vector2 move = direction == "left" ? new Vector2(-pixels, 0) : direction == "right" ? new Vector2(pixels, 0)
				: direction == "up" ? new Vector2(0, pixels) : direction == "down" ? new Vector2(0, -pixels)
				: throw new ArgumentException("swipe left|right|up|down [FINGERS] [PIXELS]");
			Vector2 start = new Vector2(Screen.width / 2f, Screen.height / 2f) - move / 2f;
			const int steps = 6;
			for (int s = 0; s <= steps + 1; s++)
			{
				Vector2 p = start + move * Math.Min(s, steps) / steps;
				Vector2[] others = Enumerable.Range(1, fingers - 1).Select(f => p + new Vector2(0, 40f * f)).ToArray();
				Touch(p, s == 0 ? TouchPhase.Began : s > steps ? TouchPhase.Ended : TouchPhase.Moved, others);
			}
			Host.SetTouches();
			Frames(1);
		}

		static void Pinch(float pixels)
		{
			Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
			const int steps = 6;
			for (int s = 0; s <= steps + 1; s++)
			{
				float half = (200f + pixels * Math.Min(s, steps) / steps) / 2f;
				TouchPhase phase = s == 0 ? TouchPhase.Began : s > steps ? TouchPhase.Ended : TouchPhase.Moved;
				Touch(centre - new Vector2(half, 0), phase, centre + new Vector2(half, 0));
			}
			Host.SetTouches();
			Frames(1);
		}

		static void Show()
		{
			foreach (UILayer layer in UnityEngine.Object.FindObjectsOfType<UILayer>().OrderByDescending(l => l.transform.position.z))
			{
				AbstractUI ui = layer.ActiveUI;
				if (ui == null) continue;
				Console.WriteLine(layer.name + ": " + ui.GetType().Name);
				foreach (KSimpleButton button in ui.GetComponentsInChildren<KSimpleButton>())
				{
					Console.WriteLine("  button " + button.name + (button.IsEnabled ? "" : " (disabled)"));
				}
				foreach (tk2dTextMesh text in ui.GetComponentsInChildren<tk2dTextMesh>())
				{
					Console.WriteLine("  text " + text.name + ": " + (text.text ?? "").Replace("\n", " | "));
				}
			}
		}
	}
}
