// The Android host's part for the console: starts MainActivity and runs the commands read from standard input.
using System;

namespace Start
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			var phone = new Phone();
			Android.OS.Process.Killed = pid => Environment.Exit(0);
			phone.Start();
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (line.Trim() == "quit")
				{
					break;
				}
				var output = phone.Execute(line);
				if (output.Length > 0)
				{
					Console.WriteLine(output);
				}
			}
			return 0;
		}
	}
}
