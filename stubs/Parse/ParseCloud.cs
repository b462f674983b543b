// Stands in for the Parse SDK's ParseCloud and the game's cloud functions on its server:
// "getUtcTime" answers this machine's UTC time; any other name fails as an unknown function.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Parse
{
	public static class ParseCloud
	{
		public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters)
		{
			return ParseServer.Answer(() =>
			{
				if (name != "getUtcTime")
					throw new ParseException(ParseException.ErrorCode.ScriptFailed, "Function not found: " + name);
				return (T)(object)DateTime.UtcNow;
			});
		}
	}
}
