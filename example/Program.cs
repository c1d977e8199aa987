// The start: plays Unity's part for the game's scripts. Reads one command a line from standard
// input and prints what the GUI drew after each (see Host.Execute for the commands). Its command
// line is Host.Start's: --platform <name>, --google-play.
using System;

public static class Program
{
	public static void Main(string[] args)
	{
		Host host = new Host();
		foreach (string line in host.Start(args)) Console.WriteLine(line);
		string command;
		while ((command = Console.ReadLine()) != null)
		{
			if (command.Trim() == "quit") { host.Quit(); break; }
			foreach (string line in host.Execute(command)) Console.WriteLine(line);
		}
	}
}
