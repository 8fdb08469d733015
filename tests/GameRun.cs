// Test helper: a run of the host's scene with its own saved progress, driven by the host's typed commands.
using System;
using System.IO;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class GameRun : IDisposable
{
	readonly TextWriter _console = Console.Out;
	readonly StringWriter _log = new StringWriter();
	HostCommands _commands;

	static readonly string TEMP_DIR = Path.Combine(Path.GetTempPath(), "game-tests");

	public string PrefsDir { get; }

	/// <summary>Starts the game afresh (empty PlayerPrefs) or on the saved progress of an earlier run.</summary>
	public GameRun(string prefsDir = null, string remoteConfig = null)
	{
		PrefsDir = prefsDir ?? Path.Combine(TEMP_DIR, Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(PrefsDir);
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", PrefsDir);
		Environment.SetEnvironmentVariable("GAME_REMOTE_CONFIG", remoteConfig);
		Console.SetOut(_log);
		Start();
	}

	/// <summary>A run on the given level: a fresh start raised level by level, then started again.</summary>
	public static GameRun AtLevel(int level)
	{
		GameRun run = new GameRun();
		for (int i = 1; i < level; i++) ControllerLevel._pInstance.IncrementLevel();
		run.Restart();
		run.Do("wait 0.1");
		return run;
	}

	/// <summary>A remote-config file holding the JSON text, for the constructor's remoteConfig.</summary>
	public static string RemoteConfig(string json)
	{
		Directory.CreateDirectory(TEMP_DIR);
		string path = Path.Combine(TEMP_DIR, Guid.NewGuid().ToString("N") + ".json");
		File.WriteAllText(path, json);
		return path;
	}

	void Start()
	{
		SceneBuilder.Build();
		_commands = new HostCommands();
	}

	/// <summary>Everything the game logged so far.</summary>
	public string Log { get { return _log.ToString(); } }

	/// <summary>How many times the log holds the text.</summary>
	public int Count(string text)
	{
		return Regex.Matches(Log, Regex.Escape(text)).Count;
	}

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

	/// <summary>The text shown by a text field.</summary>
	public string Text(string field, object target)
	{
		return Get<TMP_Text>(field, target).text;
	}

	public void Dispose()
	{
		_commands.Quit();
		Console.SetOut(_console);
		Environment.SetEnvironmentVariable("GAME_REMOTE_CONFIG", null);
	}
}
