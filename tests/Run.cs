using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the Player as a user starts it, on a PlayerPrefs folder of its own; its log (sounds,
/// ads, addresses opened, Debug.Log) is kept. The game keeps state in statics, so each start
/// begins from them as a new process would. Unless a test sets http_proxy, the game's downloads go
/// to a closed port on this machine: no promotion server.
/// </summary>
public sealed class Run : IDisposable
{
	private readonly TextWriter console = Console.Out;
	private readonly StringWriter output = new StringWriter();
	private readonly string dataPath = Directory.CreateTempSubdirectory("pipes-test").FullName;
	private readonly bool ownProxy = Environment.GetEnvironmentVariable("http_proxy") == null;
	private Player.Game game;
	public string screen;

	public Run(params (string key, object value)[] savedPrefs)
	{
		Environment.SetEnvironmentVariable(UnityEngine.Application.DATA_PATH_SETTING, dataPath);
		if (ownProxy) {
			var closed = new TcpListener(IPAddress.Loopback, 0);
			closed.Start();
			Environment.SetEnvironmentVariable("http_proxy", "http://" + closed.LocalEndpoint);
			closed.Stop();
		}
		Console.SetOut(output);
		resetStatics();
		foreach (var (key, value) in savedPrefs) {
			if (value is int i) PlayerPrefs.SetInt(key, i); else PlayerPrefs.SetString(key, (string)value);
		}
		if (savedPrefs.Length > 0) PlayerPrefs.Save();
		start();
	}

	/// <summary>
	/// A new start of the program on the same saved data.
	/// </summary>
	public string start()
	{
		resetStatics();
		game = new Player.Game();
		return screen = game.start();
	}

	public string run(params string[] commands)
	{
		foreach (string command in commands) screen = game.run(command);
		return screen;
	}

	/// <summary>
	/// The screen lines that hold fragment.
	/// </summary>
	public string[] lines(string fragment)
	{
		return screen.Split('\n').Where(l => l.Contains(fragment)).ToArray();
	}

	/// <summary>
	/// "X Y" of each object on the screen whose line holds fragment, for a tap.
	/// </summary>
	public string[] positions(string fragment)
	{
		return lines(fragment).Select(l => l.Substring(l.LastIndexOf(" at ") + 4)).ToArray();
	}

	public string at(string fragment) { return positions(fragment).First(); }

	/// <summary>
	/// Taps the tiles of the game scene as the solver says for level.
	/// </summary>
	public string solve(string level)
	{
		string[] tiles = positions("tile(Clone)");
		int[] taps = Solver.taps(level);
		for (int k = 0; k < taps.Length; k++) {
			for (int n = 0; n < taps[k]; n++) run("tap " + tiles[k]);
		}
		return screen;
	}

	/// <summary>
	/// What was printed since the last call.
	/// </summary>
	public string log()
	{
		string text = output.ToString();
		output.GetStringBuilder().Clear();
		return text;
	}

	private static void resetStatics()
	{
		foreach (Assembly assembly in new[] { typeof(Settings).Assembly, typeof(Engine).Assembly }) {
			foreach (Type t in assembly.GetTypes()) {
				if (t.ContainsGenericParameters) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
				}
				if (t.TypeInitializer == null) continue;
				// Reflection runs a static constructor only once; a call emitted for it runs it again.
				var rerun = new DynamicMethod("rerun", null, Type.EmptyTypes, t.Module, true);
				ILGenerator il = rerun.GetILGenerator();
				il.Emit(OpCodes.Call, t.TypeInitializer);
				il.Emit(OpCodes.Ret);
				rerun.Invoke(null, null);
			}
		}
	}

	public void Dispose()
	{
		Console.SetOut(console);
		if (ownProxy) Environment.SetEnvironmentVariable("http_proxy", null);
		Directory.Delete(dataPath, true);
	}
}
