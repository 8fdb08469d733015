// The start: builds the scene, runs the game's frames at 30 per second of game time and reads commands from standard input.
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		foreach (string arg in args)
		{
			// Settings may also be given as host arguments: NAME=VALUE (README).
			int eq = arg.IndexOf('=');
			if (eq > 0)
			{
				Environment.SetEnvironmentVariable(arg.Substring(0, eq), arg.Substring(eq + 1));
			}
		}
		SceneBuilder.Build();
		HostCommands commands = new HostCommands();
		string line;
		while (!commands._pQuit && (line = Console.ReadLine()) != null)
		{
			commands.Execute(line);
		}
		commands.Quit();
		return 0;
	}
}
