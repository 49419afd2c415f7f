using System;
using System.IO;

namespace Hokm.Tests
{
	// What the host and the device stand-in print while the action runs.
	static class ConsoleOutput
	{
		public static string Of(Action action)
		{
			StringWriter output = new StringWriter();
			TextWriter console = Console.Out;
			Console.SetOut(output);
			// Console.Out is put back even when the action throws.
			try { action(); }
			finally { Console.SetOut(console); }
			return output.ToString();
		}
	}
}
