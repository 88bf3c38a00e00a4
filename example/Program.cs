// The player: dotnet run --project example -- [SCENE] [--edit], commands on standard input.
using System;
using System.Linq;

public static class Program
{
	public static void Main(string[] args)
	{
		Interpreter player = new Interpreter(Console.Out);
		try
		{
			player.Start(args.FirstOrDefault(a => a != "--edit") ?? "Logo", args.Contains("--edit"));
		}
		catch (ArgumentException e)
		{
			Console.WriteLine("error: " + e.Message);
			return;
		}
		player.Run(Console.In);
	}
}
