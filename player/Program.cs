using System;
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: the host's part. Settings, then the Preloader scene and frames until the map is up,
/// then the typed commands (standard input, or the file given) with the screen printed as text.
///   --data DIR    (GAME_DATA)   the data folder: save and PlayerPrefs; default ./save
///   --server DIR  (GAME_SERVER) the game server's stand-in folder; default none: offline
///   --mic FILE    (GAME_MIC)    the microphone's WAV file; default none: no microphone
///   --sync        (GAME_SYNC=1) the preloader syncs the game data from the sheets on the server
///   --ads RESULT  (GAME_ADS)    an ad is ready and ends Finished, Skipped or Failed; default none ready
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string data = Environment.GetEnvironmentVariable("GAME_DATA") ?? "save";
		string server = Environment.GetEnvironmentVariable("GAME_SERVER");
		string mic = Environment.GetEnvironmentVariable("GAME_MIC");
		string ads = Environment.GetEnvironmentVariable("GAME_ADS");
		Scenes.SyncSheets = Environment.GetEnvironmentVariable("GAME_SYNC") == "1";
		string commands = null;
		for (int i = 0; i < args.Length; i++)
		{
			switch (args[i])
			{
				case "--data": data = args[++i]; break;
				case "--server": server = args[++i]; break;
				case "--mic": mic = args[++i]; break;
				case "--sync": Scenes.SyncSheets = true; break;
				case "--ads": ads = args[++i]; break;
				default: commands = args[i]; break;
			}
		}
		Directory.CreateDirectory(data);
		StandIn.DataFolder = Path.GetFullPath(data);
		StandIn.ServerFolder = string.IsNullOrEmpty(server) ? null : Path.GetFullPath(server);
		StandIn.MicrophoneFile = string.IsNullOrEmpty(mic) ? null : Path.GetFullPath(mic);
		if (!string.IsNullOrEmpty(ads))
			Advertisement.TestSetReady(true, (ShowResult)Enum.Parse(typeof(ShowResult), ads));

		Scenes.Register();
		SceneManager.sceneLoaded += (scene, mode) => Commands.PrintChanges();
		Scenes.Boot();
		Commands.PrintChanges();

		var input = commands == null ? Console.In : new StreamReader(commands);
		string line;
		while ((line = input.ReadLine()) != null && Commands.Run(line))
		{
		}
		StandIn.Quit();
		return 0;
	}
}
