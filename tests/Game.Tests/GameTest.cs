using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

/// <summary>
/// A test of the program as the player runs it: its own data folder (and server folder where the
/// test sets one), and each start as a new process has it: the engine stand-in's world and the
/// game's own statics fresh, the scene builders registered, Preloader run up to the map.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string data = NewFolder("data");
	protected string server;
	protected string mic;

	protected static string NewFolder(string name)
	{
		return Directory.CreateTempSubdirectory("game-tests-" + name + "-").FullName;
	}

	protected virtual void Start(bool boot = true)
	{
		StandIn.Reset();
		ResetGameStatics();
		StandIn.DataFolder = data;
		StandIn.ServerFolder = server;
		StandIn.MicrophoneFile = mic;
		Scenes.Register();
		if (boot)
			Scenes.Boot();
	}

	/// <summary>
	/// Quits (the save is written) and starts again on the same folders; the run's exceptions are
	/// checked first, as the new start forgets them.
	/// </summary>
	protected void Restart(bool boot = true)
	{
		StandIn.Quit();
		Assert.Empty(StandIn.Exceptions);
		Start(boot);
	}

	// Statics of the game that are not Unity objects outlive StandIn.Reset; a new process has them fresh.
	static void ResetGameStatics()
	{
		typeof(Exp.PlayerData).GetField("storage", BindingFlags.NonPublic | BindingFlags.Static)
			.SetValue(null, new Dictionary<string, Exp.DataCallback>());
		typeof(GameStatistic).GetProperty("inst").SetValue(null, null);
		foreach (var field in typeof(GameEvents).GetFields())
			((UnityEvent)field.GetValue(null)).RemoveAllListeners();
		UIMsgPanel.prevMsg = string.Empty;
		Scenes.SyncSheets = false;
	}

	/// <summary>
	/// A file the server stand-in answers with (its path under the server folder: host/path).
	/// </summary>
	protected void Write(string file, string text)
	{
		var path = Path.Combine(server, file);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, text);
	}

	protected static void Run(params string[] commands)
	{
		foreach (var command in commands)
			Assert.True(Commands.Run(command));
		Assert.Empty(StandIn.Exceptions);
	}

	public virtual void Dispose()
	{
		Assert.Empty(StandIn.Exceptions);
		StandIn.Reset();
		Directory.Delete(data, true);
		if (server != null)
			Directory.Delete(server, true);
	}
}
