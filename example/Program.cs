// Stand-in for launching the app on a device (engine not available here): starts at the Loading scene and reads console commands from standard input (an optional first argument is the server URL).
using System;
using System.Text;

public static class Program
{
	public static int Main(string[] args)
	{
		Console.OutputEncoding = Encoding.UTF8;
		Console.InputEncoding = Encoding.UTF8;
		// an optional server URL replaces the default one (DataManager.MainURL)
		if (args.Length > 0 && args[0].StartsWith("http"))
		{
			DataManager.MainURL = DataManager.BaseURL = args[0].TrimEnd('/');
		}
		HostConsole console = new HostConsole();
		console.Boot();
		string line;
		while (!console.Quit && (line = Console.ReadLine()) != null)
		{
			console.Run(line);
		}
		return 0;
	}
}
