// Stands in for the game's online server behind the Parse SDK: the rows of each class, kept in
// memory in this process (no network). The SDK stand-in beside it (ParseObject, ParseQuery,
// ParseCloud) answers from these rows with Tasks that are already finished.
// For tests and runs:
//   ParseServer.Reset()        empties every class and brings the server back online;
//   ParseServer.Offline = true makes every call fail (the Task faults with a ParseException
//                              ConnectionFailed), as when the server cannot be reached.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Parse
{
	public static class ParseServer
	{
		public static bool Offline;

		static readonly Dictionary<string, List<Dictionary<string, object>>> s_classes = new Dictionary<string, List<Dictionary<string, object>>>();

		public static void Reset()
		{
			lock (s_classes)
				s_classes.Clear();
			Offline = false;
		}

		// The rows of one class; each row holds its fields and objectId.
		// Only called inside Answer, which holds the lock.
		internal static List<Dictionary<string, object>> Rows(string className)
		{
			List<Dictionary<string, object>> rows;
			if (!s_classes.TryGetValue(className, out rows))
				s_classes[className] = rows = new List<Dictionary<string, object>>();
			return rows;
		}

		// Runs one request against the rows and hands its result over as a finished Task.
		internal static Task<T> Answer<T>(Func<T> request)
		{
			if (Offline)
				return Task.FromException<T>(new ParseException(ParseException.ErrorCode.ConnectionFailed, "The server cannot be reached."));
			try
			{
				lock (s_classes)
					return Task.FromResult(request());
			}
			catch (Exception e)
			{
				return Task.FromException<T>(e);
			}
		}
	}
}
