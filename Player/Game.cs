using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// The host's command code, shared by Main and the tests: starts the game from scene 0, turns
	/// typed commands into input, runs frames until the game settles and prints the screen.
	/// </summary>
	public class Game
	{
		private static readonly string[] SCENE_NAMES = { "Menu", "Game", "Pack", "Choose level", "Tutorial" };

		public Game()
		{
			Scenes.register();
		}

		public string start()
		{
			Engine.loadScene(Settings.MENU_SCENE);
			Engine.settle();
			return screen();
		}

		/// <summary>
		/// tap NAME, tap X Y (a world point), back (Escape) or wait S (seconds of game time).
		/// </summary>
		public string run(string command)
		{
			string[] words = command.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 3 && words[0] == "tap") {
				tap(new Vector3(number(words[1]), number(words[2]), 0));
			} else if (words.Length == 2 && words[0] == "tap") {
				GameObject go = Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.name == words[1]);
				if (go == null) return "No active object named " + words[1];
				tap(go.transform.position);
			} else if (words.Length == 1 && words[0] == "back") {
				Input.pressEscape();
			} else if (words.Length == 2 && words[0] == "wait") {
				for (float t = 0; t < number(words[1]); t += Engine.FRAME_TIME) Engine.frame();
			} else {
				return "Commands: tap NAME | tap X Y | back | wait SECONDS";
			}
			Engine.settle();
			return screen();
		}

		private static float number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		// A press in one frame and the release in the next, at the same point.
		private static void tap(Vector3 world)
		{
			Vector3 p = Camera.main.WorldToScreenPoint(world);
			Input.press(p);
			Engine.frame();
			Input.release(p);
		}

		/// <summary>
		/// The scene, then each active object in the camera's view with a sprite or a text.
		/// </summary>
		public string screen()
		{
			var sb = new StringBuilder("== Scene " + Application.loadedLevel + ": " + SCENE_NAMES[Application.loadedLevel] + " ==\n");
			Camera cam = Camera.main;
			float halfHeight = cam.orthographicSize, halfWidth = halfHeight * Screen.width / Screen.height;
			foreach (GameObject go in Engine.objects.Where(o => o.activeInHierarchy)) {
				Vector3 p = go.transform.position;
				if (Math.Abs(p.x - cam.transform.position.x) > halfWidth || Math.Abs(p.y - cam.transform.position.y) > halfHeight) continue;
				SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
				TextMesh tm = go.GetComponent<TextMesh>();
				if ((sr == null || sr.sprite == null) && tm == null) continue;
				sb.Append(go.name);
				if (sr != null && sr.sprite != null) sb.Append(" [" + sr.sprite.name + "]");
				if (tm != null) sb.Append(" \"" + tm.text.Replace("\n", "\\n") + "\"");
				float z = go.transform.rotation.zAngle;
				if (z != 0) sb.Append(" rot " + z.ToString(CultureInfo.InvariantCulture));
				sb.Append(string.Format(CultureInfo.InvariantCulture, " at {0:0.##} {1:0.##}\n", Math.Round(p.x, 2) + 0.0, Math.Round(p.y, 2) + 0.0));
			}
			return sb.ToString();
		}
	}

	public static class Program
	{
		public static void Main()
		{
			var game = new Game();
			Console.Write(game.start());
			string line;
			while (!Engine.isQuitRequested && (line = Console.ReadLine()) != null) {
				Console.Write(game.run(line));
			}
		}
	}
}
