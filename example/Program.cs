using System;
using System.Linq;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// Starts the game on the menu scene and reads one command a line from standard input until
	/// "quit" or the end of the input; --touch makes clicks and drags taps and finger moves.
	/// </summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			Game.Start(args.Contains("--touch"));
			Console.WriteLine(Game.Run("show"));
			string line;
			while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
			{
				Console.WriteLine("> " + line);
				string output = Game.Run(line);
				if (output.Length > 0) Console.WriteLine(output);
			}
			if (!Host.QuitRequested) Application.Quit();
		}
	}
}
