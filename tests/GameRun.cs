// Test helper: a run of the host's scene with its own saved progress, driven by the host's typed commands.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class GameRun : IDisposable
{
	readonly TextWriter _console = Console.Out;
	readonly StringWriter _log = new StringWriter();
	HostCommands _commands;

	public string PrefsDir { get; }

	/// <summary>Starts the game afresh (empty PlayerPrefs) or on the saved progress of an earlier run.</summary>
	public GameRun(string prefsDir = null, string remoteConfig = null)
	{
		PrefsDir = prefsDir ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(PrefsDir);
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", PrefsDir);
		Environment.SetEnvironmentVariable("GAME_REMOTE_CONFIG", remoteConfig);
		Console.SetOut(_log);
		Start();
	}

	void Start()
	{
		SceneBuilder.Build();
		_commands = new HostCommands();
	}

	/// <summary>Everything the game logged so far.</summary>
	public string Log { get { return _log.ToString(); } }

	/// <summary>Runs host commands, one a line, and returns what they printed.</summary>
	public string Do(params string[] lines)
	{
		string output = "";
		foreach (string line in lines)
		{
			output += _commands.Execute(line) + "\n";
		}
		Assert.DoesNotContain("ERROR:", output);
		return output;
	}

	/// <summary>Quits as the engine does on exit and starts again on the same saved progress.</summary>
	public void Restart()
	{
		_commands.Quit();
		_log.GetStringBuilder().Clear();
		Start();
	}

	public T Get<T>(string field, object target)
	{
		return (T)SerializedFields.Get(target, field);
	}

	public void Dispose()
	{
		_commands.Quit();
		Console.SetOut(_console);
		Environment.SetEnvironmentVariable("GAME_REMOTE_CONFIG", null);
	}
}
