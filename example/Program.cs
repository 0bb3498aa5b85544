using System;

/// <summary>dotnet run --project example -- [scene]: loads the scene (the title "mainTitle" when none
/// is named), then runs the commands read from standard input, one a line, printing what each shows.</summary>
public static class Program
{
	public static void Main(string[] args)
	{
		// As the player does, Application.Quit ends the program.
		UnityEngine.Application.quitHandler = () =>
		{
			Console.WriteLine("quit");
			Console.Out.Flush();
			Environment.Exit(0);
		};
		// As the player opens the app: on the title unless a scene is named.
		Console.WriteLine(Host.Run("scene " + (args.Length > 0 ? args[0] : "mainTitle")));
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (line.Trim() == "quit") break;
			try
			{
				Console.WriteLine(Host.Run(line));
			}
			catch (Exception e)
			{
				// As the Unity player does, an exception is logged and the program goes on.
				Console.WriteLine("exception: " + (e.InnerException ?? e));
			}
		}
	}
}
