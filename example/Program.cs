// The start: plays Unity's part for the game's scripts. Reads one command a line from standard
// input and prints what the GUI drew after each (see Host.Execute for the commands).
using System;

public static class Program
{
	public static void Main(string[] args)
	{
		Host host = new Host();
		foreach (string line in host.Start()) Console.WriteLine(line);
		string command;
		while ((command = Console.ReadLine()) != null)
		{
			if (command.Trim() == "quit") { host.Quit(); break; }
			foreach (string line in host.Execute(command)) Console.WriteLine(line);
		}
	}
}
