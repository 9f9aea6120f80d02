using System;
using System.Diagnostics;
using System.IO;

using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the example's scene in a folder of its own (for PlayerPrefs) and reads the log.
/// </summary>
public abstract class GameTest : IDisposable {
	protected readonly StringWriter log = new StringWriter();
	private readonly TextWriter console = Console.Out;
	private readonly string folder = Environment.CurrentDirectory;
	private readonly string prefs = Directory.CreateTempSubdirectory().FullName;

	protected GameTest() {
		Environment.CurrentDirectory = prefs;
		Console.SetOut(log);
		Restart();
	}

	public void Dispose() {
		Network.Disconnect();
		PlayerLoop.Shutdown();
		Console.SetOut(console);
		Environment.CurrentDirectory = folder;
		Directory.Delete(prefs, true);
	}

	protected void Restart() {
		PlayerLoop.Shutdown();
		Game.Build();
		Game.Run(string.Empty);
	}

	// Runs the commands as typed at the example; returns the last screen.
	protected string Run(params string[] lines) {
		string screen = null;
		foreach(string line in lines) screen = Game.Run(line);
		return screen;
	}

	protected void Until(Func<bool> done) {
		Stopwatch time = Stopwatch.StartNew();
		while(!done()) {
			Assert.True(time.Elapsed.TotalSeconds < 10, "timed out");
			PlayerLoop.Frame();
		}
	}
}
