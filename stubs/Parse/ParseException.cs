// Stands in for the Parse SDK's ParseException: the error a failed request's Task carries.
using System;

namespace Parse
{
	public class ParseException : Exception
	{
		public enum ErrorCode
		{
			ConnectionFailed = 100,
			ObjectNotFound = 101,
			ScriptFailed = 141
		}

		public ParseException(ErrorCode code, string message) : base(message)
		{
			Code = code;
		}

		public ErrorCode Code { get; private set; }
	}
}
