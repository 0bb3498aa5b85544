using System;

/// <summary>dotnet run --project example -- [scene]: loads the scene, then runs the commands read
/// from standard input, one a line, printing what each shows.</summary>
public static class Program
{
	public static void Main(string[] args)
	{
		if (args.Length > 0) Console.WriteLine(Host.Run("scene " + args[0]));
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
