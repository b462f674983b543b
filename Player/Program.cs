using System;

// The start: plays the Unity player's part. The level table and the frame loop come with
// the engine stand-in; until then it only says so.
public static class Program
{
	public static int Main(string[] args)
	{
		Console.WriteLine("Player: the level table is not there yet; nothing to load.");
		return 0;
	}
}
